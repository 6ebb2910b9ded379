using TMPro;
using UnityEngine;

/// <summary>
/// A day's timeline of schedule bands. Given a behavior it is also the time-range picker: a start
/// cell and an end cell (the length kept within the behavior's or job's limits) and a priority.
/// </summary>
public class TimeUI : MonoBehaviour
{
    /// <summary>
    /// endTime is inclusive; an end on the next day has endDay = startDay + 1. result is false
    /// when cancelled or when the day was only shown.
    /// </summary>
    public delegate void TimeCallback(bool result, int startDay, int startTime, int endDay, int endTime, int priority);

    [SerializeField]
    private PopupWindow popupWindow;
    [SerializeField]
    private TMP_Text textDate;
    [SerializeField]
    private Transform bandBase;
    [SerializeField]
    private GameObject bandPrefab;
    [SerializeField]
    private GameObject pickerBase;
    [SerializeField]
    private TMP_Text textBehavior;
    [SerializeField]
    private TMP_Text textRange;
    [SerializeField]
    private TMP_Text textPriority;

    private TimeCallback callback;
    /// <summary>
    /// null while the day is only shown.
    /// </summary>
    private Behavior behavior;
    private int curDay;
    // The picked range: serialized start cell and length in cells.
    private int start;
    private int length;
    private int minLength;
    private int maxLength;
    private int priority;

    /// <summary>
    /// Cells of a day, endTime inclusive, so the label ends at the next cell; an end before the
    /// start is on the next day. Written like DailySchedule.GetRangeText, e.g. 46 to 13 gives
    /// "23時～翌7時", since DailyConfirmWindow shows both in one label.
    /// </summary>
    public static string GetRangeText(int startTime, int endTime)
    {
        return GameController.TimeToStrings(startTime) + "～" + (endTime < startTime ? "翌" : "")
            + GameController.TimeToStrings(endTime + 1);
    }

