/*
 * Keeps the scenario functions in a list filled in the constructor, each found by its ID string.
 * GetMoney reports GameController's current money.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオの条件分岐で使う関数の一覧
/// </summary>
public class FunctionManager
{
    private List<GlobalFunction> functions = new List<GlobalFunction>();

    public FunctionManager()
    {
        functions.Add(new GlobalFunction("0001", "GetMoney", Func_GetMoney));
    }

    /// <summary>
    /// 見つからなければnull
    /// </summary>
    public GlobalFunction GetFunctionByID(string ID)
    {
        // Scans the list in order and returns null when no function has the ID.
        foreach (GlobalFunction function in functions)
        {
            if (function.ID == ID) return function;
        }
        return null;
    }

    /// <summary>
    /// 所持金
    /// </summary>
    private int Func_GetMoney(string[] args)
    {
        return SingletonMonoBehaviour<GameController>.Instance.curMoney;
    }
}
