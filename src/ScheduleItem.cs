using UnityEngine;

/// <summary>
/// One scheduled behavior from a start cell to an end cell, both inclusive (a single cell has start
/// == end). It holds values and IDs only, so it is saved as it is. additionalText holds the ID of
/// what the behavior uses: the Job (JOB), the StorageItem (EATING, DRINKING), the Skill
/// (SKILLSTUDY), the Dish (COOKING) or the ScenarioEvent (EVENT).
/// </summary>
[System.Serializable]
public class ScheduleItem
{
    public const int MIN_PRIORITY = 1;
    // 優先度6での割り込み (LifeUI)。MAX_PRIORITY の予定はパラメータ上限でも中断されない
    public const int MAX_PRIORITY = 6;

    public string ID;
    public int startDay;
    public int startTime;
    public int endDay;
    public int endTime;     // 終了セル（このセルを含む）
    public Behavior.TYPE behaviorType;
    public int priority = MIN_PRIORITY;
    public string additionalText = "";  // 仕事・保管アイテム・スキル・料理・イベントのID
    /// <summary>
    /// ID of the DailySchedule (routine) this item was made from, or empty for an item scheduled
    /// directly. A routine's item gives way to a direct item of the same priority.
    /// </summary>
    public string dailyID = "";

    public ScheduleItem()
    {
        //UUID生成
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
    }

    public Behavior GetBehavior()
    {
        return GameController.Instance.behaviorManager.GetBehavior(behaviorType);
    }

    /// <summary>
    /// The dish of a COOKING item.
    /// </summary>
    public Item GetItem()
    {
        if (behaviorType != Behavior.TYPE.COOKING) return null;
        return GameController.Instance.itemManager.GetItemByID(additionalText);
    }

    /// <summary>
    /// The food or drink chosen for an EATING or DRINKING item; null when none was chosen.
    /// </summary>
    public StorageItem GetStorageItem()
    {
        if (behaviorType != Behavior.TYPE.EATING && behaviorType != Behavior.TYPE.DRINKING) return null;
        return GameController.Instance.storage.GetStorageItemByID(additionalText);
    }

    public Job GetJob()
    {
        if (behaviorType != Behavior.TYPE.JOB) return null;
        return GameController.Instance.jobManager.GetJobByID(additionalText);
    }

    public Skill GetSkill()
    {
        if (behaviorType != Behavior.TYPE.SKILLSTUDY) return null;
        return GameController.Instance.skillManager.GetSkillByID(additionalText);
    }

    public ScenarioEvent GetEvent()
    {
        if (behaviorType != Behavior.TYPE.EVENT) return null;
        return GameController.Instance.eventManager.GetEventByID(additionalText);
    }

    public int GetSerializedStartTime()
    {
        return GameController.GetSerializedTime(startDay, startTime);
    }

    public int GetSerializedEndTime()
    {
        return GameController.GetSerializedTime(endDay, endTime);
    }

    /// <summary>
    /// Number of cells, both ends included. For example, cells 10 to 12 give 3.
    /// </summary>
    public int GetLength()
    {
        return GetSerializedEndTime() - GetSerializedStartTime() + 1;
    }

    public string GetNameText()
    {
        return GetBehavior().name;
    }

    /// <summary>
    /// The end shows the cell after the last one, e.g. cells 18 to 21 give "9時～11時". An item that
    /// spans days shows the dates too.
    /// </summary>
    public string GetRangeText()
    {
        if (startDay == endDay)
        {
            return GameController.TimeToStrings(startTime) + "～" + GameController.TimeToStrings(endTime + 1);
        }

        int day, time, month, dayInMonth;
        GameController.SerializedTimeToDayTime(GetSerializedEndTime() + 1, out day, out time);
        GameController.DaysToMonthDay(startDay, out month, out dayInMonth);
        string text = GameController.MonthDayTimeToStrings(month, dayInMonth, startTime) + "～";
        GameController.DaysToMonthDay(day, out month, out dayInMonth);
        return text + GameController.MonthDayTimeToStrings(month, dayInMonth, time);
    }

    /// <summary>
    /// A copy with a new ID, used when an item is split.
    /// </summary>
    public ScheduleItem Clone()
    {
        ScheduleItem item = (ScheduleItem)MemberwiseClone();
        item.ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
        return item;
    }

    public void SetRange(int startSerialized, int endSerialized)
    {
        GameController.SerializedTimeToDayTime(startSerialized, out startDay, out startTime);
        GameController.SerializedTimeToDayTime(endSerialized, out endDay, out endTime);
    }
}
