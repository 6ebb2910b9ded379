using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scheduled items and the weekly routines (日課), and answers what is scheduled at a
/// cell. Times are serialized cells (day * 48 + cell), ends included.
///
/// Each cell goes to the item of the highest priority covering it. A routine covers its cells on
/// each day whose weekday is on, at its own priority, and gives way to a directly scheduled item of
/// the same priority. A routine's occurrence on a day is an item with the ID "routineID-day"; it is
/// made afresh from the routine until it begins, so edits to the routine apply to it, and it is
/// stored in items (with dailyID set, from that cell on) once a lookup reaches it at the current
/// time. Once stored it stays as it is: it can be cut, removed, or edited like any item.
///
/// An item returned for the current time (or earlier) is first cut to the run of cells it really
/// takes, so that its start, end and length tell what plays; the cells it takes again after a
/// higher item go to a new item with the same content.
/// </summary>
public class ScheduleManager : MonoBehaviour
{
    [HideInInspector]
    public List<ScheduleItem> items = new List<ScheduleItem>();
    [HideInInspector]
    public List<DailySchedule> dailySchedules = new List<DailySchedule>();
    /// <summary>
    /// IDs ("routineID-day") of routine occurrences already stored or cancelled, so that they are
    /// not made again from the routine.
    /// </summary>
    [HideInInspector]
    public List<string> dailyItemIDs = new List<string>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //-------------------------
    // 予定の追加
    //-------------------------

    /// <summary>
    /// Adds an item from start to end (inclusive). Scheduled items overlapping it are removed and
    /// returned in removed (never null). Routines are not removed: they keep the cells where their
    /// priority is higher. The caller sets priority and additionalText afterwards.
    /// </summary>
    public ScheduleItem AddSchedule(int startDay, int startTime, int endDay, int endTime, Behavior behavior, out ScheduleItem[] removed)
    {
        return AddItem(GameController.GetSerializedTime(startDay, startTime), GameController.GetSerializedTime(endDay, endTime),
            behavior.type, out removed);
    }

    /// <summary>
    /// Puts the behavior in from now for its duration, in place of what is scheduled there: every
    /// overlapping item and routine occurrence is removed (the running one included) and returned
    /// in removed. Returns null, with nothing removed, when the running item has MAX_PRIORITY.
    /// </summary>
    public ScheduleItem AddScheduleToNow(Behavior behavior, out ScheduleItem[] removed)
    {
        GameController gameController = GameController.Instance;
        int start = gameController.totalTime;
        int end = start + behavior.duration - 1;

        ScheduleItem cur = GetScheduleAt(start);
        if (cur != null && cur.priority >= ScheduleItem.MAX_PRIORITY)
        {
            removed = new ScheduleItem[0];
            return null;
        }

        List<ScheduleItem> list = new List<ScheduleItem>();
        foreach (ScheduleItem item in items.ToArray())
        {
            if (IsOverlapped(item, start, end))
            {
                items.Remove(item);
                list.Add(item);
            }
        }
        // まだ始まっていない日課は取り消し
        foreach (ScheduleItem item in GetDailyItems(start, end))
        {
            dailyItemIDs.Add(item.ID);
            list.Add(item);
        }

        ScheduleItem newItem = NewItem(start, end, behavior.type);
        removed = list.ToArray();
        NotifyRemoved(removed);
        return newItem;
    }

    /// <summary>
    /// Appends the behavior for its duration after the last scheduled item, or from now when
    /// nothing is scheduled any more.
    /// </summary>
    public ScheduleItem AddScheduleToLast(Behavior behavior, out ScheduleItem[] removed)
    {
        int start = GameController.Instance.totalTime;
        foreach (ScheduleItem item in items)
        {
            if (item.GetSerializedEndTime() >= start)
            {
                start = item.GetSerializedEndTime() + 1;
            }
        }
        return AddItem(start, start + behavior.duration - 1, behavior.type, out removed);
    }

    /// <summary>
    /// Fills free cells from startSerialized: the item always takes the start cell and ends before
    /// the first later cell that something already takes, or at endSerialized. Nothing is removed.
    /// </summary>
    public ScheduleItem AddScheduleToLast(int startSerialized, int endSerialized, Behavior behavior, out ScheduleItem[] removed)
    {
        int end = startSerialized;
        while (end < endSerialized && FindAt(end + 1) == null)
        {
            end++;
        }

        removed = new ScheduleItem[0];
        return NewItem(startSerialized, end, behavior.type);
    }

