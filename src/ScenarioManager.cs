using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three serialized references must be assigned before the first StartScenario, because that
/// call reads uiManager.conversationUI.dialogBox and notifies gameController. The public
/// OnFadeInEnded, OnFadeOutEnded, OnCharaShown and OnCharaHidden methods at the end each release a
/// pause by setting the state back to ONGOING.
/// </summary>
public class ScenarioManager : MonoBehaviour, FadeOwner
{
    /// <summary>
    /// Receives OnScenarioStarted and OnScenarioEnded, and is the route to the sound, UI, schedule,
    /// parameter, behavior and function managers used by the handlers and by function-based
    /// branches.
    /// </summary>
    [SerializeField] private GameController gameController;
    /// <summary>
    /// Supplies the conversation UI whose dialog box is cached in Initialize, and the fade, mask
    /// and conversation-UI calls made by the handlers.
    /// </summary>
    [SerializeField] private UIManager uiManager;
    /// <summary>
    /// Resolves the variable IDs used by EVENT components and by variable-based BRANCH components,
    /// both when running and when skipping.
    /// </summary>
    [SerializeField] private VariableManager variableManager;

    /// <summary>
    /// Cached from uiManager.conversationUI.dialogBox in Initialize, so it is null until the first
    /// StartScenario. Update's SHOWING_DIALOG case polls its input flags even when the line itself
    /// was shown through a DialogInterface.
    /// </summary>
    private DialogBox messageBox;
    /// <summary>
    /// The loaded component graph; null when nothing has been started and after Func_End,
    /// Func_Exit, Func_ReturnToAlbum or AbortScenario, but left set when AdvanceScenario runs off
    /// the end.
    /// </summary>
    private Scenario scenario;
    /// <summary>
    /// The component most recently processed. AdvanceScenario always follows the link from it, so
    /// jumps, branches, OptionSelected and NextCharaFaceProc move it onto the node whose outgoing
    /// link should be followed next; null means start at components[0].
    /// </summary>
    private ScenarioComponent curComponent;
    /// <summary>
    /// Drives Update: ONGOING advances, WAITING counts down waitTimer, SHOWING_DIALOG waits for
    /// dialog input, and PAUSING and NONE do nothing.
    /// </summary>
    private SCENARIO_STATE scenarioState;
    /// <summary>
    /// Remaining wait in seconds, set from milliseconds by Func_Wait or Wait and reduced by
    /// Time.deltaTime only while the state is WAITING.
    /// </summary>
    private float waitTimer;
    /// <summary>
    /// True only when a line was shown through the fallback messageBox and it accepted it; tells
    /// the input path in Update to hide the box once the line is advanced.
    /// </summary>
    private bool isWaitingMessageBox;
    /// <summary>
    /// While true, Update ignores all dialog input in SHOWING_DIALOG; AdvanceOnAction,
    /// OptionSelected and StartScenario clear it.
    /// </summary>
    private bool isDialogOnAction;
    /// <summary>
    /// When false, advance input is not consumed and does nothing; reset to true by every
    /// StartScenario and set by Func_AllowMessageSkip.
    /// </summary>
    private bool allowMessageSkip = true;
    /// <summary>
    /// Set from StartScenario's argument. Character and face handlers return early when it is
    /// false, and Func_End and ShowMessageBox only touch the conversation UI when it is true.
    /// </summary>
    private bool isConversation = true;
    private int inventryDeliveryIndex;

    /// <summary>
    /// Guards the one-time messageBox lookup in Initialize.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// True from the start of a blocking clip in Func_PlayAnimation or Func_SetAnimationTrigger
    /// until its end callback. While set, Func_FadeIn does not pause and OnFadeInEnded does not
    /// resume, so the clip's callback alone releases the scenario.
    /// </summary>
    private bool isAnimationPlaying;
    /// <summary>
    /// State saved by PauseScenario(true) and restored by PauseScenario(false); handlers that set
    /// PAUSING directly do not write it.
    /// </summary>
    private SCENARIO_STATE stateBeforePause;

    /// <summary>
    /// Filled once in Awake and searched linearly by GetFunctionParamByID; each entry pairs a
    /// script function ID and name with its handler delegate.
    /// </summary>
    private List<FunctionParam> functionParams = new List<FunctionParam>();

    void Awake()
    {
        //シナリオ上の関数引数の定義
        functionParams.Add(new FunctionParam("0001", "Start", Func_Start));//互換性の為に残している
        // IDs are matched by exact string comparison, so leading zeros matter: "12" does not find
        // "0012". When the first entry with an ID is found, any later duplicate is never reached.
        // "0012" and "0028" are also hard-coded in SkipScenario, and "0019" and "0020" in
        // NextCharaFaceProc, so renumbering these entries means changing those checks too.
        functionParams.Add(new FunctionParam("0002", "End", Func_End));
        functionParams.Add(new FunctionParam("0003", "FadeIn", Func_FadeIn));
        functionParams.Add(new FunctionParam("0004", "FadeOut", Func_FadeOut));
        functionParams.Add(new FunctionParam("0005", "BGImage", Func_BGImage));
        functionParams.Add(new FunctionParam("0006", "Wait", Func_Wait));
        functionParams.Add(new FunctionParam("0007", "ShowMessage", Func_ShowMessage));//互換性の為に残している
        functionParams.Add(new FunctionParam("0008", "HideMessage", Func_HideMessage));
        functionParams.Add(new FunctionParam("0009", "ShowCharacter", Func_ShowCharacter));
        functionParams.Add(new FunctionParam("0010", "HideCharacter", Func_HideCharacter));
        functionParams.Add(new FunctionParam("0011", "CharaExpression", Func_CharaExpression));
        // Besides loading a scene when run normally, this ID stops SkipScenario: it is executed
        // and then the scenario is forced to end.
        functionParams.Add(new FunctionParam("0012", "ChangeScene", Func_ChangeScene));
        functionParams.Add(new FunctionParam("0013", "OpenScenario", Func_OpenScenario));
        functionParams.Add(new FunctionParam("0014", "Exit", Func_Exit));
        functionParams.Add(new FunctionParam("0015", "PlaySE", Func_PlaySE));
        functionParams.Add(new FunctionParam("0016", "StopSE", Func_StopSE));
        functionParams.Add(new FunctionParam("0017", "PlayBGM", Func_PlayBGM));
        functionParams.Add(new FunctionParam("0018", "StopBGM", Func_StopBGM));
        // This entry and the next one are the two IDs that NextCharaFaceProc runs at once after a
        // blocking ShowCharacter, so the face is set before the scenario resumes.
        functionParams.Add(new FunctionParam("0019", "SetFaceParts", Func_SetFaceParts));
        functionParams.Add(new FunctionParam("0020", "ShowPartsType", Func_ShowPartsType));
        functionParams.Add(new FunctionParam("0021", "PlayAnimation", Func_PlayAnimation));
        functionParams.Add(new FunctionParam("0022", "StopAnimation", Func_StopAnimation));
        functionParams.Add(new FunctionParam("0023", "SetAnimationTrigger", Func_SetAnimationTrigger));
        functionParams.Add(new FunctionParam("0024", "ClearAnimation", Func_ClearAnimation));
        functionParams.Add(new FunctionParam("0025", "ShowConversationUI", Func_ShowConversationUI));
        functionParams.Add(new FunctionParam("0026", "PlayLoopSE", Func_PlayLoopSE));
        functionParams.Add(new FunctionParam("0027", "StopLoopSE", Func_StopLoopSE));
        // Also ends SkipScenario after being executed, like "0012".
        functionParams.Add(new FunctionParam("0028", "HideSystemButton", Func_HideSystemButton));
        functionParams.Add(new FunctionParam("0029", "PlaySEWithDelay", Func_PlaySEWithDelay));
        functionParams.Add(new FunctionParam("0031", "StartTutorial", Func_StartTutorial));
        functionParams.Add(new FunctionParam("0032", "EndTutorial", Func_EndTutorial));
        functionParams.Add(new FunctionParam("0033", "ShowMaskPanel", Func_ShowMaskPanel));
        functionParams.Add(new FunctionParam("0034", "HideMaskPanel", Func_HideMaskPanel));
        functionParams.Add(new FunctionParam("0035", "StartBehavior", Func_StartBehavior));
        functionParams.Add(new FunctionParam("0036", "ShowUIMask", Func_ShowUIMask));
        functionParams.Add(new FunctionParam("0037", "HideUIMask", Func_HideUIMask));
        functionParams.Add(new FunctionParam("0038", "SetUIMaskTransparent", Func_SetUIMaskTransparent));
        functionParams.Add(new FunctionParam("0039", "SetUIMaskOpaque", Func_SetUIMaskOpaque));
        functionParams.Add(new FunctionParam("0040", "FadeOutUIMask", Func_FadeOutUIMask));
        functionParams.Add(new FunctionParam("0041", "FadeInUIMask", Func_FadeInUIMask));
        // Pauses through PauseScenario rather than a callback, so the scenario stays stopped until
        // some caller runs PauseScenario(false).
        functionParams.Add(new FunctionParam("0042", "WaitForTutorialFlag", Func_WaitForTutorialFlag));
        functionParams.Add(new FunctionParam("0043", "SetSystemDialog", Func_SetSystemDialog));
        functionParams.Add(new FunctionParam("0044", "DialogThroughEvent", Func_DialogThroughEvent));
        functionParams.Add(new FunctionParam("0045", "SetDialogPosition", Func_SetDialogPosition));
        functionParams.Add(new FunctionParam("0046", "ShowGuideUI", Func_ShowGuideUI));
        functionParams.Add(new FunctionParam("0047", "SetMaskPanelTransparent", Func_SetMaskPanelTransparent));
        functionParams.Add(new FunctionParam("0048", "SetMaskPanelOpaque", Func_SetMaskPanelOpaque));
        functionParams.Add(new FunctionParam("0049", "StartLifeScene", Func_StartLifeScene));
        functionParams.Add(new FunctionParam("0050", "PlayEffect", Func_PlayEffect));
        functionParams.Add(new FunctionParam("0051", "StopEffect", Func_StopEffect));
        functionParams.Add(new FunctionParam("0052", "OpenBehavior", Func_OpenBehavior));
        functionParams.Add(new FunctionParam("0053", "SetMinMotivation", Func_SetMinMotivation));
        functionParams.Add(new FunctionParam("0054", "SetLifeScenePause", Func_SetLifeScenePause));
        functionParams.Add(new FunctionParam("0055", "CloseCalender", Func_CloseCalender));
        functionParams.Add(new FunctionParam("0056", "DeleteCurSchedule", Func_DeleteCurSchedule));
        functionParams.Add(new FunctionParam("0057", "AdvanceTime", Func_AdvanceTime));
        functionParams.Add(new FunctionParam("0058", "EnableAnimationObject", Func_EnableAnimationObject));
        functionParams.Add(new FunctionParam("0059", "SetAnimationFlag", Func_SetAnimationFlag));
        functionParams.Add(new FunctionParam("0060", "PlayMiniVoice", Func_PlayMiniVoice));
        functionParams.Add(new FunctionParam("0061", "BlinkParameterIcons", Func_BlinkParameterIcons));
        functionParams.Add(new FunctionParam("0062", "SetCloth", Func_SetCloth));
        functionParams.Add(new FunctionParam("0063", "SetPose", Func_SetPose));
        functionParams.Add(new FunctionParam("0064", "SetMinigameAvailable", Func_SetMinigameAvailable));
        functionParams.Add(new FunctionParam("0065", "StartMilestone", Func_StartMilestone));
        functionParams.Add(new FunctionParam("0066", "LoadSlideShow", Func_LoadSlideShow));
        functionParams.Add(new FunctionParam("0067", "ShowNextSlide", Func_ShowNextSlide));
        functionParams.Add(new FunctionParam("0068", "CloseSlideShow", Func_CloseSlideShow));
        functionParams.Add(new FunctionParam("0069", "AdvanceCurBehavior", Func_AdvanceCurBehavior));
        functionParams.Add(new FunctionParam("0070", "ShowTelop", Func_ShowTelop));
        functionParams.Add(new FunctionParam("0071", "HideTelop", Func_HideTelop));
        functionParams.Add(new FunctionParam("0072", "StartMiniGame", Func_StartMiniGame));
        functionParams.Add(new FunctionParam("0073", "SetMiniGameShown", Func_SetMiniGameShown));
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Exactly one component is processed per ONGOING frame, so a run of four non-blocking
        // procedures takes four frames. PAUSING and NONE fall through with nothing to do.
        switch (scenarioState)
        {
            case SCENARIO_STATE.ONGOING:
                AdvanceScenario();
                break;
            case SCENARIO_STATE.WAITING:
                // Example: Func_Wait with "1500" sets 1.5 s; at 60 fps about 90 frames pass before
                // the timer drops to zero or below. The switch to ONGOING here means the next
                // component is processed on the following frame, not this one.
                waitTimer -= Time.deltaTime;
                if (waitTimer <= 0.0f)
                {
                    scenarioState = SCENARIO_STATE.ONGOING;
                }
                break;
            case SCENARIO_STATE.SHOWING_DIALOG:
                // While an action-driven dialog is active, input flags are left untouched until
                // AdvanceOnAction or OptionSelected clears isDialogOnAction.
                if (!isDialogOnAction)
                {
                    // Advance input works in two steps: a press while text is still being shown
                    // completes it through ShowAllMessage, and a later press while the box is
                    // waiting for input ends the line. Clearing isMessageAdvanced first makes one
                    // press count only once.
                    if (messageBox.isMessageAdvanced)
                    {
                        // With skipping disallowed, isMessageAdvanced stays set and is seen again
                        // on every later frame until skipping is allowed.
                        if (allowMessageSkip)
                        {
                            messageBox.isMessageAdvanced = false;
                            if (messageBox.isWaitingInput)
                            {
                                messageBox.EndWaiting();
                                scenarioState = SCENARIO_STATE.ONGOING;
                                // Only lines shown through the fallback messageBox are hidden
                                // here; the early return skips nothing else in this frame, since
                                // the state is already ONGOING.
                                if (isWaitingMessageBox)
                                {
                                    ShowMessageBox(false);
                                    isWaitingMessageBox = false;
                                    return;
                                }

                            }
                            else if (messageBox.isShowingMessage)
                            {
                                messageBox.ShowAllMessage();
                                return;
                            }
                        }
                    }
                    else if (messageBox.isSkip)
                    {
                        // The skip-flag path ends the line and resumes, but neither hides the
                        // message box nor clears isWaitingMessageBox.
                        messageBox.isSkip = false;
                        messageBox.EndWaiting();
                        scenarioState = SCENARIO_STATE.ONGOING;
                    }
                }
                break;
            case SCENARIO_STATE.PAUSING:
                break;
        }
    }

