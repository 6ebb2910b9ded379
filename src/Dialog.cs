/*
 * A scenario component for a spoken line. DialogBox.ShowDialog shows the speaker's name next to
 * the text.
 */
using UnityEngine;

/// <summary>
/// キャラのセリフ
/// </summary>
[System.Serializable]
public class Dialog : ScenarioComponent
{
    public CharaParam.TYPE chara;   // 話し手
    public string text;

    public Dialog()
    {
        type = COMPONENT_TYPE.DIALOG;
    }
}