    /// <summary>
    /// Schedules the event on the given day over its own hours, at top priority. A Behavior asset of
    /// type EVENT is needed to play it.
    /// </summary>
    public void AddScenarioEvent(ScenarioEvent.TYPE type, int day)
    {
        ScenarioEvent scenarioEvent = GameController.Instance.eventManager.GetEvent(type);
        int endDay = scenarioEvent.endTime < scenarioEvent.startTime ? day + 1 : day;
        ScheduleItem item = AddItem(GameController.GetSerializedTime(day, scenarioEvent.startTime),
            GameController.GetSerializedTime(endDay, scenarioEvent.endTime), Behavior.TYPE.EVENT, out _);
        item.additionalText = scenarioEvent.ID;
        item.priority = ScheduleItem.MAX_PRIORITY;
    }

    private ScheduleItem AddItem(int start, int end, Behavior.TYPE type, out ScheduleItem[] removed)
    {
        List<ScheduleItem> list = new List<ScheduleItem>();
        foreach (ScheduleItem item in items.ToArray())
        {
            if (!IsDaily(item) && IsOverlapped(item, start, end))
            {
                items.Remove(item);
                list.Add(item);
            }
        }

        ScheduleItem newItem = NewItem(start, end, type);
        removed = list.ToArray();
        NotifyRemoved(removed);
        return newItem;
    }

    private ScheduleItem NewItem(int start, int end, Behavior.TYPE type)
    {
        ScheduleItem item = new ScheduleItem();
        item.SetRange(start, end);
        item.behaviorType = type;
        items.Add(item);
        return item;
    }

    private void NotifyRemoved(ScheduleItem[] removed)
    {
        foreach (ScheduleItem item in removed)
        {
            GameController.Instance.OnScheduleRemoved(item);
        }
    }

    //-------------------------
    // 予定の取得
    //-------------------------

    public ScheduleItem GetCurrentSchedule()
    {
        return GetScheduleAt(GameController.Instance.totalTime);
    }

    /// <summary>
    /// The item in effect at the cell, or null. At the current time or earlier, a routine's
    /// occurrence is stored and the item is cut to the run of cells it takes; later cells give the
    /// item as it is, or a routine's occurrence made afresh and cut to its run.
    /// </summary>
    public ScheduleItem GetScheduleAt(int serialized)
    {
        ScheduleItem item = FindAt(serialized);
        if (item == null)
        {
            return null;
        }

        if (serialized > GameController.Instance.totalTime)
        {
            if (!items.Contains(item))
            {
                item.SetRange(GetRunStart(item, serialized), GetRunEnd(item, serialized));
            }
            return item;
        }

        // 今始まる日課を記録（それより前のセルは行われなかった）
        if (!items.Contains(item))
        {
            item.SetRange(Mathf.Max(item.GetSerializedStartTime(), serialized), item.GetSerializedEndTime());
            items.Add(item);
            dailyItemIDs.Add(item.ID);
        }
        Normalize(item, serialized);
        return item;
    }

    /// <summary>
    /// The stored item with that ID, or null. An item covering the current time that has lost it
    /// to another item counts as gone.
    /// </summary>
    public ScheduleItem GetScheduleByID(string ID)
    {
        ScheduleItem item = items.Find(i => i.ID == ID);
        if (item == null)
        {
            return null;
        }
        int now = GameController.Instance.totalTime;
        if (IsOverlapped(item, now, now) && GetScheduleAt(now) != item)
        {
            return null;
        }
        return item;
    }

    public Behavior GetBehaviorAt(int serialized)
    {
        ScheduleItem item = GetScheduleAt(serialized);
        if (item == null)
        {
            return null;
        }
        return item.GetBehavior();
    }

    /// <summary>
    /// The items in effect over the cells from..to (inclusive), each once, in time order. Never
    /// null.
    /// </summary>
    public ScheduleItem[] GetAllSchedulesInRange(int from, int to)
    {
        List<ScheduleItem> list = new List<ScheduleItem>();
        for (int t = from; t <= to; t++)
        {
            ScheduleItem item = GetScheduleAt(t);
            if (item != null && !list.Exists(i => i.ID == item.ID))
            {
                list.Add(item);
            }
        }
        return list.ToArray();
    }

    //-------------------------
    // 予定の削除
    //-------------------------

    /// <summary>
    /// Removes the item in effect at the cell (a routine's occurrence is cancelled for that day).
    /// Whatever lies under it then takes the cell.
    /// </summary>
    public void RemoveSchedulesAt(int serialized)
    {
        ScheduleItem item = GetScheduleAt(serialized);
        if (item == null)
        {
            return;
        }
        if (!items.Remove(item))
        {
            dailyItemIDs.Add(item.ID);
        }
    }

    /// <summary>
    /// Drops the items that ended before the day, and the record of older routine occurrences.
    /// </summary>
    public void RemoveScheduleBeforeDay(int day)
    {
        items.RemoveAll(i => i.endDay < day);
        dailyItemIDs.RemoveAll(id => int.Parse(id.Substring(id.LastIndexOf('-') + 1)) < day - 1);
    }