    /// <summary>
    /// NONE means no scenario is running and is the state IsScenarioOngoing tests for. PAUSING is
    /// left only through a handler callback or PauseScenario(false), and SHOWING_DIALOG only
    /// through the dialog input in Update, AdvanceOnAction or OptionSelected.
    /// </summary>
    public enum SCENARIO_STATE
    {
        NONE,
        ONGOING,
        WAITING,
        PAUSING,
        SHOWING_DIALOG
    }

    /// <summary>
    /// コンポーネントの初期セットアップ
    /// </summary>        
    private void Initialize()
    {
        // Caches the dialog box once; every later access to messageBox relies on this having run
        // through StartScenario.
        messageBox = uiManager.conversationUI.dialogBox;
        isInitialized = true;
    }

    /// <summary>
    /// Returns false and leaves any current scenario, its state and curComponent untouched when the
    /// file cannot be read. Otherwise it replaces the scenario, resets the per-run flags, notifies
    /// the game controller and processes the entry component in the same call, so a first line is
    /// shown before the next Update. FindEntryPoint must return a component, because
    /// ProccessCurComponent reads its type at once.
    /// </summary>
    public bool StartScenario(string filename, bool conversation = false)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        // The file name is prefixed with the "Scenario/" folder; Func_OpenScenario passes its
        // first argument here unchanged.
        Scenario nextScenario = JsonReader.ReadScenario("Scenario/" + filename);
        if (nextScenario == null)
        {
            Debug.Log("No scenario was found");
            return false;

        }
        scenario = nextScenario;

        curComponent = scenario.FindEntryPoint();

        // Set before the entry component is processed, so a non-blocking entry (a procedure,
        // event, branch or jump) continues on the next frame, while a blocking one overwrites this
        // state.
        scenarioState = SCENARIO_STATE.ONGOING;
        isConversation = conversation;
        // Resetting these flags keeps a previous run's dialog, skip and animation settings from
        // carrying over, including when Func_OpenScenario chains one scenario into another.
        isWaitingMessageBox = false;
        isDialogOnAction = false;
        allowMessageSkip = true;
        isAnimationPlaying = false;
        // Notified before the entry component runs, so the controller already sees a started
        // scenario if that component changes scenes or ends the run.
        this.gameController.OnScenarioStarted(filename);

