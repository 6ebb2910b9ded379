/*
 * Keeps the scenario variables in a list and finds them by linear scan, by ID or by name; when
 * entries share an ID or name, the first in list order wins.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオ変数の一覧。GameController と ScenarioManager が同じものを持つ。
/// </summary>
public class VariableManager : MonoBehaviour
{
    public List<Variable> variables = new List<Variable>();

    /// <summary>
    /// 見つからなければnull
    /// </summary>
    public Variable GetVariableByID(string ID)
    {
        foreach (Variable variable in variables)
        {
            if (variable.ID == ID) return variable;
        }
        return null;
    }

    /// <summary>
    /// 名前でフラグを読む。知らない名前・空の名前はfalse（まだ再生していない扱い）
    /// </summary>
    public bool GetFlagValueByName(string varName)
    {
        if (string.IsNullOrEmpty(varName)) return false;
        foreach (Variable variable in variables)
        {
            // A name matching a non-flag variable still reads false unless its value is exactly
            // "ON".
            if (variable.name == varName) return variable.GetFlagValue();
        }
        return false;
    }
}