    /// <summary>
    /// Removes the study of the skill that is not over yet, and the routines studying it.
    /// </summary>
    public void RemoveScheduleForSkill(Skill skill)
    {
        int now = GameController.Instance.totalTime;
        items.RemoveAll(i => i.behaviorType == Behavior.TYPE.SKILLSTUDY && i.additionalText == skill.ID
            && i.GetSerializedEndTime() >= now);
        dailySchedules.RemoveAll(d => d.behaviorType == Behavior.TYPE.SKILLSTUDY && d.additionalText == skill.ID);
    }

    public void ClearSchedules()
    {
        items.Clear();
        dailyItemIDs.Clear();
    }

    public void ClearDailySchedules()
    {
        dailySchedules.Clear();
    }

    //-------------------------
    // 判定
    //-------------------------

    /// <summary>
    /// True when both items play the same thing (same behavior and the same job, item, skill...), so
    /// the behavior goes on from one to the other.
    /// </summary>
    public static bool IsExactSameSchedule(ScheduleItem a, ScheduleItem b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        return a.behaviorType == b.behaviorType && a.additionalText == b.additionalText;
    }

    /// <summary>
    /// True when something that makes the character clean is scheduled in the cells from
    /// serializedFrom to serializedFrom + cells.
    /// </summary>
    public bool IsThereChanceOfGettingClean(int serializedFrom, int cells)
    {
        Parameter clean = GameController.Instance.parameterManager.GetParameter(Parameter.TYPE.CLEAN);
        foreach (ScheduleItem item in GetAllSchedulesInRange(serializedFrom, serializedFrom + cells))
        {
            switch (item.behaviorType)
            {
                case Behavior.TYPE.SHOWER:
                case Behavior.TYPE.BATHING:
                case Behavior.TYPE.BRUSHTEETH:
                case Behavior.TYPE.CLEANSING:
                    return true;
            }
            if (item.GetBehavior().IsGoodForParameter(clean))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsThereChanceOfGettingDrink(int serializedFrom, int cells)
    {
        return IsScheduledInRange(Behavior.TYPE.DRINKING, serializedFrom, serializedFrom + cells);
    }

    public bool IsThereChanceOfGettingFood(int serializedFrom, int cells)
    {
        return IsScheduledInRange(Behavior.TYPE.EATING, serializedFrom, serializedFrom + cells);
    }

    private bool IsScheduledInRange(Behavior.TYPE type, int from, int to)
    {
        foreach (ScheduleItem item in GetAllSchedulesInRange(from, to))
        {
            if (item.behaviorType == type)
            {
                return true;
            }
        }
        return false;
    }

    //-------------------------
    // 日課
    //-------------------------

    public List<DailySchedule> GetDailySchedules()
    {
        return dailySchedules;
    }

    public void AddDailySchedule(DailySchedule dailySchedule)
    {
        dailySchedules.Add(dailySchedule);
    }

    /// <summary>
    /// Removes the routine and those of its stored items that have not begun yet.
    /// </summary>
    public void RemoveDailySchedule(DailySchedule dailySchedule)
    {
        dailySchedules.Remove(dailySchedule);
        RemoveDailyItemsNotBegun(dailySchedule);
    }

    /// <summary>
    /// Moves the routine to start at startTime, keeping its length (it may then cross midnight).
    /// Its stored items that have not begun yet are dropped, so the move applies to them.
    /// </summary>
    public void MoveDailySchedule(DailySchedule dailySchedule, int startTime)
    {
        int length = GameController.GetElapsedTimePossiblyOverDay(dailySchedule.startTime, dailySchedule.endTime);
        dailySchedule.startTime = startTime;
        dailySchedule.endTime = (startTime + length - 1) % GameController.TIMECELLS_IN_DAY;
        RemoveDailyItemsNotBegun(dailySchedule);
    }

    private void RemoveDailyItemsNotBegun(DailySchedule dailySchedule)
    {
        int now = GameController.Instance.totalTime;
        items.RemoveAll(i => i.dailyID == dailySchedule.ID && i.GetSerializedStartTime() > now);
    }

    /// <summary>
    /// The routine that starts next within a day from now: today's from now on, then tomorrow's
    /// before this time of day (LifeUI marks a start before now as 明日), otherwise null.
    /// </summary>
    public DailySchedule GetNearestDailySchedule()
    {
        GameController gameController = GameController.Instance;
        DailySchedule nearest = null;
        int nearestWait = 0;
        foreach (DailySchedule daily in dailySchedules)
        {
            // 今日の残り、または明日の今の時刻より前
            bool tomorrow = daily.startTime < gameController.curTime;
            int wait = daily.startTime - gameController.curTime + (tomorrow ? GameController.TIMECELLS_IN_DAY : 0);
            if (daily.IsOnWeekDay(gameController.totalDay + (tomorrow ? 1 : 0))
                && (nearest == null || wait < nearestWait))
            {
                nearest = daily;
                nearestWait = wait;
            }
        }
        return nearest;
    }

    //-------------------------
    // 内部処理
    //-------------------------

    private static bool IsDaily(ScheduleItem item)
    {
        return !string.IsNullOrEmpty(item.dailyID);
    }

    private static bool IsOverlapped(ScheduleItem item, int start, int end)
    {
        return item.GetSerializedStartTime() <= end && item.GetSerializedEndTime() >= start;
    }

    /// <summary>
    /// Whether a takes a cell from b: a higher priority, or the same priority with a a directly
    /// scheduled item and b a routine's.
    /// </summary>
    private static bool IsPrior(ScheduleItem a, ScheduleItem b)
    {
        if (a.priority != b.priority)
        {
            return a.priority > b.priority;
        }
        return !IsDaily(a) && IsDaily(b);
    }

    /// <summary>
    /// The item that takes the cell, stored or a routine's occurrence made afresh, or null. Nothing
    /// is changed. A routine's occurrence that was not stored when the time passed did not happen,
    /// so cells before now go to stored items only.
    /// </summary>
    private ScheduleItem FindAt(int serialized)
    {
        ScheduleItem found = null;
        foreach (ScheduleItem item in items)
        {
            if (IsOverlapped(item, serialized, serialized) && (found == null || IsPrior(item, found)))
            {
                found = item;
            }
        }
        // 過去のセルは記録済みの予定だけ（まだ記録されていない日課は起きなかった）
        if (serialized < GameController.Instance.totalTime)
        {
            return found;
        }
        foreach (ScheduleItem item in GetDailyItems(serialized, serialized))
        {
            if (found == null || IsPrior(item, found))
            {
                found = item;
            }
        }
        return found;
    }

    /// <summary>
    /// The occurrences of the routines overlapping from..to that are neither stored nor cancelled,
    /// made afresh from the routines. A routine crossing midnight covers the end of its day and the
    /// start of the next.
    /// </summary>
    private List<ScheduleItem> GetDailyItems(int from, int to)
    {
        List<ScheduleItem> list = new List<ScheduleItem>();
        int firstDay = Mathf.Max(0, from / GameController.TIMECELLS_IN_DAY - 1);
        int lastDay = to / GameController.TIMECELLS_IN_DAY;
        foreach (DailySchedule daily in dailySchedules)
        {
            for (int day = firstDay; day <= lastDay; day++)
            {
                string ID = daily.ID + "-" + day;
                if (!daily.IsOnWeekDay(day) || dailyItemIDs.Contains(ID))
                {
                    continue;
                }
                ScheduleItem item = new ScheduleItem();
                item.ID = ID;
                item.dailyID = daily.ID;
                item.startDay = day;
                item.startTime = daily.startTime;
                item.endDay = daily.endTime < daily.startTime ? day + 1 : day;
                item.endTime = daily.endTime;
                item.behaviorType = daily.behaviorType;
                item.priority = daily.priority;
                item.additionalText = daily.additionalText;
                if (IsOverlapped(item, from, to))
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }

    private bool IsInEffect(ScheduleItem item, int serialized)
    {
        ScheduleItem found = FindAt(serialized);
        return found != null && found.ID == item.ID;
    }

    private int GetRunStart(ScheduleItem item, int serialized)
    {
        int start = item.GetSerializedStartTime();
        while (serialized > start && IsInEffect(item, serialized - 1))
        {
            serialized--;
        }
        return serialized;
    }

    private int GetRunEnd(ScheduleItem item, int serialized)
    {
        int end = item.GetSerializedEndTime();
        while (serialized < end && IsInEffect(item, serialized + 1))
        {
            serialized++;
        }
        return serialized;
    }

    /// <summary>
    /// Cuts a stored item to the run of cells it takes around the cell. If it takes cells again
    /// after a higher item, those go to a new item from there to its old end.
    /// </summary>
    private void Normalize(ScheduleItem item, int serialized)
    {
        int end = item.GetSerializedEndTime();
        int runStart = GetRunStart(item, serialized);
        int runEnd = GetRunEnd(item, serialized);

        int next = runEnd + 1;
        while (next <= end && !IsInEffect(item, next))
        {
            next++;
        }
        if (next <= end)
        {
            ScheduleItem rest = item.Clone();
            rest.SetRange(next, end);
            items.Add(rest);
        }
        item.SetRange(runStart, runEnd);
    }
}
