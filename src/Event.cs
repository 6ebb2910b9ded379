using UnityEngine;

/// <summary>
/// 変数変更イベント（variableID の変数に value を設定する）
/// </summary>
[System.Serializable]
public class Event : ScenarioComponent
{
    public string variableID;
    public string value;

    public Event()
    {
        type = COMPONENT_TYPE.EVENT;
    }
}
