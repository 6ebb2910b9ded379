/*
 * A scenario component holding branch options, tagged in its constructor with the selection
 * component type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選択肢。各項目の value が表示文、linkTo が選んだ先。自身のリンクは持たない。
/// </summary>
[System.Serializable]
public class Selections : ScenarioComponent
{
    public List<BranchOption> options = new List<BranchOption>();

    public Selections()
    {
        type = COMPONENT_TYPE.SELECTION;
    }
}
