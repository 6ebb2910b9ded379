/*
 * Runs the life part of the game as a loop over schedule items, one unit of game time per cycle.
 * InitializePhase picks the scheduled behavior, or inserts a fallback one, for the current time.
 * Update then steps the IN_PHASE state through SHOWING, MOVING, EVALUATING, RETURNING and HIDING
 * over a ten-second scaled cycle. EndePhase then increments the GameController clock, and
 * TerminatePhase settles bills, skills, stomach checks and messages before the next unit starts.
 * Between items the scene can sit in WAIT and WAIT_COMMAND until a phase is started. Dialogs and
 * scenarios freeze the loop through StartPause, resume it through EndPause, and re-enter
 * TerminatePhase from their callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each instance gets a random ID in Start, which only ResetAll's log line uses. The clock,
/// schedules, money, flags and UI all live in the GameController singleton, and this class drives
/// them unit by unit.
/// </summary>
public class LifeScene : SceneBase, MiniGameOwner
{
    private bool isMinigameTest = false;
    
    private const float ANIME_SLIDE_DURATION = 0.3f;    //アニメスライドの時間
    /// <summary>
    /// Phase lengths are in scaled seconds. Update compares timer against them, and timer grows by
    /// deltaTime times the game time scale, so at timeScale 2 a full cycle takes 5 real seconds.
    /// </summary>
    private const float SHOWING_DURATION = 0.5f;                
    private const float MOVING_DURATION = 3.5f;
    private const float EVALUATING_DURATION = 2f;
    private const float RETURNING_DURATION = 3.5f;
    private const float HIDING_DURATION = 0.5f;

    /// <summary>
    /// Each end time is the running sum of the durations: 0.5, 0.5+3.5=4, 4+2=6, 6+3.5=9.5,
    /// 9.5+0.5=10, which equals TIME_SEL_DURATION. Update snaps timeAdvance to these values when a
    /// phase finishes.
    /// </summary>
    private const float SHOWING_ENDTIME = 0.5f;                
    private const float MOVING_ENDTIME = 4f;
    private const float EVALUATING_ENDTIME = 6f;
    private const float RETURNING_ENDTIME = 9.5f;
    private const float HIDING_ENDTIME = 10f;

    /// <summary>
    /// One unit of game time is this many scaled seconds. timeAdvance / TIME_SEL_DURATION is the
    /// clock fraction of the current unit, and behaviorTotalDuration is this value times the
    /// schedule length.
    /// </summary>
    private const float TIME_SEL_DURATION = 10f;                //一日一周の全体時間

    /// <summary>
    /// WAIT counts timer down, WAIT_COMMAND waits for another method to start a phase, and IN_PHASE
    /// runs the cycle. NONE matches no case in Update, so the scene idles; Start, the demo end and
    /// the scenario and tutorial entries leave it there.
    /// </summary>
    public STATE state;

    [SerializeField] private SpriteRenderer spriteBG;           //生活パートの背景指定
    [SerializeField] private SpriteRenderer BGTransition;       //生活パートの背景変化アニメーション
    [SerializeField] private Transform animeBase;               //スライドアニメーションさせるコンポーネーント
    [SerializeField] private Vector3 animeStartPos;
    [SerializeField] private Vector3 animeFixPos;
    [SerializeField] private Vector3 animeEndPos;
    [SerializeField] private GameObject animationFrame;         //アニメ下に隠す枠
    [SerializeField] private GameObject[] transportAnimations;  //移動アニメ
    /// <summary>
    /// While true, Update returns right after the tutorial check, which freezes the phase timer,
    /// clock, gauge, slides and background fade together.
    /// </summary>
    public bool paused;
    public PHASE curPhase;                                      //「生活パート」のシーン内フェーズ

    private GameController gameController;
    /// <summary>
    /// Grows only in the five display phases, is snapped to the end times at each phase change, and
    /// is reset to 0 whenever the clock increments.
    /// </summary>
    private float timeAdvance;                                  //スタートから経過した時間
    private bool isShowing;                                     //SHOWINGアニメの途中かどうか
    private bool isMoving;                                      //MOVINGアニメの途中かどうか
    private bool isEvaluating;                                  //EVALUATINGアニメの途中かどうか
    private bool isReturning;                                   //RETURNINGアニメの途中かどうか
    private bool isHiding;                                      //HIDINGアニメの途中かどうか
    private bool isEnding;                                      //ENDINGアニメの途中かどうか
    private bool hasShopShown;                                  //ショップ表示されたかを確認
    /// <summary>
    /// In WAIT it counts down from WAIT_DURATION; in IN_PHASE it counts up from 0 and is reset at
    /// the start of each phase.
    /// </summary>
    private float timer;                                        //待機モードの残り時間（秒）
    /// <summary>
    /// While set, Update multiplies the advance outside SHOWING and HIDING. StartReturning and
    /// StartHiding clear it at the end of an item.
    /// </summary>
    private bool isBoosting;                                    //時間スキップ中
    private BehaviorAnimation curAnimation;                     //現在表示中のアニメーション
    private ANIMATION_STATE animationState;                     //アニメがスライドで表示か、
    private float animationTimer;                               //アニメのスライド表示で使うタイマー
    private bool isBGChanging;                                  //背景がフェードを伴って切り替わり中
    private float fadeBGTimer;                                  //背景のフェード切り替え中のタイマー
    private bool isWaitExpired;                                 //一時停止中に待機が終わった

    /// <summary>
    /// One snapshot for StartPause(true) and EndPause(true). A second StartPause(true) before the
    /// matching EndPause overwrites it.
    /// </summary>
    private STATE prevState;                                //State静止時の一時退避用
    private PHASE prevPhase;                                //Phase静止時の一時退避用
    private float prevTimer;

    private ScheduleItem curScheduleItem;                   //現在のスケジュールアイテム
    private int scheduleEndTime;                            //現在のスケジュール終了時刻
    private ScheduleItem nextScheduleItem;                  //次のフェーズのスケジュールアイテム
    private Behavior curBehavior;                           //現在のスケジュールアイテムに設定されている振る舞い
    private Behavior nextBehavior;                          //次のフェーズのスケジュールアイテムに設定されている振る舞い
    private Item curItem;                                   //現在のスケジュールアイテムが生成するアイテム
    private StorageItem curStorageItem;                     //現在使用する保管庫アイテム
    private Job curJob;                                     //現在のアルバイト
    private Skill curSkill;                                 //現在の技能
    private Destination curDestination;                     //現在の目的地
    private Shop curShop;                                   //現在のショップ
    private ScenarioEvent curEvent;                        //シナリオイベント

    /// <summary>
    /// Set once the first unit of an item has been shown. StartShowing uses it to tell a unit
    /// entered mid-item before anything was shown (false) from a later unit of a running item
    /// (true). TerminatePhase clears it when the behavior ends.
    /// </summary>
    private bool isBehaviorStarted;                         //振る舞い　初動動作
    private bool isNextBehaviorFixed;                       //次の振る舞いが確定しているかどうか
    private bool isBehaviorContinued;                       //前のフェーズと振る舞いが継続しているのかどうか
    private float behaviorTotalDuration;                    //現在の振る舞いの全体所要時間
    private float behaviorRemainDuration;                   //現在の振る舞いの残り所要時間
    /// <summary>
    /// Lets CheckAbnormality run once per behavior end, even though TerminatePhase re-enters itself
    /// after each dialog.
    /// </summary>
    private bool isAbnormalityChecked;                      //体調変化の判定を済ませたかどうか
    public bool isMinigameStarted;                          //ミニゲーム実行中かどうか
    /// <summary>
    /// Set by StartBehavior and run once by EndePhase, which pauses first and then clears it. While
    /// it is set, EndePhase skips its normal wrap-up entirely.
    /// </summary>
    private GeneralCallback behaviorCallback;               //行動遷移の処理
    /// <summary>
    /// Run once by Update when a HIDING slide completes, then cleared. Phase starts and
    /// StopAnimation queue follow-up work here that must wait for the slide-out.
    /// </summary>
    private GeneralCallback afterAnimationCallback;         //アニメをさせた後にコールバック処理を加えたい時用

    /// <summary>
    /// Real seconds: the WAIT branch of Update subtracts deltaTime without the game time scale.
    /// </summary>
    private readonly float WAIT_DURATION = 0.5f;         //待機モードの待ち時間（秒）
    private readonly float BG_FADE_DURATION = 0.3f;         //背景の切り替えアニメーションの時間

    /// <summary>
    /// Only the Sprite overload of SetBG writes it. UpdateRoom acts only while it equals
    /// "BG_livingroom".
    /// </summary>
    private string curBGName = "";                          //現在の背景の名前
    /// <summary>
    /// Starting at -1 guarantees the first UpdateRoom call sees a change for any real level.
    /// </summary>
    private int curLivingLevel = -1;                        //現在のリビングの乱雑度
    private int curKitchenLevel = -1;                       //現在のキッチンの清潔度
    private int curBathLevel = -1;                          //現在の風呂場の清潔度
    private int curToiletLevel = -1;                        //現在のトイレの清潔度
    /// <summary>
    /// Records what PlayBGM last started, so a repeat request for the same type does nothing.
    /// StopBGM resets it to NONE, so the next PlayBGM restarts music.
    /// </summary>
    private SoundManager.BGM_TYPE curBgmType = SoundManager.BGM_TYPE.NONE;  //BGMの現在の設定

    /// <summary>
    /// Filled by TerminateBehavior and drained one entry per pass of TerminatePhase, each shown in
    /// its own window before the next pass.
    /// </summary>
    private List<string> behaviorEndMessages = new List<string>();        //振る舞い終了時に表示するテキストのリスト

    public string ID;

    /**
     * すべての値を初期化
     */
    public void ResetAll()
    {
        // Clears the per-item data and phase flags and hides the life UI except the parameters.
        // state and timer are left as they are. AdvanceBehavior calls this after forcing a
        // behavior to end, which leaves curPhase NONE, so no phase case runs.
        paused = false;
        Debug.Log("ResetAll " + ID + " " + paused);
        curPhase = PHASE.NONE;
	    timeAdvance = 0;                                //スタートから経過した時間
        isShowing = false;                              //SHOWINGアニメの途中かどうか
        isMoving = false;                               //MOVINGアニメの途中かどうか
        isEvaluating = false;                           //EVALUATINGアニメの途中かどうか
        isReturning = false;                            //RETURNINGアニメの途中かどうか
        isHiding = false;                               //HIDINGアニメの途中かどうか
        isEnding = false;                               //ENDINGアニメの途中かどうか
        hasShopShown = false;                           //ショップ表示されたかを確認
        isBoosting = false;
        animationFrame.SetActive(false);
        curAnimation = null;                            //現在読み込んでいるアニメーション
        animationState = ANIMATION_STATE.NONE;          //現在表示しているアニメーションの状態
        isBGChanging = false;
        curBGName = "";
        prevState = STATE.NONE;
        prevPhase = PHASE.NONE;
        curScheduleItem = null;                         //現在のスケジュールアイテム
        nextScheduleItem = null;                        //次のフェーズのスケジュールアイテム
        curBehavior = null;                             //現在の振る舞い
        nextBehavior = null;                            //次のフェーズの振る舞い
        curItem = null;                                 //現在のスケジュールアイテムが生成するアイテム
        curStorageItem = null;                          //現在保管庫にあるアイテム
        curJob = null;                                  //現在のアルバイト
        curSkill = null;                    //現在の技能
        curDestination = null;                          //現在の目的地
        curShop = null;                                 //現在のショップ
        curEvent = null;                                //イベント
        isBehaviorStarted = false;                      //振る舞い　初動動作
        isNextBehaviorFixed = false;                    //次の振る舞いが確定しているかどうか
        isAbnormalityChecked = false;
        isBehaviorContinued = false;                    //前のフェーズと振る舞いが継続しているのかどうか
        behaviorEndMessages.Clear();
        gameController.uiManager.lifeUI.HideAll();
        gameController.uiManager.lifeUI.ShowParameters();
    }

    /// <summary>
    /// gameController is taken from the singleton before StartScene, because nearly every method
    /// dereferences it. If the singleton is missing, the ShowLifeUI call throws.
    /// </summary>
    protected override void Start()
    {
        // The ID is random per instance and only appears in ResetAll's log line.
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
        base.Start();

        if (SingletonMonoBehaviour<GameController>.Instance != null)
        {
            SingletonMonoBehaviour<GameController>.Instance.SetCurScene(this);
        }
        gameController = SingletonMonoBehaviour<GameController>.Instance;
        gameController.uiManager.ShowLifeUI(this);

        // NONE keeps Update idle until StartScene picks WAIT or IN_PHASE. The scenario and
        // tutorial branches leave it NONE.
        state = STATE.NONE;

        // StartScene repeats this guard itself, so calling it twice is harmless.
        if (!IsStarted())
        {
            StartScene();
        }
    }

    public override void AboutToExitScene()
    {
        base.AboutToExitScene();
        gameController.uiManager.lifeUI.ClearParamBubble();
        gameController.uiManager.lifeUI.AbortMiniGame();
        gameController.soundManager.StopEnvironment(0.5f);
        StopBGM(0.5f);
    }

    /**
     * シーン開始時の振る舞いを規定
     */
    public override void StartScene()
    {
        if (IsStarted()) return;
        base.StartScene();

        // justLoaded is read once and cleared, so only the first entry after a load can take the
        // StartWaiting route below.
        bool sceneJustLoaded = gameController.justLoaded;
        gameController.justLoaded = false;

        if (gameController.IsScenarioOngoing())
        {
            // During a scenario the scene stays paused with state NONE, and the bill preview below
            // is skipped.
            paused = true;
            if (gameController.isTutorial)
            {
                PlayBGM(SoundManager.BGM_TYPE.CLAVINET);
            }

            return;
        }

        // The tutorial only sets music and returns. It leaves state NONE and skips the schedule
        // and bill logic.
        if (gameController.isTutorial)
        {
            PlayBGM(SoundManager.BGM_TYPE.CLAVINET);
            return;
        }

        // An hour ended before the scene was (re)entered, so its pending wrap-up is finished
        // first. TerminatePhase starts the next phase itself and may pause for bills or
        // messages.
        if (gameController.isTerminationNeeded)
        {
            state = STATE.IN_PHASE;
            curPhase = PHASE.ENDING;
            TerminatePhase(gameController.isBehaviorEnded);
            return;
        }

        ScheduleItem item = gameController.scheduleManager.GetCurrentSchedule();
        if (item != null)
        {
            // Priority 3 or more always starts the phase. Lower priorities wait for the player
            // first, but only right after a load. Example: a priority 1 item after loading goes to
            // StartWaiting, while the same item on a normal entry starts its phase at once.
            if (item.priority >= 3)
            {
                StartPhase();
            }
            else if (sceneJustLoaded)
            {
                StartWaiting();
            }
            else
            {
                StartPhase();
            }
        }
        else
        {
            StartWaiting();
        }

        // Previews the bill due on the next day of the month. TerminatePhase refreshes the same
        // preview when a new day begins.
        Bill bill = gameController.GetBillAtPayday(gameController.curDayInMonth + 1);
        if (bill != null)
        {
            gameController.uiManager.lifeUI.ShowBillInfo(bill);
        }
        else
        {
            gameController.uiManager.lifeUI.HideBillInfo();
        }
        return;
    }

    public override void ExitScene()
    {
        gameController.uiManager.lifeUI.Hide(null);
        base.ExitScene();
    }

    /// <summary>
    /// Removes the overshoot: the part of timer past the phase length is also taken back from
    /// timeAdvance. Example: SHOWING limit 0.5 with timer 0.53 removes 0.03 from timeAdvance and
    /// sets timer to 0.5. The next phase start then resets timer to 0.
    /// </summary>
    private void AdjustTimerOverflow(float limit)
    {
        timeAdvance -= (timer - limit);
        timer = limit;
    }

    /// <summary>
    /// Starts music with no fade, skipping the call when the same type is already recorded.
    /// </summary>
    private void PlayBGM(SoundManager.BGM_TYPE type)
    {
        if (curBgmType == type)
        {
            return;
        }
        curBgmType = type;
        gameController.soundManager.PlayBGM(curBgmType, 0.0f);
    }

    private void StopBGM(float fadeTime)
    {
        gameController.soundManager.StopBGM(fadeTime);
        curBgmType = SoundManager.BGM_TYPE.NONE;
    }

    void Update()
    {
        // Tutorial step 60 hides the time UI once and clears its flag. This runs even while
        // paused.
        if( gameController.isTutorial && gameController.tutorialFlagIndex == 60 ) {
            gameController.uiManager.HideTimeUI();
            gameController.ClearTutorialFlag(60);
        }
        if (paused) return;

        // Unmet job quotas interrupt the loop: the state is stored, a message is shown, and its
        // callback restores the stored state. Because paused is now true, this check is not
        // repeated on the following frames.
        if (gameController.jobsNotAchieved.Count > 0)
        {
            StartPause(true);
            gameController.ShowNotAchievedMessage(() =>
            {
                EndPause(true);
            });
            return;
        }

        // A wait that expired during a pause starts the phase here, but only if the restored state
        // is still WAIT_COMMAND.
        if (isWaitExpired)
        {
            isWaitExpired = false;
            if (state == STATE.WAIT_COMMAND) StartPhase();
        }

        switch (state)
        {
            case STATE.WAIT:
                if (isMinigameTest) return;
                timer -= Time.deltaTime;
                // At zero the command window opens and the scene waits in WAIT_COMMAND, where
                // Update does nothing until OnWaitExpired, OnScheduleSet or a milestone moves on.
                if (timer <= 0)
                {
                    state = STATE.WAIT_COMMAND;
                    SingletonMonoBehaviour<GameController>.Instance.uiManager.lifeUI.ShowWaitCommandWindow();
                }
                break;
            case STATE.IN_PHASE:
                //前回の処理時点からどれだけ時間が過ぎたかを確認し（=timerに加算し）、
                //現在のサイクル内のどの時点にいるかを判断して
                //その時の処理におよその時間（=timeAdvanceに加算）を代入する
                float advance = Time.deltaTime * gameController.timeScale;

                // 早送りの場合は表示は初めと終わり以外は飛ばす
                if( isBoosting && !isShowing && !isHiding ) {
                    // The boost factor shrinks as timeScale rises, giving an effective 5, 5.5 and
                    // 6 times real speed at scales 1, 2 and 3. Any other scale gets no boost.
                    switch (gameController.timeScale)
                    {
                        //時間倍率1の場合は× 5
                        case 1: advance *= 5.0f; break;
                        //時間倍率2の場合は× 2.75
                        case 2: advance *= 2.75f; break;
                        //時間倍率3の場合は× 2
                        case 3: advance *= 2.0f; break;
                    }
                }
                timer += advance;

                // INITIALIZING and ENDING leave the clock hand still. Only the five display phases
                // move it.
                if (curPhase != PHASE.NONE && curPhase != PHASE.INITIALIZING && curPhase != PHASE.ENDING)
                {
                    timeAdvance += advance;
                }

                switch (curPhase)
                {
                    //-------------------------------
                    //いまどこにいるか
                    // (time<0.5f)
                    //SHOWING(0.0秒から0.5秒まで)
                    //-------------------------------
                    case PHASE.SHOWING:
                        // Each phase ends the same way: trim the overshoot, make the final ratio-1
                        // call if the phase is active, start the next phase (which resets timer to
                        // 0), then snap timeAdvance to the cumulative end time.
                        if( timer >= SHOWING_DURATION ) {
                            AdjustTimerOverflow(SHOWING_DURATION);
                            if( isShowing ) {
                                OnShowing(1.0f);
                            }
                            StartMoving();
                            timeAdvance = SHOWING_DURATION;
                        } else if( isShowing ) {
                            OnShowing( timer / SHOWING_DURATION );
                        }
                        break;

                    //-------------------------------
                    //どれぐらいの移動時間か
                    // (time<3.5f)
                    // MOVING(0.5秒から4.0秒まで)
                    //-------------------------------
                    case PHASE.MOVING:
                        if( timer >= MOVING_DURATION ) {
                            AdjustTimerOverflow(MOVING_DURATION);
                            if( isMoving ) {
                                OnMoving(1.0f);
                            }
                            StartEvaluating();
                            // Snapping to MOVING_ENDTIME (4), instead of trusting the summed
                            // advances, keeps rounding and boost from drifting the clock between
                            // phases.
                            timeAdvance = MOVING_ENDTIME;
                        } else if( isMoving ) {
                            OnMoving( timer / MOVING_DURATION );
                        }
                        break;

                    //-------------------------------
                    //ステータスのアップダウン表示
                    //移動から数値上昇開始まで
                    // (time<2.0f)
                    //EVALUATING(4.0秒から6.0秒まで)
                    //-------------------------------
                    case PHASE.EVALUATING:
                        // OnEvaluating opens the shop at ratio 0.5. With a 2-second phase that is
                        // about 1 scaled second into EVALUATING.
                        if (timer >= EVALUATING_DURATION)
                        {
                            AdjustTimerOverflow(EVALUATING_DURATION);
                            if (isEvaluating) OnEvaluating(1.0f);
                            StartReturning();
                            timeAdvance = EVALUATING_ENDTIME;
                        }
                        else if (isEvaluating) 
                        {
                            OnEvaluating(timer / EVALUATING_DURATION);
                        }
                        break;

                    //-------------------------------
                    //帰宅アニメーション
                    //変動終了かメッセージ終了のうち、後に来る方
                    // (time<3.5f)
                    //RETURNING(6.0秒から9.5秒まで)
                    //-------------------------------
                    case PHASE.RETURNING:
                        // The return trip only animates on an item's last unit. On other units
                        // this phase just lets the clock run from 6 to 9.5.
                        if (timer >= RETURNING_DURATION)
                        {
                            AdjustTimerOverflow(RETURNING_DURATION);
                            if( isReturning ) OnReturning(1.0f);
                            StartHiding();
                            timeAdvance = RETURNING_ENDTIME;
                        }
                        else if (isReturning)
                        {
                            OnReturning(timer / RETURNING_DURATION);
                        }
                        break;

                    //-------------------------------
                    //最後のステータス変動
                    //変動終了まで
                    // (time<0.5f)
                    //HIDING(9.5秒から10.0秒まで)
                    //-------------------------------
                    case PHASE.HIDING:
                        // EndePhase sets curPhase to ENDING, which no case handles. The scene then
                        // waits there until TerminatePhase or a dialog callback starts the next
                        // unit.
                        if (timer >= HIDING_DURATION)
                        {
                            AdjustTimerOverflow(HIDING_DURATION);
                            if (isHiding) OnHiding(1.0f);
                            EndePhase();
                        }
                        else
                        {
                            if (isHiding) OnHiding(timer / HIDING_DURATION);
                        }
                        break;
                }
                // ratio runs from 0 to 1 across one cycle. Example: timeAdvance 6 gives 0.6, which
                // goes to both the in-game time and the clock display.
                float ratio = timeAdvance / TIME_SEL_DURATION;
                //ゲーム全体の現在時刻を取得
                gameController.RatioToTimeSelProgress(ratio);

                //左上の時計の針をアニメさせる
                gameController.uiManager.lifeUI.ShowClock(ratio);

                // Counts down with the same boosted advance as the phases. Example: a 2-unit item
                // has a total of 20, so 5 seconds in the gauge shows 15/20 = 0.75. The
                // positive-total check avoids dividing by zero before the first item.
                behaviorRemainDuration -= advance;
                if (behaviorTotalDuration > 0)
                {
                    gameController.uiManager.lifeUI.ShowBehaviorGuage(behaviorRemainDuration / behaviorTotalDuration);
                }

                switch (animationState)
                {
                    // Over 0.3 scaled seconds the animation eases from animeStartPos to
                    // animeFixPos. When the time is up it is pinned at the fixed position and
                    // marked FIXED.
                    case ANIMATION_STATE.SHOWING:
                        animationTimer += advance;
                        if (animationTimer >= ANIME_SLIDE_DURATION)
                        {
                            animationState = ANIMATION_STATE.FIXED;
                            animeBase.localPosition = animeFixPos;
                        }
                        else
                        {
                            float easedRatio = Utility.EaseOut2(animationTimer / ANIME_SLIDE_DURATION);
                            animeBase.localPosition = Vector3.Lerp(animeStartPos, animeFixPos, easedRatio);
                        }
                        break;
                    case ANIMATION_STATE.HIDING:

                        // When the slide-out finishes, the animation object is destroyed first and
                        // the queued callback runs afterwards, so the callback can show a new
                        // animation in the emptied slot.
                        animationTimer += advance;
                        if (animationTimer >= ANIME_SLIDE_DURATION)
                        {
                            animationState = ANIMATION_STATE.NONE;
                            ClearAnimation();
                            if (afterAnimationCallback != null)
                            {
                                afterAnimationCallback.Invoke();
                                afterAnimationCallback = null;
                            }
                        }
                        else
                        {
                            float easedRatio = Utility.EaseIn2(animationTimer / ANIME_SLIDE_DURATION);
                            animeBase.localPosition = Vector3.Lerp(animeFixPos, animeEndPos, easedRatio);
                        }
                        break;
                }

                // The new sprite fades in on the overlay renderer with alpha = fadeBGTimer / 0.3,
                // then it is copied into the base renderer and the overlay is hidden. Example:
                // 0.15 seconds in gives alpha 0.5.
                if (isBGChanging)
                {
                    fadeBGTimer += advance;
                    if (fadeBGTimer >= BG_FADE_DURATION)
                    {
                        spriteBG.sprite = BGTransition.sprite;
                        BGTransition.color = Color.clear;
                        BGTransition.gameObject.SetActive(false);
                        isBGChanging = false;
                    }
                    else
                    {
                        float alpha = fadeBGTimer / BG_FADE_DURATION;
                        BGTransition.color = new Color(1, 1, 1, alpha);
                    }
                }

                break;
        }
    }

    /**
     * 待機モードに入ってから一定時間が経った
     */
    public void OnWaitExpired()
    {
        // The wait window can finish closing under a menu's pause, whose end restores WAIT_COMMAND.
        // The phase then starts in Update once the pause is over.
        if (paused)
        {
            isWaitExpired = true;
            return;
        }
        StartPhase();
    }

    /// <summary>
    /// 左上の時計を押した後の処理
    /// </summary>
    public void AfterClockClicked()
    {

        // スケジュールが無い
        if (curScheduleItem == null)
        {
            // Only acts when no item is loaded. InitializePhase then finds the schedule for the
            // current time or inserts a fallback.
            InitializePhase();
        }
    }

    /**
     * お手伝いの開始によるフォローアップ
     */
    public void StartBehavior(Behavior.TYPE behaviorType, int duration, GeneralCallback callback)
    {
        // The callback is stored and later run by EndePhase at the end of the first unit, in place
        // of the normal wrap-up.
        behaviorCallback = callback;
        Behavior behavior = gameController.behaviorManager.GetBehavior(behaviorType);
        int endDay, endTime;
        // Ranges are inclusive, hence the -1. Example: totalTime 100 with duration 3 gives an end
        // of 102, covering 100, 101 and 102.
        GameController.SerializedTimeToDayTime(gameController.totalTime + duration - 1, out endDay, out endTime);
        gameController.scheduleManager.AddSchedule(gameController.totalDay, gameController.curTime, endDay, endTime, behavior, out _);

        state = STATE.IN_PHASE;
        // InitializePhase is called directly, so timer and curPhase are not reset here as
        // StartPhase would do.
        InitializePhase();
        paused = false;
    }


    /**
     * 待機モード中にスケジュールが設定された
     */
    public void OnScheduleSet()
    {
        // UpdateSchedule nulls curScheduleItem when its schedule was removed outside a phase. A phase is
        // started only if none is running, otherwise the running phase picks up the change at the
        // next InitializePhase.
        UpdateSchedule();
        if (state != STATE.IN_PHASE)
        {
            gameController.uiManager.lifeUI.HideWaitCommandWindow();
            StartPhase();
        }
    }

    /**
     * 待機モードに入る
     */
    public void StartWaiting()
    {
        gameController.uiManager.lifeUI.HideBehavior();
        // A pending wrap-up from an earlier unit takes precedence over waiting, as it does in
        // StartScene.
        if (gameController.isTerminationNeeded)
        {
            state = STATE.IN_PHASE;
            curPhase = PHASE.ENDING;
            TerminatePhase(gameController.isBehaviorEnded);
        }
        else
        {
            timer = WAIT_DURATION;
            state = STATE.WAIT;
        }
        paused = false;
    }


    /**
     * 全体の始まり（振る舞いの始まりも含めて）
     */
    public void StartPhase()
    {
        // Resets the phase timer before initializing. The display phases then start from 0 in
        // StartShowing.
        timer = 0;
        state = STATE.IN_PHASE;
        curPhase = PHASE.INITIALIZING;
        InitializePhase();
    }

    public void UpdateSchedule()
    {
        if (curScheduleItem == null) return;
        if (gameController.scheduleManager.GetScheduleByID(curScheduleItem.ID) == null)
        {
            // A running phase ends the removed item with the hour being played.
            if (state == STATE.IN_PHASE)
            {
                curScheduleItem.SetRange(curScheduleItem.GetSerializedStartTime(), gameController.totalTime);
                return;
            }
            curScheduleItem = null;
            return;
        }
        // The behavior panel is refreshed with the item's current length, which may have changed
        // since it was shown.
        gameController.uiManager.lifeUI.ShowBehavior(curScheduleItem, curScheduleItem.GetLength(), true);
    }


    //-------------------------
    //　目標（マイルストーン）　
    //-------------------------
    public void StartMilestone(Milestone.TYPE type)
    {
        // A null from the milestone manager leaves the scene untouched.
        gameController.curMilestone = gameController.milestoneManager.StartMilestone(type);
        if (gameController.curMilestone == null) return;
        // The HUD shows the new milestone and the tool buttons the last one opened.
        gameController.uiManager.lifeUI.ShowMilestoneDescription();
        gameController.uiManager.lifeUI.UpdateToolButtons();
        StopBGM(0.1f);
        // The pause does not store state. The callback sets WAIT_COMMAND itself before
        // EndPause(false), so the scene goes back to waiting for a command instead of the
        // interrupted phase.
        StartPause(false);
        gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.MILESTONE);
        gameController.uiManager.lifeUI.ShowMilestone(gameController.curMilestone, false, () => {
            gameController.uiManager.HideUIEffect(UIEffect.EX_TYPE.MILESTONE);
            state = STATE.WAIT_COMMAND;
            EndPause(false);
            SingletonMonoBehaviour<GameController>.Instance.uiManager.lifeUI.ShowWaitCommandWindow();
        });
    }

    public bool OnCompleteMilestone()
    {
        // Returns false without side effects when no milestone is active, so TerminatePhase falls
        // through to InitializePhase. A true result means a dialog has taken over and resumes the
        // scene in its callback.
        if (gameController.curMilestone == null) return false;
        gameController.milestoneManager.isCompleted = true;
        StopBGM(0.1f);
        StartPause(false);
        gameController.uiManager.lifeUI.HideWaitCommandWindow();
        gameController.uiManager.lifeUI.HideBehavior();
        gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.MILESTONECOMPLETE);
        gameController.uiManager.lifeUI.ShowMilestone(gameController.curMilestone, true, () => {
            gameController.uiManager.HideUIEffect(UIEffect.EX_TYPE.MILESTONECOMPLETE);
            // Milestones chain: SPEND_24_HOURS leads to EARN_10K_YEN, then EARN_50K_YEN in demo
            // builds or EARN_100K_YEN otherwise, then 200K and 300K. Scenario branches clear
            // isTerminationNeeded and return without resuming this scene. Their callbacks act only
            // on a non-null lifeScene.
            switch (gameController.curMilestone.type)
            {
                case Milestone.TYPE.SPEND_24_HOURS:
                    gameController.isTerminationNeeded = false;
                    gameController.StartScenarioFromLifeScene("tanpopo_visit", true, (lifeScene) => {
                        if (lifeScene != null)
                        {
                            lifeScene.StartMilestone(Milestone.TYPE.EARN_10K_YEN);
                        }
                    });
                    return;
                case Milestone.TYPE.EARN_10K_YEN:
                    gameController.isAchievementOpened = true;
                    gameController.CheckAchievement();

                    if (!gameController.variableManager.GetFlagValueByName("FirstAchievementFinished"))
                    {
                        gameController.isTerminationNeeded = false;
                        gameController.isAbilityOpened = true;
                        gameController.StartScenarioFromLifeScene("first_achievement", true, (lifeScene) => {
                            if (lifeScene != null)
                            {
                                if (GameController.IS_DEMO)
                                {
                                    lifeScene.StartMilestone(Milestone.TYPE.EARN_50K_YEN);
                                }
                                else
                                {
                                    lifeScene.StartMilestone(Milestone.TYPE.EARN_100K_YEN);
                                }
                            }
                        });
                        return;
                    }
                    // EARN_10K_YEN with FirstAchievementFinished already set falls through to the
                    // common ending below, like any type not listed.
                    break;
                case Milestone.TYPE.EARN_50K_YEN:
                    gameController.isTerminationNeeded = false;
                    gameController.StartScenarioFromLifeScene("rank_up1", true, (lifeScene) =>
                    {
                    });
                    return;
                case Milestone.TYPE.EARN_100K_YEN:
                    gameController.isTerminationNeeded = false;
                    gameController.StartScenarioFromLifeScene("rank_up1", true, (lifeScene) => {
                        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
                        // maxGameRank only rises, and user data is saved only when it changes.
                        if (gameController.maxGameRank < 1)
                        {
                            gameController.maxGameRank = 1;
                            gameController.SaveUserData();
                        }
                        if (lifeScene != null)
                        {
                            lifeScene.StartMilestone(Milestone.TYPE.EARN_200K_YEN);
                        }
                    });
                    return;
                case Milestone.TYPE.EARN_200K_YEN:
                    gameController.isTerminationNeeded = false;
                    gameController.StartScenarioFromLifeScene("rank_up2", true, (lifeScene) => {
                        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
                        if (gameController.maxGameRank < 2)
                        {
                            gameController.maxGameRank = 2;
                            gameController.SaveUserData();
                        }
                        if (lifeScene != null)
                        {
                            lifeScene.StartMilestone(Milestone.TYPE.EARN_300K_YEN);
                        }
                    });
                    return;
                case Milestone.TYPE.EARN_300K_YEN:
                    // The yes/no window replaces the common ending, so nothing after the switch
                    // runs for this type.
                    gameController.uiManager.yesNoWindow.Show("所持金が目標額に達しました\n"
                            + "ここで終わりますか？\n(最終日まで続ける場合は[いいえ]を選んでください)",
                            (result) =>
                            {
                                // A result of 1 ends the run through the rank_up3 scenario. Any
                                // other result clears the milestone, resumes the scene and wraps
                                // up the hour as a finished behavior.
                                if (result == 1)
                                {
                                    gameController.isTerminationNeeded = false;
                                    gameController.StartScenarioFromLifeScene("rank_up3", true, (lifeScene) => {
                                        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
                                        if (gameController.maxGameRank < 3)
                                        {
                                            gameController.maxGameRank = 3;
                                            gameController.SaveUserData();
                                        }
                                    });
                                }
                                else
                                {
                                    gameController.milestoneManager.ClearMilestone();
                                    EndPause(false);
                                    TerminatePhase(true);
                                }
                            });
                    return;
            }
            // Common ending: back to waiting for a command, with state set before the pause ends
            // so EndPause(false) does not override it.
            state = STATE.WAIT_COMMAND;
            SingletonMonoBehaviour<GameController>.Instance.uiManager.lifeUI.ShowWaitCommandWindow();
            EndPause(false);
        });
        return true;
    }

    public void OnGetSkill(Skill skill, ResultCallback skillCallback)
    {
        StopBGM(0.1f);
        StartPause(false);
        gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.GETSKILL);
        gameController.uiManager.lifeUI.ShowSkillGetWindow(skill, () => {
            gameController.uiManager.HideUIEffect(UIEffect.EX_TYPE.GETSKILL);
            // If FirstSkillFinished is unset, the scene stays paused, the first skill scenario
            // starts, and the callback gets true. Otherwise the pause ends, the unit is wrapped up
            // as finished, and the callback gets false.
            if (!gameController.variableManager.GetFlagValueByName("FirstSkillFinished"))
            {
                gameController.StartScenario("first_skill", true, () => {
                });
                // skillCallback runs right after StartScenario is called, not when the scenario's
                // empty callback fires.
                skillCallback.Invoke(true);
            }
            else
            {
                EndPause(false);
                TerminatePhase(true);
                skillCallback.Invoke(false);
            }
        });
    }


    /**
    //-------------------------
    //　生活パートのUI処理　
    //-------------------------
     */
    /// <summary>
    /// ゲーム画面下の生活パートの行動メニュー
    /// 押して画面に現在行動前面表示のその行動を押すと、行動が終わって結果報告。
    /// </summary>
    public void AdvanceBehavior(Behavior.TYPE type)
    {
        // Only the running behavior can be finished early, and only from the menu entry of the
        // same type.
        if (curBehavior == null || curScheduleItem == null) return;
        if (curBehavior.type != type) return;

        // Jumps one past the item's inclusive end without parameter updates. Example: an item
        // ending at 102 with totalTime 100 increments the clock to 101, 102 and 103. AdvanceTimeTo
        // also forces state to IN_PHASE.
        AdvanceTimeTo(curScheduleItem.GetSerializedEndTime() + 1, false);
        if (curAnimation != null)
        {
            curAnimation.StopSound();
            ClearAnimation();
        }

        // The finish effects apply once, then ResetAll clears the per-item data and leaves
        // curPhase NONE.
        TerminateBehavior();
        ResetAll();
    }

    // ミニゲームの開始を知らせる
    public bool ShowMinigame()
    {
        // The source order is job, then skill, then behavior, and only the first non-null one is
        // checked. A job without a minigame returns false even if its behavior has one.
        if (curJob != null)
        {
            if (curJob.miniGame != null)
            {
                gameController.uiManager.lifeUI.ShowMiniGame(curJob.miniGame);
                return true;
            }
        }
        else if (curSkill != null)
        {
            if (curSkill.miniGame != null)
            {
                gameController.uiManager.lifeUI.ShowMiniGame(curSkill.miniGame);
                return true;
            }
        }
        else if (curBehavior != null)
        {
            if (curBehavior.miniGame != null)
            {
                gameController.uiManager.lifeUI.ShowMiniGame(curBehavior.miniGame);
                return true;
            }
        }
        return false;
    }

    public void ShowBehaviorMinigame()
    {
        if (curBehavior != null)
        {
            if (curBehavior.miniGame != null)
            {
                gameController.uiManager.lifeUI.ShowMiniGame(curBehavior.miniGame);
            }
        }
    }

    // ミニゲームユニット終了
    public void HideMinigame()
    {
        gameController.uiManager.lifeUI.HideMiniGame();
        // Clears the flag that StartMoving, StartShowing and the job callback in StartEvaluating
        // set.
        isMinigameStarted = false;
    }

    /// <summary>
    /// 再初期化時にアイテム切れなどがあったかどうか
    /// </summary>
    private void InitializePhase()
    {
        // This reads the schedule for the current absolute hour. When none exists a fallback
        // behavior is generated and inserted, and BehaviorWithoutSchedule can return null, in
        // which case the GetSerializedEndTime call throws.
        int timing = gameController.totalTime;
        curScheduleItem = gameController.scheduleManager.GetScheduleAt(timing);

        // スケジュール組まれていない時間
        bool isNoSchedule;
        // スケジュール組まれていない時間
        if (curScheduleItem == null)
        {
            // BehaviorWithoutSchedule inserts a real item at the current time. Continuation is
            // cleared because a fallback item is set up as a fresh start.
            curScheduleItem = BehaviorWithoutSchedule();
            isBehaviorContinued = false;
            isNoSchedule = true;
        }
        else
        {
            isNoSchedule = false;
        }
        scheduleEndTime = curScheduleItem.GetSerializedEndTime();
        curBehavior = curScheduleItem.GetBehavior();
        curItem = curScheduleItem.GetItem();
        curStorageItem = curScheduleItem.GetStorageItem();
        // A storage item saved with the schedule wins. Only EATING and DRINKING without one pick a
        // random item; other types keep null.
        if (curStorageItem == null)
        {
            switch (curBehavior.type)
            {
                //食べ物スケジュールなのに、装備画面でフードを選んでいなかった場合、
                //簡易食ランダム取得に入る
                //一つもない場合はスケジュールを取り消し、直前行動から再取得
                case Behavior.TYPE.EATING:
                    // Dishes are tried before raw food, and the chosen item's ID is recorded in
                    // the schedule's additionalText.
                    curStorageItem = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.DISH); //そなえていないときのごはん簡易取得のランダム処理
                    if (curStorageItem == null)
                    {
                        curStorageItem = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.FOOD);
                    }
                    if (curStorageItem != null)
                    {
                        curScheduleItem.additionalText = curStorageItem.ID;
                    }
                    else
                    {
                        // With nothing to eat, the schedules at this time are removed and
                        // initialization retries: at once for a fallback item, or after the
                        // no-food notice for a player-set one. The retry finds no schedule and
                        // goes the fallback route.
                        gameController.scheduleManager.RemoveSchedulesAt(timing);
                        if (isNoSchedule) InitializePhase(); else gameController.OnNoFood(()=> { InitializePhase(); });
                        return;
                    }
                    break;

                //のみものスケジュールなのに、装備画面でのみものを選んでいなかった場合
                //簡易食ランダム取得に入る
                //一つもない場合はスケジュールを取り消し、直前行動から再取得
                case Behavior.TYPE.DRINKING:
                    curStorageItem = gameController.storage.GetRandomDrink();         //トップ画面上、ドリンク優先/非保管アイテム時のエラー防止
                    if (curStorageItem != null)
                    {
                        curScheduleItem.additionalText = curStorageItem.ID;
                    }
                    else
                    {
                        // Same retry as for food, with the no-drink notice for a player-set item.
                        gameController.scheduleManager.RemoveSchedulesAt(timing);
                        if (isNoSchedule) InitializePhase(); else gameController.OnNoDrink(() => { InitializePhase(); });
                        return;
                    }
                    break;
            }
        }
        // A job supplies the destination when present; otherwise the behavior's destination,
        // possibly null, is used.
        curJob = curScheduleItem.GetJob();
        curSkill = curScheduleItem.GetSkill();
        if (curJob != null)
        {
            curDestination = curJob.GetDestination();
            gameController.OnJobStarted();
        } else
        {
            curDestination = curBehavior.GetDestination();
        }
        curShop = curBehavior.GetShop();
        curEvent = curScheduleItem.GetEvent();
        // Spans the whole item in scaled seconds. Example: a 3-unit item gives 30. The gauge
        // counts this down across all three units because TerminatePhase(false) returns to
        // StartShowing without re-initializing.
        behaviorTotalDuration = TIME_SEL_DURATION * curScheduleItem.GetLength();
        behaviorRemainDuration = behaviorTotalDuration;
        gameController.curBehavior = curBehavior;
        gameController.curJob = curJob;
        hasShopShown = false;
        // Exactly one start path runs: a scenario event, a job event that returns true, or the
        // normal display through StartShowing. The event paths pause the scene without storing
        // state.
        if (curEvent != null)
        {
            EventProc();
        }
        else if (curJob != null && StartJobEvent())
        {
        }
        else
        {
            gameController.uiManager.lifeUI.ShowBehavior(curScheduleItem, curScheduleItem.GetLength(), true);
            if (isBehaviorContinued)
            {
                gameController.uiManager.lifeUI.ShowContinueBubble();
            }
            gameController.AddBehaviorToHistory(curBehavior.type);
            StartShowing();
        }
    }

    private void StartShowing()
    {
        timer = 0;
        curPhase = PHASE.SHOWING;

        int startTime = curScheduleItem.GetSerializedStartTime();
        // Three cases by start time. On the item's first unit the intro shows unless the item
        // continues the previous one. On a later unit of an item not yet started, such as after a
        // load mid-item, the scene jumps straight to EVALUATING. On a later unit of a started item
        // the cycle replays with nothing new shown.
        if (startTime == gameController.totalTime)
        {
            if (isBehaviorContinued)
            {
                isShowing = false;
                if (curBehavior.type == Behavior.TYPE.SLEEPING)
                {
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.CONTINUE_SLEEP, true);
                }
                else
                {
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.CONTINUE_BEHAVIOR, true);
                }
            }
            else
            {
                isShowing = true;
                if (curDestination != null)
                {
                    ShowAnimation(curDestination.animation, false);
                    ShowBGbyTransport(curDestination.transportType, true);
                }
                else
                {
                    if (curJob != null)
                    {
                        if (curJob.animation != null)
                        {
                            ShowAnimation(curJob.animation, false);
                        }
                    }
                    else
                    {
                        ShowBehaviorAnimation(curBehavior, false);
                    }
                    ShowBGbyBehavior(curScheduleItem.behaviorType, true);
                }
                PlayBGM(GetBgmByBehavior(curBehavior));
            }
            // The stomach check is re-armed for every newly started item.
            isAbnormalityChecked = false;
            isBehaviorStarted = true;
        }
        else if (gameController.totalTime > startTime)
        {
            if (!isBehaviorStarted)
            {
                // Rebuilds the gauge from units already used. Example: a 3-unit item (total 30)
                // entered 1 unit late gives 30 - 10 - 4 = 16 remaining, about 0.53 of the bar.
                int consumedTime = gameController.totalTime - startTime;
                behaviorRemainDuration = behaviorTotalDuration - (TIME_SEL_DURATION * consumedTime);
                behaviorRemainDuration -= MOVING_ENDTIME;  //SHOWINGとMOVINGを飛ばすので、そのぶんを引く必要がある
                gameController.uiManager.lifeUI.ShowBehaviorGuage(behaviorRemainDuration / behaviorTotalDuration);

                if (curJob != null)
                {
                    if (curJob.animation != null)
                    {
                        ShowAnimation(curJob.animation, false);
                    }
                }
                else
                {
                    ShowBehaviorAnimation(curBehavior, false);
                }
                ShowBGbyBehavior(curScheduleItem.behaviorType, true);
                isMinigameStarted = ShowMinigame();
                PlayBGM(GetBgmByBehavior(curBehavior));
                StartEvaluating();
                // The clock resumes at the end of MOVING, since SHOWING and MOVING were skipped.
                timeAdvance = MOVING_ENDTIME;
            }
        }
        else
        {
            isShowing = false;
        }
    }
    
    private void OnShowing(float ratio)
    {
    }

    private void StartMoving()
    {
        timer = 0;
        curPhase = PHASE.MOVING;
        isShowing = false;
        int startTime = curScheduleItem.GetSerializedStartTime();
        // The moving animation plays only on an item's first unit, with a destination, and when
        // the item is not continuing.
        if (startTime == gameController.totalTime)
        {
            if (curDestination != null)
            {
                if (isBehaviorContinued)
                {
                    isMoving = false;
                }
                else
                {
                    isMoving = true;
                }
            }
            else
            {
                isMoving = false;
            }

            // A true result from OnBehaviorStart means it took over. The scene stores its state
            // and freezes the animation, and the callback restores both, so MOVING resumes with
            // its saved timer.
            if( gameController.OnBehaviorStart( curBehavior, this, () =>
            {
                EndPause(true);
                PauseCurAnimation(false);
            } ) ) {
                StartPause(true);
                PauseCurAnimation(true);
            }

            // The next-schedule preview from the previous HIDING is removed once the new item is
            // under way.
            if (nextScheduleItem != null)
            {
                gameController.uiManager.lifeUI.HideNextSchedule();
                nextScheduleItem = null;
            }


            // ミニゲーム開始
            if (!isBehaviorContinued && !isMoving)
            {
                if (gameController.miniGameAvailable)
                {
                    isMinigameStarted = ShowMinigame();
                }
                else
                {
                    isMinigameStarted = false;
                }
            }
        }
        else
        {
            isMoving = false;
        }
    }

    private void OnMoving(float ratio)
    {
    }

    private void StartEvaluating()
    {
        timer = 0;
        curPhase = PHASE.EVALUATING;
        // The behavior's per-unit parameter effects apply at the start of EVALUATING, using the
        // held item when one exists, and then any job effects.
        if( curStorageItem != null ) {
            gameController.UpdateByTime( curBehavior, curStorageItem.item );
        } else {
            gameController.UpdateByTime( curBehavior, null );
        }
        if( curJob) {
            gameController.UpdateJobByTime( curJob );
        }
        gameController.uiManager.HideUIEffect();
        int startTime = curScheduleItem.GetSerializedStartTime();
        // The arrival step runs on an item's first unit, or when the item was never started, as on
        // the skip path from StartShowing.
        if ( !isBehaviorStarted || startTime == gameController.totalTime )
        {
            //選択時点の行動が開始直後の場合
            if (curDestination != null && !isBehaviorContinued)
            {
                // The destination background fades in and the travel animation slides out. When
                // the slide ends, the queued callback shows the job animation and minigame.
                // isMinigameStarted is set whenever the job has a minigame, whether or not it was
                // shown.
                SetBG(curDestination.bgSprite, true);
                afterAnimationCallback = () =>
                {
                    // Tutorial step 100 clears its flag and pauses without storing state once the
                    // arrival slide ends.
                    if( gameController.isTutorial && gameController.tutorialFlagIndex == 100 ) {
                        gameController.ClearTutorialFlag( 100 );
                        StartPause(false);
                    }
                    if (curJob != null)
                    {
                        if (curJob.miniGame != null)
                        {
                            if (gameController.miniGameAvailable)
                            {
                                gameController.uiManager.lifeUI.ShowMiniGame(curJob.miniGame);
                            }
                            isMinigameStarted = true;
                        }
                        if (curJob.animation != null)
                        {
                            ShowAnimation(curJob.animation, false);
                        }
                    }
                };
                HideAnimation();
            }

            // OnEvaluating only handles the shop, so it is only called when a shop exists.
            isEvaluating = curShop != null;
            isBehaviorStarted = true;

            //睡眠中だったら時間を飛ばす
            if (gameController.isTutorial == false && curBehavior.type == Behavior.TYPE.SLEEPING && curScheduleItem.GetLength() > 2)
            {
                //指定時間ぶん寝た事にする
                int length = curScheduleItem.GetLength();
                StartPause(false);
                gameController.soundManager.StopBGM(1f);
                gameController.uiManager.FadeOut(1f, () =>
                {
                    AdvanceTime(curScheduleItem.GetLength() - 1, true);
                    gameController.uiManager.lifeUI.ShowBehavior(curScheduleItem, curScheduleItem.GetLength(), true);
                    gameController.uiManager.lifeUI.ShowBehaviorGuage(0);
                    // 0.95 equals RETURNING_ENDTIME / TIME_SEL_DURATION, the point where HIDING
                    // begins, matching the timeAdvance set below.
                    gameController.uiManager.lifeUI.ShowClock(0.95f);
                    behaviorRemainDuration = 0;
                    timeAdvance = RETURNING_ENDTIME;

                    gameController.uiManager.lifeUI.ShowTelop( GameController.DurationToStrings(length) + "後", false, 2f);
                    StartCoroutine( Utility.DelayCoroutine( 2.0f, () => {
                        gameController.soundManager.PlayBGM(SoundManager.BGM_TYPE.LOUNGE2, 1f);
                        gameController.uiManager.FadeIn(1f, () =>
                        {
                            StartHiding();
                            EndPause(false);
                        });
                    }));
                });
            }
        }
    }

    private void OnEvaluating(float ratio)
    {
        // The shop opens once per initialized item, when ratio reaches 0.5, with state stored.
        // When it closes, the clock jumps to the item's end with parameter updates if that end is
        // still ahead. The gauge is then set to 4 seconds of the total before the stored state is
        // restored.
        if (curShop != null && !hasShopShown && ratio >= 0.5f)
        {
            hasShopShown = true;
            isEvaluating = false;
            StartPause(true);
            gameController.uiManager.ShowShopUI(curShop, (result) => {
                if( gameController.isTutorial && gameController.tutorialFlagIndex == 35 ) {
                    gameController.ClearTutorialFlag( 35 );
                    gameController.uiManager.lifeUI.HideBehavior();                
                }
                int endTime = curScheduleItem.GetSerializedEndTime();
                if (endTime > gameController.totalTime)
                {
                    AdvanceTimeTo( endTime, true );
                }
                timer = EVALUATING_DURATION;
                behaviorRemainDuration = 4f;
                gameController.uiManager.lifeUI.ShowBehaviorGuage(behaviorRemainDuration / behaviorTotalDuration);
                EndPause(true);
            });
        }
    }

    private void StartReturning()
    {
        timer = 0;
        curPhase = PHASE.RETURNING;

        //シナリオ前の状態で「次の行動」の挙動確認
        bool firstWaiting;
        // First-waiting conditions: not the tutorial, FirstDayFinished set, FirstWaitingFinished
        // unset, and curTime at least 28. The next behavior is then left undecided, and the
        // scenario runs at the end of this method.
        if (!gameController.isTutorial
            && gameController.variableManager.GetFlagValueByName("FirstDayFinished")
            && !gameController.variableManager.GetFlagValueByName("FirstWaitingFinished")
            && gameController.curTime >= 28)
        {
            //決められなかった場合
            firstWaiting = true;
            nextBehavior = null;
            isBehaviorContinued = false;
            isNextBehaviorFixed = false;
        } else
        {
            //決めていい場合
            firstWaiting = false;
        }

        //帰宅アニメーション
        int endTime = curScheduleItem.GetSerializedEndTime();
        // Only an item's last unit finishes the behavior here. Earlier units skip returning and
        // clear continuation.
        if (endTime == gameController.totalTime)
        {
            // Finish effects, item consumption and cooking messages happen before the next item is
            // looked up.
            TerminateBehavior();

            if (gameController.IsScenarioOngoing())
            {
                //シナリオ進行中だったら次の振る舞いだけ打ち消し
                nextBehavior = null;
                isBehaviorContinued = false;
                isNextBehaviorFixed = false;
            }
            else if (!firstWaiting)
            {
                //本来の使用方法
                nextScheduleItem = gameController.scheduleManager.GetScheduleAt(gameController.totalTime + 1);
                if (nextScheduleItem == null)
                {
                    nextScheduleItem = BehaviorWithoutSchedule(gameController.totalTime + 1);
                }

                if (nextScheduleItem != null)
                {
                    nextBehavior = nextScheduleItem.GetBehavior();
                    isBehaviorContinued = ScheduleManager.IsExactSameSchedule(curScheduleItem, nextScheduleItem);
                    isNextBehaviorFixed = true;
                }
                else
                {
                    nextBehavior = null;
                    isBehaviorContinued = false;
                    isNextBehaviorFixed = false;
                }
            }

            isReturning = !isBehaviorContinued;
            if (isReturning && curDestination != null)
            {
                ShowBGbyTransport(curDestination.transportType, true);
                // If the outbound animation is still pinned, it slides out first and the return
                // animation follows in the callback. Otherwise the return animation replaces
                // whatever is shown at once.
                if (animationState == ANIMATION_STATE.FIXED)
                {
                    afterAnimationCallback = () =>
                    {
                        ShowAnimation(curDestination.animation, true);
                    };
                    HideAnimation();
                }
                else
                {
                    ShowAnimation(curDestination.animation, true);
                }
                if (isBoosting)
                {
                    StopSkipTime();
                }
                gameController.uiManager.lifeUI.HideMiniGame();
                isMinigameStarted = false;
            }
        }
        else
        {
            isReturning = false;
            isBehaviorContinued = false;
        }

        //はじめてのお手伝い終了、待機処理
        if (firstWaiting)
        {
            // The scenario runs under a pause without stored state. Its callback ends the pause on
            // the lifeScene it receives, leaving the phase state unchanged.
            StartPause(false);
            gameController.StartScenarioFromLifeScene("first_waiting_behavior", false, (lifeScene) => {
                if (lifeScene != null)
                {
                    lifeScene.EndPause(false);
                }
            });
        }
    }

    private void OnReturning(float ratio)
    {
    }

    private void StartHiding()
    {
        timer = 0;
        curPhase = PHASE.HIDING;

        int endTime = curScheduleItem.GetSerializedEndTime();
        // Hiding (home background, animation slide-out, minigame close) happens only on the last
        // unit of an item that does not continue.
        if (!isBehaviorContinued)
        {
            if (endTime == gameController.totalTime)
            {
                isHiding = true;
                ShowBGForHome(true);
                HideAnimation();
                if (isBoosting)
                {
                    StopSkipTime();
                }
                gameController.uiManager.lifeUI.HideMiniGame();
                isMinigameStarted = false;

                if( !gameController.isTutorial ) {

                    // 次の行動のBGMと異なる場合は曲を終了させる
                    var nextBehavior = gameController.scheduleManager.GetBehaviorAt(gameController.totalTime + 1);
                    if (nextBehavior != null)
                    {
                        if (curBgmType != GetBgmByBehavior(nextBehavior))
                        {
                            StopBGM(0.2f);
                        }
                    }
                    // 次の行動が無い場合はLOUNGE2以外なら曲を終了させる
                    else
                    {
                        if (curBgmType != SoundManager.BGM_TYPE.LOUNGE2)
                        {
                            StopBGM(0.2f);
                        }
                    }
                }

                if (nextScheduleItem != null)
                {
                    // The preview stays up until StartMoving of the next item removes it.
                    gameController.uiManager.lifeUI.ShowNextSchedule(nextScheduleItem);
                }
            }
        }
        else
        {
            isHiding = false;
        }
    }

    private void OnHiding(float ratio)
    {
        // Hides the behavior panel only at ratio 1, which is the final call made when HIDING ends.
        if (ratio >= 1.0f)
        {
            gameController.uiManager.lifeUI.HideBehavior();
        }
    }

    private void EndePhase()
    {
        // isTerminationNeeded stays true until TerminatePhase completes, so a scene entered in
        // between resumes the wrap-up (see StartScene).
        curPhase = PHASE.ENDING;
        gameController.isTerminationNeeded = true;
        isHiding = false;
        // Computed before the clock increments, so it is true exactly when the unit just played
        // was the item's last.
        gameController.isBehaviorEnded = (curScheduleItem.GetSerializedEndTime() == gameController.totalTime);
        bool endBehavior = gameController.isBehaviorEnded;
        gameController.isNewDay = gameController.IncrementTime();
        if (gameController.isNewDay)
        {
            // At the demo end state becomes NONE and nothing else runs, leaving Update idle.
            if( gameController.CheckDemoEnding() ) {
                state = STATE.NONE;
                return;
            }
            gameController.uiManager.lifeUI.ShowCalender();
            gameController.uiManager.lifeUI.UpdateQuotas();
            gameController.uiManager.lifeUI.BoundCalender();
            gameController.soundManager.MuteBGM(2f);
            gameController.soundManager.PlaySEByType( SoundManager.SE_TYPE.NEWDAY );
        }
        // The clock fraction restarts at 0 for the new unit, and time-based parameter changes
        // apply once per unit.
        gameController.RatioToTimeSelProgress(0);
        timeAdvance = 0;
        gameController.UpdateParametersByTime();
        gameController.uiManager.lifeUI.UpdateNextDailySchedule();

        // アルバイト中時間をとパフォーマンスを記録
        if (curJob != null)
        {
            // Working time is credited one unit per played unit of a job. Homework jobs also
            // refresh their quota display.
            gameController.jobManager.AddWorkingTime(curJob, 1);
            if( curJob.category == Job.CATEGORY.HOMEWORK ) {
                gameController.uiManager.lifeUI.UpdateQuotas(curJob);
            }
        }
        gameController.CheckAchievement();
        gameController.CheckAbnormalityEnd();
        // The steps below run in order: StartBehavior callback, game over, tutorial stops, skill
        // progress, first-time scenarios, job income, parameter limits. The first one that takes
        // over ends the method. Only the income and limit paths go on to TerminatePhase.
        if (behaviorCallback != null)
        {
            StartPause(false);
            behaviorCallback.Invoke();
            behaviorCallback = null;
        }
        else if (gameController.CheckGameOver()) { }
        else
        {
            // At these tutorial steps the flag is cleared and the scene stays paused without
            // TerminatePhase, so isTerminationNeeded remains true.
            if( gameController.isTutorial ) {
                switch( gameController.tutorialFlagIndex ) {
                    case 5:
                    case 13:
                    case 35:
                    case 38:
                    case 103:
                        {
                            gameController.ClearTutorialFlag( gameController.tutorialFlagIndex );
                            StartPause(false);
                        }
                        return;
                        
                    default:
                        break;
                }
            }

            //技能の累積ポイント更新
            if (curSkill != null)
            {
                // A skill learned now ends its study with this hour (see TerminatePhase).
                if (gameController.UpdateSkillByTime(curSkill))
                {
                    endBehavior = gameController.isBehaviorEnded = true;
                }
            }
            // Only on a behavior end, at most one of these scenarios starts per unit, with the
            // scene paused and no TerminatePhase call. no_motivation needs totalDay above 0. The
            // cooking, cleaning and SNS ones need money of at least 20000, 30000 and 40000 and a
            // curTime from 28 to 33.
            if( endBehavior ) {
                if( gameController.totalDay > 0 && !gameController.variableManager.GetFlagValueByName("NoMotivationFinished") ) {
                    StartPause(false);
                    gameController.StartScenario("no_motivation", true, null);
                    return;
                } else if( !gameController.variableManager.GetFlagValueByName("FIrstCookingFinished") 
                    && gameController.curMoney >= 20000 
                    && IsTimeEventAvailable() ) {
                    StartPause(false);
                    gameController.StartScenarioFromLifeScene( "first_cooking", true, (lifeScene) => {
                        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
                        Dish dish = (Dish)gameController.itemManager.GetItem( Item.TYPE.PLAINPASTA );
                        gameController.OnCookingFinished( dish );
                    } );
                    return;
                } else if( !gameController.variableManager.GetFlagValueByName("FirstCleaningFinished") 
                    && gameController.curMoney >= 30000
                    && IsTimeEventAvailable() ) {
                    StartPause(false);
                    gameController.StartScenario( "first_cleaning", true, null );
                    return;
                } else if( !gameController.variableManager.GetFlagValueByName("FirstSNSFinished") 
                    && gameController.curMoney >= 40000
                    && IsTimeEventAvailable() ) {
                    StartPause(false);
                    gameController.StartScenario( "first_sns", true, null );
                    return;
                }
            }
            // A shift that is still running from the ARBEIT category counts as at work, so thirst
            // and toilet needs are met in place without interrupting it.
            bool atWork = curJob != null && curJob.category == Job.CATEGORY.ARBEIT && !endBehavior;
            // 収入処理
            if (endBehavior && curJob != null)
            {
                // Income is shown under a pause. After the money windows, curJob is cleared, then
                // parameter limits are checked and the unit is wrapped up.
                StartPause(false);
                EarnMoneyFromJob(curScheduleItem, curJob, () => {
                    curJob = null;
                    gameController.uiManager.lifeUI.ShowWallet();
                    EndPause(false);
                    if(!CheckParameterLimit(atWork, endBehavior)) TerminatePhase(endBehavior);
                });
            }
            else if(!CheckParameterLimit(atWork, endBehavior)) TerminatePhase(endBehavior);
        }
    }

    // イベントを始める
    public void OnEventStarted()
    {
        StartPause(false);
    }

    // イベントを終了させる
    public void OnEventEnd( bool endBehavior )
    {
        // Resumes without restoring state and continues the wrap-up that CheckParameterLimit or
        // another event interrupted.
        EndPause(false);
        TerminatePhase( endBehavior );
    }

    // 時間を進める
    public void AdvanceTime(int duration, bool changeParameter)
    {
        // Relative form of AdvanceTimeTo. Example: a duration of 4 from totalTime 20 stops at 24.
        AdvanceTimeTo(gameController.totalTime + duration, changeParameter);
    }

    // 時間を進める
    private void AdvanceTimeTo(int goalTime, bool changeParameter)
    {
        // Each step repeats EndePhase's clock work: increment, new-day UI and sound, clock reset,
        // and optionally the per-unit parameter, behavior and job effects. It stops early with
        // state NONE at the demo end.
        while( gameController.totalTime < goalTime ) {
            gameController.isNewDay = gameController.IncrementTime();
            if (gameController.isNewDay)
            {
                if( gameController.CheckDemoEnding() ) {
                    state = STATE.NONE;
                    return;
                }
                gameController.uiManager.lifeUI.ShowCalender();
                gameController.uiManager.lifeUI.UpdateQuotas();
                gameController.uiManager.lifeUI.BoundCalender();
                gameController.soundManager.MuteBGM(2f);
                gameController.soundManager.PlaySEByType( SoundManager.SE_TYPE.NEWDAY );
            }
            gameController.uiManager.lifeUI.UpdateNextDailySchedule();

            gameController.RatioToTimeSelProgress(0);
            timeAdvance = 0;
            if (changeParameter) {
                gameController.UpdateParametersByTime();
                if (curStorageItem != null)
                {
                    gameController.UpdateByTime(curBehavior, curStorageItem.item);
                }
                else
                {
                    gameController.UpdateByTime(curBehavior, null);
                }
                if (curJob)
                {
                    gameController.UpdateJobByTime(curJob);
                }
            }
        }
        // Runs even when goalTime was not ahead, so callers always get the life UI hidden and
        // state IN_PHASE.
        gameController.uiManager.lifeUI.HideAll();
        state = STATE.IN_PHASE;
    }

    /// <summary>
    /// 上限不足の振る舞いが選択されていたらfalseで通常ルート、
    /// 上限不足の振る舞いが選択されたらtrueで代替処理に入る
    /// </summary>
    /// <param name="atWork"></param>
    /// <param name="endBehavior"></param>
    /// <returns></returns>
    private bool CheckParameterLimit(bool atWork, bool endBehavior)
    {
        ScheduleManager scheduleManager = gameController.scheduleManager;

        //選択した行動の捕捉
        Parameter targetParam = null;
        Behavior behavior = null;
        StorageItem storageItem = null;
        BehaviorManager.BEHAVIOR_CONDITION condition;
        // GameController reports which parameter is over its limit, the behavior that relieves it,
        // and whether that behavior can run. A false result, missing data, or NOT_AVAILABLE means
        // no limit handling here.
        if (!SingletonMonoBehaviour<GameController>.Instance.CheckParameterLimit(out targetParam, out behavior, out storageItem, out condition)) return false;
        if (targetParam == null || behavior == null || condition == BehaviorManager.BEHAVIOR_CONDITION.NOT_AVAILABLE) return false;

        bool canceled = false;
        bool suspend = false;
        //ベースとなっていた振る舞いが休憩や寝る、夜勤、徹夜などで、上限値をわずかに超えてしまった場合にはダメージを受けない処理
        ScheduleItem curSchedule = gameController.scheduleManager.GetScheduleAt(gameController.totalTime);
        // Items at maximum priority are protected. Sleeping ignores the limit entirely; other such
        // items only suspend, which shows the limit event but ends the unit without inserting the
        // relief behavior.
        if (curSchedule != null && curSchedule.priority >= ScheduleItem.MAX_PRIORITY)
        {
            if (curSchedule.behaviorType == Behavior.TYPE.SLEEPING) return false;
            else suspend = true;
        }
        suspend = atWork || suspend;

        // atThreashold marks a relief behavior already scheduled at this or the next unit. Thirst
        // and hunger instead look 3 units ahead for a drink or food, and skip the limit when one
        // is found.
        bool atThreashold = false;
        //すでにステータス上限を超えたタイミングでも、1時間限定で選べる支障フードor水が直近にあった場合は、発動させないための処理
        switch (targetParam.type)
        {
            case Parameter.TYPE.THIRST:
                if (!scheduleManager.IsThereChanceOfGettingDrink(gameController.totalTime , 3)) break;
                return false;
            case Parameter.TYPE.HUNGRY:
                if (!scheduleManager.IsThereChanceOfGettingFood(gameController.totalTime, 3)) break;
                return false;
            default:
                {
                    ScheduleItem[] availables = scheduleManager.GetAllSchedulesInRange(gameController.totalTime, gameController.totalTime + 1);
                    if (availables.Length != 0)
                    {
                        foreach (ScheduleItem scheduleItem in availables)
                        {
                            if (scheduleItem.GetBehavior().IsGoodForParameter(targetParam))
                            {
                                atThreashold = true;
                                break;
                            }
                        }
                    }
                }
                break;
        }

        // Each case follows one shape: OnEventStarted pauses without storing, a GameController
        // dialog runs, and its callback either ends the unit (suspend or cancel) or inserts the
        // relief through ParameterLimitProc. Returning true tells EndePhase the wrap-up has been
        // taken over.
        switch (targetParam.type)
        {
            case Parameter.TYPE.DESIRE:
                if (atThreashold) return false;
                else
                {
                    OnEventStarted();
                    gameController.OnDesireLimit(suspend, () =>
                    {
                        if (suspend) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);
                    });
                    return true;
                }
            case Parameter.TYPE.HUNGRY:
                canceled = (condition == BehaviorManager.BEHAVIOR_CONDITION.NO_FOOD);
                if (canceled)
                {
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.NO_FOOD, false);
                }
                // atThreashold is set only in the default branch above, so for HUNGRY and THIRST
                // it is false here and the dialog runs whenever this point is reached.
                if (!atThreashold || suspend || canceled)
                {
                    OnEventStarted();
                    gameController.OnHungryLimit(suspend || canceled, true, () =>
                    {
                        if (suspend || canceled) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);
                    });
                    return true;
                }
                break;
            case Parameter.TYPE.THIRST:
                // Thirst during an ARBEIT shift is met in place with city water and never
                // interrupts the job.
                if (atWork)
                {
                    gameController.OnBehaviorFinished(gameController.behaviorManager.GetBehavior(Behavior.TYPE.DRINKING), gameController.itemManager.GetItem(Item.TYPE.CITYWATER));
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.DRINK_IN_JOB, false);
                    return false;
                }
                // The no-drink check only runs when not at work, since the at-work case has
                // already returned.
                canceled = (condition == BehaviorManager.BEHAVIOR_CONDITION.NO_DRINK);
                if (canceled)
                {
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.NO_DRINK, false);
                }
                if (!atThreashold || canceled)
                {
                    OnEventStarted();
                    gameController.OnThurstLimit(suspend, canceled, () =>
                    {
                        if (suspend || canceled) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);

                    });
                    return true;
                }
                break;
            case Parameter.TYPE.SLEEPINESS:
                if (atThreashold) return false;
                else
                {
                    OnEventStarted();
                    gameController.OnSleepinessLimit(suspend, () =>
                    {
                        if (suspend) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);
                    });
                    return true;
                }
            case Parameter.TYPE.DEFECATE:
                // A toilet need during an ARBEIT shift is met in place, like thirst, and the job
                // carries on.
                if (atWork)
                {
                    gameController.OnBehaviorFinished(gameController.behaviorManager.GetBehavior(Behavior.TYPE.TOILET), null);
                    gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.TOILET_IN_JOB, false);
                    return false;
                }
                if (atThreashold) return false;
                else
                {
                    OnEventStarted();
                    gameController.OnDefecateLimit(suspend, () =>
                    {
                        if (suspend) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);

                    });
                    return true;
                }
            case Parameter.TYPE.BOREDOM:
                if (atThreashold) return false;
                else
                {
                    OnEventStarted();
                    gameController.OnBoredomLimit(suspend, () =>
                    {
                        if (suspend) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);

                    });
                    return true;
                }
            case Parameter.TYPE.STRESS:
                if (atThreashold) return false;
                else
                {
                    OnEventStarted();
                    gameController.OnStressLimit(suspend, () =>
                    {
                        if (suspend) OnEventEnd(endBehavior);
                        else ParameterLimitProc(behavior, endBehavior);
                    });
                    return true;
                }
            default:
                {
                    // Other parameters show a limit message first, and the pause starts only after
                    // it closes. The relief behavior's availability is then checked again: a
                    // reason message ends the unit, and no reason inserts the relief.
                    string message = targetParam.name + "が限界を超えました！";
                    gameController.uiManager.ShowMessageWindow(message, () =>
                    {
                        OnEventStarted();
                        string itemMessage = "";
                        switch (gameController.behaviorManager.IsBehaviorAvailable(behavior))
                        {
                            case BehaviorManager.BEHAVIOR_CONDITION.NOT_ENOUGH_MOTIVATION:
                                itemMessage = "でもやる気が足りない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_FOOD:
                                itemMessage = "でも食べるものがない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_DRINK:
                                itemMessage = "でも飲むものがない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_WATER:
                                itemMessage = "でも水道が使えない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_ELECTRIC:
                                itemMessage = "でも電気が使えない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_GAS:
                                itemMessage = "でもガスが使えない！";
                                break;
                            case BehaviorManager.BEHAVIOR_CONDITION.NO_INTERNET:
                                itemMessage = "でもインターネットが使えない！";
                                break;
                        }

                        if (itemMessage.Length > 0)
                        {
                            gameController.uiManager.ShowMessageWindow(itemMessage, () =>
                            {
                                OnEventEnd(endBehavior);
                            });
                        }
                        else
                        {
                            ParameterLimitProc(behavior, endBehavior);
                        }
                    });
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 上限値を超えてしまったパラメータ用「挙動」を、
    /// UIの選択内容にかかわらず、小眠スケジュールを挿入して実行
    /// </summary>
    /// <param name="behavior"></param>
    /// <param name="endBehavior"></param>
    /// <returns></returns>
    private bool ParameterLimitProc(Behavior behavior, bool endBehavior)
    {
        ScheduleItem[] removed;
        // Inserts the relief at the current time and receives the items it displaced. A null
        // result changes nothing and returns false.
        ScheduleItem newItem = gameController.AddScheduleToNow(behavior, out removed);
        if (newItem != null)
        {
            //シーンが何であれコンティニューは不可
            isBehaviorContinued = false;

            gameController.soundManager.StopEnvironment();
            gameController.uiManager.lifeUI.AbortMiniGame();//ミニゲンームの場合は一時停止された状態になっているのでいったん終了
            // If the running item was displaced, the interruption is dramatized with smoke, sound
            // and a message. The animation slides out, and unless the behavior had already ended
            // its finish effects apply, before going home and wrapping up as ended.
            if (IsScheduleItemInArray(removed, curScheduleItem))
            {
                gameController.uiManager.lifeUI.HideBehavior();
                EndPause(false);
                gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.SMOKE);
                SoundManager.PlaySE(SoundManager.SE_TYPE.EXPLOSION);
                gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.PARAM_LIMIT, false);
                StopAnimation(() =>
                { 
                    if (!endBehavior)
                    {
                        TerminateBehavior();
                    }
                    ShowBGForHome(true);
                    // TerminatePhase(true) makes the next unit re-initialize and pick up the
                    // inserted relief item.
                    TerminatePhase(true);     
                });
                return true;
            }
            else
            {
                EndPause(false);
                TerminatePhase(true);
                return true;
            }
        }
        return false;
    }

    // スケジュールアイテムの比較処理
    bool IsScheduleItemInArray(ScheduleItem[] items, ScheduleItem target)
    {
        // Matches by ID rather than by reference; null or empty input gives false.
        if (items == null || items.Length == 0) return false;
        foreach (ScheduleItem item in items)
        {
            if (item.ID.Equals(target.ID))
            {
                return true;
            }
        }
        return false;
    }

    private void TerminateBehavior()
    {
        gameController.OnBehaviorFinished(curBehavior, curStorageItem != null ? curStorageItem.item : null);
        // One unit of the storage item is consumed, and only for behaviors that consume items.
        if( curBehavior.DoesConsumeItem() && curStorageItem != null ) gameController.storage.DeleteStorageItem(curStorageItem, 1);

        // Cooking also completes the dish and queues a message that TerminatePhase shows in its
        // own window.
        if (curBehavior.type == Behavior.TYPE.COOKING && curItem != null)
        {
            gameController.OnCookingFinished((Dish)curItem);
            behaviorEndMessages.Add(curItem.name + "が完成！");
        }
    }

    private void TerminatePhase(bool endBehavior)
    {
        // Each blocking step pauses the scene, shows a dialog, and calls TerminatePhase again from
        // its callback with the same endBehavior. isAbnormalityChecked and the shrinking message
        // list keep those steps from repeating.
        if (gameController.isNewDay)
        {
            Bill bill = gameController.GetBillAtPayday();
            if (bill != null)
            {
                StartPause(false);
                gameController.PayBill(bill.type, result =>
                {
                    EndPause(false);
                    TerminatePhase(endBehavior);
                });
                return;
            }
            bill = gameController.GetBillAtExpireDay();
            if (bill != null)
            {
                StartPause(false);
                gameController.uiManager.ShowMessageWindow(bill.name + "の延滞期限が切れました\n"
                        + "支払うまで" + bill.infra.name + "の利用が出来ません", () =>
                        {
                            EndPause(false);
                            TerminatePhase(endBehavior);
                        });
                return;
            }
            // Previews the next day's bill. The first time one appears, a scenario plays and
            // resumes the wrap-up through the lifeScene it receives.
            bill = gameController.GetBillAtPayday(gameController.curDayInMonth + 1);
            if (bill != null)
            {
                gameController.uiManager.lifeUI.ShowBillInfo(bill);
                if (!gameController.variableManager.GetFlagValueByName("FirstBillFinished"))
                {
                    StartPause(false);
                    gameController.StartScenarioFromLifeScene("first_bill", false, (lifeScene) => {
                        if (lifeScene != null)
                        {
                            lifeScene.EndPause(false);
                            lifeScene.TerminatePhase(endBehavior);
                        }

                    });
                    return;
                }
            }
            else
            {
                gameController.uiManager.lifeUI.HideBillInfo();
            }
        }

        // An ended behavior goes through the skill, stomach and message steps, then the next item
        // is initialized. A behavior that continues only replays the display cycle for its next
        // unit.
        if (endBehavior)
        {
            // A skill that is now opened ends its study early. SetScheduleEnd(-1) cuts the item at
            // totalTime - 1, the unit just played, since EndePhase has already incremented the
            // clock. Remaining skill schedules are removed, and OnGetSkill takes over with
            // curSkill cleared.
            if (curSkill != null && gameController.skillManager.IsSkillOpened(curSkill.type))
            {
                SetScheduleEnd(-1);
                gameController.scheduleManager.RemoveScheduleForSkill(curSkill);
                Skill getSkill = curSkill;
                curSkill = null;
                OnGetSkill(getSkill, result => {
                });
                return;
            }
            else
            {
                if (!isAbnormalityChecked)
                {
                    isAbnormalityChecked = true;
                    if (curItem != null || curStorageItem != null)
                    {
                        // A cooked item takes precedence over the storage item for the stomach
                        // check.
                        Item item = curItem != null ? curItem : curStorageItem.item;
                        if (gameController.CheckAbnormality(curBehavior, item))
                        {
                            gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.STOMACHACHE, false);
                            StartPause(false);
                            gameController.OnStomachache(() =>
                            {
                                EndPause(false);
                                TerminatePhase(endBehavior);
                            });
                            return;
                        }
                    }
                }
                if (behaviorEndMessages.Count > 0)
                {
                    StartPause(false);
                    gameController.soundManager.MuteBGM(2f);
                    SoundManager.PlaySE(SoundManager.SE_TYPE.BONUS);
                    gameController.uiManager.ShowMessageWindow(behaviorEndMessages[0], () =>
                    {
                        behaviorEndMessages.RemoveAt(0);
                        EndPause(false);
                        TerminatePhase(endBehavior);
                    });
                    return;
                }
                else
                {
                    // The finished behavior moves to prevBehavior, and per-behavior state is
                    // cleared before the next InitializePhase reads the schedule.
                    gameController.prevBehavior = gameController.curBehavior;
                    gameController.curBehavior = null;
                    gameController.curJob = null;
                    gameController.isBehaviorEnded = false;
                    isBehaviorStarted = false;
                    // 次の目標を確認
                    if(gameController.milestoneManager.UpdateProgress() && OnCompleteMilestone()) {
                        return;
                    } else {
                        curPhase = PHASE.INITIALIZING;
                        InitializePhase();
                    }
                }
            }
        }
        else
        {
            StartShowing();
        }
        // Reached only after the next unit or display cycle has started. Every dialog path
        // returned above and clears the flag in its own later call.
        gameController.isTerminationNeeded = false;
    }

    //行動の区切り目ごとに一時停止、もしくは再開する
    public void StartPause(bool store = true)
    {
        // Pausing also pauses the environment sound of a visible animation. store saves state,
        // phase and timer, so a matching EndPause(true) resumes exactly where the scene stopped.
        // EndPause(true) without a matching store brings back an older snapshot.
        paused = true;
        if (IsAnimationPlaying() && curAnimation.environmentType != SoundManager.ENVIRONMENT_TYPE.NONE 
            && gameController.soundManager.IsEnvironmentPlaying())
        {
            gameController.soundManager.PauseEnvironment();
        }

        if (store)
            StoreState();
    }

    public void EndPause(bool restore = true)
    {
        paused = false;
        if (IsAnimationPlaying() && curAnimation.environmentType != SoundManager.ENVIRONMENT_TYPE.NONE 
            && gameController.soundManager.IsEnvironmentPaused())
        {
            gameController.soundManager.ResumeEnvironment();
        }
        if (restore)
            RestoreState();
    }



    /**
     * 現在のスケジュールの状態を保管
     */
    public void StoreState()
    {
        prevState = state;
        prevPhase = curPhase;
        prevTimer = timer;
    }

    /**
     * 現在のスケジュールの状態を復元
     */
    public void RestoreState()
    {
        state = prevState;
        curPhase = prevPhase;
        timer = prevTimer;
    }

    /**
     * 行動用のアニメーションを生成する
     */
    private void ShowBehaviorAnimation(Behavior behavior, bool backward)
    {
        // The EATING and DRINKING branches need a created animation, hence the early return.
        ShowAnimation(behavior.animation, backward);
        if (curAnimation == null) return;
        switch (behavior.type)
        {
            //食べ物は持っているアイテムの種類ごとにアニメを設定
            case Behavior.TYPE.EATING:
                if (curStorageItem != null)
                {
                    // Food and drink pick a child of the animation by item type: food uses type -
                    // 1, dishes are counted from PLAINPASTA starting at 9, and drinks use type -
                    // 10. Example: PLAINPASTA itself shows index 9.
                    switch (curStorageItem.item.category)
                    {
                        case Item.CATEGORY.FOOD:
                            curAnimation.showExclusive((int)curStorageItem.item.type - 1);
                            break;
                        case Item.CATEGORY.DISH:
                            int index = ((int)curStorageItem.item.type) - (int)Item.TYPE.PLAINPASTA + 9;
                            curAnimation.showExclusive(index);
                            break;
                    }
                }
                break;
            //飲み物
            case Behavior.TYPE.DRINKING:
                if (curStorageItem != null)
                {
                    curAnimation.showExclusive((int)curStorageItem.item.type - 10);
                }
                break;
        }
    }

    /**
     * アニメーションの生成と表示を司る中核
     */
    private void ShowAnimation(GameObject prefab, bool backward)
    {

        // The current animation is destroyed first, so at most one exists. A null prefab leaves
        // nothing shown and starts no slide.
        ClearAnimation();
        if (animeBase == null) return;
        animeBase.localPosition = animeStartPos;
        if (prefab != null)
        {
            GameObject clone = Instantiate(prefab);
            // Passing false keeps the prefab's local layout under animeBase.
            clone.transform.SetParent(animeBase, false);
            curAnimation = clone.GetComponent<BehaviorAnimation>();
            if (curAnimation != null)
            {
                if (backward)
                {
                    // backward sets the "return" flag on the new animation for the trip home.
                    curAnimation.SetBool("return", true);
                }
                curAnimation.PlaySound();
            }
            SoundManager.PlaySE(SoundManager.SE_TYPE.PEW);
            animationState = ANIMATION_STATE.SHOWING;
            animationTimer = 0;
            animationFrame.SetActive(true);
        }
    }

    /// <summary>
    /// メニューでアイテムを消費したときに、上に乗っているものを戻りの動きで消す処理
    /// </summary>
    private void HideAnimation()
    {
        // Starts the slide-out. Update destroys the object when the slide ends and runs
        // afterAnimationCallback then.
        if (curAnimation == null) return;
        SoundManager.PlaySE(SoundManager.SE_TYPE.PEW2);
        curAnimation.StopSound();
        animationState = ANIMATION_STATE.HIDING;
        animationTimer = 0;
    }

    /**
     * アニメーションを消す
     */
    public void ClearAnimation()
    {
        if (curAnimation == null) return;
        // Detaching before Destroy removes it from animeBase at once, since Destroy only takes
        // effect at the end of the frame.
        curAnimation.transform.SetParent(null);
        Destroy(curAnimation.gameObject);
        curAnimation = null;
        animationFrame.SetActive(false);
    }

    /**
     * 現在アニメーションを表示中か
     */
    private bool IsAnimationPlaying()
    {
        if (curAnimation == null) return false;

        // A HIDING animation counts as not playing, so pausing leaves its sound alone.
        switch (animationState)
        {
            case ANIMATION_STATE.SHOWING:
            case ANIMATION_STATE.FIXED:
                return true;
            default:
                return false;
        }
    }

    /**
     * スケジュールアニメーションを一時停止
     */
    private void PauseCurAnimation(bool value)
    {
        if (curAnimation == null) return;
        curAnimation.Pause(value);
    }

    /**
     * 指定された移動手段に応じたアニメーションを返す
     */
    private GameObject AnimationByTransport(GameController.TRANFORM_TYPE type)
    {
        // Indexes the inspector array by enum value, so the array's order must follow
        // TRANFORM_TYPE.
        return transportAnimations[(int)type];
    }

    /**
     * アニメーションを停止
     */
    public void StopAnimation(GeneralCallback callback)
    {
        // Like HideAnimation but without the sound effect and with a callback. With no animation,
        // the callback runs at once.
        if (curAnimation == null)
        {
            callback.Invoke();
            return;
        }
        afterAnimationCallback = callback;
        curAnimation.StopSound();
        animationState = ANIMATION_STATE.HIDING;
        animationTimer = 0;
    }

    public enum ANIMATION_STATE
    {
        NONE,
        SHOWING,
        FIXED,
        HIDING
    }

    public enum FADE_STATE
    {
        NONE,
        FADE_IN,
        NORMAL
    }

    /// <summary>
    /// Order within a unit: INITIALIZING, then SHOWING to HIDING driven by Update, then ENDING
    /// while EndePhase and TerminatePhase run.
    /// </summary>
    public enum PHASE
    {
        NONE,
        INITIALIZING,
        SHOWING,
        MOVING,
        EVALUATING,
        RETURNING,
        HIDING,
        ENDING
    }

    public enum STATE
    {
        NONE,
        WAIT,
        WAIT_COMMAND,
        IN_PHASE
    }

    /**
     * 背景のセット(ファイル名指定)
     */
    private void SetBG(string fileName, bool animation)
    {
        // Looks the sprite up through GameController and does nothing if it is missing. Unlike the
        // Sprite overload, it leaves curBGName unchanged.
        Sprite sprite = SingletonMonoBehaviour<GameController>.Instance.GetBGSprite(fileName);
        if (sprite == null) return;
        if (animation)
        {
            BGTransition.sprite = sprite;
            BGTransition.color = Color.clear;
            BGTransition.gameObject.SetActive(true);
            isBGChanging = true;
            fadeBGTimer = 0;
        }
        else
        {
            BGTransition.gameObject.SetActive(false);
            spriteBG.sprite = sprite;
            isBGChanging = false;
        }
    }

    private void SetBG(Sprite sprite, bool animation)
    {
        // Records the name for UpdateRoom; sprite must not be null. With animation the sprite
        // fades in over the current background, otherwise it replaces it at once and cancels any
        // running fade.
        curBGName = sprite.name;
        if (animation)
        {
            BGTransition.sprite = sprite;
            BGTransition.color = Color.clear;
            BGTransition.gameObject.SetActive(true);
            isBGChanging = true;
            fadeBGTimer = 0;
        }
        else
        {
            isBGChanging = false;
            spriteBG.sprite = sprite;
            BGTransition.gameObject.SetActive(false);
        }
    }

    /**
     * ハウスシーンの背景をスケジュールアイテムの振る舞いで取得
     */
    private void ShowBGbyBehavior(Behavior.TYPE behaviorType, bool animation)
    {
        // Behaviors not listed use the living room.
        switch (behaviorType)
        {
            case Behavior.TYPE.TOILET:
            case Behavior.TYPE.CLEANTOILET:
                SetBG("BG_toilet", animation);
                break;
            case Behavior.TYPE.COOKING:
            case Behavior.TYPE.DISHWASH:
                SetBG("BG_kitchen", animation);
                break;
            case Behavior.TYPE.LAUNDRY:
            case Behavior.TYPE.CLEANBATH:
            case Behavior.TYPE.CLEANSING:
            case Behavior.TYPE.BRUSHTEETH:
            case Behavior.TYPE.SHOWER:
            case Behavior.TYPE.BATHING:
                SetBG("BG_bath", animation);
                break;
            case Behavior.TYPE.WALKING:
            case Behavior.TYPE.CONVENIENCE:
            case Behavior.TYPE.SUPERMARKET:
            case Behavior.TYPE.RESTAURANT:
                SetBG("BG_town", animation);
                break;
            case Behavior.TYPE.ANIMESHOP:
                SetBG("BG_train", animation);
                break;

            default:
                SetBG("BG_livingroom", animation);
                break;
        }
    }

    /**
     * ハウスシーンの背景を移動手段で取得
     */
    private void ShowBGbyTransport(GameController.TRANFORM_TYPE type, bool animation)
    {
        // Transport types not listed leave the background unchanged.
        switch (type)
        {
            case GameController.TRANFORM_TYPE.WALK:
            case GameController.TRANFORM_TYPE.BICYCLE:
                SetBG("BG_town", animation);
                break;
            case GameController.TRANFORM_TYPE.TRAIN:
                SetBG("BG_train", animation);
                break;
        }        
    }

    /**
     * ハウスシーンの背景をショップの種類で取得
     */
    private void ShowBGbyShop(Shop.TYPE shopType, bool animation)
    {
        // Shop types not listed leave the background unchanged.
        switch (shopType)
        {
            case Shop.TYPE.WALKING:
                SetBG("BG_town", animation);
                break;
            case Shop.TYPE.CONVENIENCE:
                SetBG("BG_convinient", animation);
                break;
            case Shop.TYPE.SUPERMARKET:
                SetBG("BG_supermarket", animation);
                break;
            case Shop.TYPE.RESTAURANT:
                SetBG("BG_town", animation);
                break;
            case Shop.TYPE.ANIMESHOP:
                SetBG("BG_town", animation);
                break;
        }
    }

    /**
     * ハウスシーンの背景をアルバイトの種類で取得
     */
    private void ShowBGbyJob(Job.TYPE jobType, bool animation)
    {
        // Job types not listed leave the background unchanged.
        switch (jobType)
        {
            case Job.TYPE.BUILDCLEANING:
            case Job.TYPE.CALLCENTER:
            case Job.TYPE.GENERALDUTY:
            case Job.TYPE.ACCOUNTINGDUTY:
                SetBG("BG_town", animation);
                break;
            case Job.TYPE.BREADFACTORY:
            case Job.TYPE.WAREHOUSE:
                SetBG("BG_town", animation);
                break;
            case Job.TYPE.CONVENIENCESTAFF:
                SetBG("BG_convinient", animation);
                break;
            case Job.TYPE.SUPERMARKETSTAFF:
                SetBG("BG_supermarket", animation);
                break;
            case Job.TYPE.CAFESTAFF:
                SetBG("BG_town", animation);
                break;
            case Job.TYPE.PUBWAITER:
            case Job.TYPE.PUBCOOK:
                SetBG("BG_town", animation);
                break;
            case Job.TYPE.FOODDELIVER:
                SetBG("BG_town", animation);
                break;
            case Job.TYPE.GIRLSBAR:
                SetBG("BG_town", animation);
                break;
        }
    }

    /**
     * 自宅の背景を表示
     */
    private void ShowBGForHome(bool animation)
    {
        SetBG("BG_livingroom", animation);
    }

    /**
     * ルームの背景をレベルで取得
     */
    /// <summary>
    /// 現在表示しているのが「部屋」の場合に、
    /// そのステータスを按分して部屋の乱雑度のSPを更新
    /// </summary>
    public void UpdateRoom()
    {
        string newName = "";
        // Acts only while curBGName is exactly "BG_livingroom" and the living room level has
        // changed. Levels 0 to 2 map to the three variants; any other level does nothing.
        if (curBGName == "BG_livingroom")
        {
            int livingLevel = gameController.parameterManager.GetRoomLevel(Parameter.TYPE.LIVING_MESS);
            if (curLivingLevel == livingLevel) return;
            switch (livingLevel)
            {
                case 0:
                    newName = "BG_livingroom1";
                    break;
                case 1:
                    newName = "BG_livingroom2";
                    break;
                case 2:
                    newName = "BG_livingroom3";
                    break;
                default:
                    return;
            }
            curLivingLevel = livingLevel;
        }
        else
        {
            return;
        }
        if (newName.Length <= 0) return;
        // The variant loads from the Resources BG folder and fades in on the overlay without
        // changing curBGName, so later calls keep matching the living room.
        Sprite sprite = Resources.Load<Sprite>("BG/" + newName);
        if (sprite == null) return;
        BGTransition.sprite = sprite;
        BGTransition.color = Color.clear;
        BGTransition.gameObject.SetActive(true);
        isBGChanging = true;
        fadeBGTimer = 0;
    }



    /**
     * スケジュールを登録
     */
    private ScheduleItem AddSchedule(Behavior behavior, int startTime, int length, out ScheduleItem[] removed)
    {
        // Covers length units from startTime with the inclusive end startTime + length - 1.
        // Example: start 50 with length 2 ends at 51. The schedule panel is shown only when
        // insertion succeeds.
        ScheduleItem item = gameController.scheduleManager.AddScheduleToLast(startTime, startTime + length - 1, behavior, out removed);
        if (item != null)
        {
            gameController.uiManager.lifeUI.ShowSchedulePanel(item);
        }
        return item;
    }

    /**
     * スケジュールを登録(一時アイテム付き)
     */
    private ScheduleItem AddScheduleWithItem(Behavior behavior, int startTime, int length, StorageItem storageItem, out ScheduleItem[] removed)
    {
        ScheduleItem item = AddSchedule(behavior, startTime, length, out removed);
        // additionalText carries the ID of the attached storage item, skill or job, and
        // InitializePhase reads it back through the item's getters.
        if (storageItem != null) item.additionalText = storageItem.ID;
        return item;
    }

    /**
     * スケジュールを登録(技能付き)
     */
    private ScheduleItem AddScheduleWithSkill(Behavior behavior, int startTime, int length, Skill skill, out ScheduleItem[] removed)
    {
        ScheduleItem item = AddSchedule(behavior, startTime, length, out removed);
        if (skill != null) item.additionalText = skill.ID;
        return item;
    }

    /**
     * スケジュールを登録(アルバイト付き)
     */
    private ScheduleItem AddScheduleWithJob(Behavior behavior, int startTime, int length, int endTime, Job job, out ScheduleItem[] removed)
    {
        ScheduleItem item = AddSchedule(behavior, startTime, length, out removed);
        if (job != null) item.additionalText = job.ID;
        return item;
    }

    /**
     * 技能の終了時刻を変更
     */
    private void SetScheduleEnd(int offset)
    {
        // Cuts the item covering totalTime + offset so it ends at that time, storing the
        // serialized time as day and time fields.
        int endTime = gameController.totalTime + offset;
        ScheduleItem item = gameController.scheduleManager.GetScheduleAt(endTime);
        if (item == null) return;
        int day;
        int time;
        GameController.SerializedTimeToDayTime(endTime, out day, out time);
        item.endDay = day;
        item.endTime = time;
    }

    /**
     * スケジュールが無い時の行動を取得
     */
    private ScheduleItem BehaviorWithoutSchedule(int time = -1)
    {
        StorageItem storageItem = null;
		// time defaults to now. StartReturning passes the next unit to pre-fill a fallback.
		if(time < 0) {
			time = gameController.totalTime;
		}

        // The first available behavior in list order is scheduled for its default duration. If
        // none is available, the result is null.
        foreach (Behavior behavior in gameController.behaviorManager.GetBehaviorListWithoutSchedule())
        {
            BehaviorManager.BEHAVIOR_CONDITION result = gameController.behaviorManager.IsBehaviorAvailable(behavior);
            if (result == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE)
            {
                switch (behavior.type)
                {
                    //食べるときは持ってるアイテムからランダム取得
                    case Behavior.TYPE.EATING:
                        storageItem = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.DISH);
                        if (storageItem == null)
                        {
                            storageItem = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.FOOD);
                        }
                        // Eating may be scheduled with no storage item when nothing is held.
                        // InitializePhase then tries random food again or removes the item.
                        return AddScheduleWithItem(behavior, time, behavior.duration, storageItem, out _);

                    //飲むときは持ってるアイテムからランダム取得
                    case Behavior.TYPE.DRINKING:
                        storageItem = gameController.storage.GetRandomDrink();
                        return AddScheduleWithItem(behavior, time, behavior.duration, storageItem, out _);
                    default:
                        return AddSchedule(behavior, time, behavior.duration, out _);
                }
            }
        }
        Debug.Log("NO BEHAVIOR !!!!!!");
        return null;
    }

    /**
     * アルバイトの収入計算
     */
    private void EarnMoneyFromJob(ScheduleItem scheduleItem, Job job, GeneralCallback callback)
    {
        //すべて出勤しなかった場合は収入なし
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        int startTime = scheduleItem.GetSerializedStartTime();
        int endTime = gameController.totalTime;
        // Pay is skipped only when totalTime is before the item's start. Since EndePhase has
        // already incremented the clock, a normal end passes this check.
        if (endTime - startTime + 1 <= 0)
        {
            callback.Invoke();
            return;
        }
        // Pay uses the item's full length, not the units counted above.
        ShowMoneyFromJob(job, scheduleItem.GetLength(), callback);
    }

    /**
     * 報酬を獲得
     */
    private void ShowMoneyFromJob(Job job, int length, GeneralCallback callback)
    {
        gameController.prevMoney = gameController.curMoney;
        // Integer division rounds down. Example: payment 1000 and length 3 give 3000 /
        // TIMECELLS_IN_HOUR, with any remainder dropped.
        int income = job.payment * length / GameController.TIMECELLS_IN_HOUR;
        gameController.curMoney += income;
        gameController.uiManager.ShowMoneyWindow(MoneyWindow.MODE.INCOME, income,
            gameController.prevMoney, gameController.curMoney, () => {
            // The bonus from OnJobEnded is added after the income window closes and is shown in a
            // second window. The callback runs after the last window either way.
            int bonus = gameController.OnJobEnded(job);
            if (bonus > 0)
            {
                gameController.uiManager.ShowUIEffect(UIEffect.EX_TYPE.BONUS);
                gameController.prevMoney = gameController.curMoney;
                gameController.curMoney += bonus;
                gameController.infoManager.ShowMessage(InfoManager.INFO_TYPE.BONUS_MOTIVATION, false);
                gameController.soundManager.MuteBGM(2f);
                SoundManager.PlaySE(SoundManager.SE_TYPE.BONUS);
                gameController.uiManager.ShowMoneyWindow(MoneyWindow.MODE.BONUS, bonus,
                    gameController.prevMoney, gameController.curMoney, () => {
                    gameController.uiManager.HideUIEffect( UIEffect.EX_TYPE.BONUS );
                    callback.Invoke();
                });
            }
            else
            {
                callback.Invoke();
            }
        });
    }

    /**
     * イベント処理
     */
    void EventProc()
    {
        if (curEvent == null) return;
        // Only the IT_PARTY type starts a scenario here.
        if (curEvent.type == ScenarioEvent.TYPE.IT_PARTY)
        {
            StartPause(false);
            OnEventStart();
            gameController.StartScenarioFromLifeScene("it_ceo2", true, (lifeScene) => {
                if (lifeScene != null)
                {
                    lifeScene.EndPause(false);
                    // After the scenario, the lifeScene it receives ends the pause and closes the
                    // event unit.
                    lifeScene.OnEventEnd();
                }
            });
        }
    }

    void OnEventStart()
    {
        gameController.uiManager.lifeUI.HideChibiChara();
        gameController.uiManager.lifeUI.HideNextSchedule();
    }

    void OnEventEnd()
    {
        if (curEvent == null) return;
        // Jumps the clock to the item's last unit without parameter updates and sets the clock to
        // 9.9 of 10 seconds (ratio 0.99). EndePhase then runs directly, so the last unit wraps up
        // as if HIDING had just ended.
        AdvanceTimeTo(curScheduleItem.GetSerializedEndTime(), false);
        timeAdvance = TIME_SEL_DURATION - 0.1f;
        float ratio = timeAdvance / TIME_SEL_DURATION;
        gameController.RatioToTimeSelProgress(ratio);
        gameController.uiManager.lifeUI.ShowClock(ratio);
        gameController.uiManager.lifeUI.HideBehavior();
        timer = HIDING_DURATION;
        EndePhase();
    }

    bool StartJobEvent()
    {
        if (curJob == null) return false;
        // The first scenario in each sequence whose flag is unset plays. A true return replaces
        // the normal display start in InitializePhase. The fourth girls bar scenario also quits
        // that job.
        switch (curJob.type)
        {
            case Job.TYPE.GIRLSBAR:
                if (!gameController.variableManager.GetFlagValueByName("GirlsBar1Finished"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("girlsbar1", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.OnJobEventEnded(Job.TYPE.GIRLSBAR);
                    });
                    return true;
                }
                else if (!gameController.variableManager.GetFlagValueByName("GirlsBar2Finished"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("girlsbar2", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.OnJobEventEnded(Job.TYPE.GIRLSBAR);
                    });
                    return true;
                }
                else if (!gameController.variableManager.GetFlagValueByName("GirlsBar3Finished"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("girlsbar3", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.OnJobEventEnded(Job.TYPE.GIRLSBAR);
                    });
                    return true;
                }
                else if (!gameController.variableManager.GetFlagValueByName("GirlsBar4Finished"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("girlsbar4", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.jobManager.QuitJob(gameController.jobManager.GetJob(Job.TYPE.GIRLSBAR));
                        SingletonMonoBehaviour<GameController>.Instance.OnLifeEventEnded();
                    });
                    return true;
                }
                break;
            case Job.TYPE.GENERALDUTY:
                if (!gameController.variableManager.GetFlagValueByName("CompanySM1Finish"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("company_sm1", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.OnJobEventEnded(Job.TYPE.GENERALDUTY);
                    });
                    return true;
                }
                else if (!gameController.variableManager.GetFlagValueByName("CompanySM2Finish"))
                {
                    StartPause(false);
                    OnEventStart();
                    gameController.StartScenario("company_sm2", true, () =>
                    {
                        SingletonMonoBehaviour<GameController>.Instance.OnJobEventEnded(Job.TYPE.GENERALDUTY);
                    });
                    return true;
                }
                break;
        }
        return false;
    }

    /**
     * 時刻飛ばし開始
     */
    public void OnSkipTime()
    {
        // Boost is refused outside a running unit or during ENDING.
        if (state != STATE.IN_PHASE || curPhase == PHASE.ENDING) return;
        SoundManager.PlaySE(SoundManager.SE_TYPE.WARP);
        gameController.uiManager.lifeUI.StartBehaviorSkip();
        isBoosting = true;
    }

    /**
     * 時刻飛ばし終了
     */
    public void StopSkipTime()
    {
        gameController.uiManager.lifeUI.StopBehaviorSkip();
        isBoosting = false;
    }

    //! ミニゲームユニットが非表示になった
    public void OnMiniGameClosed()
    {
        gameController.uiManager.lifeUI.OnMiniGameClosed();
    }

    //! ミニゲームユニット初期化位置
    public Vector3 GetClosePosition()
    {
        // World position of the life UI's minigame button.
        return gameController.uiManager.lifeUI.minigameButton.transform.position;
    }

    public Vector3 GetMinigamePosition()
    {
        return gameController.uiManager.lifeUI.miniGameBase.position;
    }

    public bool IsPaused()
    {
        // Reports pause from the game time scale only, not from the paused field.
        if (gameController.timeScale <= 0)
        {
            return true;
        }
        return false;
    }

    // ヘルプ表示中はポーズ
    public void OnHelpShown()
    {
        // Help pauses without storing state, so OnHelpHidden resumes whatever state is current.
        StartPause(false); 
    }
    public void OnHelpHidden()
    {
        EndPause(false); 

    }

    //振る舞いごとにBGM設定
    private SoundManager.BGM_TYPE GetBgmByBehavior(Behavior.TYPE type)
    {
        // Types unknown to the behavior manager fall back to LOUNGE2.
        Behavior behavior = gameController.behaviorManager.GetBehavior(type);
        if (behavior == null)
        {
            return SoundManager.BGM_TYPE.LOUNGE2;
        }
        return GetBgmByBehavior(behavior);
    }

    //振る舞いごとにBGM設定
    private SoundManager.BGM_TYPE GetBgmByBehavior(Behavior behavior)
    {
        // SEXUAL maps to CLAVINET, JOB to FUNK, and every other category to LOUNGE2.
        switch (behavior.category)
        {
            case Behavior.CATEGORY.SEXUAL:
                return SoundManager.BGM_TYPE.CLAVINET;
            case Behavior.CATEGORY.JOB:
                return SoundManager.BGM_TYPE.FUNK;
            default:
                return SoundManager.BGM_TYPE.LOUNGE2;
        }
    }

    /// <summary>
    /// 本格的な物語が動き出してからの要素かどうか
    /// </summary>
    /// <returns></returns>
    private bool IsTimeEventAvailable()
    {
        // True for curTime 28 to 33 inclusive.
        return gameController.curTime >= 28
            && gameController.curTime < 34;
    }

    //渡された二つのアニメーションのIDが同じかどうかで判定
    public bool IsSameAnimation(BehaviorAnimation src, BehaviorAnimation dst)
    {
        // Compares IDs, not object references; false if either side is missing.
        if (src == null || dst == null) return false;
        return src.ID.Equals(dst.ID);
    }

    //現在表示されているアニメーションと「一緒かどうか」の判定
    public bool IsSameAsCurAnimation(GameObject src)
    {
        // False when nothing is shown, src is null, or src has no BehaviorAnimation; otherwise the
        // result compares IDs.
        if (src == null || curAnimation == null) return false;

        BehaviorAnimation behaviorAnimation = src.GetComponent<BehaviorAnimation>();
        if (behaviorAnimation == null) return false;

        return behaviorAnimation.ID.Equals(curAnimation.ID);
    }
}
