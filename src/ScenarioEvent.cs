/*
 * Event asset with a type and start and end times; TYPE starts at NONE = 0, so an unset type reads
 * NONE.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Event", menuName = "CreateEvent")]
public class ScenarioEvent : Component {
    public enum TYPE {
        NONE = 0,
        IT_PARTY
    }
    public ScenarioEvent.TYPE type;
    public int startTime; // 発生時間
    public int endTime; // 終了時間
    public ScenarioEvent() {
        compoType = COMPONENT_TYPE.EVENT;
    }

}
