using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The weekly routine editor. Adding a routine: the behavior (with its home job or skill), then
/// its time range here, then the weekdays and priority in DailyConfirmWindow. A routine's row opens
/// DailyConfirmWindow to change priority or weekdays, move it or delete it. An ARBEIT job's
/// routine is locked.
/// </summary>
public class TimeTableUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;
    [SerializeField]
    private TMP_Text textWeekday;
    [SerializeField]
    private Transform listBase;
    [SerializeField]
    private GameObject dailyItemPrefab;
    [SerializeField]
    private GameObject pickerBase;
    [SerializeField]
    private TMP_Text textPicker;
    [SerializeField]
    private DailyConfirmWindow dailyConfirmWindow;
    [SerializeField]
    private DailySchedulePanel dailySchedulePanel;

    private GeneralCallback callback;
    /// <summary>
    /// The weekdays whose routines are listed, index 0 = Monday.
    /// </summary>
    private bool[] shownDays = new bool[7];
    // Kept in step with the rows.
    private List<DailySchedule> shownSchedules = new List<DailySchedule>();

    // The range being picked, for a new routine or for the one being moved.
    private bool isPicking = false;
    private Behavior pickBehavior;
    private string pickText;
    private DailySchedule movingSchedule;
    private int pickStart;
    private int pickEnd;

    public void Show(GeneralCallback callback_)
    {
        callback = callback_;

        popupWindow.SetHidden();
        for (int i = 0; i < 7; i++)
        {
            shownDays[i] = true;
        }
        EndPicking();
        ShowSchedules();

        gameObject.SetActive(true);
        popupWindow.Show(delegate {
            GameController gameController = GameController.Instance;
            if (gameController.isTutorial && gameController.tutorialFlagIndex == 51)
            {
                gameController.ClearTutorialFlag(51);
            }
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowSchedules()
    {
        string days = "";
        for (int i = 0; i < 7; i++)
        {
            if (shownDays[i]) days += GameController.WEEKDAY_NAMES[i];
        }
        textWeekday.text = days;

        // With every day shown, a routine with no day on is listed too, so it can still be changed.
        bool allDays = System.Array.IndexOf(shownDays, false) < 0;
        shownSchedules.Clear();
        ListRows.Clear(listBase);
        foreach (DailySchedule dailySchedule in GameController.Instance.scheduleManager.GetDailySchedules())
        {
            bool shown = allDays;
            days = "";
            for (int i = 0; i < 7; i++)
            {
                shown |= shownDays[i] && dailySchedule.weekDays[i];
                if (dailySchedule.weekDays[i]) days += GameController.WEEKDAY_NAMES[i];
            }
            if (!shown) continue;

            string text = string.Format("{0} {1} {2} 優先度{3}", dailySchedule.GetRangeText(), dailySchedule.GetNameText(), days, dailySchedule.priority);
            if (dailySchedule.isLocked)
            {
                text += " 固定";
            }
            ListRows.AddText(dailyItemPrefab, listBase, string.Format("DailyItem{0:D2}", shownSchedules.Count), text);
            shownSchedules.Add(dailySchedule);
        }
    }

    /// <summary>
    /// From the weekday header (ExclusiveButton): a left click lists only that day's routines, a
    /// right click adds or removes the day.
    /// </summary>
    public void OnWeekday(int index, bool rightClick)
    {
        SoundManager.PlayClickSE();
        if (rightClick)
        {
            shownDays[index] = !shownDays[index];
        }
        else
        {
            for (int i = 0; i < 7; i++)
            {
                shownDays[i] = i == index;
            }
        }
        ShowSchedules();
    }

    public void ShowDescription(int index)
    {
        if (index >= shownSchedules.Count) return;
        dailySchedulePanel.ShowDailySchedule(shownSchedules[index]);
    }

    public void HideDescription()
    {
        dailySchedulePanel.Hide();
    }

    /// <summary>
    /// Opens a routine in DailyConfirmWindow: OK keeps the priority and weekdays set there.
    /// </summary>
    public void OnSelect(int index)
    {
        if (isPicking || index >= shownSchedules.Count) return;

        SoundManager.PlaySelectButtonSE();
        DailySchedule dailySchedule = shownSchedules[index];
        ScheduleManager scheduleManager = GameController.Instance.scheduleManager;
        dailyConfirmWindow.Show(dailySchedule, (int result) =>
        {
            switch ((DailyConfirmWindow.DAILY_RESULT)result)
            {
                case DailyConfirmWindow.DAILY_RESULT.OK:
                    // A locked routine cannot be changed in the window. Others are edited in place.
                    if (dailySchedule.isLocked) break;
                    SetFromConfirmWindow(dailySchedule);
                    ShowSchedules();
                    break;
                case DailyConfirmWindow.DAILY_RESULT.DELETE:
                    scheduleManager.RemoveDailySchedule(dailySchedule);
                    ShowSchedules();
                    break;
                case DailyConfirmWindow.DAILY_RESULT.MOVE:
                    if (dailySchedule.isLocked)
                    {
                        GameController.Instance.uiManager.ShowMessageWindow("この日課は仕事を退職するまで移動できません");
                        break;
                    }
                    StartPicking(dailySchedule.GetBehavior(), dailySchedule.additionalText, dailySchedule);
                    break;
            }
        });
    }

    /// <summary>
    /// Weekdays off in the window mean every day.
    /// </summary>
    private void SetFromConfirmWindow(DailySchedule dailySchedule)
    {
        dailySchedule.priority = dailyConfirmWindow.curPriority;
        for (int i = 0; i < 7; i++)
        {
            dailySchedule.weekDays[i] = !dailyConfirmWindow.specifyWeekday || dailyConfirmWindow.daysOn[i];
        }
    }

    /// <summary>
    /// A new routine: the behavior, for a job the home job and for study the skill, then its range.
    /// </summary>
    public void OnAdd()
    {
        if (isPicking) return;

        SoundManager.PlayPushButtonSE();
        GameController gameController = GameController.Instance;
        gameController.uiManager.behaviorUI.ShowForDaily((int result) =>
        {
            if (result < 0) return;

            Behavior behavior = gameController.behaviorManager.GetBehavior((Behavior.TYPE)result);
            if (behavior.type == Behavior.TYPE.JOB)
            {
                gameController.uiManager.ShowJobUI(JobUI.MODE.HOMEWORK, (job, jobResult) =>
                {
                    if (job != null) StartPicking(behavior, job.ID, null);
                });
            }
            else if (behavior.type == Behavior.TYPE.SKILLSTUDY)
            {
                gameController.uiManager.ShowSkillUI((int skillResult) =>
                {
                    if (skillResult >= 0) StartPicking(behavior, gameController.skillManager.GetSkill((Skill.TYPE)skillResult).ID, null);
                });
            }
            else
            {
                StartPicking(behavior, "", null);
            }
        });
    }

    private void StartPicking(Behavior behavior, string additionalText, DailySchedule moving)
    {
        isPicking = true;
        pickBehavior = behavior;
        pickText = additionalText;
        movingSchedule = moving;
        if (moving != null)
        {
            pickStart = moving.startTime;
            pickEnd = moving.endTime;
        }
        else
        {
            pickStart = GameController.Instance.curTime;
            pickEnd = (pickStart + Mathf.Max(1, behavior.duration) - 1) % GameController.TIMECELLS_IN_DAY;
        }
        pickerBase.SetActive(true);
        ShowPicker();
    }

    private void EndPicking()
    {
        isPicking = false;
        movingSchedule = null;
        pickerBase.SetActive(false);
    }

    private void ShowPicker()
    {
        textPicker.text = pickBehavior.name + " " + TimeUI.GetRangeText(pickStart, pickEnd);
    }

    /// <summary>
    /// The first cell (0-47, two an hour); the range keeps its length.
    /// </summary>
    public void OnSelectStart(int cell)
    {
        if (!isPicking) return;

        SoundManager.PlayClickSE();
        int length = GameController.GetElapsedTimePossiblyOverDay(pickStart, pickEnd);
        pickStart = cell;
        pickEnd = (cell + length - 1) % GameController.TIMECELLS_IN_DAY;
        ShowPicker();
    }

    /// <summary>
    /// The last cell (0-47); one before the start crosses midnight.
    /// </summary>
    public void OnSelectEnd(int cell)
    {
        if (!isPicking) return;

        SoundManager.PlayClickSE();
        pickEnd = cell;
        ShowPicker();
    }

    /// <summary>
    /// Confirms the range: a moved routine takes it at once; a new one goes on to DailyConfirmWindow,
    /// whose cancel comes back here.
    /// </summary>
    public void OnOk()
    {
        if (!isPicking) return;

        SoundManager.PlayPositiveSE();
        GameController gameController = GameController.Instance;
        ScheduleManager scheduleManager = gameController.scheduleManager;
        if (movingSchedule != null)
        {
            scheduleManager.MoveDailySchedule(movingSchedule, pickStart);
            // The move keeps the old length; the end picked here replaces it.
            movingSchedule.endTime = pickEnd;
            EndPicking();
            ShowSchedules();
            return;
        }

        dailyConfirmWindow.Show(pickBehavior, pickStart, pickEnd, (bool result) =>
        {
            if (!result) return;

            DailySchedule dailySchedule = new DailySchedule();
            dailySchedule.behaviorType = pickBehavior.type;
            dailySchedule.additionalText = pickText;
            dailySchedule.startTime = pickStart;
            dailySchedule.endTime = pickEnd;
            SetFromConfirmWindow(dailySchedule);
            scheduleManager.AddDailySchedule(dailySchedule);
            EndPicking();
            ShowSchedules();

            if (gameController.isTutorial && gameController.tutorialFlagIndex == 58)
            {
                gameController.ClearTutorialFlag(58);
            }
        });
    }

    /// <summary>
    /// Leaves the range picking; nothing changes.
    /// </summary>
    public void OnCancel()
    {
        if (!isPicking) return;

        SoundManager.PlayNegativeSE();
        EndPicking();
    }

    public void OnClose()
    {
        GeneralCallback cb = callback;
        callback = null;
        if (cb == null) return;

        SoundManager.PlayNegativeSE();
        EndPicking();
        dailySchedulePanel.Hide();
        popupWindow.Hide(delegate {
            Hide();
            // The life screen shows the next routine as edited here.
            GameController.Instance.uiManager.lifeUI.UpdateNextDailySchedule();
            cb();
        });
    }
}