    public void Show(int day, int startTime, Behavior behavior_, string jobID, TimeCallback callback_)
    {
        callback = callback_;
        behavior = behavior_;
        curDay = day;

        popupWindow.SetHidden();

        pickerBase.SetActive(behavior != null);
        if (behavior != null)
        {
            // A job's own limits replace the behavior's.
            Job job = string.IsNullOrEmpty(jobID) ? null : GameController.Instance.jobManager.GetJobByID(jobID);
            textBehavior.text = job != null ? behavior.name + "(" + job.name + ")" : behavior.name;
            minLength = Mathf.Max(1, job != null ? job.duration : behavior.duration);
            maxLength = Mathf.Max(minLength, job != null ? job.maxDuration : behavior.maxDuration);

            start = GameController.GetSerializedTime(day, startTime);
            length = minLength;
            priority = ScheduleItem.MIN_PRIORITY;
            ShowRange();
        }
        ShowDay();

        gameObject.SetActive(true);
        popupWindow.Show(delegate {
            GameController gameController = GameController.Instance;
            // Steps 2, 8 and 24 (a choice that leads here) and 51 (the clock) are cleared once the
            // screen is open.
            if (gameController.isTutorial)
            {
                switch (gameController.tutorialFlagIndex)
                {
                    case 2:
                    case 8:
                    case 24:
                    case 51:
                        gameController.ClearTutorialFlag(gameController.tutorialFlagIndex);
                        break;
                }
            }
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// One band per run of cells whose schedule is the same (ScheduleManager.IsExactSameSchedule),
    /// from now on: cells already past are left out.
    /// </summary>
    private void ShowDay()
    {
        int month, day;
        GameController.DaysToMonthDay(curDay, out month, out day);
        textDate.text = GameController.MonthWeekDayToStrings(month, day);

        ScheduleManager scheduleManager = GameController.Instance.scheduleManager;
        ListRows.Clear(bandBase);
        int count = 0;
        ScheduleItem bandItem = null;
        int totalTime = GameController.Instance.totalTime;
        int bandStart = 0;
        for (int t = 0; t <= GameController.TIMECELLS_IN_DAY; t++)
        {
            int serialized = GameController.GetSerializedTime(curDay, t);
            ScheduleItem item = t < GameController.TIMECELLS_IN_DAY && serialized >= totalTime ? scheduleManager.GetScheduleAt(serialized) : null;
            if (bandItem != null && ScheduleManager.IsExactSameSchedule(bandItem, item))
            {
                continue;
            }
            if (bandItem != null)
            {
                GameObject band = ListRows.Add(bandPrefab, bandBase, string.Format("TimeBand{0:D2}", count++));
                band.GetComponent<TimeBandIcon>().Show(bandItem, bandStart, t - 1);
            }
            bandItem = item;
            bandStart = t;
        }
    }

    private void ShowRange()
    {
        int month, day;
        GameController.DaysToMonthDay(start / GameController.TIMECELLS_IN_DAY, out month, out day);
        int end = start + length - 1;
        textRange.text = string.Format("{0} {1} ({2})", GameController.MonthWeekDayToStrings(month, day),
            GetRangeText(start % GameController.TIMECELLS_IN_DAY, end % GameController.TIMECELLS_IN_DAY), GameController.DurationToStrings(length));
        textPriority.text = string.Format("{0}", priority);
    }

    /// <summary>
    /// The timeline band of that behavior on the day shown (the tutorial guide points at it), or
    /// null.
    /// </summary>
    public TimeBandIcon GetScheduleIconByBehavior(Behavior.TYPE type)
    {
        for (int i = 0; i < bandBase.childCount; i++)
        {
            TimeBandIcon icon = bandBase.GetChild(i).GetComponent<TimeBandIcon>();
            if (icon.behaviorType == type)
            {
                return icon;
            }
        }
        return null;
    }

    public void OnPrevDay()
    {
        if (curDay <= GameController.Instance.totalDay)
        {
            SoundManager.PlayNegativeSE();
            return;
        }
        SoundManager.PlayPushButtonSE();
        curDay--;
        ShowDay();
    }

    public void OnNextDay()
    {
        if (curDay + 1 >= GameController.MAX_TOTAL_DAY)
        {
            SoundManager.PlayNegativeSE();
            return;
        }
        SoundManager.PlayPushButtonSE();
        curDay++;
        ShowDay();
    }

    /// <summary>
    /// A cell of the day shown (0-47, two an hour); the range keeps its shortest length from
    /// there. A cell already past is refused.
    /// </summary>
    public void OnSelectStart(int cell)
    {
        if (behavior == null) return;

        int serialized = GameController.GetSerializedTime(curDay, cell);
        if (serialized < GameController.Instance.totalTime)
        {
            SoundManager.PlayNegativeSE();
            return;
        }
        SoundManager.PlayClickSE();
        start = serialized;
        length = minLength;
        ShowRange();
    }

    /// <summary>
    /// The last cell of the range (0-47), at or after the start within a day; the length is held
    /// between the shortest and longest allowed.
    /// </summary>
    public void OnSelectEnd(int cell)
    {
        if (behavior == null) return;

        SoundManager.PlayClickSE();
        length = Mathf.Clamp(GameController.GetElapsedTimePossiblyOverDay(start % GameController.TIMECELLS_IN_DAY, cell), minLength, maxLength);
        ShowRange();
    }

    public void OnPriorityUp()
    {
        if (behavior == null) return;

        SoundManager.PlayClickSE();
        priority = Mathf.Min(priority + 1, ScheduleItem.MAX_PRIORITY);
        ShowRange();
    }

    public void OnPriorityDown()
    {
        if (behavior == null) return;

        SoundManager.PlayClickSE();
        priority = Mathf.Max(priority - 1, ScheduleItem.MIN_PRIORITY);
        ShowRange();
    }

    public void OnOk()
    {
        SoundManager.PlayPositiveSE();
        Close(behavior != null);
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        Close(false);
    }

    /// <summary>
    /// Also the forced close (UIManager.HideTimeUI); does nothing when the screen is not open.
    /// </summary>
    public void Close(bool result)
    {
        TimeCallback cb = callback;
        callback = null;
        if (cb == null) return;

        int startDay, startTime, endDay, endTime;
        GameController.SerializedTimeToDayTime(start, out startDay, out startTime);
        GameController.SerializedTimeToDayTime(start + length - 1, out endDay, out endTime);
        int chosenPriority = priority;
        popupWindow.Hide(delegate {
            Hide();
            cb(result, startDay, startTime, endDay, endTime, chosenPriority);
        });
    }
}
