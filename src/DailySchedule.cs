using UnityEngine;

/// <summary>
/// A weekly routine (日課): the same behavior from startTime to endTime on each day whose weekDays
/// flag is on. Both cells are included; an endTime before startTime crosses midnight into the next
/// day. It holds values and IDs only, so it is saved as it is. Fields are edited in place by the
/// routine editor; an ARBEIT job's routine is isLocked and the editor refuses to change it.
/// </summary>
[System.Serializable]
public class DailySchedule
{
    public string ID;
    public int startTime;
    public int endTime;     // 終了セル（このセルを含む）。startTimeより前なら翌日
    /// <summary>
    /// Index 0 is Monday, like GameController.WEEKDAY_NAMES; today's index is totalDay % 7.
    /// </summary>
    public bool[] weekDays = new bool[7] { true, true, true, true, true, true, true };
    public int priority = ScheduleItem.MIN_PRIORITY;
    public Behavior.TYPE behaviorType;
    public string additionalText = "";  // 仕事のID
    public bool isLocked = false;       // アルバイトの日課（退職するまで変更不可）

    public DailySchedule()
    {
        //UUID生成
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
    }

    public Behavior GetBehavior()
    {
        return GameController.Instance.behaviorManager.GetBehavior(behaviorType);
    }

    public Job GetJob()
    {
        if (behaviorType != Behavior.TYPE.JOB) return null;
        return GameController.Instance.jobManager.GetJobByID(additionalText);
    }

    /// <summary>
    /// The behavior's name, with the job's name in brackets for a job routine, e.g. "バイト(コンビニ)".
    /// </summary>
    public string GetNameText()
    {
        Job job = GetJob();
        if (job != null)
        {
            return GetBehavior().name + "(" + job.name + ")";
        }
        return GetBehavior().name;
    }

    /// <summary>
    /// The end shows the cell after the last one, with 翌 when it is on the next day, e.g. 46 to 13
    /// gives "23時～翌7時".
    /// </summary>
    public string GetRangeText()
    {
        return GameController.TimeToStrings(startTime) + "～" + (endTime < startTime ? "翌" : "")
            + GameController.TimeToStrings(endTime + 1);
    }

    public bool IsOnWeekDay(int day)
    {
        return weekDays[day % 7];
    }
}
