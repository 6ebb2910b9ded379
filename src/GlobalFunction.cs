/*
 * Pairs an ID and a name with a delegate that turns a branch's string arguments into an int;
 * Excute just forwards the arguments to it.
 */
using UnityEngine;

/// <summary>
/// シナリオの条件分岐（Branch.BRANCH_SOURCE.FUNCTION）で呼ぶ関数
/// </summary>
public class GlobalFunction
{
    public string ID;
    public string name;
    public func function;

    /// <summary>
    /// 引数は分岐の arguments。戻り値を分岐の項目の値と比べる。
    /// </summary>
    public delegate int func(string[] args);

    public GlobalFunction(string ID_, string name_, func function_)
    {
        ID = ID_;
        name = name_;
        function = function_;
    }

    public int Excute(string[] args)
    {
        return function(args);
    }
}
