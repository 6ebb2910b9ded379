/*
 * Holds one tested entry of a branch or a selection, which its constructor tags as an OPTION
 * component.
 */
using UnityEngine;

/// <summary>
/// 条件分岐・選択肢の項目。value は比較値（選択肢では表示文）。
/// </summary>
[System.Serializable]
public class BranchOption : ScenarioComponent
{
    public Branch.CONDITION condition;
    public string value;

    public BranchOption()
    {
        type = COMPONENT_TYPE.OPTION;
    }
}
