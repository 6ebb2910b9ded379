/*
 * A scenario component naming the component ID to continue at.
 */
using UnityEngine;

/// <summary>
/// 指定IDのコンポーネントへジャンプ
/// </summary>
[System.Serializable]
public class Jump : ScenarioComponent
{
    public string destination;

    public Jump()
    {
        type = COMPONENT_TYPE.JUMP;
    }
}
