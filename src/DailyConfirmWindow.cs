/*
 * Shows a popup for confirming a daily routine entry, in one of three forms chosen by the Show
 * overload: a new entry built from a behavior and a time range, an existing ScheduleItem with
 * given weekdays, or a saved DailySchedule that also offers Move and Delete. The first two forms
 * report through ResultCallback with true or false. The DailySchedule form reports through
 * ListCallback with a DAILY_RESULT cast to int. Which callback the OK and Cancel buttons use
 * depends on whether curDailySchedule is set. The chosen weekday mode, days and priority are left
 * in the public fields specifyWeekday, daysOn and curPriority. For an ARBEIT job, the weekday,
 * priority and delete controls refuse input.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyConfirmWindow : MonoBehaviour
{
    /// <summary>
    /// Sent as an int to dailyCallback in the DailySchedule form only. OK and CANCEL come from the
    /// shared buttons, and MOVE and DELETE come from the buttons under buttonBase.
    /// </summary>
    public enum DAILY_RESULT
    {
        OK,
        CANCEL,
        DELETE,
        MOVE
    }
    
    [SerializeField]
    private PopupWindow popupWindow = null;
    [SerializeField]
    private TMP_Text textTitle = null;
    [SerializeField]
    private TMP_Text textTime = null;
    [SerializeField]
    private TMP_Text textPriority = null;
    [SerializeField]
    private Toggle toggleWeekday = null;
    [SerializeField]
    private Toggle[] toggleDays = null;
    [SerializeField]
    private GameObject buttonBase = null;
    [SerializeField]
    private GameObject daysBase = null;
    
    /// <summary>
    /// Receives true for OK and false for Cancel, in the two forms that leave curDailySchedule
    /// null.
    /// </summary>
    private ResultCallback callback = null;
    /// <summary>
    /// Receives a DAILY_RESULT as int. Only the DailySchedule form sets it, so it is only called
    /// while curDailySchedule is non-null.
    /// </summary>
    private ListCallback dailyCallback = null;
    
    private Behavior curBehavior = null;
    private ScheduleItem curScheduleItem = null;
    private DailySchedule curDailySchedule = null;
    private int curStartTime = 0;
    private int curEndTime = 0;
    /// <summary>
    /// When false, the entry applies to every day. When true, only the days marked in daysOn apply.
    /// </summary>
    public bool specifyWeekday = false;
    /// <summary>
    /// Seven entries in the same order as toggleDays. OK overwrites them from the toggles, and the
    /// ScheduleItem and DailySchedule forms fill them when opened.
    /// </summary>
    public bool[] daysOn = { true, true, true, true, true, true, true };
    public int curPriority = 0;

    /// <summary>
    /// True only when the shown entry's job has category ARBEIT. It makes the weekday toggle, the
    /// priority buttons and Delete refuse input.
    /// </summary>
    private bool isArbeit = false;
    private Job curJob = null;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Opens the window for a new entry. InitValue supplies the defaults: every day on, weekday
    /// selection off, and priority at MIN_PRIORITY. All day toggles are re-enabled, since an
    /// earlier ARBEIT entry may have disabled them.
    /// </summary>
    public void Show(Behavior behavior, int startTIme, int endTime, ResultCallback callback_)
    {
        callback = callback_;
        curBehavior = behavior;

        popupWindow.SetHidden();

        curScheduleItem = null;
        curDailySchedule = null;
        // A new entry is no job's routine, whatever routine the window showed last.
        curJob = null;
        isArbeit = false;
        curStartTime = startTIme;
        curEndTime = endTime;

        textTitle.text = behavior.name;
        textTime.text = TimeUI.GetRangeText(curStartTime, curEndTime);

        // Move and Delete belong to the DailySchedule form only.
        buttonBase.SetActive(false);

        InitValue();
        textPriority.text = string.Format("{0}", curPriority);
        toggleWeekday.interactable = true;
        for (int i = 0; i < 7; i++)
        {
            toggleDays[i].interactable = true;
        }

        gameObject.SetActive(true);
        popupWindow.Show(() => { });
    }

    /// <summary>
    /// Opens the window for an existing schedule item. weekdays needs at least seven entries, which
    /// are copied into daysOn and the day toggles.
    /// </summary>
    public void Show(ScheduleItem scheduleItem, bool[] weekdays, ResultCallback callback_)
    {
        callback = callback_;
        popupWindow.SetHidden();

        curBehavior = scheduleItem.GetBehavior();
        curScheduleItem = scheduleItem;
        curDailySchedule = null;
        curPriority = scheduleItem.priority;

        textTime.text = scheduleItem.GetRangeText();
        textPriority.text = string.Format("{0}", curPriority);
        
        buttonBase.SetActive(false);

        // A job entry counts as ARBEIT only if GetJob returns a job of that category. A non-job
        // entry clears curJob, so the title carries no job name.
        if(curScheduleItem.behaviorType == Behavior.TYPE.JOB)
        {
            curJob = curScheduleItem.GetJob();
            if (curJob != null && curJob.category == Job.CATEGORY.ARBEIT)
            {
                isArbeit = true;
            }
            else
            {
                isArbeit = false;
            }
        }
        else
        {
            curJob = null;
            isArbeit = false;
        }

        if (curJob != null)
        {
            textTitle.text = scheduleItem.GetNameText() + "(" + curJob.name + ")";
        }
        else
        {
            textTitle.text = scheduleItem.GetNameText();
        }

        // The priority label keeps the item's own value set above, while InitValue resets
        // curPriority. Up and Down then read and write the item's priority directly.
        InitValue();

        // An ARBEIT job's days are fixed, so both the weekday toggle and each day toggle are
        // disabled in the loop below.
        toggleWeekday.interactable = !isArbeit;

        bool allDaysOn = true;
        for (int i = 0; i < 7; i++)
        {
            daysOn[i] = weekdays[i];
            toggleDays[i].isOn = weekdays[i];
            toggleDays[i].interactable = !isArbeit;
            // allDaysOn stays true only when all seven days are on. The toggle is then off, meaning "every
            // day".
            if (!weekdays[i]) { allDaysOn = false; }
        }
        toggleWeekday.isOn = !allDaysOn;
        // Copies the toggle into specifyWeekday and daysBase, and plays a click. For an ARBEIT job
        // it plays the negative sound and returns early instead, so daysBase stays hidden as
        // InitValue left it.
        OnToggleWeekday();

        gameObject.SetActive(true);
        // Tutorial step 56 is cleared only after the popup has finished opening.
        popupWindow.Show(() =>
        {
            GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
            if (gameController.isTutorial && gameController.tutorialFlagIndex == 56)
            {
                gameController.ClearTutorialFlag(56);
            }
        });
    }

    /// <summary>
    /// Opens the window for a saved daily routine. It does not call InitValue; it sets priority,
    /// days and weekday mode straight from dailySchedule, and it shows the Move and Delete buttons.
    /// </summary>
    public void Show(DailySchedule dailySchedule, ListCallback callback_)
    {
        dailyCallback = callback_;
        popupWindow.SetHidden();

        curBehavior = dailySchedule.GetBehavior();
        curScheduleItem = null;
        curDailySchedule = dailySchedule;
        curPriority = dailySchedule.priority;

        textTime.text = curDailySchedule.GetRangeText();

        buttonBase.SetActive(true);

        if (curDailySchedule.behaviorType == Behavior.TYPE.JOB)
        {
            curJob = curDailySchedule.GetJob();
            if (curJob != null && curJob.category == Job.CATEGORY.ARBEIT)
            {
                isArbeit = true;
            }
            else
            {
                isArbeit = false;
            }
        }
        else
        {
            curJob = null;
            isArbeit = false;
        }

        if(curJob != null)
        {
            textTitle.text = curBehavior.name + "(" + curJob.name + ")";
        }
        else
        {
            textTitle.text = curBehavior.name;
        }
        
        toggleWeekday.interactable = !isArbeit;

        // The meaning is reversed from the ScheduleItem form: anyDayOff becomes true when any day is off,
        // so weekday selection is on. daysBase is set here instead of through OnToggleWeekday, so
        // no sound plays.
        bool anyDayOff = false;
        for (int i = 0; i < 7; i++)
        {
            daysOn[i] = curDailySchedule.weekDays[i];
            toggleDays[i].isOn = daysOn[i];
            toggleDays[i].interactable = !isArbeit;
            if (!daysOn[i]) { anyDayOff = true; }
        }

        specifyWeekday = anyDayOff;
        toggleWeekday.isOn = specifyWeekday;
        daysBase.SetActive(specifyWeekday);
        
        textPriority.text = string.Format("{0}", curPriority);

        gameObject.SetActive(true);
        popupWindow.Show(() => { });
    }
    
    private void SetJob()
    {
        
    }

    /// <summary>
    /// Resets the editable state: weekday selection off with the day panel hidden, every day on,
    /// and priority at MIN_PRIORITY. The first two Show forms call it before applying their own
    /// values.
    /// </summary>
    private void InitValue()
    {
        specifyWeekday = false;
        curPriority = ScheduleItem.MIN_PRIORITY;
        for (int i = 0; i < 7; i++)
        {
            toggleDays[i].isOn = true;
            daysOn[i] = true;
        }
        toggleWeekday.isOn = false;
        daysBase.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// daysOn is refreshed from the toggles only here, so day changes followed by Cancel never
    /// reach daysOn. The callback runs only after the popup's hide transition ends.
    /// </summary>
    public void OnButtonOk()
    {
        SoundManager.PlayPositiveSE();

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        // Tutorial step 58 only swaps the UI mask for the mask panel here; the flag is not cleared
        // in this method.
        if (gameController.isTutorial && gameController.tutorialFlagIndex == 58)
        {
            gameController.uiManager.HideUIMask();
            gameController.uiManager.ShowMaskPanel();
        }

        for (int i = 0; i < 7; i++)
        {
            daysOn[i] = toggleDays[i].isOn;
        }

        // A set curDailySchedule means the window was opened by the DailySchedule form, so the
        // integer callback is used.
        if (curDailySchedule != null)
        {
            popupWindow.Hide(() =>
            {
                Hide();
                dailyCallback((int)DAILY_RESULT.OK);
            });
        }
        else
        {
            popupWindow.Hide(() =>
            {
                Hide();
                callback(true);
            });
        }
    }

    /// <summary>
    /// Leaves daysOn and the other public fields as they were, apart from any priority already
    /// changed by Up or Down.
    /// </summary>
    public void OnButtonCancel()
    {
        SoundManager.PlayNegativeSE();

        if (curDailySchedule != null)
        {
            popupWindow.Hide(() =>
            {
                Hide();
                dailyCallback((int)DAILY_RESULT.CANCEL);
            });
        }
        else
        {
            popupWindow.Hide(() =>
            {
                Hide();
                callback(false);
            });
        }
    }

    /// <summary>
    /// Also called directly by the ScheduleItem form of Show, so tutorial step 57 can be cleared
    /// from there as well as from a click.
    /// </summary>
    public void OnToggleWeekday()
    {
        if (isArbeit)
        {
            SoundManager.PlayNegativeSE();
            return;
        }

        SoundManager.PlayClickSE();
        specifyWeekday = toggleWeekday.isOn;
        daysBase.SetActive(specifyWeekday);

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        if (gameController.isTutorial && gameController.tutorialFlagIndex == 57)
        {
            gameController.uiManager.HideUIMask();
            gameController.uiManager.ShowGuideUI(-1);
            gameController.uiManager.ShowMaskPanel();
            gameController.ClearTutorialFlag(57);
        }
    }

    /// <summary>
    /// With a ScheduleItem shown, the item's own priority changes at once, before OK or Cancel, and
    /// curPriority mirrors it. Otherwise only curPriority changes. The value is capped at
    /// MAX_PRIORITY: a press at the maximum leaves it unchanged but still plays the click.
    /// </summary>
    public void OnButtonUp()
    {
        if (isArbeit)
        {
            SoundManager.PlayNegativeSE();
            return;
        }

        SoundManager.PlayClickSE();

        if (curScheduleItem != null)
        {
            if (curScheduleItem.priority < ScheduleItem.MAX_PRIORITY)
            {
                curScheduleItem.priority++;
            }
            textPriority.text = string.Format("{0}", curScheduleItem.priority);
            curPriority = curScheduleItem.priority;
        }
        else
        {
            if (curPriority < ScheduleItem.MAX_PRIORITY)
            {
                curPriority++;
            }
            textPriority.text = string.Format("{0}", curPriority);
        }
    }

    /// <summary>
    /// Mirror of OnButtonUp with a floor of MIN_PRIORITY. For example, at MIN_PRIORITY + 1, two
    /// presses give MIN_PRIORITY both times.
    /// </summary>
    public void OnButtonDown()
    {
        if (isArbeit)
        {
            SoundManager.PlayNegativeSE();
            return;
        }

        SoundManager.PlayClickSE();

        if (curScheduleItem != null)
        {
            if (curScheduleItem.priority > ScheduleItem.MIN_PRIORITY)
            {
                curScheduleItem.priority--;
            }
            textPriority.text = string.Format("{0}", curScheduleItem.priority);
            curPriority = curScheduleItem.priority;
        }
        else
        {
            if (curPriority > ScheduleItem.MIN_PRIORITY)
            {
                curPriority--;
            }
            textPriority.text = string.Format("{0}", curPriority);
        }
    }
    
    /// <summary>
    /// Has no isArbeit check, so any entry in the DailySchedule form can be moved.
    /// </summary>
    public void OnButtonMove()
    {
        SoundManager.PlayPushButtonSE();
        popupWindow.Hide(() =>
        {
            Hide();
            dailyCallback((int)DAILY_RESULT.MOVE);
        });
    }

    /// <summary>
    /// Only the DailySchedule form can delete. An ARBEIT job shows a message and returns without
    /// asking. Any other job is named with a fixed prefix and the job name in parentheses.
    /// </summary>
    public void OnButtonDelete()
    {
        if (curDailySchedule == null)
        {
            return;
        }

        SoundManager.PlayNegativeSE();

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        string behaviorName = curBehavior.name;
        if (curJob != null)
        {
            if (isArbeit)
            {
                gameController.uiManager.ShowMessageWindow("この日課は仕事を退職するまで削除できません");
                return;
            }

            behaviorName = "在宅ワーク(" + curJob.name + ")";
        }

        string confirm = behaviorName + "を削除します。よろしいですか？";
        // Any answer other than YES leaves the window open with nothing changed.
        gameController.uiManager.yesNoWindow.Show(confirm, (result) =>
        {
            if (result != (int)YesNoWindow.RESULT.YES)
            {
                return;
            }

            popupWindow.Hide(() =>
            {
                Hide();
                dailyCallback((int)DAILY_RESULT.DELETE);
            });
        });
    }
}
