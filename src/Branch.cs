/*
 * Holds the data for one scenario branch node: whether the compared value comes from a variable or
 * a function, the arguments passed to a function, and the options tested in order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 条件分岐。変数（variableID = 変数のID）か関数（variableID = 関数のID、arguments を渡す）の値で
/// options を上から順に比べ、最初に合った項目の先へ進む。
/// </summary>
[System.Serializable]
public class Branch : ScenarioComponent
{
    public enum BRANCH_SOURCE
    {
        VARIABLE,
        FUNCTION
    }

    public enum CONDITION
    {
        EQUAL,
        NOT_EQUAL,
        GREATER_EQUAL,
        GREATER,
        LESS_EQUAL,
        LESS,
        OTHER           // 常に一致
    }

    public int source;      // BRANCH_SOURCE
    public string variableID;
    public List<string> arguments = new List<string>();
    public List<BranchOption> options = new List<BranchOption>();

    /// <summary>
    /// Tags the node as a BRANCH component.
    /// </summary>
    public Branch()
    {
        type = COMPONENT_TYPE.BRANCH;
    }
}