        ProccessCurComponent();
        return true;
    }

    /// <summary>
    /// Returns false after AdvanceScenario reaches the end (state NONE while scenario is still set)
    /// and after any handler that nulls scenario; returns true while PAUSING, WAITING or
    /// SHOWING_DIALOG.
    /// </summary>
    public bool IsScenarioOngoing()
    {
        if (scenario == null) return false;
        if (scenarioState == SCENARIO_STATE.NONE) return false;
        return true;
    }

    /// <summary>
    /// Clears only scenario and state and notifies the controller; curComponent is kept and the
    /// conversation UI is not hidden, unlike Func_End. A call with nothing running only logs, so
    /// OnScenarioEnded is not sent a second time.
    /// </summary>
    public void AbortScenario()
    {
        if (this.scenario == null || this.scenarioState == SCENARIO_STATE.NONE)
        {
            Debug.Log("this.scenario == null || this.scenarioState == SCENARIO_STATE.NONE");
            return;
        }
        this.scenario = null;
        this.scenarioState = SCENARIO_STATE.NONE;
        this.gameController.OnScenarioEnded();
    }

    /// <summary>
    /// A second pause is ignored so stateBeforePause is not overwritten with PAUSING. Example:
    /// pausing during SHOWING_DIALOG and then resuming returns to SHOWING_DIALOG, still waiting for
    /// input.
    /// </summary>
    public void PauseScenario(bool value)
    {
        if (value)
        {
            if (this.scenarioState == SCENARIO_STATE.PAUSING) return;

            this.stateBeforePause = this.scenarioState;
            this.scenarioState = SCENARIO_STATE.PAUSING;
        }
        else
        {
            // Resuming when not paused is ignored, for example after a handler callback has
            // already set ONGOING.
            if (this.scenarioState != SCENARIO_STATE.PAUSING) return;

            this.scenarioState = this.stateBeforePause;
        }
    }

    /// <summary>
    /// シナリオを最後までスキップさせる
    /// </summary>        
    public void SkipScenario()
    {
        // Does nothing without a scenario or with an empty component list.
        if (this.scenario == null || this.scenario.components.Count <= 0) return;
        // With no current component, the run is only positioned at components[0] and returns
        // without skipping; the next AdvanceScenario then follows the link from that first
        // component instead of processing it.
        if (this.curComponent == null)
        {
            this.curComponent = this.scenario.components[0];
            return;
        }

        //コンポーネントを認識できなくなるまで繰り返し
        while (curComponent != null)
        {
            // Branches and jumps are evaluated against the current variables, but EVENT components
            // are not applied while skipping. A variable-dependent branch later in the skipped
            // range therefore sees the values as they were when the skip began.
            ScenarioComponent nextComponent = GetNextComponent(this.curComponent);
            // Reaching the end sets NONE and notifies the controller; scenario stays set,
            // curComponent stays on the last node and the conversation UI is not hidden.
            if (nextComponent == null)
            {
                //シナリオを終了させる
                this.scenarioState = SCENARIO_STATE.NONE;
                this.gameController.OnScenarioEnded();
                break;
            }

            this.curComponent = nextComponent;

            // Only procedures are inspected; descriptions, dialogs, selections and events are
            // passed over without being shown or applied.
            if (this.curComponent.type == ScenarioComponent.COMPONENT_TYPE.PROCEDUE)
            {
                Procedue procedue = (Procedue)this.curComponent;

                // The first scene-change or "0028" procedure met is executed and the run ends
                // there. Example: a chain Dialog → Event → "0012" skips the dialog, leaves the
                // variable unchanged, loads the scene and then notifies the controller.
                if (procedue.functionID.Equals("0012") ||//Func_ChangeScene
                    procedue.functionID.Equals("0028"))//Func_HideSystemButton
                {
                    ExcuteFunction(procedue.functionID, procedue.GetArgumentArray());

                    //無理やりシナリオ終了させる
                    this.scenarioState = SCENARIO_STATE.NONE;
                    this.gameController.OnScenarioEnded();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 指定ID前後までスキップさせる,IDが見つからなければfalse
    /// </summary>        
    public bool SkipScenarioToNextID(string orgID)
    {
        // Returns false only when there is no scenario or it has no components; every other path
        // returns true.
        if (this.scenario == null || this.scenario.components.Count <= 0) return false;
        if (this.curComponent == null)
        {
            this.curComponent = this.scenario.components[0];
            return true;
        }

        //コンポーネントを認識できなくなるまで繰り返し
        while (curComponent != null)
        {
            // Walks links the same way as SkipScenario but runs no procedures at all, and stops
            // only when GetNextComponent returns null, which ends the scenario.
            ScenarioComponent nextComponent = GetNextComponent(this.curComponent);
            if (nextComponent == null)
            {
                //シナリオを終了させる
                this.scenarioState = SCENARIO_STATE.NONE;
                this.gameController.OnScenarioEnded();
                return true;
            }

            this.curComponent = nextComponent;
        }
        return true;
    }

    /// <summary>
    /// Releases an action-driven dialog: the next frame follows the link from the current
    /// component.
    /// </summary>
    public void AdvanceOnAction()
    {
        this.scenarioState = SCENARIO_STATE.ONGOING;
        this.isDialogOnAction = false;
    }

    /// <summary>
    /// Acts only when curComponent is a Selections, and only for an index below options.Count.
    /// Example: with three options, index 2 picks the last one and index 3 is ignored. The chosen
    /// option becomes curComponent, so the next frame follows that option's link.
    /// </summary>
    public void OptionSelected(int index)
    {
        Selections curSelect = this.curComponent as Selections;
        if (curSelect == null) return;
        if (index >= curSelect.options.Count) return;

        this.curComponent = curSelect.options[index];
        this.scenarioState = SCENARIO_STATE.ONGOING;
        this.isDialogOnAction = false;
    }

    /// <summary>
    /// Performs a single step: picks the next component, processes it, and decides whether to keep
    /// running.
    /// </summary>
    private void AdvanceScenario()
    {
        // Does nothing without a scenario or with an empty component list.
        if (scenario == null || scenario.components.Count <= 0) return;

        if (this.curComponent == null)
        {
            // A null current component means a fresh start at components[0], which is then
            // processed rather than passed over.
            this.curComponent = this.scenario.components[0];
        }
        else
        {
            // Only the plain link is followed here. Branch and jump targets were already chosen by
            // ProccessCurComponent, which moved curComponent onto the option or destination whose
            // link is followed now.
            ScenarioComponent nextComponent = scenario.GetComponentLinkFrom(this.curComponent);
            if (nextComponent == null)
            {
                // Running off the end only stops the state machine: scenario stays set, the
                // controller is not notified and the conversation UI is not hidden, which differs
                // from Func_End.
                scenarioState = SCENARIO_STATE.NONE;
                return;
            }
            this.curComponent = nextComponent;
        }

        // True means the handler already set whatever state it needs, for example SHOWING_DIALOG,
        // WAITING or PAUSING, or left ONGOING for a plain procedure.
        if (ProccessCurComponent()) return;
        // False means a jump, branch, event or a dialog the box would not take; setting ONGOING
        // makes the next frame continue from the possibly redirected curComponent.
        if (this.curComponent != null)
        {
            this.scenarioState = SCENARIO_STATE.ONGOING;
        }
        else
        {
            Func_End(null);
        }
    }

    /// <summary>
    /// 渡されたシナリオコンポーネントの次シナリオコンポーネントを渡す
    /// </summary>        
    private ScenarioComponent GetNextComponent(ScenarioComponent srcComponent)
    {

        // Computes the successor without running the component. Branches and jumps are resolved
        // here, and every other type follows the plain link; it is used by the skip methods and
        // NextCharaFaceProc.
        switch (srcComponent.type)
        {
            case ScenarioComponent.COMPONENT_TYPE.BRANCH:                //BRANCH
                Debug.Log("BRANCH");
                Branch branch = (Branch)srcComponent;

                // The stored source value is cast to the enum, so it must hold one of the
                // BRANCH_SOURCE values handled below to choose an option.
                switch ((Branch.BRANCH_SOURCE)branch.source)
                {
                    case Branch.BRANCH_SOURCE.VARIABLE:                        //変数による条件分岐
                        // A missing variable yields null here, ending a skip; ProccessCurComponent
                        // instead falls back to the first NOT_EQUAL or OTHER option.
                        Variable variable = this.variableManager.GetVariableByID(branch.variableID);
                        if (variable != null)
                        {
                            Debug.Log($"Variable {branch.variableID} value is {variable}");
                            // Options are tested in list order and the first match wins; OTHER
                            // matches unconditionally, so options placed after it are never
                            // reached. Example: options [GREATER "10", OTHER] with the variable at
                            // 7 fail the first test and return the OTHER option.
                            foreach (BranchOption option in branch.options)
                            {
                                switch (option.condition)
                                {
                                    case Branch.CONDITION.EQUAL:
                                        if (CheckValueEqual(variable, option.value))
                                        {
                                            Debug.Log("Equal");
                                            return option;
                                        }
                                        else
                                        {
                                            Debug.Log("Not Equal");
                                            // This break leaves only the inner switch, so the loop
                                            // goes on to the next option.
                                            break;
                                        }
                                    case Branch.CONDITION.NOT_EQUAL:
                                        if (CheckValueNotEqual(variable, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.GREATER_EQUAL:
                                        if (CheckValueGreaterEqual(variable, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.GREATER:
                                        if (CheckValueGreater(variable, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.LESS_EQUAL:
                                        if (CheckValueLessEqual(variable, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.LESS:
                                        if (CheckValueLess(variable, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.OTHER:
                                        return option;
                                }
                            }
                        }
                        break;
                    case Branch.BRANCH_SOURCE.FUNCTION: //関数による条件分岐
                        // For function branches the variableID field holds the function ID, and
                        // the stored arguments are passed to it.
                        GlobalFunction function = this.gameController.functionManager.GetFunctionByID(branch.variableID);
                        if (function != null)
                        {
                            // The function runs even during a skip, and its int result is compared
                            // with each option's value parsed as an int.
                            int value = function.Excute(branch.arguments.ToArray());
                            foreach (BranchOption option in branch.options)
                            {
                                switch (option.condition)
                                {
                                    case Branch.CONDITION.EQUAL:
                                        if (CheckEqual(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.NOT_EQUAL:
                                        if (CheckNotEqual(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.GREATER_EQUAL:
                                        if (CheckGreaterEqual(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.GREATER:
                                        if (CheckGreater(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.LESS_EQUAL:
                                        if (CheckLessEqual(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.LESS:
                                        if (CheckLess(value, option.value))
                                        {
                                            return option;
                                        }
                                        break;
                                    case Branch.CONDITION.OTHER:
                                        return option;
                                }
                            }
                        }
                        break;

                }
                // No matching option, or a missing variable or function, returns null, which the
                // skip loops treat as the end of the scenario.
                return null;

            case ScenarioComponent.COMPONENT_TYPE.JUMP:                        //JUMP
                Jump jump = (Jump)srcComponent;
                // The destination itself is returned, so a skip continues from the destination's
                // own link next; an unknown destination gives null and ends the skip.
                return scenario.GetComponentByID(jump.destination);
        }
        // Descriptions, dialogs, selections, procedures, events and branch options follow their
        // plain link.
        return scenario.GetComponentLinkFrom(srcComponent);
    }

    /// <summary>
    /// シナリオコンポーネントの種類に応じて分岐
    /// </summary>        
    private bool ProccessCurComponent()
    {
        // The result tells AdvanceScenario whether this component was handled in place (true: the
        // handler set any state it needs) or whether the run should simply continue next frame
        // from curComponent (false: jumps, branches, events and dialogs the box refused).
        switch (curComponent.type)
        {
            //地の文
            case ScenarioComponent.COMPONENT_TYPE.DESCRIPTION:
                //シナリオの実行
                DialogInterface i = GetDialogInterface();

                // When a DialogInterface is found it shows the text and the fallback messageBox is
                // not used.
                if (i != null)
                {
                    ScenarioComponent followComponent = scenario.GetComponentLinkFrom(curComponent);
                    if (followComponent != null &&
                        followComponent.type == ScenarioComponent.COMPONENT_TYPE.SELECTION)
                    {
                        i.ShowDescription((Description)this.curComponent, true);
                    }
                    else
                    {
                        i.ShowDescription((Description)this.curComponent, true);
                    }
                }
                else
                {
                    // A true result means the fallback box took the line, so isWaitingMessageBox
                    // makes the input path hide it afterwards. A false result breaks out and
                    // returns false, so nothing is waited for and the run continues with the next
                    // component.
                    if (this.messageBox.ShowDescription((Description)this.curComponent, true))
                    {
                        this.isWaitingMessageBox = true;
                    }
                    else
                    {
                        break;
                    }
                }

                // The line now holds the scenario until dialog input, the skip flag or
                // AdvanceOnAction releases it in Update.
                this.scenarioState = SCENARIO_STATE.SHOWING_DIALOG;
                return true;

            //キャラのセリフ
            case ScenarioComponent.COMPONENT_TYPE.DIALOG:
                {
                    //シナリオの実行
                    DialogInterface dialogIf = GetDialogInterface();

                    if (dialogIf != null)
                    {
                        ScenarioComponent followComponent = scenario.GetComponentLinkFrom(curComponent);
                        if (followComponent != null &&
                            followComponent.type == ScenarioComponent.COMPONENT_TYPE.SELECTION)
                        {
                            dialogIf.ShowDialog((Dialog)this.curComponent, true);
                        }
                        else
                        {
                            dialogIf.ShowDialog((Dialog)this.curComponent, true);
                        }
                    }
                    else
                    {
                        // Same handling as for descriptions: the fallback box marks itself for
                        // hiding when it accepts the line, and a refusal lets the run move on
                        // without waiting.
                        if (this.messageBox.ShowDialog((Dialog)this.curComponent, true))
                        {
                            this.isWaitingMessageBox = true;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Holds the scenario until dialog input, the skip flag or AdvanceOnAction.
                    this.scenarioState = SCENARIO_STATE.SHOWING_DIALOG;
                    return true;
                }
            // 選択肢
            case ScenarioComponent.COMPONENT_TYPE.SELECTION:
                // Selections are shown only through a DialogInterface, and the state is not
                // changed here; OptionSelected later moves curComponent onto the chosen option and
                // sets ONGOING.
                DialogInterface dialogI = GetDialogInterface();
                if (dialogI != null)
                {
                    dialogI.ShowSelection((Selections)this.curComponent);
                }

                return true;

            //定型文
            case ScenarioComponent.COMPONENT_TYPE.PROCEDUE:
                {
                    // The handler runs synchronously. Handlers that must wait change the state
                    // themselves, for example Func_Wait to WAITING or Func_FadeOut to PAUSING,
                    // while the rest leave ONGOING so the next component runs on the next frame.
                    Procedue procedue = (Procedue)this.curComponent;
                    ExcuteFunction(procedue.functionID, procedue.GetArgumentArray());
                    return true;
                }

            //ジャンプ
            case ScenarioComponent.COMPONENT_TYPE.JUMP:
                {
                    // curComponent is moved onto the destination and false is returned, so the
                    // next frame follows the destination's link and the destination itself is not
                    // processed. Example: Jump → X with X linked to Y processes Y next. An unknown
                    // destination leaves curComponent on the jump, and its own link is followed.
                    Jump jump = (Jump)this.curComponent;
                    ScenarioComponent nextComponent = scenario.GetComponentByID(jump.destination);
                    if (nextComponent != null)
                    {
                        this.curComponent = nextComponent;
                    }
                    break;
                }

            //変数変更イベント
            case ScenarioComponent.COMPONENT_TYPE.EVENT:
                {
                    // Unknown variable IDs are ignored; either way the run continues on the next
                    // frame.
                    Event confEvent = (Event)this.curComponent;
                    Variable variable = variableManager.GetVariableByID(confEvent.variableID);
                    if (variable != null)
                    {
                        switch (variable.type)
                        {
                            case Variable.VALUE_TYPE.FLAG:
                                // A flag becomes true only for the exact text "ON"; any other
                                // value, including an empty one, sets it false.
                                variable.SetFlagValue((confEvent.value).Equals("ON"));
                                break;
                            case Variable.VALUE_TYPE.NUMBER:
                                // int.Parse throws a FormatException for non-numeric text, which
                                // stops this frame's processing.
                                variable.SetNumberValue(int.Parse(confEvent.value));
                                break;
                            case Variable.VALUE_TYPE.TEXT:
                                variable.SetTextValue(confEvent.value);
                                break;
                        }
                    }
                    break;
                }
            //条件分岐
            case ScenarioComponent.COMPONENT_TYPE.BRANCH:
                {
                    // Execution-time branch: a matching option becomes curComponent and false is
                    // returned, so the next frame follows that option's link.
                    Branch branch = (Branch)this.curComponent;
                    switch ((Branch.BRANCH_SOURCE)branch.source)
                    {
                        case Branch.BRANCH_SOURCE.VARIABLE:
                            Variable variable = variableManager.GetVariableByID(branch.variableID);
                            if (variable != null)
                            {
                                // Options are tested in list order, with OTHER matching
                                // unconditionally, as in GetNextComponent.
                                foreach (BranchOption option in branch.options)
                                {
                                    switch (option.condition)
                                    {
                                        case Branch.CONDITION.EQUAL:
                                            if (CheckValueEqual(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.NOT_EQUAL:
                                            if (CheckValueNotEqual(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.GREATER_EQUAL:
                                            if (CheckValueGreaterEqual(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.GREATER:
                                            if (CheckValueGreater(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.LESS_EQUAL:
                                            if (CheckValueLessEqual(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.LESS:
                                            if (CheckValueLess(variable, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.OTHER:
                                            this.curComponent = option;
                                            return false;
                                    }
                                }
                            }
                            else
                            {
                                // With the variable missing, the first NOT_EQUAL or OTHER option
                                // in list order is taken whatever its value, treating the variable
                                // as unequal to everything. Example: options [EQUAL "ON",
                                // NOT_EQUAL "ON"] take the NOT_EQUAL option.
                                Debug.Log("Variable " + branch.variableID + " is NULL");
                                //フラグを読み込んでみて、それがOFFだったらNOT_EQUALか
                                foreach (BranchOption option in branch.options)
                                {
                                    Debug.Log($"BranchOption {option.value} {option.condition} {option.type} {option.linkTo}");
                                    switch (option.condition)
                                    {
                                        case Branch.CONDITION.NOT_EQUAL:
                                        case Branch.CONDITION.OTHER:
                                            this.curComponent = option;
                                            return false;
                                    }
                                }
                            }
                            break;
                        case Branch.BRANCH_SOURCE.FUNCTION:
                            // Function branch: the variableID field is the function ID; the
                            // function runs and its int result is compared against each option in
                            // order.
                            GlobalFunction function = this.gameController.functionManager.GetFunctionByID(branch.variableID);
                            if (function != null)
                            {
                                int value = function.Excute(branch.arguments.ToArray());
                                foreach (BranchOption option in branch.options)
                                {
                                    switch (option.condition)
                                    {
                                        case Branch.CONDITION.EQUAL:
                                            if (CheckEqual(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.NOT_EQUAL:
                                            if (CheckNotEqual(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.GREATER_EQUAL:
                                            if (CheckGreaterEqual(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.GREATER:
                                            if (CheckGreater(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.LESS_EQUAL:
                                            if (CheckLessEqual(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.LESS:
                                            if (CheckLess(value, option.value))
                                            {
                                                this.curComponent = option;
                                                return false;
                                            }
                                            break;
                                        case Branch.CONDITION.OTHER:
                                            this.curComponent = option;
                                            return false;
                                    }
                                }
                            }
                            break;
                    }
                    // When no option matches, curComponent stays on the branch and the next frame
                    // follows the branch's own link.
                    break;
                }
            // Any other component type counts as handled and leaves the state unchanged, so it is
            // passed over on the next frame.
            default:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same effect as Func_Wait but takes the milliseconds directly. Example: 250 gives a waitTimer
    /// of 0.25 s.
    /// </summary>
    private void Wait(int waitTime) //指定時間待機
    {
        this.waitTimer = waitTime / 1000.0f;
        this.scenarioState = SCENARIO_STATE.WAITING;

    }

    /// <summary>
    /// Showing first brings up the conversation UI for conversation runs if it is not already
    /// shown, then the box. Hiding affects only the box and leaves the conversation UI visible.
    /// </summary>
    private void ShowMessageBox(bool value)
    {
        if (value)
        {
            if (this.isConversation && !uiManager.conversationUI.IsShown())
            {
                uiManager.ShowConversationUI();
            }
            this.messageBox.Show();
        }
        else
        {
            this.messageBox.Hide();
        }
    }

    #region 関数監視
    /// <summary>
    /// An unregistered ID returns silently with no log, so the procedure acts as a no-op. The args
    /// array is passed on unchanged and may be null, which the GetArgument helpers accept.
    /// </summary>
    private void ExcuteFunction(string id, string[] args)
    {
        FunctionParam param = GetFunctionParamByID(id);
        if (param == null) return;

        param.function(args);
    }

    /// <summary>
    /// Linear scan with exact string comparison; the first matching entry wins.
    /// </summary>
    private FunctionParam GetFunctionParamByID(string id)
    {
        foreach (FunctionParam param in functionParams)
        {
            if (param.ID.Equals(id)) return param;
        }
        return null;
    }

    /// <summary>
    /// Missing arguments come back as an empty string, never null.
    /// </summary>
    private string GetArgumentString(string[] args, int index)
    {
        if (args == null || index >= args.Length) return "";
        return args[index];
    }

    /// <summary>
    /// A missing argument gives 0, but an argument that is present and empty or non-numeric makes
    /// int.Parse throw. Example: for ["1500"], index 0 gives 1500 and index 1 gives 0.
    /// </summary>
    private int GetArgumentInt(string[] args, int index)
    {
        if (args == null || index >= args.Length) return 0;
        return int.Parse(args[index]);
    }

    /// <summary>
    /// Any parse failure is caught and also returns 0, so unlike GetArgumentInt bad text never
    /// throws.
    /// </summary>
    private float GetArgumentFloat(string[] args, int index)
    {
        if (args == null || index >= args.Length) return 0;
        try
        {
            return float.Parse(args[index]);
        }
        catch (System.Exception e)
        {
            return 0;
        }
    }

    /// <summary>
    /// True only for the exact, case-sensitive text "ON"; "on", "1", "true" and missing arguments
    /// are all false.
    /// </summary>
    private bool GetArgumentBool(string[] args, int index)
    {
        if (args == null || index >= args.Length) return false;
        return args[index].Equals("ON");
    }

    #region 引数変換
    ///<summary>キャラクタType</summary>
    private CHARA_PARAM[] charaParams ={
        new CHARA_PARAM("0001",CharaParam.TYPE.CHIRORI),
        new CHARA_PARAM("0002",CharaParam.TYPE.TANPOPO),
    };

    ///<summary>シーンType</summary>
    private SCENE_PARAM[] sceneParams ={
        new SCENE_PARAM("0001",GameController.SCENE_TYPE.TOP),
        new SCENE_PARAM("0002",GameController.SCENE_TYPE.CONVERSATION),
        new SCENE_PARAM("0003",GameController.SCENE_TYPE.LIFE),
    };

    ///<summary>キャラクタベース画像Type</summary>
    private CHARA_IMAGE_PARAM[] charaImageParams = {
        new CHARA_IMAGE_PARAM("0001",ConversationChara.BASE_TYPE.NORMAL),
        new CHARA_IMAGE_PARAM("0002",ConversationChara.BASE_TYPE.NUDE),
    };

    ///<sumary>表情</summary>
    private EXPRESSION_PARAM[] expressionParams = {
        new EXPRESSION_PARAM("0001",ConversationChara.EXPRESSION.NORMAL),
        new EXPRESSION_PARAM("0002",ConversationChara.EXPRESSION.SMILE),
        new EXPRESSION_PARAM("0003",ConversationChara.EXPRESSION.SAD),
        new EXPRESSION_PARAM("0004",ConversationChara.EXPRESSION.ANGRY),
        new EXPRESSION_PARAM("0005",ConversationChara.EXPRESSION.LAUGH),
        new EXPRESSION_PARAM("0006",ConversationChara.EXPRESSION.SURPRISED),
        new EXPRESSION_PARAM("0007",ConversationChara.EXPRESSION.STUNNED),
        new EXPRESSION_PARAM("0008",ConversationChara.EXPRESSION.SWEAT),
    };

    ///<summary>向き</summary>
    private DIRECTION_PARAM[] directionParams = {
        new DIRECTION_PARAM("0001",GameController.DIRECTION2D.FRONT ),
        new DIRECTION_PARAM("0002",GameController.DIRECTION2D.LEFT),
        new DIRECTION_PARAM("0003",GameController.DIRECTION2D.RIGHT),
    };

    ///<summary>サイズ</summary>
    private CHARA_SIZE_PARAM[] sizeParams = {
        new CHARA_SIZE_PARAM("0001",ConversationChara.SIZE.NORMAL),
        new CHARA_SIZE_PARAM("0002",ConversationChara.SIZE.BUST),
        new CHARA_SIZE_PARAM("0003",ConversationChara.SIZE.FAR ),
        new CHARA_SIZE_PARAM("0004",ConversationChara.SIZE.LONG),
        new CHARA_SIZE_PARAM("0005",ConversationChara.SIZE.MIDDLE),
    };

    ///<sumary>キャラクタ位置</summary>
    private CHARA_POS_PARAM[] positionParams = {
        new CHARA_POS_PARAM("0001",ConversationFigure.POSITION_TYPE.NORMAL),
        new CHARA_POS_PARAM("0002",ConversationFigure.POSITION_TYPE.UP),
    };

    ///<summary>ダイアログ位置</summary>
    private DIALOG_POS_PARAM[] dialogPosParams = {
        new DIALOG_POS_PARAM("0001", DialogBox.POSITION.NONE),
        new DIALOG_POS_PARAM("0002", DialogBox.POSITION.DEFAULT),
        new DIALOG_POS_PARAM("0003", DialogBox.POSITION.LEFT),
        new DIALOG_POS_PARAM("0004", DialogBox.POSITION.RIGHT),
        new DIALOG_POS_PARAM("0005", DialogBox.POSITION.UP),
        new DIALOG_POS_PARAM("0006", DialogBox.POSITION.CENTER),
    };

    ///<sumary>目のType</summary>
    private EYE_TYPE_PARAM[] eyeTypeParams = {
        new EYE_TYPE_PARAM("0001",ConversationFigure.EYE_TYPE.NORMAL),
        new EYE_TYPE_PARAM("0002",ConversationFigure.EYE_TYPE.SURPRISED),
        new EYE_TYPE_PARAM("0003",ConversationFigure.EYE_TYPE.LAUGH),
        new EYE_TYPE_PARAM("0004",ConversationFigure.EYE_TYPE.HALF_CLOSE),
        new EYE_TYPE_PARAM("0005",ConversationFigure.EYE_TYPE.CLOSE),
        new EYE_TYPE_PARAM("0006",ConversationFigure.EYE_TYPE.CRY),
        new EYE_TYPE_PARAM("0007",ConversationFigure.EYE_TYPE.JITO),
        new EYE_TYPE_PARAM("0008",ConversationFigure.EYE_TYPE.SHOBO),
        new EYE_TYPE_PARAM("0009",ConversationFigure.EYE_TYPE.ERO),
        new EYE_TYPE_PARAM("0010",ConversationFigure.EYE_TYPE.SMARTPHONE),
        new EYE_TYPE_PARAM("0011",ConversationFigure.EYE_TYPE.GURUGURU),
        new EYE_TYPE_PARAM("0012",ConversationFigure.EYE_TYPE.SOB),
        new EYE_TYPE_PARAM("0013",ConversationFigure.EYE_TYPE.CAMERA)

    };

    ///<sumary>まゆげType</summary>
    private EYEBROW_TYPE_PARAM[] eyebrowTypeParams = {
        new EYEBROW_TYPE_PARAM("0001",ConversationFigure.EYEBROW_TYPE.NORMAL),
        new EYEBROW_TYPE_PARAM("0002",ConversationFigure.EYEBROW_TYPE.ANGRY),
        new EYEBROW_TYPE_PARAM("0003",ConversationFigure.EYEBROW_TYPE.SAD),
        new EYEBROW_TYPE_PARAM("0004",ConversationFigure.EYEBROW_TYPE.SURPRISED),
        new EYEBROW_TYPE_PARAM("0005",ConversationFigure.EYEBROW_TYPE.OTHER),
    };

    ///<sumary>口Type</summary>
    private MOUTH_TYPE_PARAM[] mouthTypeParams = {
        new MOUTH_TYPE_PARAM("0001",ConversationFigure.MOUTH_TYPE.NORMAL),
        new MOUTH_TYPE_PARAM("0002",ConversationFigure.MOUTH_TYPE.SMILE),
        new MOUTH_TYPE_PARAM("0003",ConversationFigure.MOUTH_TYPE.LAUGH),
        new MOUTH_TYPE_PARAM("0004",ConversationFigure.MOUTH_TYPE.ANGRY),
        new MOUTH_TYPE_PARAM("0005",ConversationFigure.MOUTH_TYPE.SURPRISED),
        new MOUTH_TYPE_PARAM("0006",ConversationFigure.MOUTH_TYPE.ERO),
        new MOUTH_TYPE_PARAM("0007",ConversationFigure.MOUTH_TYPE.STYLISH)
    };

    ///<sumary>パーツType</summary>
    private FACEPARTS_TYPE_PARAM[] facePartsTypeParams = {
        new FACEPARTS_TYPE_PARAM("0001",ConversationFigure.PARTS_TYPE.BODY),
        new FACEPARTS_TYPE_PARAM("0002",ConversationFigure.PARTS_TYPE.HEAD),
        new FACEPARTS_TYPE_PARAM("0003",ConversationFigure.PARTS_TYPE.EYEBROW),
        new FACEPARTS_TYPE_PARAM("0004",ConversationFigure.PARTS_TYPE.EYE),
        new FACEPARTS_TYPE_PARAM("0005",ConversationFigure.PARTS_TYPE.NOSE),
        new FACEPARTS_TYPE_PARAM("0006",ConversationFigure.PARTS_TYPE.MOUTH),
        new FACEPARTS_TYPE_PARAM("0007",ConversationFigure.PARTS_TYPE.BACK_HAIR),
        new FACEPARTS_TYPE_PARAM("0008",ConversationFigure.PARTS_TYPE.FACE),
        new FACEPARTS_TYPE_PARAM("0009",ConversationFigure.PARTS_TYPE.OTHER)
    };

    ///<sumary>服装Type</summary>
    private CLOTH_TYPE_PARAM[] clothTypeParams = {
        new CLOTH_TYPE_PARAM("0001",ConversationFigure.CLOTH_TYPE.NUDE),
        new CLOTH_TYPE_PARAM("0002",ConversationFigure.CLOTH_TYPE.NORMAL),
        new CLOTH_TYPE_PARAM("0003",ConversationFigure.CLOTH_TYPE.FORMAL),
        new CLOTH_TYPE_PARAM("0004",ConversationFigure.CLOTH_TYPE.FASIONABLE),
        new CLOTH_TYPE_PARAM("0005",ConversationFigure.CLOTH_TYPE.OFFICE),
        new CLOTH_TYPE_PARAM("0006",ConversationFigure.CLOTH_TYPE.SUITS),
        new CLOTH_TYPE_PARAM("0007",ConversationFigure.CLOTH_TYPE.BREAD_FACTORY),
        new CLOTH_TYPE_PARAM("0008",ConversationFigure.CLOTH_TYPE.WAREHOUSE),
        new CLOTH_TYPE_PARAM("0009",ConversationFigure.CLOTH_TYPE.BUILD_CLEANING),
        new CLOTH_TYPE_PARAM("0010",ConversationFigure.CLOTH_TYPE.COMBINIENCE),
        new CLOTH_TYPE_PARAM("0011",ConversationFigure.CLOTH_TYPE.SUPER_MARKET),
        new CLOTH_TYPE_PARAM("0012",ConversationFigure.CLOTH_TYPE.CAFE),
        new CLOTH_TYPE_PARAM("0013",ConversationFigure.CLOTH_TYPE.PUB),
        new CLOTH_TYPE_PARAM("0014",ConversationFigure.CLOTH_TYPE.BUNNY),
        new CLOTH_TYPE_PARAM("0015",ConversationFigure.CLOTH_TYPE.SM)
    };

    ///<sumary>ポーズType</summary>
    private POSE_TYPE_PARAM[] poseTypeParams = {
        new POSE_TYPE_PARAM("0001",ConversationFigure.POSE_TYPE.NORMAL),
        new POSE_TYPE_PARAM("0002",ConversationFigure.POSE_TYPE.SMARTPHONE),
    };

    ///<sumary>行動Type</summary>
    private BEHAVIOR_TYPE_PARAM[] behaviorTypeParams = {
        new BEHAVIOR_TYPE_PARAM("0001",Behavior.TYPE.TOILET),
        new BEHAVIOR_TYPE_PARAM("0002",Behavior.TYPE.GAME_ROMANCE),
        new BEHAVIOR_TYPE_PARAM("0003",Behavior.TYPE.GAME_BL),
        new BEHAVIOR_TYPE_PARAM("0004",Behavior.TYPE.GAME_MMORPG),
        new BEHAVIOR_TYPE_PARAM("0005",Behavior.TYPE.GAME_OLFPS),
        new BEHAVIOR_TYPE_PARAM("0006",Behavior.TYPE.GAME_SOCIAL),
        new BEHAVIOR_TYPE_PARAM("0007",Behavior.TYPE.ANIME),
        new BEHAVIOR_TYPE_PARAM("0008",Behavior.TYPE.MANGA),
        new BEHAVIOR_TYPE_PARAM("0009",Behavior.TYPE.VIDEO),
        new BEHAVIOR_TYPE_PARAM("0010",Behavior.TYPE.WATCHSNS),
        new BEHAVIOR_TYPE_PARAM("0011",Behavior.TYPE.ANIMEGOODS),
        new BEHAVIOR_TYPE_PARAM("0012",Behavior.TYPE.COOKING),
        new BEHAVIOR_TYPE_PARAM("0013",Behavior.TYPE.DISHWASH),
        new BEHAVIOR_TYPE_PARAM("0014",Behavior.TYPE.LAUNDRY),
        new BEHAVIOR_TYPE_PARAM("0015",Behavior.TYPE.CLEANROOM),
        new BEHAVIOR_TYPE_PARAM("0016",Behavior.TYPE.CLEANBATH),
        new BEHAVIOR_TYPE_PARAM("0017",Behavior.TYPE.CLEANTOILET),
        new BEHAVIOR_TYPE_PARAM("0018",Behavior.TYPE.SHOPPING),
        new BEHAVIOR_TYPE_PARAM("0019",Behavior.TYPE.CLEANSING),
        new BEHAVIOR_TYPE_PARAM("0020",Behavior.TYPE.BRUSHTEETH),
        new BEHAVIOR_TYPE_PARAM("0021",Behavior.TYPE.SHOWER),
        new BEHAVIOR_TYPE_PARAM("0022",Behavior.TYPE.BATHING),
        new BEHAVIOR_TYPE_PARAM("0023",Behavior.TYPE.STYLING),
        new BEHAVIOR_TYPE_PARAM("0024",Behavior.TYPE.MAKEUP),
        new BEHAVIOR_TYPE_PARAM("0025",Behavior.TYPE.CHANGING),
        new BEHAVIOR_TYPE_PARAM("0026",Behavior.TYPE.EATING),
        new BEHAVIOR_TYPE_PARAM("0027",Behavior.TYPE.DRINKING),
        new BEHAVIOR_TYPE_PARAM("0028",Behavior.TYPE.SLEEPING),
        new BEHAVIOR_TYPE_PARAM("0029",Behavior.TYPE.EROGAME),
        new BEHAVIOR_TYPE_PARAM("0030",Behavior.TYPE.ADULTVIDEO),
        new BEHAVIOR_TYPE_PARAM("0031",Behavior.TYPE.ASMR),
        new BEHAVIOR_TYPE_PARAM("0032",Behavior.TYPE.MASTURBATION),
        new BEHAVIOR_TYPE_PARAM("0033",Behavior.TYPE.WALKING),
        new BEHAVIOR_TYPE_PARAM("0034",Behavior.TYPE.CONVENIENCE),
        new BEHAVIOR_TYPE_PARAM("0035",Behavior.TYPE.SUPERMARKET),
        new BEHAVIOR_TYPE_PARAM("0036",Behavior.TYPE.RESTAURANT),
        new BEHAVIOR_TYPE_PARAM("0037",Behavior.TYPE.ANIMESHOP),
        new BEHAVIOR_TYPE_PARAM("0038",Behavior.TYPE.SKILLSTUDY),
        new BEHAVIOR_TYPE_PARAM("0039",Behavior.TYPE.STREAMING),
        new BEHAVIOR_TYPE_PARAM("0040",Behavior.TYPE.POSTSNS),
        new BEHAVIOR_TYPE_PARAM("0041",Behavior.TYPE.MUSCLEBUILD),
        new BEHAVIOR_TYPE_PARAM("0042",Behavior.TYPE.JOB),
        new BEHAVIOR_TYPE_PARAM("0043",Behavior.TYPE.GAME),
    };

    ///<sumary>ミニボイスType</summary>
    private MINIVOICE_TYPE_PARAM[] miniVoiceTypeParams = {
        new MINIVOICE_TYPE_PARAM("0001",SoundManager.MINI_VOICE_TYPE.SURPRISE_S),
        new MINIVOICE_TYPE_PARAM("0002",SoundManager.MINI_VOICE_TYPE.SURPRISE_L),
        new MINIVOICE_TYPE_PARAM("0003",SoundManager.MINI_VOICE_TYPE.CONFUSED),
        new MINIVOICE_TYPE_PARAM("0004",SoundManager.MINI_VOICE_TYPE.WORRY),
        new MINIVOICE_TYPE_PARAM("0005",SoundManager.MINI_VOICE_TYPE.DETERMIN),
        new MINIVOICE_TYPE_PARAM("0006",SoundManager.MINI_VOICE_TYPE.SATISFY_S),
        new MINIVOICE_TYPE_PARAM("0007",SoundManager.MINI_VOICE_TYPE.SATISFY_L),
        new MINIVOICE_TYPE_PARAM("0008",SoundManager.MINI_VOICE_TYPE.FUNNY),
        new MINIVOICE_TYPE_PARAM("0009",SoundManager.MINI_VOICE_TYPE.PROUDLY),
        new MINIVOICE_TYPE_PARAM("0010",SoundManager.MINI_VOICE_TYPE.CHUCKLE),
        new MINIVOICE_TYPE_PARAM("0011",SoundManager.MINI_VOICE_TYPE.DISCONTENT),
        new MINIVOICE_TYPE_PARAM("0012",SoundManager.MINI_VOICE_TYPE.ANGRY_S),
        new MINIVOICE_TYPE_PARAM("0013",SoundManager.MINI_VOICE_TYPE.ANGRY_L),
        new MINIVOICE_TYPE_PARAM("0014",SoundManager.MINI_VOICE_TYPE.GIVE_UP1),
        new MINIVOICE_TYPE_PARAM("0015",SoundManager.MINI_VOICE_TYPE.GIVE_UP2),
        new MINIVOICE_TYPE_PARAM("0016",SoundManager.MINI_VOICE_TYPE.NOT_SATISFY),
        new MINIVOICE_TYPE_PARAM("0017",SoundManager.MINI_VOICE_TYPE.SIGH),
        new MINIVOICE_TYPE_PARAM("0018",SoundManager.MINI_VOICE_TYPE.WEAK),
        new MINIVOICE_TYPE_PARAM("0019",SoundManager.MINI_VOICE_TYPE.YAWN),
        new MINIVOICE_TYPE_PARAM("0020",SoundManager.MINI_VOICE_TYPE.ENDURE),
        new MINIVOICE_TYPE_PARAM("0021",SoundManager.MINI_VOICE_TYPE.REGRET),
        new MINIVOICE_TYPE_PARAM("0022",SoundManager.MINI_VOICE_TYPE.EXHAUSTED),
        new MINIVOICE_TYPE_PARAM("0023",SoundManager.MINI_VOICE_TYPE.ABOUT_TO_CRY),
        new MINIVOICE_TYPE_PARAM("0024",SoundManager.MINI_VOICE_TYPE.CRY_S),
        new MINIVOICE_TYPE_PARAM("0025",SoundManager.MINI_VOICE_TYPE.CRY_L),
        new MINIVOICE_TYPE_PARAM("0026",SoundManager.MINI_VOICE_TYPE.IDEA),
        new MINIVOICE_TYPE_PARAM("0027",SoundManager.MINI_VOICE_TYPE.CONSENT),
        new MINIVOICE_TYPE_PARAM("0028",SoundManager.MINI_VOICE_TYPE.ADMIRE),
        new MINIVOICE_TYPE_PARAM("0029",SoundManager.MINI_VOICE_TYPE.WONDERFUL),
        new MINIVOICE_TYPE_PARAM("0030",SoundManager.MINI_VOICE_TYPE.PUT_OFF),
        new MINIVOICE_TYPE_PARAM("0031",SoundManager.MINI_VOICE_TYPE.SUCCESS),
    };

    ///<sumary>マイルストーンType</summary>
    private MILESTONE_TYPE_PARAM[] milestoneTypeParams = {
        new MILESTONE_TYPE_PARAM("0001",Milestone.TYPE.SPEND_24_HOURS),
        new MILESTONE_TYPE_PARAM("0002",Milestone.TYPE.EARN_10K_YEN),
        new MILESTONE_TYPE_PARAM("0003",Milestone.TYPE.EARN_100K_YEN),
        new MILESTONE_TYPE_PARAM("0004",Milestone.TYPE.EARN_200K_YEN),
        new MILESTONE_TYPE_PARAM("0005",Milestone.TYPE.EARN_300K_YEN),
    };

    ///<sumary>スライドショウType</summary>
    private SLIDESHOW_TYPE_PARAM[] slideTypeParams = {
        new SLIDESHOW_TYPE_PARAM("0001",ConversationUI.SLIDE_TYPE.PROLOGUE),
    };

    /// <summary>
    /// Each of these structs pairs a four-digit script ID with an enum value; the private tables
    /// above hold them, and the Get...ByID methods below search them linearly and fall back to a
    /// fixed default when the ID is absent.
    /// </summary>
    private struct CHARA_PARAM
    {
        public string ID;
        public CharaParam.TYPE type;

        public CHARA_PARAM(string ID_, CharaParam.TYPE type_)
        {
            ID = ID_;
            type = type_;
        }
    }
    private struct CHARA_IMAGE_PARAM
    {
        public string ID;
        public ConversationChara.BASE_TYPE type;

        public CHARA_IMAGE_PARAM(string ID_, ConversationChara.BASE_TYPE type_)
        {
            ID = ID_;
            type = type_;
        }
    }

    private struct SCENE_PARAM
    {
        public string ID;
        public GameController.SCENE_TYPE sceneType;

        public SCENE_PARAM(string ID_, GameController.SCENE_TYPE sceneType_)
        {
            ID = ID_;
            sceneType = sceneType_;
        }
    }

    private struct EXPRESSION_PARAM
    {
        public string ID;
        public ConversationChara.EXPRESSION expression;

        public EXPRESSION_PARAM(string ID_, ConversationChara.EXPRESSION expression_)
        {
            ID = ID_;
            expression = expression_;
        }
    }

    private struct DIRECTION_PARAM
    {
        public string ID;
        public GameController.DIRECTION2D dir;

        public DIRECTION_PARAM(string ID_, GameController.DIRECTION2D dir_)
        {
            ID = ID_;
            dir = dir_;
        }
    }

    private struct CHARA_SIZE_PARAM
    {
        public string ID;
        public ConversationChara.SIZE size;

        public CHARA_SIZE_PARAM(string ID_, ConversationChara.SIZE size_)
        {
            ID = ID_;
            size = size_;
        }
    }

    private struct CHARA_POS_PARAM
    {
        public string ID;
        public ConversationFigure.POSITION_TYPE pos;

        public CHARA_POS_PARAM(string ID_, ConversationFigure.POSITION_TYPE pos_)
        {
            ID = ID_;
            pos = pos_;
        }
    }

    private struct EYE_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.EYE_TYPE eyeType;

        public EYE_TYPE_PARAM(string ID_, ConversationFigure.EYE_TYPE eyeType_)
        {
            ID = ID_;
            eyeType = eyeType_;
        }
    }

    private struct EYEBROW_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.EYEBROW_TYPE eyebrowType;

        public EYEBROW_TYPE_PARAM(string ID_, ConversationFigure.EYEBROW_TYPE eyebrowType_)
        {
            ID = ID_;
            eyebrowType = eyebrowType_;
        }
    }

    private struct MOUTH_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.MOUTH_TYPE mouthType;

        public MOUTH_TYPE_PARAM(string ID_, ConversationFigure.MOUTH_TYPE mouthType_)
        {
            ID = ID_;
            mouthType = mouthType_;
        }
    }

    private struct FACEPARTS_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.PARTS_TYPE partsType;

        public FACEPARTS_TYPE_PARAM(string ID_, ConversationFigure.PARTS_TYPE partsType_)
        {
            ID = ID_;
            partsType = partsType_;
        }
    }

    private struct CLOTH_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.CLOTH_TYPE clothType;

        public CLOTH_TYPE_PARAM(string ID_, ConversationFigure.CLOTH_TYPE clothType_)
        {
            ID = ID_;
            clothType = clothType_;
        }
    }

    private struct POSE_TYPE_PARAM
    {
        public string ID;
        public ConversationFigure.POSE_TYPE poseType;

        public POSE_TYPE_PARAM(string ID_, ConversationFigure.POSE_TYPE poseType_)
        {
            ID = ID_;
            poseType = poseType_;
        }
    }

    private struct BEHAVIOR_TYPE_PARAM
    {
        public string ID;
        public Behavior.TYPE behaviorType;

        public BEHAVIOR_TYPE_PARAM(string ID_, Behavior.TYPE behaviorType_)
        {
            ID = ID_;
            behaviorType = behaviorType_;
        }
    }

    private struct MINIVOICE_TYPE_PARAM
    {
        public string ID;
        public SoundManager.MINI_VOICE_TYPE miniVoiceType;

        public MINIVOICE_TYPE_PARAM(string ID_, SoundManager.MINI_VOICE_TYPE miniVoiceType_)
        {
            ID = ID_;
            miniVoiceType = miniVoiceType_;
        }
    }

    /// <summary>
    /// The first table entry, "0001", maps to POSITION.NONE, the same value GetDialogPositionByID
    /// returns for unknown IDs.
    /// </summary>
    private struct DIALOG_POS_PARAM
    {
        public string ID;
        public DialogBox.POSITION positionType;

        public DIALOG_POS_PARAM(string ID_, DialogBox.POSITION positionType_)
        {
            ID = ID_;
            positionType = positionType_;
        }
    }

    private struct MILESTONE_TYPE_PARAM
    {
        public string ID;
        public Milestone.TYPE milestoneType;

        public MILESTONE_TYPE_PARAM(string ID_, Milestone.TYPE milestoneType_)
        {
            ID = ID_;
            milestoneType = milestoneType_;
        }
    }

    /// <summary>
    /// The sideType field holds the slide-show type that GetSlideshowTypeByID returns.
    /// </summary>
    private struct SLIDESHOW_TYPE_PARAM
    {
        public string ID;
        public ConversationUI.SLIDE_TYPE sideType;

        public SLIDESHOW_TYPE_PARAM(string ID_, ConversationUI.SLIDE_TYPE sideType_)
        {
            ID = ID_;
            sideType = sideType_;
        }
    }
    /// <summary>
    /// An unknown ID yields CharaParam.TYPE.NONE, which callers pass on to the scene or UI as is.
    /// </summary>
    private CharaParam.TYPE GetCharaTypeByID(string id)
    {
        foreach (CHARA_PARAM param in charaParams)
        {
            if (param.ID.Equals(id)) return param.type;
        }
        return CharaParam.TYPE.NONE;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationChara.BASE_TYPE GetCharaImageTypeByID(string id)
    {
        foreach (CHARA_IMAGE_PARAM param in charaImageParams)
        {
            if (param.ID.Equals(id)) return param.type;
        }
        return ConversationChara.BASE_TYPE.NORMAL;
    }

    /// <summary>
    /// An unknown ID yields SCENE_TYPE.NONE, which Func_ChangeScene passes straight to LoadScene.
    /// </summary>
    private GameController.SCENE_TYPE GetSceneByID(string id)
    {
        foreach (SCENE_PARAM param in sceneParams)
        {
            if (param.ID.Equals(id)) return param.sceneType;
        }
        return GameController.SCENE_TYPE.NONE;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationChara.EXPRESSION GetExpressionTypeByID(string id)
    {
        foreach (EXPRESSION_PARAM param in expressionParams)
        {
            if (param.ID.Equals(id)) return param.expression;
        }
        return ConversationChara.EXPRESSION.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to FRONT, the same value as ID "0001".
    /// </summary>
    private GameController.DIRECTION2D GetDirectionByID(string id)
    {
        foreach (DIRECTION_PARAM param in directionParams)
        {
            if (param.ID.Equals(id)) return param.dir;
        }
        return GameController.DIRECTION2D.FRONT;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationChara.SIZE GetSizeByID(string id)
    {
        foreach (CHARA_SIZE_PARAM param in sizeParams)
        {
            if (param.ID.Equals(id)) return param.size;
        }
        return ConversationChara.SIZE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.POSITION_TYPE GetPositionByID(string id)
    {
        foreach (CHARA_POS_PARAM param in positionParams)
        {
            if (param.ID.Equals(id)) return param.pos;
        }
        return ConversationFigure.POSITION_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to NONE, indistinguishable from ID "0001".
    /// </summary>
    private DialogBox.POSITION GetDialogPositionByID(string id)
    {
        foreach (DIALOG_POS_PARAM param in dialogPosParams)
        {
            if (param.ID.Equals(id)) return param.positionType;
        }
        return DialogBox.POSITION.NONE;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.EYE_TYPE GetEyeTypeByID(string id)
    {
        foreach (EYE_TYPE_PARAM param in eyeTypeParams)
        {
            if (param.ID.Equals(id)) return param.eyeType;
        }
        return ConversationFigure.EYE_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.EYEBROW_TYPE GetEyebrowTypeByID(string id)
    {
        foreach (EYEBROW_TYPE_PARAM param in eyebrowTypeParams)
        {
            if (param.ID.Equals(id)) return param.eyebrowType;
        }
        return ConversationFigure.EYEBROW_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.MOUTH_TYPE GetMouthTypeByID(string id)
    {
        foreach (MOUTH_TYPE_PARAM param in mouthTypeParams)
        {
            if (param.ID.Equals(id)) return param.mouthType;
        }
        return ConversationFigure.MOUTH_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to BODY, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.PARTS_TYPE GetFacePartsTypeByID(string id)
    {
        foreach (FACEPARTS_TYPE_PARAM param in facePartsTypeParams)
        {
            if (param.ID.Equals(id)) return param.partsType;
        }
        return ConversationFigure.PARTS_TYPE.BODY;
    }

    /// <summary>
    /// Unknown IDs fall back to TOILET, the same value as ID "0001", so a mistyped ID in
    /// Func_StartBehavior, Func_OpenBehavior or Func_AdvanceCurBehavior acts on that behavior.
    /// </summary>
    private Behavior.TYPE GetBehaviorTypeByID(string id)
    {
        foreach (BEHAVIOR_TYPE_PARAM param in behaviorTypeParams)
        {
            if (param.ID.Equals(id)) return param.behaviorType;
        }
        return Behavior.TYPE.TOILET;
    }

    /// <summary>
    /// Unknown IDs fall back to SURPRISE_S, the same value as ID "0001".
    /// </summary>
    private SoundManager.MINI_VOICE_TYPE GetMiniVoiceTypeByID(string id)
    {
        foreach (MINIVOICE_TYPE_PARAM param in miniVoiceTypeParams)
        {
            if (param.ID.Equals(id)) return param.miniVoiceType;
        }
        return SoundManager.MINI_VOICE_TYPE.SURPRISE_S;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, which is the value for ID "0002", not "0001".
    /// </summary>
    private ConversationFigure.CLOTH_TYPE GetClothTypeByID(string id)
    {
        foreach (CLOTH_TYPE_PARAM param in clothTypeParams)
        {
            if (param.ID.Equals(id)) return param.clothType;
        }
        return ConversationFigure.CLOTH_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to NORMAL, the same value as ID "0001".
    /// </summary>
    private ConversationFigure.POSE_TYPE GetPoseTypeByID(string id)
    {
        foreach (POSE_TYPE_PARAM param in poseTypeParams)
        {
            if (param.ID.Equals(id)) return param.poseType;
        }
        return ConversationFigure.POSE_TYPE.NORMAL;
    }

    /// <summary>
    /// Unknown IDs fall back to SPEND_24_HOURS, the same value as ID "0001".
    /// </summary>
    private Milestone.TYPE GetMilestoneTypeByID(string id)
    {
        foreach (MILESTONE_TYPE_PARAM param in milestoneTypeParams)
        {
            if (param.ID.Equals(id)) return param.milestoneType;
        }
        return Milestone.TYPE.SPEND_24_HOURS;
    }

    /// <summary>
    /// Unknown IDs fall back to PROLOGUE, the only table entry.
    /// </summary>
    private ConversationUI.SLIDE_TYPE GetSlideshowTypeByID(string id)
    {
        foreach (SLIDESHOW_TYPE_PARAM param in slideTypeParams)
        {
            if (param.ID.Equals(id)) return param.sideType;
        }
        return ConversationUI.SLIDE_TYPE.PROLOGUE;
    }
    #endregion
    #endregion

    //演算結果

    /// <summary>
    /// 変数と文字列が一致しているかの条件分岐
    /// </summary>        
    private bool CheckValueEqual(Variable variable, string compareTo)
    {
        // Equality depends on the variable's type: NUMBER compares parsed ints, FLAG compares with
        // the text equal to VariableFlag.ON_TEXT, and TEXT compares strings exactly and
        // case-sensitively; any other type gives false.
        switch (variable.type)
        {
            case Variable.VALUE_TYPE.NUMBER:
                int value = variable.GetNumberValue();
                // A non-numeric option value makes int.Parse throw here.
                int compareValue = int.Parse(compareTo);
                return value == compareValue;
            case Variable.VALUE_TYPE.FLAG:
                bool flagValue = variable.GetFlagValue();
                // Any option text other than VariableFlag.ON_TEXT counts as off. Example: a flag
                // that is off, tested against ON_TEXT, gives false.
                bool compareFlag = compareTo.Equals(VariableFlag.ON_TEXT);
                return flagValue == compareFlag;
            case Variable.VALUE_TYPE.TEXT:
                return variable.GetTextValue().Equals(compareTo);
        }
        return false;
    }

    //戻り値が一致しているかの条件分岐
    private bool CheckEqual(int src, string compareTo)
    {
        // Used for function-branch results; the option value must parse as an int or this throws.
        int compareValue = int.Parse(compareTo);
        return src == compareValue;
    }

    //変数と文字列が一致していないかの条件分岐
    private bool CheckValueNotEqual(Variable variable, string compareTo)
    {
        // Mirror of CheckValueEqual, but still false for an unhandled variable type, so NOT_EQUAL
        // does not match those either.
        switch (variable.type)
        {
            case Variable.VALUE_TYPE.NUMBER:
                int value = variable.GetNumberValue();
                int compareValue = int.Parse(compareTo);
                return value != compareValue;
            case Variable.VALUE_TYPE.FLAG:
                bool flagValue = variable.GetFlagValue();
                bool compareFlag = compareTo.Equals(VariableFlag.ON_TEXT);
                return flagValue != compareFlag;
            case Variable.VALUE_TYPE.TEXT:
                return !variable.GetTextValue().Equals(compareTo);
        }
        return false;
    }

    //戻り値が一致していないかの条件分岐
    private bool CheckNotEqual(int src, string compareTo)
    {
        // Function-result counterpart; the option value must parse as an int.
        int compareValue = int.Parse(compareTo);
        return src != compareValue;
    }

    //変数の数値が比較値より大きい
    private bool CheckValueGreater(Variable variable, string compareTo)
    {
        // Ordering tests apply only to NUMBER variables; for flags and text they are always false.
        // Example: a variable at 5 against "3" gives true.
        if (variable.type == Variable.VALUE_TYPE.NUMBER)
        {
            int value = variable.GetNumberValue();
            int compareValue = int.Parse(compareTo);
            return value > compareValue;
        }
        return false;
    }

    //戻り値の数値が比較値より大きい
    private bool CheckGreater(int src, string compareTo)
    {
        // Example: a result of 5 against "5" gives false; use GREATER_EQUAL to include equality.
        int compareValue = int.Parse(compareTo);
        return src > compareValue;
    }

    //変数の数値が比較値以上
    private bool CheckValueGreaterEqual(Variable variable, string compareTo)
    {
        // Only NUMBER variables can match; a variable at 5 against "5" gives true.
        if (variable.type == Variable.VALUE_TYPE.NUMBER)
        {
            int value = variable.GetNumberValue();
            int compareValue = int.Parse(compareTo);
            return value >= compareValue;
        }
        return false;
    }

    //戻り値の数値が比較値以上
    private bool CheckGreaterEqual(int src, string compareTo)
    {
        // Example: a result of 5 against "5" gives true.
        int compareValue = int.Parse(compareTo);
        return src >= compareValue;
    }

    //変数の数値が比較値より小さい
    private bool CheckValueLess(Variable variable, string compareTo)
    {
        // Only NUMBER variables can match; a variable at 2 against "3" gives true.
        if (variable.type == Variable.VALUE_TYPE.NUMBER)
        {
            int value = variable.GetNumberValue();
            int compareValue = int.Parse(compareTo);
            return value < compareValue;
        }
        return false;
    }

    //戻り値の数値が比較値より小さい
    private bool CheckLess(int src, string compareTo)
    {
        // Example: a result of 3 against "3" gives false.
        int compareValue = int.Parse(compareTo);
        return src < compareValue;
    }

    //変数の数値が比較値以下
    private bool CheckValueLessEqual(Variable variable, string compareTo)
    {
        // Only NUMBER variables can match; a variable at 3 against "3" gives true.
        if (variable.type == Variable.VALUE_TYPE.NUMBER)
        {
            int value = variable.GetNumberValue();
            int compareValue = int.Parse(compareTo);
            return value <= compareValue;
        }
        return false;
    }

    //戻り値の数値が比較値以下
    private bool CheckLessEqual(int src, string compareTo)
    {
        // Example: a result of 3 against "3" gives true.
        int compareValue = int.Parse(compareTo);
        return src <= compareValue;
    }

    //以下シナリオ中の関数部分

    /// <summary>
    /// 開始
    /// </summary>        
    private void Func_Start(string[] args)
    {
    }

    /// <summary>
    /// 終了
    /// </summary>        
    private void Func_End(string[] args)
    {
        // Also reached from AdvanceScenario when processing leaves no current component. It clears
        // the scenario, hides the conversation UI only for conversation runs and notifies the
        // controller; curComponent is left for the next StartScenario to replace.
        scenario = null;
        scenarioState = SCENARIO_STATE.NONE;

        if (isConversation) uiManager.conversationUI.Hide();
        gameController.OnScenarioEnded();
    }

    /// <summary>
    /// フェードイン
    /// </summary>        
    private void Func_FadeIn(string[] args)
    {
        // Argument 0 is the duration in milliseconds and argument 1 an optional hex color without
        // the leading "#".
        int duration = GetArgumentInt(args, 0);
        var colorStr = GetArgumentString(args, 1);
        if (colorStr != null && colorStr.Length > 0)
        {
            // The "#" is added before parsing, so "FF8800" becomes "#FF8800"; text that does not
            // parse, and an empty argument, both fall back to black.
            var colorBool = ColorUtility.TryParseHtmlString("#" + colorStr, out Color color);
            if (colorBool) uiManager.SetFadeColor(color);
            else uiManager.SetFadeColor(Color.black);
        }
        else
        {
            uiManager.SetFadeColor(Color.black);
        }

        // While a blocking animation owns the pause, the fade neither pauses nor, through
        // OnFadeInEnded, resumes the scenario; otherwise the run waits for the fade to finish.
        if (!isAnimationPlaying) scenarioState = SCENARIO_STATE.PAUSING;

        // Milliseconds are converted to seconds, e.g. 500 becomes 0.5 s.
        uiManager.FadeIn(duration / 1000f, new GeneralCallback(() =>
        {
            OnFadeInEnded();

        }));
    }

    /// <summary>
    /// フェードアウト
    /// </summary>        
    private void Func_FadeOut(string[] args)
    {
        // Same arguments and color fallback as Func_FadeIn.
        int duration = GetArgumentInt(args, 0);
        var colorStr = GetArgumentString(args, 1);
        if (colorStr != null && colorStr.Length > 0)
        {
            var colorBool = ColorUtility.TryParseHtmlString("#" + colorStr, out Color color);
            if (colorBool) uiManager.SetFadeColor(color);
            else uiManager.SetFadeColor(Color.black);
        }
        else
        {
            uiManager.SetFadeColor(Color.black);
        }
        // Unlike the fade-in, this always pauses, and OnFadeOutEnded always resumes, even while an
        // animation is playing.
        scenarioState = SCENARIO_STATE.PAUSING;


        uiManager.FadeOut(duration / 1000f, new GeneralCallback(() =>
        {
            OnFadeOutEnded();
        }));
    }

    /// <summary>
    /// 背景画像
    /// </summary>        
    private void Func_BGImage(string[] args)
    {
        // Argument 0 is the image name and argument 1 the transition in milliseconds; the scenario
        // does not wait, and without a conversation scene nothing happens.
        string imageName = GetArgumentString(args, 0);
        int duration = GetArgumentInt(args, 1);
        ConversationScene scene = GameController.FindConversationScene();
        if (scene == null) return;

        scene.SetBackgroundImage(imageName, duration / 1000f);

    }

    /// <summary>
    /// 待機
    /// </summary>        
    private void Func_Wait(string[] args)
    {
        // A missing argument gives 0 seconds, which still costs one WAITING frame before the next
        // component runs on the following frame.
        int time = GetArgumentInt(args, 0);
        this.waitTimer = time / 1000.0f;
        this.scenarioState = SCENARIO_STATE.WAITING;
    }

    /// <summary>
    /// セリフ表示
    /// </summary>        
    private void Func_ShowMessage(string[] args)
    {
    }

    /// <summary>
    /// セリフ非表示
    /// </summary>        
    private void Func_HideMessage(string[] args)
    {
        // Hides only the dialog box; the conversation UI stays as it is.
        this.ShowMessageBox(false);

    }

    /// <summary>
    /// キャラ表示
    /// </summary>        
    private void Func_ShowCharacter(string[] args)
    {
        // Non-conversation runs skip the call entirely and the scenario does not wait.
        if (!isConversation) return;

        // Argument order is direction, character, base image, size, expression, then the ON/OFF
        // flag passed to the scene or UI as immediate; note that size comes before expression in
        // the script but after it in the call.
        string dirID = GetArgumentString(args, 0);
        string typeID = GetArgumentString(args, 1);
        string imageTypeID = GetArgumentString(args, 2);
        string sizeID = GetArgumentString(args, 3);
        string expressionID = GetArgumentString(args, 4);
        bool immediate = this.GetArgumentBool(args, 5);

        GameController.DIRECTION2D direction = GetDirectionByID(dirID);
        CharaParam.TYPE type = GetCharaTypeByID(typeID);
        ConversationChara.BASE_TYPE imageType = GetCharaImageTypeByID(imageTypeID);
        ConversationChara.EXPRESSION expression = GetExpressionTypeByID(expressionID);
        ConversationChara.SIZE size = GetSizeByID(sizeID);

        if (immediate)
        {
            // PAUSING is set before the call because a callback fired synchronously inside
            // ShowCharacter would otherwise have its ONGOING overwritten, and the scenario would
            // never resume.
            scenarioState = SCENARIO_STATE.PAUSING;

            // A loaded conversation scene takes priority; otherwise the conversation UI is shown
            // first and draws the character.
            ConversationScene scene = GameController.FindConversationScene();
            if (scene != null)
            {
                scene.ShowCharacter(direction, type, imageType, expression, size, immediate, new GeneralCallback(() =>
                {
                    this.scenarioState = SCENARIO_STATE.ONGOING;
                }));
            }
            else
            {
                uiManager.conversationUI.Show();
                uiManager.conversationUI.ShowCharacter(direction, type, imageType, expression, size, immediate,
                    new GeneralCallback(() =>
                    {
                        this.scenarioState = SCENARIO_STATE.ONGOING;
                    }));
            }

            // Runs any face-part procedures that follow at once and moves curComponent past them,
            // so the figure appears with its final face. Example: ShowCharacter → "0019" → "0020"
            // → Dialog runs both face procedures now and resumes at the dialog.
            NextCharaFaceProc();
        }
        else
        {
            // Without the flag nothing waits: no callback is passed and the run continues while
            // the character appears.
            var scene = GameController.FindConversationScene();
            if (scene != null)
            {
                scene.ShowCharacter(direction, type, imageType, expression, size, immediate, null);
            }
            else
            {
                this.uiManager.conversationUI.ShowCharacter(direction, type, imageType, expression, size, immediate, null);
            }
        }
    }

    /// <summary>
    /// キャラ非表示
    /// </summary>        
    private void Func_HideCharacter(string[] args)
    {
        // Non-conversation runs log and return without pausing.
        if (!isConversation)
        {
            Debug.Log("!this.isConversation");
            return;
        }

        string typeID = GetArgumentString(args, 0);
        CharaParam.TYPE type = GetCharaTypeByID(typeID);
        bool immediate = this.GetArgumentBool(args, 1);

        // PAUSING is set before the call so a callback fired synchronously inside HideCharacter
        // can still set ONGOING afterwards.
        scenarioState = SCENARIO_STATE.PAUSING;

        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null)
        {
            scene.HideCharacter(type, immediate, new GeneralCallback(() =>
            {
                scenarioState = SCENARIO_STATE.ONGOING;
            }));
        }
        else
        {
            uiManager.conversationUI.HideCharacter(type, immediate,
                new GeneralCallback(() =>
                {
                    scenarioState = SCENARIO_STATE.ONGOING;
                }));
        }
    }

    /// <summary>
    /// 表情変更
    /// </summary>        
    private void Func_CharaExpression(string[] args)
    {
        // Non-conversation runs ignore this; the scene is preferred over the conversation UI, and
        // the scenario does not wait.
        if (!isConversation) return;

        string charaID = GetArgumentString(args, 0);
        string expressionID = GetArgumentString(args, 1);

        CharaParam.TYPE charaType = GetCharaTypeByID(charaID);
        ConversationChara.EXPRESSION expression = GetExpressionTypeByID(expressionID);

        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null)
        {
            scene.SetCharaExpression(charaType, expression);
        }
        else
        {
            uiManager.conversationUI.SetCharaExpression(charaType, expression);
        }
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>        
    private void Func_ChangeScene(string[] args)
    {
        // An unknown ID loads SCENE_TYPE.NONE; this handler also ends SkipScenario when met during
        // a skip.
        string typeID = GetArgumentString(args, 0);
        GameController.SCENE_TYPE type = GetSceneByID(typeID);

        gameController.LoadScene(type);
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>        
    private void Func_SwitchScene(string[] args)
    {
        // Same ID mapping and LoadScene call as Func_ChangeScene.
        string typeID = GetArgumentString(args, 0);
        GameController.SCENE_TYPE type = GetSceneByID(typeID);

        gameController.LoadScene(type);
    }

    /// <summary>
    /// シナリオを開く
    /// </summary>        
    private void Func_OpenScenario(string[] args)
    {
        // Replaces the running scenario and processes its entry at once, inside the current
        // procedure call, keeping the current conversation mode. If the file is missing,
        // StartScenario returns false and the old scenario continues with its next component.
        string filename = GetArgumentString(args, 0);
        StartScenario(filename, isConversation);

    }

    /// <summary>
    /// 効果音を鳴らす
    /// </summary>        
    private void Func_PlaySE(string[] args)
    {
        // Argument 0 is passed as the sound label; the scenario does not wait for playback.
        string label = GetArgumentString(args, 0);
        gameController.soundManager.PlaySE(label);
    }

    /// <summary>
    /// 効果音停止
    /// </summary>        
    private void Func_StopSE(string[] args)
    {
        // Stops the sound named by argument 0.
        string label = GetArgumentString(args, 0);
        gameController.soundManager.StopSE(label);
    }

    /// <summary>
    /// BGM鳴らす
    /// </summary>        
    private void Func_PlayBGM(string[] args)
    {
        // Argument 1 is in milliseconds, e.g. 2000 becomes 2 s, and is passed to PlayBGM with the
        // label.
        string label = GetArgumentString(args, 0);
        int duration = GetArgumentInt(args, 1);
        gameController.soundManager.PlayBGM(label, duration / 1000f);
    }

    private void Func_PlayEnvironment(string[] args)
    {
        string envirID = GetArgumentString(args, 0);
    }

    private void Func_StopEnvironment(string[] args)
    {
        int duration = GetArgumentInt(args, 0);
    }

    /// <summary>
    /// BGM停止
    /// </summary>        
    private void Func_StopBGM(string[] args)
    {
        // Fade time in milliseconds converted to seconds; a missing argument stops with 0.
        int duration = GetArgumentInt(args, 0);
        gameController.soundManager.StopBGM(duration / 1000f);
    }

    /// <summary>
    /// 終了
    /// </summary>        
    private void Func_Exit(string[] args)
    {
        // Clears the scenario and stops the state machine only; unlike Func_End, the controller is
        // not notified and the conversation UI stays visible.
        Debug.Log("Func_Exit");
        scenario = null;
        scenarioState = SCENARIO_STATE.NONE;
    }

    /// <summary>
    /// パーツ変更
    /// </summary>        
    private void Func_SetFaceParts(string[] args)
    {
        // Argument order is character, eyebrow, eye, mouth. The call always goes to the
        // conversation UI, not to a loaded conversation scene.
        if (!isConversation) return;

        string charaID = GetArgumentString(args, 0);
        string eyebrowID = GetArgumentString(args, 1);
        string eyeID = GetArgumentString(args, 2);
        string mouthID = GetArgumentString(args, 3);

        CharaParam.TYPE charaType = GetCharaTypeByID(charaID);
        ConversationFigure.EYEBROW_TYPE eyebrowType = GetEyebrowTypeByID(eyebrowID);
        ConversationFigure.EYE_TYPE eyeType = GetEyeTypeByID(eyeID);
        ConversationFigure.MOUTH_TYPE mouthType = GetMouthTypeByID(mouthID);

        uiManager.conversationUI.SetFaceParts(charaType, eyebrowType, eyeType, mouthType);
    }

    /// <summary>
    /// パーツ型表示
    /// </summary>        
    private void Func_ShowPartsType(string[] args)
    {
        // Argument order is character, part, an int index and an ON/OFF visibility flag; a
        // non-numeric index throws in GetArgumentInt.
        if (!isConversation) return;

        string typeID = GetArgumentString(args, 0);
        string partsID = GetArgumentString(args, 1);
        int index = GetArgumentInt(args, 2);
        bool show = GetArgumentBool(args, 3);

        CharaParam.TYPE charaType = GetCharaTypeByID(typeID);
        ConversationFigure.PARTS_TYPE partsType = GetFacePartsTypeByID(partsID);

        uiManager.conversationUI.ShowParts(charaType, partsType, index, show);
    }

    /// <summary>
    /// スライド速度
    /// </summary>        
    private void Func_SetSlideSpeed(string[] args)
    {
        // Zero or negative speeds are ignored, which also avoids dividing by zero. Example: 50
        // gives a slideSpeed of 2.0 and 200 gives 0.5.
        if (!isConversation) return;

        int speed = GetArgumentInt(args, 0);
        if (speed <= 0) return;
        this.gameController.uiManager.conversationUI.slideSpeed = 100.0f / speed;
    }

    /// <summary>
    /// セリフスキップを許可するか
    /// </summary>        
    public void Func_AllowMessageSkip(string[] args)
    {
        // Takes effect on the next advance input in Update; StartScenario sets it back to true.
        this.allowMessageSkip = GetArgumentBool(args, 0);
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>        
    public void Func_PlayAnimation(string[] args)
    {
        // Argument order is clip name, two ON/OFF flags and a fade duration in milliseconds.
        // Without a conversation scene, or when the clip does not load, nothing happens and the
        // run continues.
        string clipName = GetArgumentString(args, 0);
        bool startFade = GetArgumentBool(args, 1);
        bool endSync = GetArgumentBool(args, 2);
        int fadeDuration = GetArgumentInt(args, 3);


        ConversationScene scene = GameController.FindConversationScene();
        if (scene == null) return;

        AnimationClip clip = scene.LoadAnimation(clipName);
        if (clip == null) return;

        if (startFade)
        {
            // With argument 1 ON, the clip is started with no end callback and the scenario
            // continues at once.
            clip.Play(true, null);
        }
        else
        {
            // Otherwise the scenario waits for the clip; isAnimationPlaying stops Func_FadeIn and
            // OnFadeInEnded from resuming it early.
            scenarioState = SCENARIO_STATE.PAUSING;
            isAnimationPlaying = true;

            // With argument 2 ON, a fade-in runs alongside the clip; its empty callback means only
            // the clip's end resumes the scenario.
            if (endSync) uiManager.FadeIn(fadeDuration / 1000f, new GeneralCallback(() =>
            {
            }));


            clip.Play(false, new OnAnimationClipEnded(() =>
            {
                // The flag is cleared before resuming so later fade-ins pause and resume the
                // scenario normally again.
                isAnimationPlaying = false;
                scenarioState = SCENARIO_STATE.ONGOING;
            }));
        }
    }

    /// <summary>
    /// アニメーションのトリガーを設定
    /// </summary>        
    public void Func_SetAnimationTrigger(string[] args)
    {
        // Fires a trigger on the conversation scene's current clip; without a scene or current
        // clip nothing happens. With argument 1 ON the run continues at once, otherwise it waits
        // for the clip's end callback exactly as in Func_PlayAnimation.
        string trigger = GetArgumentString(args, 0);
        bool endSync = GetArgumentBool(args, 1);

        ConversationScene scene = GameController.FindConversationScene();
        if (scene == null) return;
        AnimationClip clip = scene.curAnimationClip;
        if (clip == null) return;

        if (endSync)
        {
            clip.SetTrigger(trigger, true, null);
        }
        else
        {
            scenarioState = SCENARIO_STATE.PAUSING;
            isAnimationPlaying = true;
            clip.SetTrigger(trigger, false, new OnAnimationClipEnded(() =>
            {
                this.isAnimationPlaying = false;
                this.scenarioState = SCENARIO_STATE.ONGOING;
            }));
        }
    }

    /// <summary>
    /// Only a life scene is handled; the scenario waits until the animation stops, then the life
    /// scene is paused and the run resumes. Without a life scene nothing happens.
    /// </summary>
    public void Func_StopAnimation(string[] args)
    {
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            scenarioState = SCENARIO_STATE.PAUSING;
            lifeScene.StopAnimation(new GeneralCallback(() =>
            {
                lifeScene.StartPause(true);
                this.scenarioState = SCENARIO_STATE.ONGOING;
            }));

        }
    }

    /// <summary>
    /// ライフシーンアニメーションのクリア
    /// </summary>        
    public void Func_ClearAnimation(string[] args)
    {
        // A life scene takes precedence; the conversation scene is cleared only when no life scene
        // is found.
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            lifeScene.ClearAnimation();
            return;
        }

        ConversationScene conversationScene = GameController.FindConversationScene();
        if (conversationScene != null)
        {
            conversationScene.ClearAnimation();
        }
    }

    /// <summary>
    /// ゲーム中のUIを非表示にする
    /// </summary>        
    public void Func_ShowConversationUI(string[] args)
    {
        // ON shows the conversation UI, anything else hides it; the scenario does not wait.
        if (GetArgumentBool(args, 0))
        {
            gameController.uiManager.ShowConversationUI();
        }
        else
        {
            gameController.uiManager.conversationUI.Hide();
        }
    }

    /// <summary>
    /// キャラクタ表示追加パーツ
    /// </summary>        
    public void Func_ShowSpecialParts(string[] args)
    {
        // Like Func_ShowPartsType but always uses index 0; argument order is character, part,
        // ON/OFF.
        if (!isConversation) return;


        string typeID = GetArgumentString(args, 0);
        string partsID = GetArgumentString(args, 1);
        bool show = GetArgumentBool(args, 2);

        CharaParam.TYPE charaType = GetCharaTypeByID(typeID);
        ConversationFigure.PARTS_TYPE partsType = GetFacePartsTypeByID(partsID);

        uiManager.conversationUI.ShowParts(charaType, partsType, 0, show);
    }

    /// <summary>
    /// マニュアル参照を促すメッセージ表示
    /// </summary>        
    private void Func_ShowHelpMessage(string[] args)
    {
        string file = GetArgumentString(args, 0);
        int pageIndex = GetArgumentInt(args, 1);

        scenarioState = SCENARIO_STATE.PAUSING;
    }

    /// <summary>
    /// アルバムに戻る
    /// </summary>        
    private void Func_ReturnToAlbum(string[] args)
    {
        // Same end sequence as Func_End, except that the conversation UI is hidden whatever the
        // conversation mode.
        scenario = null;
        scenarioState = SCENARIO_STATE.NONE;
        uiManager.conversationUI.Hide();
        gameController.OnScenarioEnded();
    }

    /// <summary>
    /// BGMとは別でループSE再生
    /// </summary>        
    private void Func_PlayLoopSE(string[] args)
    {
        // Argument 0 is passed as the environment sound ID.
        string acssorryID = GetArgumentString(args, 0);
        gameController.soundManager.PlayEnvironmentByID(acssorryID);
    }

    /// <summary>
    /// BGMとは別でループSE停止
    /// </summary>        
    private void Func_StopLoopSE(string[] args)
    {
        string acssorryID = GetArgumentString(args, 0);
        var fadeMs = this.GetArgumentInt(args, 1);

        // Argument 1 is the fade time in milliseconds, e.g. 1000 becomes 1 s.
        this.gameController.soundManager.StopEnvironment(fadeMs / 1000f);
    }

    /// <summary>
    /// システムボタン非表示
    /// </summary>        
    private void Func_HideSystemButton(string[] args)
    {
        // ON hides and anything else passes false; this handler also ends SkipScenario when met
        // during a skip.
        bool hide = GetArgumentBool(args, 0);
        gameController.uiManager.conversationUI.HideSystemButton(hide);
    }

    /// <summary>
    /// 指定時間後にSE鳴らす
    /// </summary>        
    private void Func_PlaySEWithDelay(string[] args)
    {
        string typeID = GetArgumentString(args, 0);
        int ms = GetArgumentInt(args, 1);
        // Argument 1 is the delay in milliseconds, e.g. 750 becomes 0.75 s; the scenario does not
        // wait for the sound.
        gameController.soundManager.PlaySE(typeID, ms / 1000f);
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>        
    private void Func_StartTutorial(string[] args)
    {
        // Only sets the controller flag; Func_EndTutorial clears it.
        gameController.isTutorial = true;
    }

    /// <summary>
    /// チュートリアル終了
    /// </summary>        
    private void Func_EndTutorial(string[] args)
    {
        gameController.isTutorial = false;
    }

    /// <summary>
    /// マスクの表示FadeIn指示
    /// </summary>    
    private void Func_ShowMaskPanel(string[] args)
    {
        // Starts showing the mask panel; the scenario does not wait for it.
        gameController.uiManager.ShowMaskPanel();
    }

    /// <summary>
    /// マスクの非表示開始指示
    /// </summary>    
    private void Func_HideMaskPanel(string[] args)
    {
        // Starts hiding the mask panel; the scenario does not wait for it.
        gameController.uiManager.HideMaskPanel();
    }

    /// <summary>
    /// 新たな行動を始める
    /// </summary>    
    private void Func_StartBehavior(string[] args)
    {
        // Argument order is behavior ID and duration; the duration is passed through unconverted.
        // The scenario waits for the behavior's callback only when a life scene exists, and
        // otherwise continues with nothing started.
        string typeID = GetArgumentString(args, 0);
        int duration = GetArgumentInt(args, 1);

        Behavior.TYPE type = GetBehaviorTypeByID(typeID);

        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            scenarioState = SCENARIO_STATE.PAUSING;
            lifeScene.StartBehavior(type, duration, new GeneralCallback(() =>
            {
                scenarioState = SCENARIO_STATE.ONGOING;
            }));
        }
    }

    /// <summary>
    /// UIMaskを表示
    /// </summary>    
    private void Func_ShowUIMask(string[] args)
    {
        // Argument 0 names the target passed to ShowUIMask.
        string topTarget = GetArgumentString(args, 0);
        gameController.uiManager.ShowUIMask(topTarget);
    }

    /// <summary>
    /// UIMaskを非表示
    /// </summary>    
    private void Func_HideUIMask(string[] args)
    {
        // Hides the UI mask; the scenario does not wait.
        gameController.uiManager.HideUIMask();
    }

    /// <summary>
    /// UIMaskを完全透明中抜き表示
    /// </summary>    
    private void Func_SetUIMaskTransparent(string[] args)
    {
        // Switches the existing UI mask to its transparent mode.
        gameController.uiManager.uiMask.SetTransparent();

    }

    /// <summary>
    /// UIMaskを不透明中抜き表示
    /// </summary>    
    private void Func_SetUIMaskOpaque(string[] args)
    {
        // Switches the existing UI mask to its opaque mode.
        gameController.uiManager.uiMask.SetOparue();
    }

    /// <summary>
    /// UIMaskをフェードアウト
    /// </summary>    
    private void Func_FadeOutUIMask(string[] args)
    {
        // Starts the mask fade without waiting for it.
        gameController.uiManager.uiMask.FadeOut();
    }

    /// <summary>
    /// UIMaskをフェードイン
    /// </summary>    
    private void Func_FadeInUIMask(string[] args)
    {
        // Starts the mask fade without waiting for it.
        gameController.uiManager.uiMask.FadeIn();
    }

    /// <summary>
    /// チュートリアルフラグまで待機
    /// </summary>    
    private void Func_WaitForTutorialFlag(string[] args)
    {
        // Stores the awaited flag index on the controller, then pauses through PauseScenario. The
        // state at that moment, normally ONGOING, is saved, so a matching PauseScenario(false)
        // resumes the run.
        int tutorialFlag = GetArgumentInt(args, 0);
        gameController.tutorialFlagIndex = tutorialFlag;
        PauseScenario(true);
    }

    /// <summary>
    /// システム表示をするかしないかを設定
    /// 　システムダイアログを出したいときは設定後に出す
    /// </summary>    
    private void Func_SetSystemDialog(string[] args)
    {
        // Acts on the same dialog box object that Initialize cached as messageBox.
        bool isSystemDialog = GetArgumentBool(args, 0);
        uiManager.conversationUI.dialogBox.SetSystemDialog(isSystemDialog);
    }

    /// <summary>
    /// ダイアログをスルーするかどうかを設定
    /// </summary>    
    private void Func_DialogThroughEvent(string[] args)
    {
        bool throughEvent = GetArgumentBool(args, 0);
        // ON or OFF is passed to the same dialog box that Initialize cached.
        uiManager.conversationUI.dialogBox.SetThroughEvent(throughEvent);
    }

    /// <summary>
    /// ダイアログの位置を変更
    /// </summary>    
    private void Func_SetDialogPosition(string[] args)
    {
        string typeID = GetArgumentString(args, 0);
        // Unknown IDs map to POSITION.NONE.
        uiManager.conversationUI.dialogBox.SetPosition(GetDialogPositionByID(typeID));
    }

    /// <summary>
    /// ガイドUIを操作
    /// </summary>    
    private void Func_ShowGuideUI(string[] args)
    {
        // Zero or more shows that guide; a negative value such as "-1" hides it. A missing
        // argument gives 0 and so shows guide 0.
        int typeID = GetArgumentInt(args, 0);
        if (typeID >= 0) gameController.uiManager.ShowGuideUI(typeID);
        else gameController.uiManager.HideGuideUI();
    }

    /// <summary>
    /// MaskPanelを透明に
    /// </summary>    
    private void Func_SetMaskPanelTransparent(string[] args)
    {
        // Changes the mask panel's look only; the scenario does not wait.
        gameController.uiManager.SetMaskPanelTransparent();
    }

    /// <summary>
    /// MaskPanelを不透明に
    /// </summary>    
    private void Func_SetMaskPanelOpaque(string[] args)
    {
        // Changes the mask panel's look only; the scenario does not wait.
        gameController.uiManager.SetMaskPanelOpaque();
    }

    /// <summary>
    /// ライフシーン開始
    /// </summary>    
    private void Func_StartLifeScene(string[] args)
    {
        // ON starts a phase and anything else starts waiting; without a life scene nothing
        // happens.
        bool phase = GetArgumentBool(args, 0);
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            if (phase) lifeScene.StartPhase();
            else lifeScene.StartWaiting();
        }
    }

    /// <summary>
    /// エフェクトを再生
    /// </summary>    
    private void Func_PlayEffect(string[] args)
    {
        // Script effect IDs are one-based: "3" selects enum value 2, while "0" or a missing
        // argument returns early.
        int effectID = GetArgumentInt(args, 0) - 1;
        if (effectID < 0) return;

        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null)
        {
            scene.ShowEffect((ConversationScene.EFFECT_TYPE)effectID, true);
        }
    }

    /// <summary>
    /// エフェクトを非表示
    /// </summary>    
    private void Func_StopEffect(string[] args)
    {
        // Uses the same one-based IDs as Func_PlayEffect and hides the effect instead.
        int effectID = GetArgumentInt(args, 0) - 1;
        if (effectID < 0) return;

        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null)
        {
            scene.ShowEffect((ConversationScene.EFFECT_TYPE)effectID, false);
        }
    }

    /// <summary>
    /// 行動画面を起動
    /// </summary>    
    private void Func_OpenBehavior(string[] args)
    {
        // Opens the behavior screen through the behavior manager; the scenario does not wait.
        string typeID = GetArgumentString(args, 0);
        var type = GetBehaviorTypeByID(typeID);
        gameController.behaviorManager.OpenBehavior(type);
    }

    /// <summary>
    /// 達成度の下限を設定する
    /// </summary>    
    private void Func_SetMinMotivation(string[] args)
    {
        // Passes the int argument on as the minimum value; a missing argument gives 0.
        int motivation = this.GetArgumentInt(args, 0);
        //達成度を設定
        this.gameController.parameterManager.SetMinMotivationValue(motivation);
    }

    /// <summary>
    /// ライフシーンを静止状態にする
    /// </summary>    
    private void Func_SetLifeScenePause(string[] args)
    {
        // ON starts the life scene's pause and anything else ends it, both with false, whereas
        // Func_StopAnimation's callback passes true.
        bool value = this.GetArgumentBool(args, 0);
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            if (value) lifeScene.StartPause(false);
            else lifeScene.EndPause(false);
        }
    }

    /// <summary>
    /// カレンダー表示
    /// </summary>    
    private void Func_CloseCalender(string[] args)
    {
        // Hides the calendar UI through the UI manager.
        gameController.uiManager.HideCalenderUI();
    }

    /// <summary>
    /// 現在のスケジュールを削除
    /// </summary>    
    private void Func_DeleteCurSchedule(string[] args)
    {
        // Removes the schedules at the controller's current totalTime, then hides the life UI.
        this.gameController.scheduleManager.RemoveSchedulesAt(this.gameController.totalTime);
        this.gameController.uiManager.lifeUI.HideAll();
    }

    /// <summary>
    /// 時間を進める
    /// </summary>    
    private void Func_AdvanceTime(string[] args)
    {
        // Argument order is duration and ON/OFF animation. A life scene advances time itself;
        // otherwise the controller does, so the call works outside the life scene too.
        int duration = this.GetArgumentInt(args, 0);
        bool anime = this.GetArgumentBool(args, 1);

        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null)
        {
            lifeScene.AdvanceTime(duration, anime);
        }
        else
        {
            this.gameController.AdvanceTime(duration, anime);
        }
    }

    /// <summary>
    /// アニメーションオブジェクトをアクティブ状態にする
    /// </summary>        
    private void Func_EnableAnimationObject(string[] args)
    {
        // Acts on the conversation scene's current clip only; without one nothing happens.
        string name = this.GetArgumentString(args, 0);
        bool value = this.GetArgumentBool(args, 1);
        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null && scene.curAnimationClip != null)
        {
            scene.curAnimationClip.SetSubObjectEnabled(name, value);
        }
    }

    /// <summary>
    /// アニメーションに渡す特別な処理の指示
    /// </summary>        
    private void Func_SetAnimationFlag(string[] args)
    {
        // Passes a named ON/OFF flag to the current clip; without a scene or clip nothing happens.
        string name = this.GetArgumentString(args, 0);
        bool value = this.GetArgumentBool(args, 1);
        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null && scene.curAnimationClip != null)
        {
            scene.curAnimationClip.SetFlag(name, value);
        }
    }

    /// <summary>
    /// 短いのボイスを再生
    /// </summary>        
    private void Func_PlayMiniVoice(string[] args)
    {
        // Unknown IDs play SURPRISE_S, the value for "0001".
        string typeID = GetArgumentString(args, 0);
        SoundManager.MINI_VOICE_TYPE type = GetMiniVoiceTypeByID(typeID);
        gameController.soundManager.PlayMiniVoice(type);
    }

    /// <summary>
    /// パラメータアイコンを点滅させる
    /// </summary>        
    private void Func_BlinkParameterIcons(string[] args)
    {
        // ON starts blinking and anything else stops it.
        bool value = this.GetArgumentBool(args, 0);
        this.gameController.uiManager.lifeUI.BlinkParameterIcons(value);
    }

    /// <summary>
    /// カラーセットを指示
    /// </summary>        
    private void Func_SetCloth(string[] args)
    {
        // Unlike Func_SetFaceParts, this has no conversation-mode check; unknown cloth IDs map to
        // NORMAL.
        string charaID = GetArgumentString(args, 0);
        string typeID = GetArgumentString(args, 1);

        CharaParam.TYPE charaType = GetCharaTypeByID(charaID);
        ConversationFigure.CLOTH_TYPE type = GetClothTypeByID(typeID);

        uiManager.conversationUI.SetCloth(charaType, type);
    }

    /// <summary>
    /// ポーズを指示
    /// </summary>        
    private void Func_SetPose(string[] args)
    {
        // Argument order is character and pose; like Func_SetCloth it has no conversation-mode
        // check.
        string charaID = this.GetArgumentString(args, 0);
        string typeID = GetArgumentString(args, 1);
        CharaParam.TYPE charaType = GetCharaTypeByID(charaID);
        ConversationFigure.POSE_TYPE type = GetPoseTypeByID(typeID);
        this.uiManager.conversationUI.SetPose(charaType, type);
    }

    /// <summary>
    /// ミニゲーム可能フラグセット
    /// </summary>        
    private void Func_SetMinigameAvailable(string[] args)
    {
        // Only sets the controller flag; nothing else is called.
        bool value = GetArgumentBool(args, 0);
        this.gameController.miniGameAvailable = value;
    }

    /// <summary>
    /// マイルストーンで達成したことを通知
    /// </summary>        
    private void Func_StartMilestone(string[] args)
    {
        // Unknown IDs map to SPEND_24_HOURS; without a life scene nothing is shown.
        string typeID = GetArgumentString(args, 0);
        Milestone.TYPE type = GetMilestoneTypeByID(typeID);
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null) lifeScene.StartMilestone(type);
    }

    /// <summary>
    /// スライドショウを開始
    /// </summary>        
    private void Func_LoadSlideShow(string[] args)
    {
        // Waits until the slide show has loaded, then resumes through the callback.
        string typeID = GetArgumentString(args, 0);
        ConversationUI.SLIDE_TYPE type = GetSlideshowTypeByID(typeID);
        this.scenarioState = SCENARIO_STATE.PAUSING;
        gameController.uiManager.conversationUI.LoadSlideShow(type, new GeneralCallback(() =>
        {
            this.scenarioState = SCENARIO_STATE.ONGOING;
        }));
    }


    /// <summary>
    /// スライドショウ次の画像
    /// </summary>        
    private void Func_ShowNextSlide(string[] args)
    {
        // Waits until the next slide is shown; the callback sets ONGOING.
        scenarioState = SCENARIO_STATE.PAUSING;
        gameController.uiManager.conversationUI.ShowNextSlide(new GeneralCallback(() =>
        {
            this.scenarioState = SCENARIO_STATE.ONGOING;
        }));
    }

    /// <summary>
    /// スライドショウを終了
    /// </summary>        
    private void Func_CloseSlideShow(string[] args)
    {
        // The scenario waits until the slideshow has closed.
        this.scenarioState = SCENARIO_STATE.PAUSING;
        // The callback sets ONGOING directly rather than restoring a state saved by PauseScenario.
        gameController.uiManager.conversationUI.CloseSlideShow(new GeneralCallback(() =>
        {
            this.scenarioState = SCENARIO_STATE.ONGOING;
        }));
    }

    /// <summary>
    /// 現在の行動で進捗させる
    /// </summary>        
    private void Func_AdvanceCurBehavior(string[] args)
    {
        // Unknown IDs map to TOILET; without a life scene nothing happens.
        string typeID = GetArgumentString(args, 0);
        Behavior.TYPE type = GetBehaviorTypeByID(typeID);
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null) lifeScene.AdvanceBehavior(type);
 
    }

    /// <summary>
    /// テロップ表示
    /// </summary>        
    private void Func_ShowTelop(string[] args)
    {
        // Argument order is telop ID and ON/OFF blink flag, passed to the life UI.
        string id = GetArgumentString(args, 0);
        bool blink = GetArgumentBool(args, 1);
        gameController.uiManager.lifeUI.ShowTelop(id, blink);
    }

    /// <summary>
    /// テロップ非表示
    /// </summary>        
    private void Func_HideTelop(string[] args)
    {
        // Hides the telop in the life UI.
        gameController.uiManager.lifeUI.HideTelop();
    }

    /// <summary>
    /// ミニゲーム開始
    /// </summary>        
    private void Func_StartMiniGame(string[] args)
    {
        // The shown flag is set even when no life scene is found to display the minigame.
        this.gameController.isMinigameShown = true;
        LifeScene lifeScene = GameController.FindLifeScene();
        if (lifeScene != null) lifeScene.ShowBehaviorMinigame();
    }

    /// <summary>
    /// ミニゲーム可能フラグセット
    /// </summary>        
    private void Func_SetMiniGameShown(string[] args)
    {
        // A false value in the LIFE scene also hides the minigame; a true value only sets the
        // flag.
        bool value = this.GetArgumentBool(args, 0);
        this.gameController.isMinigameShown = value;
        if (!gameController.isMinigameShown && gameController.curSceneType == GameController.SCENE_TYPE.LIFE)
        {
            LifeScene lifeScene = GameController.FindLifeScene();
            if (lifeScene != null) lifeScene.HideMinigame();

        }
    }

    //フェーダーからの応答

    /// <summary>
    /// キャラクター表示の終了
    /// </summary>
    public void OnCharaShown()
    {
        // Resumes unconditionally, overriding any other pause that may be active.
        this.scenarioState = SCENARIO_STATE.ONGOING;
    }

    /// <summary>
    /// キャラクター非表示の終了
    /// </summary>
    public void OnCharaHidden()
    {
        // Resumes unconditionally, like OnCharaShown.
        this.scenarioState = SCENARIO_STATE.ONGOING;
    }

    /// <summary>
    /// フェードインの終了
    /// </summary>
    public void OnFadeInEnded()
    {
        // Resumes only when no blocking animation owns the pause; the animation's callback resumes
        // it otherwise.
        if (!isAnimationPlaying)
            this.scenarioState = SCENARIO_STATE.ONGOING;
    }

    /// <summary>
    /// フェードアウトの終了
    /// </summary>
    public void OnFadeOutEnded()
    {
        // Always resumes, even while an animation is playing.
        this.scenarioState = SCENARIO_STATE.ONGOING;
    }

    /// <summary>
    /// Looked up on each call through the GameController singleton; a null result makes
    /// descriptions and dialogs use the fallback messageBox and shows no selection.
    /// </summary>
    private DialogInterface GetDialogInterface()
    {
        return SingletonMonoBehaviour<GameController>.Instance.FindDialogInterface();
    }

    /// <summary>
    /// 表情と顔パーツ表示、非表示の処理をして次のシナリオコンポーネントを返す
    /// </summary>        
    private ScenarioComponent NextCharaFaceProc()
    {
        // Looks one component ahead with GetNextComponent and runs it only when it is a "0019" or
        // "0020" procedure, moving curComponent onto it and recursing. Example: A → "0019" →
        // "0020" → Dialog runs both and leaves curComponent on the "0020" procedure, so
        // AdvanceScenario resumes at the dialog. Any other next component is returned unrun and
        // curComponent stays put; the return value is not used by Func_ShowCharacter.
        ScenarioComponent srcComponent = this.GetNextComponent(curComponent);
        if (srcComponent == null || srcComponent.type != ScenarioComponent.COMPONENT_TYPE.PROCEDUE) return null;

        ScenarioComponent returnComponent = srcComponent;

        Procedue procedue = (Procedue)srcComponent;
        if (procedue.functionID.Equals("0019") ||
            procedue.functionID.Equals("0020"))
        {
            ExcuteFunction(procedue.functionID, procedue.GetArgumentArray());

            this.curComponent = srcComponent;
            ScenarioComponent nextCom = this.NextCharaFaceProc();
            if (nextCom != null) returnComponent = nextCom;
        }
        return returnComponent;
    }
}
