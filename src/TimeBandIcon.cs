using TMPro;
using UnityEngine;

/// <summary>
/// One band of the TimeUI day timeline: a run of cells given to the same behavior.
/// </summary>
public class TimeBandIcon : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textName;

    public Behavior.TYPE behaviorType;

    /// <summary>
    /// startTime and endTime are cells of the day shown, endTime inclusive.
    /// </summary>
    public void Show(ScheduleItem scheduleItem, int startTime, int endTime)
    {
        behaviorType = scheduleItem.behaviorType;
        string name = scheduleItem.GetNameText();
        Job job = scheduleItem.GetJob();
        if (job != null)
        {
            name += "(" + job.name + ")";
        }
        textName.text = string.Format("{0} {1} 優先度{2}", TimeUI.GetRangeText(startTime, endTime), name, scheduleItem.priority);
    }
}
