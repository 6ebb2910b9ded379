/*
 * A scenario component carrying a narration line that DialogBox shows without a speaker name.
 */
using UnityEngine;

/// <summary>
/// 地の文
/// </summary>
[System.Serializable]
public class Description : ScenarioComponent
{
    public string text;

    public Description()
    {
        type = COMPONENT_TYPE.DESCRIPTION;
    }
}
