/*
 * Drives the main life-screen HUD: clock, calendar, wallet, XP, parameter meters, homework quotas,
 * schedule panels, pop-up bubbles and a minigame slot, all read from GameController.Instance. At
 * its centre is a timed wait-command window: ShowWaitCommandWindow opens it, Update counts
 * COMMAND_WAIT seconds while lifeScene is not paused, and on expiry the window hides and
 * lifeScene.OnWaitExpired runs. Most button handlers share a pattern: save state in prevState,
 * call lifeScene.StartPause, open a UIManager dialog, then in its callback call EndPause and
 * BackToPrevState. Update also paces queued parameter and XP bubbles in time scaled by timeScale.
 * Show must supply a LifeScene before handlers that use lifeScene run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LifeUI : MonoBehaviour
{
    /// <summary>
    /// In the wait-command lifecycle the window moves SHOWING_WAIT_COMMAND to WAITING_COMMAND to
    /// HIDING_WAIT_COMMAND and then NONE. SELECTING_COMMAND and PAUSED mean another dialog has
    /// taken over. Update does per-frame work only in WAITING_COMMAND.
    /// </summary>
    private enum STATE
    {
        NONE = 0,
        SHOWING_WAIT_COMMAND,       //ウェイトコマンド出現中
        WAITING_COMMAND,            //ウェイトコマンド待ち
        HIDING_WAIT_COMMAND,        //ウェイトコマンド消失中
        SELECTING_COMMAND,          //ウェイトコマンド表示中
        BEHAVIOR,                   //アクション中
        PAUSED,                     //一時停止
    }
    /// <summary>
    /// COMMAND_WAIT is the countdown length in seconds. Update adds Time.deltaTime without
    /// GameController's timeScale, so the play-speed buttons do not change how long the window
    /// waits.
    /// </summary>
    private readonly float COMMAND_WAIT = 5f;
    /// <summary>
    /// The gap between queued parameter bubbles is GameController.TIME_SEL_DURATION times this
    /// factor. It is counted down in time multiplied by GameController.Instance.timeScale.
    /// </summary>
    private readonly float PARAMETER_CHANGE_INTERVAL = 0.04f;
    /// <summary>
    /// Both offsets are added to the y of a bubble's spawn point in GetMeterPos.
    /// </summary>
    private readonly float LOWER_PARAMETER_OFFSET = 50f;
    private readonly float ALTERNATE_PARAMETER_OFFSET = 25f;
    /// <summary>
    /// Gap in scaled time between consecutive XP bubbles when several are queued by AddXpBubble.
    /// </summary>
    private readonly float XP_BUBBLE_INTERVAL = 0.5f;

    // デバッグ用 ユーザー操作テストなどオート表示を切る
    public bool showParameterChange = true;
    /// <summary>
    /// ShowDetailInfo overwrites both flags with showDetailInfo, and Show calls it, so values set
    /// in the inspector last only until the screen is shown.
    /// </summary>
    public bool showScheduleChange = true;

    [SerializeField] private Transform clockShort;      //時計の短針
    [SerializeField] private Transform clockLong;       //時計の長針
    [SerializeField] private PopupWindow waitCommandWindow;     //ウェイトコマンド画面
    [SerializeField] private Slider waitCommandGuage;           //ウェイトコマンド時間ゲージ
    [SerializeField] private TMP_Text textTime;        //時刻
    [SerializeField] private TMP_Text textMonth;       //月
    [SerializeField] private TMP_Text textDay;         //日付
    [SerializeField] private TMP_Text textWeekday;     //曜日
    [SerializeField] private TMP_Text textRemain;      //ウェイトコマンド残り秒数
    [SerializeField] private TMP_Text textWallet;      //所持金
    [SerializeField] private TMP_Text textXP;          //経験値
    [SerializeField] private MilestoneWindow milestoneWindow;
    [SerializeField] private SkillGetWindow skillGetWindow;
    [SerializeField] private MeterBar[] meters;         //パラメーターメーター
    [SerializeField] private SchedulePanel schedulePanel;               //スケジュール表示パネル
    [SerializeField] private SchedulePanel nextSchedulePanel;           //次のスケジュール表示パネル
    [SerializeField] private SchedulePanel canceledSchedulePanel;  //キャンセルされたスケジュールの表示パネル
    [SerializeField] private ParamDescPanel[] descriptionPanels;
    [SerializeField] private GameObject parameterBubblePrefab;
    [SerializeField] private Transform bubbleBase;
    [SerializeField] private GameObject xpBubblePrefab;
    [SerializeField] private Transform xpBase;
    [SerializeField] private GameObject behaviorBase;
    [SerializeField] private TMP_Text behaviorTitle;
    [SerializeField] private TMP_Text behaviorDuration;
    [SerializeField] private BehaviorGuage behaviorGuage;
    [SerializeField] private GameObject dailyScheduleButton;
    [SerializeField] private TMP_Text textNextDailyName;
    [SerializeField] private TMP_Text textNextDailyTime;
    [SerializeField] private TMP_Text textMilestone;
    [SerializeField] private GameObject jobButton;
    [SerializeField] private GameObject skillButton;
    [SerializeField] private GameObject abilityButton;
    [SerializeField] private GameObject outfitButton;
    [SerializeField] private GameObject achievementButton;
    [SerializeField] private RectTransform parameterBase;
    [SerializeField] private Image[] playButtonImages;
    [SerializeField] private QuotaInfo[] quotaInfos;
    [SerializeField] private AchievementBubble achievementBubble;
    [SerializeField] private QuotaBubble quotaBubble;
    [SerializeField] private ChibiChara chibiChara;
    [SerializeField] private PopupWindow billPanel;
    [SerializeField] private TMP_Text textBill;
    [SerializeField] private BlinkIcon iconMental;
    [SerializeField] private BlinkIcon iconPhysical;
    /// <summary>
    /// ShowMiniGame parents each instantiated minigame under this transform.
    /// </summary>
    [SerializeField] public Transform miniGameBase;
    [SerializeField] public GameObject minigameButton;
    [SerializeField] private Image minigameImage;
    [SerializeField] private MinigameHelp minigameHelp;
    [SerializeField] private Telop telop;
    [SerializeField] private Image detailInfoImage;
    [SerializeField] private ContinueBubble continueBubble;
    [SerializeField] private InfoBubble infoBubble;
    [SerializeField] private Animator calenderAnimator;

    /// <summary>
    /// Show sets this and Hide clears it. Only Update's WAITING_COMMAND branch checks it for null.
    /// Every handler and callback that pauses or resumes dereferences it directly.
    /// </summary>
    public LifeScene lifeScene;

    private STATE state = STATE.NONE;           //状態
    private float waitCommandTimer = 0f;        //ウェイトコマンドの経過時間
    /// <summary>
    /// Handlers save this only when state is not PAUSED. When one dialog leads into another, the
    /// state to return to is therefore not overwritten with PAUSED.
    /// </summary>
    private STATE prevState;

    /// <summary>
    /// Queue of pending parameter bubbles. curParamChangeIndex points at the next one to show, and
    /// the array is set to null once the last is shown.
    /// </summary>
    private ParameterChangeItem[] parameterChangeItems;
    private float paramTimer = 0f;

    // 経験値獲得吹き出し表示
    private float xpTimer = 0f;

    private int curParamChangeIndex = 0;

    /// <summary>
    /// Holds the truncated remaining seconds, so the label shows one more. Example:
    /// waitCommandTimer 0.3 gives (int)4.7 = 4, which is displayed as 5.
    /// </summary>
    private int curRemainSec = 0;               //ウエイト残り秒数

    /// <summary>
    /// True while the wait window is hidden for another dialog. Dialog callbacks check it to decide
    /// whether to reopen the window. The window's show callbacks check it so they do not switch to
    /// WAITING_COMMAND.
    /// </summary>
    private bool waitCommandPaused = false;

    /// <summary>
    /// These flags remember the last zero/non-zero result for each value, so CheckParameterEmpty
    /// starts or stops a blink only when the value crosses zero.
    /// </summary>
    private bool isMentalEmpty = false;
    private bool isPhysicalEmpty = false;

    /// <summary>
    /// The info toggle. It gates schedule panels and parameter bubbles through the two debug flags
    /// that ShowDetailInfo copies it into.
    /// </summary>
    private bool showDetailInfo = false;

    /// <summary>
    /// Holds at most one live minigame instance. It is replaced, hidden or aborted through the
    /// minigame methods below.
    /// </summary>
    private MiniGame curMiniGame;

    /// <summary>
    /// Bubbles still on screen. Keeping them here lets ClearParamBubble destroy them before their
    /// own finish callbacks run.
    /// </summary>
    private List<ParameterBubble> paramBubbles = new List<ParameterBubble>();
    private List<XPBubble> xpBubbles = new List<XPBubble>();
    /// <summary>
    /// XP values waiting for their turn. Update shows the head of the list each time xpTimer runs
    /// out.
    /// </summary>
    private List<int> xpList = new List<int>();

    private void Start()
    {
        // ShowClock reads GameController.Instance, so the controller must already exist when Start
        // runs.
        ShowClock(0f);
    }
    private void Update()
    {
        switch (state)
        {
            case STATE.WAITING_COMMAND:
                // The countdown freezes while lifeScene is paused. Without a lifeScene it never
                // advances.
                if (lifeScene != null && !lifeScene.paused)
                {
                    waitCommandTimer += Time.deltaTime;
                    if (waitCommandTimer >= COMMAND_WAIT)
                    {
                        // Switching to HIDING_WAIT_COMMAND before starting the hide animation
                        // stops this branch from firing again on later frames. The hide callback
                        // then returns to NONE and reports the expiry.
                        state = STATE.HIDING_WAIT_COMMAND;
                        waitCommandGuage.value = 1;
                        textRemain.text = "あと0";
                        waitCommandWindow.Hide(() =>
                        {
                            state = STATE.NONE;
                            lifeScene.OnWaitExpired();
                        });
                    }
                    else
                    {
                        // The ratio rises from 0 to 1 as time passes, so the gauge fills up
                        // instead of draining.
                        float ratio = waitCommandTimer / COMMAND_WAIT;
                        waitCommandGuage.value = ratio;
                        int remainSec = (int)(COMMAND_WAIT - waitCommandTimer);
                        // The tick sound and label update only when the whole-second value
                        // changes. Example: at timer 1.9 remainSec is 3; at 2.01 it becomes 2, the
                        // sound plays and the label shows 3.
                        if (curRemainSec != remainSec)
                        {
                            SoundManager.PlaySE(SoundManager.SE_TYPE.POP3);
                            curRemainSec = remainSec;
                            textRemain.text = string.Format("あと{0}", (curRemainSec + 1));
                        }
                    }
                }
                break;
            case STATE.SHOWING_WAIT_COMMAND:
                break;
            case STATE.HIDING_WAIT_COMMAND:
                break;
            case STATE.SELECTING_COMMAND:
                break;
        }
        // パラメータ表示
        if (parameterChangeItems != null && curParamChangeIndex < parameterChangeItems.Length)
        {
            // At play speed 0 the scaled delta is zero, so queued parameter bubbles wait until
            // play resumes.
            float deltaTime = Time.deltaTime * GameController.Instance.timeScale;
            paramTimer -= deltaTime;
            if (paramTimer <= 0f)
            {
                ParameterChangeItem item = parameterChangeItems[curParamChangeIndex];
                ShowParameterBubble(item.parameter, item.value, item.setValue);
                ShowParameter(item.parameter.type, true);
                paramTimer = 0f;
                curParamChangeIndex++;
                // After the last item the queue is dropped and the index reset, so the next
                // ShowParameterBubbles call starts a fresh queue instead of merging.
                if (curParamChangeIndex >= parameterChangeItems.Length)
                {
                    parameterChangeItems = null;
                    curParamChangeIndex = 0;
                }
                else
                {
                    paramTimer = GameController.TIME_SEL_DURATION * PARAMETER_CHANGE_INTERVAL;
                }
            }
        }

        // Runs every frame. The empty-value blink therefore follows parameter changes made
        // anywhere, not only those reported through bubbles.
        CheckParameterEmpty();

        // A positive xpTimer means a bubble was shown recently. The timer restarts only while more
        // values wait, so an idle queue leaves it at 0 and AddXpBubble can show the next value at
        // once.
        if (xpTimer > 0)
        {
            xpTimer -= Time.deltaTime * GameController.Instance.timeScale;
            if (xpTimer <= 0f)
            {
                xpTimer = 0f;
                if (xpList.Count > 0)
                {
                    ShowXpBubble(xpList[0]);
                    xpList.RemoveAt(0);
                    if (xpList.Count > 0)
                    {
                        xpTimer = XP_BUBBLE_INTERVAL;
                    }
                }
            }
        }
    }

    // 各UIを非表示にする
    public void HideAll()
    {
        // Hides every overlay and destroys parameter bubbles and any running minigame. It does not
        // change state, waitCommandTimer or lifeScene.
        behaviorBase.SetActive(false);
        waitCommandWindow.SetHidden();
        achievementBubble.Hide();
        chibiChara.Hide();
        schedulePanel.Hide();
        nextSchedulePanel.Hide();
        canceledSchedulePanel.Hide();
        minigameHelp.Hide();
        continueBubble.Hide();
        infoBubble.Hide();
        ClearParamBubble();
        billPanel.Hide();
        AbortMiniGame();
    }
    /// <summary>
    /// Restores the state saved before a dialog opened. If the saved state was
    /// SHOWING_WAIT_COMMAND, the window's show callback may have finished while state was PAUSED
    /// and skipped its move to WAITING_COMMAND. When the window is already shown, the state is
    /// promoted directly so the countdown resumes.
    /// </summary>
    private void BackToPrevState()
    {
        state = prevState;
        if (state == LifeUI.STATE.SHOWING_WAIT_COMMAND && waitCommandWindow.IsShown())
        {
            state = LifeUI.STATE.WAITING_COMMAND;
        }
    }

    //ライフ画面を表示
    public void Show(LifeScene lifeScene_)
    {
        // Refreshes every display from GameController and resets the wait window to hidden, but
        // leaves state and waitCommandTimer as they were.
        lifeScene = lifeScene_;

        ShowParameters();

        gameObject.SetActive(true);
        // Re-applies the current timeScale so the play-speed buttons show the right highlight.
        SetPlaySpeed(GameController.Instance.timeScale);
        waitCommandWindow.SetHidden();

        ShowClock(0f);
        ShowCalender();
        ShowQuotas();
        ShowWallet();
        ShowXP();
        UpdateNextDailySchedule();
        ShowMilestoneDescription();

        // 初期状態では非表示
        achievementBubble.Hide();
        chibiChara.Hide();
        minigameHelp.Hide();
        continueBubble.Hide();
        infoBubble.Hide();

        UpdateMinigameButton();

        UpdateToolButtons();

        CheckParameterEmpty();

        // Re-applies the stored info toggle. This also rewrites the debug flags and the
        // settingsData show flags.
        ShowDetailInfo(showDetailInfo);
    }

    /// <summary>
    /// After this, lifeScene is null, so handlers that pause or resume must not be invoked until
    /// Show runs again.
    /// </summary>
    public void Hide()
    {
        lifeScene = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The argument is ignored; this overload behaves exactly like Hide().
    /// </summary>
    public void Hide(LifeScene lifeScene_)
    {
        Hide();
    }

    /// <summary>
    /// Each tool button is shown only when its behavior or feature is open in GameController.
    /// </summary>
    public void UpdateToolButtons()
    {
        BehaviorManager behaviorManager = GameController.Instance.behaviorManager;

        jobButton.SetActive(behaviorManager.IsBehaviorOpened(Behavior.TYPE.JOB));
        skillButton.SetActive(behaviorManager.IsBehaviorOpened(Behavior.TYPE.SKILLSTUDY));
        outfitButton.SetActive(behaviorManager.IsBehaviorOpened(Behavior.TYPE.CHANGING));

        abilityButton.SetActive(GameController.Instance.isAbilityOpened);
        achievementButton.SetActive(GameController.Instance.isAchievementOpened);
    }

    // 時計表示
    public void ShowClock(float offset)
    {
        // curTime counts time cells from midnight. The hour is the cell count within the half day
        // divided by cells per hour. Any leftover cell within the hour shows as :30. offset (0 to
        // 1) adds up to 30 minutes and turns the hands to match. Example: offset 0.5 adds 15
        // minutes, turns the long hand by -90° and the short hand by -7.5°. At curTime 0 the text
        // reads "00:00 AM".
        int curTime = GameController.Instance.curTime;              //現在時刻

        string AMPM = curTime < GameController.TIMECELLS_IN_HALFDAY ? "AM" : "PM";
        int hour = (curTime % GameController.TIMECELLS_IN_HALFDAY) / GameController.TIMECELLS_IN_HOUR;
        int minute = curTime % GameController.TIMECELLS_IN_HOUR > 0 ? 30 : 0;
        minute += (int)(30 * offset);

        // The short hand makes one full turn per half day. Negative Z rotation turns it clockwise
        // on screen.
        float shortRot = ((float)((curTime % GameController.TIMECELLS_IN_HALFDAY)) / GameController.TIMECELLS_IN_HALFDAY);
        float shortOffset = offset * -15f;
        clockShort.localEulerAngles = new Vector3(0, 0, shortRot * -360 + shortOffset);

        // With no offset the long hand points only straight up (0) or straight down (-180).
        float longRot = curTime % GameController.TIMECELLS_IN_HOUR > 0 ? -180 : 0;
        float longOffset = offset * -180f;
        clockLong.localEulerAngles = new Vector3(0, 0, longRot + longOffset);

        textTime.text = string.Format("{0:D2}:{1:D2} {2}", hour, minute, AMPM);
    }

    // カレンダー表示
    public void ShowCalender()
    {
        GameController gameController = GameController.Instance;

        // 日付
        textMonth.text = GameController.GetMonthName(gameController.curMonth);
        // curDayInMonth is zero-based, hence the +1.
        textDay.text = string.Format("{0}", gameController.curDayInMonth + 1);
        // Weekday index 6 is drawn in textColors[1]; every other day uses textColors[0].
        textDay.color = gameController.GetCurWeekDay() == 6 ? GameController.textColors[1] : GameController.textColors[0];
        textWeekday.text = gameController.GetCurWeekDayName() + "曜日";
    }

    // カレンダーを反応させる
    public void BoundCalender()
    {
        calenderAnimator.SetTrigger("Bound");
    }

    // 所持金表示
    public void ShowWallet()
    {
        GameController gameController = GameController.Instance;
        // The "#,0" format groups thousands, e.g. 1234567 becomes ￥1,234,567 with the current
        // culture's separator.
        textWallet.text = string.Format("￥{0:#,0}", gameController.curMoney);
    }

    // 経験値表示
    public void ShowXP()
    {
        GameController gameController = GameController.Instance;
        textXP.text = string.Format("{0}", gameController.curXp);
    }

    /// <summary>
    /// The completed flag picks the sound: SUCCESS for a completed milestone, MILESTONE otherwise.
    /// </summary>
    public void ShowMilestone(Milestone milestone, bool completed, GeneralCallback callback_)
    {
        milestoneWindow.Show(milestone, completed, callback_);
        if (completed)
        {
            SoundManager.PlaySE(SoundManager.SE_TYPE.SUCCESS);
        }
        else
        {
            SoundManager.PlaySE(SoundManager.SE_TYPE.MILESTONE);
        }
    }

    public void ShowMilestoneDescription()
    {
        Milestone milestone = GameController.Instance.curMilestone;
        if (milestone != null)
        {
            textMilestone.text = milestone.description;
        }
        else
        {
            textMilestone.text = "";
        }
    }

    public void ShowSkillGetWindow(Skill skill, GeneralCallback callback_)
    {
        Debug.Log("ShowSkillGetWindow");
        skillGetWindow.Show(skill, callback_);
        SoundManager.PlaySE(SoundManager.SE_TYPE.MILESTONE);
    }

    // 時計ボタンクリック
    public void OnClock()
    {
        // Unlike the other dialog buttons, this handler never saves prevState. The wait window, if
        // open, is hidden and resumed through waitCommandPaused instead.
        GameController gameController = GameController.Instance;

        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 51)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.HideGuideUI();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        // Hides the open wait window at once but keeps waitCommandTimer, so
        // ResumeWaitCommandWindow can continue the countdown from the same point.
        if (waitCommandWindow.IsShown())
        {
            PauseWaitCommandWindow();
            state = STATE.SELECTING_COMMAND;
        }

        lifeScene.StartPause();

        SoundManager.PlayPushButtonSE();

        // The picked values are ignored here. The callback only resumes the wait window if it was
        // paused, ends the pause and tells lifeScene the clock dialog closed.
        gameController.uiManager.ShowTimeUI((bool result, int startDay, int startTime, int endDay, int endTime, int priority) =>
        {
            if (waitCommandPaused)
            {
                ResumeWaitCommandWindow();
            }
            lifeScene.EndPause();

            lifeScene.AfterClockClicked();
        });
    }
    // カレンダーボタンクリック
    public void OnCalender()
    {
        // A day pick chains into the time picker. Each route out (cancel or time chosen) resumes
        // the wait window if it was paused and ends the pause.
        GameController gameController = GameController.Instance;

        if (waitCommandWindow.IsShown())
        {
            PauseWaitCommandWindow();
            state = STATE.SELECTING_COMMAND;
        }

        lifeScene.StartPause();

        SoundManager.PlayPushButtonSE();

        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 61)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        gameController.uiManager.ShowCalenderUI((result) =>
        {
            if (result >= 0)
            {
                // result is compared with totalDay, so it is an absolute day number. Today's time
                // picker starts at the current time; any other day starts at time 0.
                int start_time = result == gameController.totalDay ? gameController.curTime : 0;
                gameController.uiManager.ShowTimeUI(result, start_time,null, null, (clockResult, startDay, startTime, endDay, endTime, priority) =>
                {
                    if (waitCommandPaused)
                    {
                        ResumeWaitCommandWindow();
                    }
                    lifeScene.EndPause();
                });
            }
            else
            {
                if (waitCommandPaused)
                {
                    ResumeWaitCommandWindow();
                }
                lifeScene.EndPause();
            }
        });
    }

    // デイリーボタンクリック
    public void OnDailyButton()
    {
        // Follows the same pause and resume pattern as OnClock, around the daily-schedule dialog.
        GameController gameController = GameController.Instance;

        if (waitCommandWindow.IsShown())
        {
            PauseWaitCommandWindow();
            state = STATE.SELECTING_COMMAND;
        }

        lifeScene.StartPause();

        SoundManager.PlayPushButtonSE();

        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 51)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.HideGuideUI();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        gameController.uiManager.ShowDailySchedule(() =>
        {
            if (waitCommandPaused)
            {
                ResumeWaitCommandWindow();
            }
            lifeScene.EndPause();
        });
    }
    //スケジュール表示パネルを出す
    public void ShowSchedulePanel(ScheduleItem scheduleItem)
    {
        // デバッグ用　ユーザーテスト
        if (!showScheduleChange || !showDetailInfo)
        {
            return;
        }
        // Reached only when both the debug flag and the info toggle are on. ShowNextSchedule and
        // ShowCanceledSchedulePanel use the same gate.
        schedulePanel.Show(scheduleItem);
    }

    //次に予定のスケジュールを表示する
    public void ShowNextSchedule(ScheduleItem scheduleItem)
    {
        // デバッグ用　ユーザーテスト
        if (!showScheduleChange || !showDetailInfo)
        {
            return;
        }
        nextSchedulePanel.Show(scheduleItem);
    }

    //次の予定を消去する
    public void HideNextSchedule()
    {
        nextSchedulePanel.Hide();
    }

    //キャンセルされたスケジュールを表示する
    public void ShowCanceledSchedulePanel(ScheduleItem scheduleItem)
    {
        // デバッグ用　ユーザーテスト
        if (!showScheduleChange || !showDetailInfo)
        {
            return;
        }
        canceledSchedulePanel.Show(scheduleItem);
    }

    // パラメータ変化
    public void ShowParameters()
    {
        // Redraws every meter with ShowValue(); ShowParameter passes an explicit animation flag.
        for (int i = 0; i < meters.Length; i++)
        {
            meters[i].ShowValue();
        }
    }

    // パラメータ変化
    public void ShowParameter(Parameter.TYPE type, bool animation)
    {
        // A type with no matching meter is ignored.
        MeterBar meter = GetMeter(type);
        if (meter == null)
        {
            return;
        }
        meter.ShowValue(animation);
    }
    private void CheckParameterEmpty()
    {
        ParameterManager parameterManager = GameController.Instance.parameterManager;
        int mental = parameterManager.GetCurValue(Parameter.TYPE.MENTAL);
        int physical = parameterManager.GetCurValue(Parameter.TYPE.PHYSICAL);

        // A value of exactly 0 counts as empty; any other value clears the flag.
        if(mental == 0)
        {
            if (!isMentalEmpty)
            {
                isMentalEmpty = true;
                iconMental.StartBlink();
            }
        }
        else
        {
            if (isMentalEmpty)
            {
                isMentalEmpty = false;
                iconMental.StopBlink();
            }
        }

        if (physical == 0)
        {
            if (!isPhysicalEmpty)
            {
                isPhysicalEmpty = true;
                iconPhysical.StartBlink();
            }
        }
        else
        {
            if (isPhysicalEmpty)
            {
                isPhysicalEmpty = false;
                iconPhysical.StopBlink();
            }
        }
    }
    /// <summary>
    /// Sets the blinking directly without touching isMentalEmpty or isPhysicalEmpty.
    /// CheckParameterEmpty therefore acts again only when a value next crosses zero.
    /// </summary>
    public void BlinkParameterIcons(bool value)
    {
        if (value)
        {
            iconMental.StartBlink();
            iconPhysical.StartBlink();
        }
        else
        {
            iconMental.StopBlink();
            iconPhysical.StopBlink();
        }
    }

    // ウェイトコマンドボタンクリック
    public void OnCommandButton()
    {
        // The command button works only while the countdown is running. Clicks during the show or
        // hide animation, or during a dialog, are ignored.
        if (state != STATE.WAITING_COMMAND)
        {
            return;
        }

        SoundManager.PlayPushButtonSE();
        // overrideSchedule stays true from this point until the behavior selection callback resets
        // it.
        GameController.Instance.overrideSchedule = true;

        // Marking the window paused keeps the countdown value. If the player cancels,
        // ResumeWaitCommandWindow reopens the window with the time that was left.
        waitCommandPaused = true;
        state = STATE.SELECTING_COMMAND;
        waitCommandWindow.Hide(() => {
            ShowBehaviorUI((result) => {
                if (result)
                {
                    lifeScene.OnScheduleSet();
                }
                else
                {
                    ResumeWaitCommandWindow();
                }
                GameController.Instance.overrideSchedule = false;
            });
        });
    }

    /// <summary>
    /// An action has started, so the wait window is closed and any pending resume is cancelled.
    /// State then stays BEHAVIOR until a wait window or dialog changes it.
    /// </summary>
    public void StartBehavior()
    {
        if (waitCommandWindow.IsShown())
        {
            waitCommandWindow.SetHidden();
        }
        waitCommandPaused = false;
        state = STATE.BEHAVIOR;
    }

    //ウェイトコマンド表示
    public void ShowWaitCommandWindow()
    {
        // The countdown does not run during the show animation. waitCommandTimer is reset only in
        // the show callback. The label starts at the full COMMAND_WAIT, which matches the +1
        // display Update uses once the timer moves.
        state = STATE.SHOWING_WAIT_COMMAND;

        waitCommandPaused = false;
        waitCommandGuage.value = 0f;
        curRemainSec = (int)COMMAND_WAIT; //残り秒
        textRemain.text = string.Format("あと{0}", curRemainSec);

        // If a dialog paused the window or set PAUSED during the animation, the callback leaves
        // state alone. BackToPrevState or ResumeWaitCommandWindow then finishes the transition.
        waitCommandWindow.Show(() => {
            waitCommandTimer = 0f;

            // 途中でポーズされていないか、選択画面に移っていないかをチェックする
            if (state != STATE.PAUSED && !waitCommandPaused)
            {
                state = STATE.WAITING_COMMAND;
            }
        });
    }
    //ウェイトコマンド消去
    public void HideWaitCommandWindow()
    {
        // Used when the wait is abandoned. The window vanishes without animation and no expiry is
        // reported.
        state = STATE.NONE;
        waitCommandPaused = false;
        waitCommandWindow.SetHidden();
    }

    public void PauseWaitCommandWindow()
    {
        waitCommandPaused = true;
        waitCommandWindow.SetHidden();
    }

    /// <summary>
    /// Reopens the window with the time that was left. Example: timer 2.4 sets the gauge to 0.48,
    /// curRemainSec to (int)2.6 = 2, and the label shows 3.
    /// </summary>
    public void ResumeWaitCommandWindow()
    {
        waitCommandPaused = false;

        // If the time had already run out, the state just returns to NONE. lifeScene.OnWaitExpired
        // is not called on this path.
        if (waitCommandTimer >= COMMAND_WAIT)
        {
            state = STATE.NONE;
        }
        else
        {
            state = STATE.SHOWING_WAIT_COMMAND;

            float ratio = waitCommandTimer / COMMAND_WAIT;
            waitCommandGuage.value = ratio;
            curRemainSec = (int)(COMMAND_WAIT - waitCommandTimer);
            textRemain.text = string.Format("あと{0}", curRemainSec + 1);

            waitCommandWindow.Show(() =>
            {
                // 途中でポーズされていないか、選択画面に移っていないかをチェックする
                if (state != STATE.PAUSED && !waitCommandPaused)
                {
                    state = STATE.WAITING_COMMAND;
                }
            });
        }
    }

    /// <summary>
    /// Pauses lifeScene and asks GameController to pick a behavior. The callback receives true only
    /// when a schedule item was created. During the tutorial the pause is left in place.
    /// </summary>
    public void ShowBehaviorUI(ResultCallback callback)
    {
        lifeScene.StartPause();
        GameController gameController = GameController.Instance;
        gameController.SelectBehaviorForSchedule((scheduleItem, removed) =>
        {
            if (!gameController.isTutorial)
            {
                lifeScene.EndPause();
            }

            callback(scheduleItem != null);
            if (scheduleItem != null)
            {
                ShowSchedulePanel(scheduleItem);
            }

            // Tutorial flag 38 is cleared only after the selection dialog has closed.
            if (gameController.isTutorial && gameController.tutorialFlagIndex == 38)
            {
                gameController.ClearTutorialFlag(38);
            }
        });
    }

    /// <summary>
    /// The same index selects both descriptionPanels and meters, so the two arrays must line up.
    /// The ROOM_MESS slot is cast to RoomMessDescPanel, so that slot must hold that subclass.
    /// Descriptions are not shown during the tutorial.
    /// </summary>
    public void ShowDescription(int index)
    {
        if (index >= descriptionPanels.Length || GameController.IsTutorial())
        {
            return;
        }
        Parameter parameter = meters[index].parameter;
        descriptionPanels[index].textValue.text = GameController.Instance.parameterManager.GetParamValueText(parameter.type);
        if(parameter.type == Parameter.TYPE.ROOM_MESS) { 
            ((RoomMessDescPanel)descriptionPanels[index]).ShowParam();
        }
        descriptionPanels[index].Show();
    }

    public void HideDescription(int index)
    {
        if (index >= descriptionPanels.Length)
        {
            return;
        }
        descriptionPanels[index].Hide();
    }

    /// <summary>
    /// Pauses the wait window whenever it is in any of its three wait-command states. It then
    /// forwards the meter's parameter to the overload, which opens the behavior list.
    /// </summary>
    public void SelectParameter(int index)
    {
        if (index >= descriptionPanels.Length)
        {
            return;
        }

        SoundManager.PlayPushButtonSE();

        if((state == STATE.SHOWING_WAIT_COMMAND) || (state == STATE.WAITING_COMMAND) || (state == STATE.HIDING_WAIT_COMMAND))
        {
            PauseWaitCommandWindow();
            state = STATE.SELECTING_COMMAND;
        }

        GameController gameController = GameController.Instance;
        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 6)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowGuideUI();
                gameController.uiManager.ShowMaskPanel();
            }
            if (gameController.tutorialFlagIndex == 9)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowGuideUI();
                gameController.uiManager.ShowMaskPanel();
            }
        }
        Parameter parameter = meters[index].parameter;

        SelectParameter(parameter);
    }

    /// <summary>
    /// The list callback gives a behavior type as an int, with a negative value for cancel. On a
    /// pick, the pause ends only if lifeScene is still paused and no scenario is running.
    /// OnScheduleSet runs even when no item was created.
    /// </summary>
    public void SelectParameter(Parameter parameter)
    {
        SoundManager.PlaySelectButtonSE();

        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 6)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
            else if(gameController.tutorialFlagIndex == 9)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        gameController.uiManager.behaviorUI.ShowList(parameter, (type) =>
        {
            if (type >= 0)
            {
                gameController.AddScheduleWithBehavior(gameController.behaviorManager.GetBehavior((Behavior.TYPE)type), (scheduleItem, removed) =>
                {
                    if (lifeScene.paused && !gameController.IsScenarioOngoing())
                    {
                        lifeScene.EndPause();
                    }
                    lifeScene.OnScheduleSet();
                    if (scheduleItem != null)
                    {
                        ShowSchedulePanel(scheduleItem);
                    }
                });
            }
            else
            {
                if (waitCommandPaused)
                {
                    ResumeWaitCommandWindow();
                }
                lifeScene.EndPause();
            }
        });
    }

    /// <summary>
    /// Merges new changes into a queue that is still playing. A setValue item is inserted at
    /// curParamChangeIndex so it shows next. A delta is added to a later pending delta of the same
    /// type, and the pair is removed if the sum is 0; otherwise it goes to the end. Example:
    /// pending index 1 MENTAL+3, index 2 PHYSICAL-2. A new PHYSICAL+2 cancels index 2. A new
    /// MENTAL-1 is appended, because the search starts at index 2.
    /// </summary>
    public void ShowParameterBubbles(ParameterChangeItem[] items)
    {
        if (parameterChangeItems != null && parameterChangeItems.Length > 0)
        {
            List<ParameterChangeItem> instances = new List<ParameterChangeItem>(parameterChangeItems);

            for (int i = 0; i < items.Length; i++)
            {
                ParameterChangeItem item = items[i];
                if (item.setValue)
                {
                    instances.Insert(curParamChangeIndex, item);
                }
                else
                {
                    bool sameExists = false;
                    // The search skips the item at curParamChangeIndex itself and looks only at
                    // items after it.
                    if (curParamChangeIndex + 1 < instances.Count)
                    {
                        for (int j = curParamChangeIndex + 1; j < instances.Count; j++)
                        {
                            ParameterChangeItem instance = instances[j];
                            if (!instance.setValue && instance.parameter.type == item.parameter.type)
                            {
                                instances[j].value += item.value;
                                if (instances[j].value == 0)
                                {
                                    instances.RemoveAt(j);
                                }
                                sameExists = true;
                                break;
                            }
                        }
                    }
                    if (!sameExists)
                    {
                        instances.Add(item);
                    }
                }
            }
            parameterChangeItems = instances.ToArray();
        }
        else
        {
            // With no queue playing, the caller's array becomes the queue itself.
            parameterChangeItems = items;
            curParamChangeIndex = 0;
        }
        // Every call restarts the interval, so new changes delay the next bubble by one full gap.
        paramTimer = GameController.TIME_SEL_DURATION * PARAMETER_CHANGE_INTERVAL;
    }

    /// <summary>
    /// Gated by the debug flag and the info toggle. Each bubble spawns at its meter's position from
    /// GetMeterPos. It removes and destroys itself when its Show callback fires.
    /// </summary>
    public void ShowParameterBubble(Parameter parameter, int value, bool setValue)
    {

        // デバッグ用　ユーザーテスト
        if (!showParameterChange || !showDetailInfo)
        {
            return;
        }

        GameObject bubbleObj = Instantiate(parameterBubblePrefab);
        ParameterBubble paramBubble = bubbleObj.GetComponent<ParameterBubble>();
        // Parenting with worldPositionStays false keeps the prefab's local layout; the world
        // position is then set to the meter's position.
        bubbleObj.transform.SetParent(bubbleBase, false);
        bubbleObj.transform.position = GetMeterPos(parameter.type);
        paramBubbles.Add(paramBubble);

        paramBubble.Show(parameter, value, setValue, () =>
        {
            paramBubbles.Remove(paramBubble);
            paramBubble.transform.SetParent(null);
            Destroy(paramBubble.gameObject);
        });

    }

    /// <summary>
    /// Each bubble is detached before Destroy. Unity destroys objects only at the end of the frame,
    /// and detaching takes the bubble out of bubbleBase at once.
    /// </summary>
    public void ClearParamBubble()
    {
        while (paramBubbles.Count > 0)
        {
            var comp = paramBubbles[0];
            paramBubbles.RemoveAt(0);
            comp.transform.SetParent(null);
            Destroy(comp.gameObject);
        }
    }
    /// <summary>
    /// Shows the value at once when nothing is queued and the timer is idle; otherwise it waits in
    /// xpList. Example: three calls in one frame show the first now and the others 0.5 and 1.0
    /// scaled seconds later.
    /// </summary>
    public void AddXpBubble(int value)
    {
        if (xpList.Count <= 0 && xpTimer <= 0)
        {
            ShowXpBubble(value);
            xpTimer = XP_BUBBLE_INTERVAL;
        }
        else {
            xpList.Add(value);
        }
    }
    /// <summary>
    /// Unlike parameter bubbles, XP bubbles are not gated by the info toggle.
    /// </summary>
    public void ShowXpBubble(int value)
    {
        GameObject bubbleObj = Instantiate(xpBubblePrefab);
        XPBubble xpBubble = bubbleObj.GetComponent<XPBubble>();
        bubbleObj.transform.SetParent(xpBase, false);
        xpBubbles.Add(xpBubble);

        xpBubble.Show(value, () =>
        {
            xpBubbles.Remove(xpBubble);
            xpBubble.transform.SetParent(null);
            Destroy(xpBubble.gameObject);
        });
    }
    public void ClearXpBubble()
    {
        while (xpBubbles.Count > 0)
        {
            var comp = xpBubbles[0];
            xpBubbles.RemoveAt(0);
            comp.transform.SetParent(null);
            Destroy(comp.gameObject);
        }
    }

    public Vector3 GetXpBasePos()
    {
        return xpBase.transform.position;
    }

    /// <summary>
    /// Queue of achievements waiting for the bubble. The head stays in the list while it is
    /// displayed and is removed in its finish callback.
    /// </summary>
    private List<Achievement> achievementsStandby = new List<Achievement>();

    /// <summary>
    /// If the bubble is busy, the achievement is queued. Otherwise it is shown directly without
    /// entering the queue, and when it finishes the queue is drained.
    /// </summary>
    public void ShowAchievementBubble(Achievement ach)
    {
        if (achievementBubble.state == AchievementBubble.STATE.SHOWING)
        {
            achievementsStandby.Add(ach);
            return;
        }

        achievementBubble.Show(ach.name, () =>
        {
            ShowAchievementBubble();
        });
    }

    /// <summary>
    /// Queues all of them and starts playback only if the bubble is idle; a showing bubble drains
    /// the queue itself when it finishes.
    /// </summary>
    public void ShowAchievementBubble(Achievement[] achievements)
    {
        achievementsStandby.AddRange(achievements);
        if (achievementBubble.state == AchievementBubble.STATE.NONE)
        {
            ShowAchievementBubble();
        }
    }

    /// <summary>
    /// Shows the head of the queue and removes it only once it has finished, then calls itself
    /// again until the queue is empty.
    /// </summary>
    public void ShowAchievementBubble()
    {
        if (achievementsStandby.Count > 0)
        {
            achievementBubble.Show(achievementsStandby[0].name, () =>
            {
                achievementsStandby.RemoveAt(0);
                ShowAchievementBubble();
            }); ;
        }
    }

    public void ShowChibiChara(ChibiChara.MODE mode, GeneralCallback callback)
    {
        chibiChara.Show(mode, callback);
    }

    public void HideChibiChara()
    {
        chibiChara.Hide();
    }

    /// <summary>
    /// The gauge starts full at 1 and is lowered later through ShowBehaviorGuage. Showing the
    /// action also clears tutorial flag 120.
    /// </summary>
    public void ShowBehavior(ScheduleItem scheduleItem, int duration, bool showGuage = true)
    {
        behaviorTitle.text = scheduleItem.GetNameText();
        behaviorDuration.text = GameController.DurationToStrings(duration);
        behaviorGuage.SetValue(1f);
        behaviorGuage.gameObject.SetActive(showGuage);
        behaviorBase.SetActive(true);

        GameController gameController = GameController.Instance;
        if (gameController.isTutorial && gameController.tutorialFlagIndex == 120)
        {
            gameController.ClearTutorialFlag(120);
        }
    }

    public void HideBehavior()
    {
        behaviorBase.SetActive(false);
    }

    public void ShowBehaviorGuage(float ratio)
    {
        behaviorGuage.SetValue(ratio);
    }

    public void StartBehaviorSkip()
    {
        behaviorGuage.StartSkip();
    }

    public void StopBehaviorSkip()
    {
        behaviorGuage.EndSkip();
    }

    /// <summary>
    /// The button is hidden until daily schedules are opened. When there is no upcoming daily
    /// entry, only the name and time labels are hidden.
    /// </summary>
    public void UpdateNextDailySchedule()
    {
        GameController gameController = GameController.Instance;

        if (!gameController.isDailyScheduleOpened)
        {
            dailyScheduleButton.SetActive(false);
            return;
        }
        dailyScheduleButton.SetActive(true);

        DailySchedule nextDailySchedule = gameController.scheduleManager.GetNearestDailySchedule();

        if (nextDailySchedule == null)
        {
            textNextDailyName.gameObject.SetActive(false);
            textNextDailyTime.gameObject.SetActive(false);
        }
        else
        {
            // A start time earlier than the current time means the next run is on the following
            // day, so the label gets a next-day prefix.
            string timeText = nextDailySchedule.startTime < gameController.curTime ? "明日" : "";
            timeText = timeText + GameController.TimeToStrings(nextDailySchedule.startTime) + "～";
            textNextDailyTime.text = timeText;
            textNextDailyTime.gameObject.SetActive(true);

            textNextDailyName.text = nextDailySchedule.GetNameText();
            textNextDailyName.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The pause ends only when the menu returns false. A true result leaves lifeScene paused.
    /// </summary>
    public void OnSystemButton()
    {
        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        gameController.uiManager.ShowSystemMenu((result) =>
        {
            // A true result keeps the game paused, so whatever the menu went on to do is
            // responsible for ending the pause.
            if (!result)
            {
                lifeScene.EndPause();
            }
        });
    }
    /// <summary>
    /// Saves the state and switches to SELECTING_COMMAND rather than PAUSED. ShowBehaviorUI pauses
    /// lifeScene again and ends its own pause outside the tutorial. This callback then ends the
    /// outer pause and restores the saved state.
    /// </summary>
    public void OnBehaviorButton()
    {
        GameController gameController = GameController.Instance;

        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 20 || gameController.tutorialFlagIndex == 36)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        SoundManager.PlayPushButtonSE();

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        lifeScene.StartPause();
        state = STATE.SELECTING_COMMAND;

        ShowBehaviorUI((result) =>
        {
            if (!gameController.isTutorial)
            {
                lifeScene.EndPause();
            }
            BackToPrevState();
        });
    }

    /// <summary>
    /// Same save-pause-restore pattern around the item dialog. The pause always ends, whatever the
    /// dialog returns.
    /// </summary>
    public void OnStorageButton()
    {
        SoundManager.PlayPushButtonSE();

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        gameController.uiManager.ShowItemUI(ItemUI.ITEM_FLAG.ALL, (result) =>
        {
            lifeScene.EndPause();
            BackToPrevState();
        });
    }

    /// <summary>
    /// Opens skill selection for the SKILLSTUDY behavior. The pause and state are restored before
    /// any resulting schedule is reported.
    /// </summary>
    public void OnSkillButton()
    {
        SoundManager.PlayPushButtonSE();

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        Behavior behavior = gameController.behaviorManager.GetBehavior(Behavior.TYPE.SKILLSTUDY);

        // Pause and state are restored first. OnScheduleSet and the schedule panel follow only if
        // an item was created.
        gameController.SelectSkillForSchedule(behavior, (scheduleItem, removed) =>
        {
            lifeScene.EndPause();
            BackToPrevState();
            if (scheduleItem != null)
            {
                lifeScene.OnScheduleSet();
                ShowSchedulePanel(scheduleItem);
            }
        });
    }

    /// <summary>
    /// A chosen destination is scheduled through AddScheduleWithBehavior. A negative result is a
    /// cancel and only restores pause and state.
    /// </summary>
    public void OnGoOutButton()
    {
        SoundManager.PlayPushButtonSE();

        GameController gameController = GameController.Instance;

        if (gameController.isTutorial)
        {
            if (gameController.tutorialFlagIndex == 1)
            {
                gameController.uiManager.ShowGuideUI();
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
            else if (gameController.tutorialFlagIndex == 30)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        gameController.uiManager.ShowGoOutUI((result) =>
        {
            if (result >= 0)
            {
                Behavior behavior = gameController.behaviorManager.GetBehavior((Behavior.TYPE)result);

                // At tutorial step 31 the behavior is added directly at the current day and time
                // with MAX_PRIORITY, skipping the normal scheduling dialog. The flag is then
                // cleared.
                if (gameController.isTutorial && gameController.tutorialFlagIndex == 31)
                {
                    //優先度6での割り込みを実装
                    ScheduleItem[] removed;
                    ScheduleItem item = gameController.scheduleManager.AddSchedule(gameController.totalDay, gameController.curTime, gameController.totalDay, gameController.curTime, behavior, out removed);
                    item.priority = ScheduleItem.MAX_PRIORITY;
                    gameController.ClearTutorialFlag(31);
                    lifeScene.EndPause();
                    BackToPrevState();
                    lifeScene.OnScheduleSet();
                    return;
                }

                gameController.AddScheduleWithBehavior(behavior, (scheduleItem, removed) =>
                {
                    lifeScene.EndPause();
                    BackToPrevState();
                    if (scheduleItem != null)
                    {
                        lifeScene.OnScheduleSet();
                        ShowSchedulePanel(scheduleItem);
                    }
                });
            }
            else
            {
                lifeScene.EndPause();
                BackToPrevState();
            }

        });
    }

    /// <summary>
    /// Every early return inside the job callback hands EndPause and BackToPrevState to a later
    /// callback or to AcceptJobProc. All other paths fall through to the shared restore at the end.
    /// </summary>
    public void OnJobButton()
    {
        SoundManager.PlayPushButtonSE();

        GameController gameController = GameController.Instance;
        if (gameController.isTutorial && gameController.tutorialFlagIndex == 120)
        {
            gameController.uiManager.HideUIMask();
            gameController.uiManager.ShowGuideUI();
            gameController.uiManager.ShowMaskPanel();
        }

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        gameController.uiManager.ShowJobUI(JobUI.MODE.RECRUIT, (job, result) =>
        {
            if (job != null)
            {
                switch (result)
                {
                    // 就職（採用）
                    case JobUI.RESULT.ACCEPT:
                        {
                            // An accepted homework job goes straight to picking a work time. Pause
                            // and state are restored whether or not a time was chosen.
                            if (gameController.jobManager.IsJobAccepted(job))
                            {
                                if (job.category == Job.CATEGORY.HOMEWORK)
                                {
                                    Behavior behavior = gameController.behaviorManager.GetBehavior(Behavior.TYPE.JOB);
                                    gameController.SelectTimeForJob(behavior, job, (scheduleItem, removed) =>
                                    {
                                        if (scheduleItem != null)
                                        {
                                            lifeScene.EndPause();
                                            BackToPrevState();
                                            lifeScene.OnScheduleSet();
                                            ShowSchedulePanel(scheduleItem);
                                        }
                                        else
                                        {
                                            lifeScene.EndPause();
                                            BackToPrevState();
                                        }
                                    });
                                    return;
                                }
                            }
                            // まだ採用されていない
                            else
                            {
                                // かつ でぶそ社長のバイトシナリオ前
                                if (job.type == Job.TYPE.WEBPROGRAMER)
                                {
                                    // The first WEBPROGRAMER acceptance runs the it_ceo1 scenario,
                                    // schedules the IT_PARTY event for the next day, and then
                                    // accepts. The pause ends here unless AcceptJobProc ends it.
                                    if (!gameController.variableManager.GetFlagValueByName("ItCeoFinished"))
                                    {
                                        gameController.StartScenario("it_ceo1", true, () =>
                                        {
                                            // 翌日に指定したイベントを登録する
                                            gameController.scheduleManager.AddScenarioEvent(ScenarioEvent.TYPE.IT_PARTY, gameController.totalDay + 1);
                                            if (!AcceptJobProc(job))
                                            {
                                                lifeScene.EndPause();
                                                BackToPrevState();
                                            }
                                        });
                                        return;
                                    }
                                    // A true result means AcceptJobProc will end the pause itself.
                                    // Otherwise break falls through to the shared restore.
                                    if (AcceptJobProc(job)) return;
                                    break;
                                }

                                // 採用フロー
                                if (AcceptJobProc(job))
                                {
                                    return;
                                }
                            }
                        }
                        break;
                    // 退職
                    case JobUI.RESULT.RETIRE:
                        {
                            // 採用済みなら
                            if (gameController.jobManager.IsJobAccepted(job))
                            {
                                // Quits the job and rebuilds the quota slots so its quota
                                // disappears.
                                gameController.jobManager.QuitJob(job);
                                gameController.uiManager.lifeUI.ShowQuotas();
                            }
                        }
                        break;
                }
            }

            // Reached on cancel (null job), retire, or any accept path that did not hand the
            // restore off.
            lifeScene.EndPause();
            BackToPrevState();
        });
    }
    public void OnInfoButton()
    {
        SoundManager.PlaySelectButtonSE();
        ShowDetailInfo(!showDetailInfo);
    }
    private void ShowDetailInfo(bool value)
    {
        showDetailInfo = value;
        GameController.Instance.settingsData.showParameter = showDetailInfo;
        GameController.Instance.settingsData.showSchedule = showDetailInfo;
        showParameterChange = showScheduleChange = showDetailInfo;
        // The info toggle drives both the settings flags, the flags in force and the button tint.
        // textColors[3] marks on.
        detailInfoImage.color = showDetailInfo ? GameController.textColors[3] : Color.white;
    }
    /// <summary>
    /// Returns true when it has taken over ending the pause, through a scenario or message
    /// callback, and false when the caller must end it. For homework the quotas are always
    /// refreshed and the AcceptJob result is not checked. For other jobs a negative result returns
    /// false.
    /// </summary>
    public bool AcceptJobProc(Job job)
    {
        GameController gameController = GameController.Instance;

        // フローチャートどおり
        int result = gameController.jobManager.AcceptJob(job);

        // 内職
        if (job.category == Job.CATEGORY.HOMEWORK)
        {
            // The new homework quota is shown right away, before any first-time scenario.
            ShowQuotas();
            // かつ でぶした採用前？
            if (!gameController.variableManager.GetFlagValueByName("FirstHomeworkFinished"))
            {
                // Sets PAUSED without saving prevState, so the later BackToPrevState restores
                // whatever the calling handler saved.
                if (state != STATE.PAUSED)
                {
                    state = STATE.PAUSED;
                }
                lifeScene.StartPause();
                gameController.StartScenario("first_homework", true, () =>
                {
                    lifeScene.EndPause();
                    BackToPrevState();
                });
                return true;
            }
        }
        // 採用成功
        else if (result >= 0)
        {
            // A non-negative result is a serialized time, shown in the message as the first
            // shift's month, weekday and time.
            string text = GameController.SerializedTimeToMonthWeekDayTimeToStrings(result);

            string message = job.name + "に採用されました\n最初の出勤日時は" + text + "です";
            gameController.uiManager.ShowMessageWindow(message, () => {

                // The first accepted non-homework job also opens daily schedules and runs the
                // first_arbeit scenario before the pause ends.
                if (!gameController.variableManager.GetFlagValueByName("FirstArbeitFinished"))
                {
                    // デイリーを使えるようにして
                    gameController.isDailyScheduleOpened = true;
                    UpdateNextDailySchedule();

                    // でぶした採用時のシナリオ
                    gameController.StartScenario("first_arbeit", true, () => {

                        lifeScene.EndPause();
                        BackToPrevState();
                    });
                }
                else
                {
                    lifeScene.EndPause();
                    BackToPrevState();
                }

            });

            return true;
        }

        return false;
    }
    public void OnAbilityButton()
    {
        SoundManager.PlayPushButtonSE();

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        gameController.uiManager.ShowAbilityUI((result) =>
        {
            // XP is redrawn because the ability dialog may have changed it.
            ShowXP();
            lifeScene.EndPause();
            BackToPrevState();
        });
    }
    public void OnAchievementButton()
    {
        SoundManager.PlayPushButtonSE();

        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        state = STATE.PAUSED;
        lifeScene.StartPause();

        GameController gameController = GameController.Instance;
        gameController.uiManager.ShowAchievementUI((result) =>
        {
            lifeScene.EndPause();
            BackToPrevState();
        });
    }

    /// <summary>
    /// The four play buttons set timeScale to 0, 1, 2 or 3. Zero stops the scaled timers in Update
    /// but not the wait-command countdown.
    /// </summary>
    public void OnPauseButton()
    {
        SoundManager.PlaySelectButtonSE();
        SetPlaySpeed(0);
    }
    public void OnPlay1Button()
    {
        SoundManager.PlaySelectButtonSE();
        SetPlaySpeed(1);
    }
    public void OnPlay2Button()
    {
        SoundManager.PlaySelectButtonSE();
        SetPlaySpeed(2);
    }
    public void OnPlay3Button()
    {
        SoundManager.PlaySelectButtonSE();
        SetPlaySpeed(3);
    }
    /// <summary>
    /// value doubles as the index of the highlighted button. playButtonImages therefore needs at
    /// least four entries, and only values 0 to 3 highlight one.
    /// </summary>
    private void SetPlaySpeed(int value)
    {
        GameController.Instance.timeScale = value;
        for(int i=0; i<=3; i++)
        {
            playButtonImages[i].color = i == value ? GameController.textColors[0] : GameController.textColors[2];
        }
    }

    /// <summary>
    /// Fills the slots in order with accepted homework jobs that are not yet achieved, and hides
    /// the slots left over. When jobs outnumber slots, the extra jobs are not shown and the method
    /// returns early.
    /// </summary>
    public void ShowQuotas()
    {
        List<JobInfo> jobInfos = GameController.Instance.jobManager.acceptedJobs;
        int index = 0;
        foreach (JobInfo jobInfo in jobInfos)
        {
            if (jobInfo.job.category == Job.CATEGORY.HOMEWORK && jobInfo.isAccepted && !jobInfo.achieved)
            {
                quotaInfos[index].Show(jobInfo);
                index++;
                if (index >= quotaInfos.Length)
                {
                    return;
                }
            }
        }
        for (; index < quotaInfos.Length; index++)
        {
            quotaInfos[index].Hide();
        }
    }

    /// <summary>
    /// Only the first slot whose job ID matches is touched. An already achieved slot is skipped.
    /// When UpdateInfo reports success, a quota bubble plays and hides the slot when it finishes.
    /// </summary>
    public void UpdateQuotas(Job job)
    {
        for (int i = 0; i < quotaInfos.Length; i++)
        {
            QuotaInfo quotaInfo = quotaInfos[i];
            if (quotaInfo.jobInfo != null && quotaInfo.jobInfo.job != null && quotaInfo.jobInfo.job.ID.Equals(job.ID))
            {
                if (quotaInfo.isAchieved)
                {
                    break;
                }
                bool success = quotaInfo.UpdateInfo();
                if (success)
                {
                    quotaBubble.Show(quotaInfo.jobInfo.job.name, () =>
                    {
                        quotaInfo.Hide();
                    });
                }
                break;
            }
        }
    }

    public void UpdateQuotas()
    {
        // A new day: quotas met yesterday are due again.
        ShowQuotas();
        // Comparing the flag before and after UpdateInfo means the bubble plays only for slots
        // that have just become achieved.
        for (int i = 0; i < quotaInfos.Length; i++)
        {
            QuotaInfo quotaInfo = quotaInfos[i];
            if (quotaInfo.gameObject.activeSelf)
            {
                bool before = quotaInfo.isAchieved;
                bool success = quotaInfo.UpdateInfo();
                if (success && !before)
                {
                    quotaBubble.Show(quotaInfo.jobInfo.job.name, () =>
                    {
                        quotaInfo.Hide();
                    });
                }
            }
        }
    }

    /// <summary>
    /// Unlike UpdateQuotas(Job), this hides every active slot whose job ID matches, not just the
    /// first.
    /// </summary>
    public void HideQuota(Job job)
    {
        foreach(QuotaInfo quotaInfo in quotaInfos)
        {
            if (!quotaInfo.gameObject.activeSelf) continue;
            if (quotaInfo.jobInfo == null) continue;

            if (quotaInfo.jobInfo.job.ID.Equals(job.ID))
            {
                quotaInfo.Hide();
            }
        }
    }

    /// <summary>
    /// The index comes from the slot; a slot with no job does nothing. A time picked here schedules
    /// that homework job.
    /// </summary>
    public void OnQuotaClicked(int index)
    {
        JobInfo jobInfo = quotaInfos[index].jobInfo;
        if (jobInfo == null) return;

        SoundManager.PlayPushButtonSE();

        GameController gameController = GameController.Instance;
        Behavior behavior = gameController.behaviorManager.GetBehavior(Behavior.TYPE.JOB);

        // Only prevState is saved; state itself is not set to PAUSED here.
        if (state != STATE.PAUSED)
        {
            prevState = state;
        }

        lifeScene.StartPause();
        gameController.SelectTimeForJob(behavior, jobInfo.job, (scheduleItem, removed) =>
        {
            if (scheduleItem != null)
            {
                lifeScene.OnScheduleSet();
                ShowSchedulePanel(scheduleItem);
            }
            lifeScene.EndPause();
            BackToPrevState();
        });
    }

    public void ShowBillInfo(Bill bill)
    {
        // The payment day, bill name and fee are formatted with thousands grouping, as in
        // ShowWallet.
        textBill.text = string.Format("{0}日の支払い予定\n{1} ￥{2:#,0}", bill.payDay, bill.name, bill.fee);
        billPanel.Show();
    }
    /// <summary>
    /// Skips the hide call when the panel is already inactive.
    /// </summary>
    public void HideBillInfo()
    {
        if (!billPanel.gameObject.activeSelf)
        {
            return;
        }
        billPanel.Hide();
    }

    /// <summary>
    /// A null prefab, or one without a MiniGame component while another is running, is ignored.
    /// </summary>
    public void ShowMiniGame(GameObject prefab)
    {
        if (prefab == null)
        {
            return;
        }

        if (curMiniGame != null)
        {
            MiniGame miniGame = prefab.GetComponent<MiniGame>();
            if (miniGame == null)
            {
                return;
            }
            // A minigame of the same type is already running, so the call is ignored. A different
            // type replaces the running one.
            if (curMiniGame.type == miniGame.type)
            {
                return;
            }
            AbortMiniGame();
        }

        // The instance is created inactive under miniGameBase. It then either shows itself or is
        // set invisible, depending on the player's minigame toggle, and gets lifeScene either way.
        GameObject obj = Instantiate(prefab);
        obj.SetActive(false);
        obj.transform.SetParent(miniGameBase, false);
        curMiniGame = obj.GetComponent<MiniGame>();
        if (GameController.Instance.isMinigameShown)
        {
            curMiniGame.Show(lifeScene);
        }
        else
        {
            curMiniGame.SetInvisible(lifeScene);
        }
    }

    /// <summary>
    /// Destroys the minigame only after its hide animation finishes. The callback re-checks
    /// curMiniGame in case AbortMiniGame already removed it.
    /// </summary>
    public void HideMiniGame()
    {
        if (curMiniGame == null)
        {
            return;
        }

        curMiniGame.Hide(() => {
            if (curMiniGame != null)
            {
                curMiniGame.transform.SetParent(null);
                Destroy(curMiniGame.gameObject);
                curMiniGame = null;
            }
        });
    }

    /// <summary>
    /// Removes the minigame at once, without animation. Unlike HideMiniGame, it does not wait for a
    /// callback.
    /// </summary>
    public void AbortMiniGame()
    {
        if (curMiniGame == null)
        {
            return;
        }

        curMiniGame.transform.SetParent(null);
        // Deactivating first stops the object this frame, since Destroy takes effect only at the
        // end of the frame.
        curMiniGame.gameObject.SetActive(false);
        Destroy(curMiniGame.gameObject);
        curMiniGame = null;
    }

    // この状態になった時点でミニゲームを非表示に
    public void OnMiniGameClosed()
    {
        // Resets the button tint and the shown flag together, matching what UpdateMinigameButton
        // would draw for a hidden minigame.
        minigameImage.color = Color.white;
        GameController.Instance.isMinigameShown = false;
    }

    /// <summary>
    /// Toggles isMinigameShown and the button tint. Turning it on shows the existing instance, or
    /// asks lifeScene to start one if a minigame has begun. The result of that request is stored
    /// back in lifeScene.isMinigameStarted.
    /// </summary>
    public void OnMiniGameButton()
    {
        GameController gameController = GameController.Instance;

        if (!gameController.miniGameAvailable)
        {
            return;
        }

        SoundManager.PlayPushButtonSE();

        if (gameController.isMinigameShown)
        {
            if (curMiniGame != null)
            {
                curMiniGame.Close();
            }
            gameController.isMinigameShown = false;
        }
        else
        {
            gameController.isMinigameShown = true;
            if (curMiniGame != null)
            {
                curMiniGame.Appear();
            }
            else if (lifeScene.isMinigameStarted)
            {
                lifeScene.isMinigameStarted = lifeScene.ShowMinigame();
            }
        }

        UpdateMinigameButton();
    }

    /// <summary>
    /// textColors[3] marks the minigame as shown, the same tint ShowDetailInfo uses for on.
    /// </summary>
    private void UpdateMinigameButton()
    {
        GameController gameController = GameController.Instance;

        if (gameController.isMinigameShown)
        {
            minigameImage.color = GameController.textColors[3];
        }
        else
        {
            minigameImage.color = Color.white;
        }
    }

    public void ShowMiniGameHelp(MiniGame.TYPE type, GeneralCallback callback)
    {
        minigameHelp.Show(type, callback);
    }

    public void ShowContinueBubble()
    {
        GameController gameController = GameController.Instance;

        SoundManager.PlaySE(SoundManager.SE_TYPE.CLOUD);
        // Hiding the effect before showing it makes a repeated call restart the effect instead of
        // stacking it.
        gameController.uiManager.HideUIEffect(UIEffect.EX_TYPE.CONTINUEBUBBLE);
        gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.CONTINUEBUBBLE);

        continueBubble.Show(() =>
        {
            gameController.uiManager.HideUIEffect(UIEffect.EX_TYPE.CONTINUEBUBBLE);
        });
    }

    /// <summary>
    /// The finish callback is empty; the bubble handles its own closing.
    /// </summary>
    public void ShowInfoBubble(string message)
    {
        infoBubble.Show(message, () =>
        {
        });
    }

    public void ShowTelop(string str, bool blink, float duration = 0f)
    {
        telop.Show(str, blink, duration);
    }

    public void HideTelop()
    {
        telop.Hide();
    }

    /// <summary>
    /// Returns the first meter with that type, or null if none matches.
    /// </summary>
    private MeterBar GetMeter(Parameter.TYPE paramType)
    {
        foreach (MeterBar meter in meters)
        {
            if (meter.parameter.type == paramType)
            {
                return meter;
            }
        }
        return null;
    }

    private Vector3 GetMeterPos(Parameter.TYPE paramType)
    {
        foreach (MeterBar meter in meters)
        {
            bool type_equal = meter.parameter.type == paramType;
            // 部屋の汚さのみ、清潔感及び装飾品は部屋の汚さのパラメーターに近づける
            if (!type_equal && meter.parameter.type == Parameter.TYPE.ROOM_MESS)
            {
                // The room-area mess types have no meter of their own, so their bubbles use the
                // ROOM_MESS meter's position.
                switch (paramType)
                {
                    case Parameter.TYPE.LIVING_MESS:
                    case Parameter.TYPE.KITCHEN_MESS:
                    case Parameter.TYPE.BATH_MESS:
                    case Parameter.TYPE.TOILET_MESS:
                        type_equal = true;
                        break;
                }

            }
            if (type_equal)
            {
                Vector3 pos = meter.transform.position;

                GameController gameController = GameController.Instance;

                // 「満足度」「好感度」「運動能力」「身体調子」はメーターの位置を下げる
                Parameter.GROUP paramGroup = gameController.parameterManager.GetParamererGroup(paramType);
                // NONE and VISUAL group bubbles move up by 50, and alternate meters by another
                // 25. Example: both give +75.
                if (paramGroup == Parameter.GROUP.NONE || paramGroup == Parameter.GROUP.VISUAL)
                {
                    pos.y += LOWER_PARAMETER_OFFSET;
                }

                // 交互になるかどうか
                if (meter.alternate)
                {
                    pos.y += ALTERNATE_PARAMETER_OFFSET;
                }
                return pos;
            }
        }
        // A type with no matching meter spawns its bubble at the world origin.
        return Vector3.zero;
    }
}
