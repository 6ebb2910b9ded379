/*
 * Runs one conversation portrait: Update's state machine slides it from startPos to a fixed x
 * (SHOWING), holds it (FIXED), slides it back (HIDING) or jitters it (SHAKING), and while talking
 * swaps the figure's mouth frames. SetCharacter replaces the instantiated ConversationFigure
 * prefab; if the portrait is not idle it instead stores the request in the *Next fields and starts
 * a hide, and the end of HIDING loads the queued character, expression and pending parts, then
 * shows it again. Face changes queued through ShowNextParts wait in partsParams until
 * ProcessPartsParams. Show, Hide and Shake report completion through shownCallback, hiddenCallback
 * and callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One deferred change to a figure part, queued by ShowNextParts; index picks the variant, and flag
/// is used only for parts other than eyebrow, eye and mouth.
/// </summary>
public class PartsParam
{
    public ConversationFigure.PARTS_TYPE type;
    public int index;
    public bool flag;
    public PartsParam (ConversationFigure.PARTS_TYPE type_, int index_, bool flag_)
    {
        type = type_;
        index = index_;
        flag = flag_;
    }
}

public class ConversationChara : MonoBehaviour
{
    public enum DIR
    {
        RIGHT = 1,
        LEFT = -1,
    }

    /// <summary>
    /// Local y used for every side position; a CENTER portrait returns to the origin after a shake
    /// instead.
    /// </summary>
    private readonly float POS_Y = -540f;

    public CharaParam charaParam;
    [SerializeField]
    public GameController.DIRECTION2D direction;
    /// <summary>
    /// The x where a slide-in starts and a slide-out ends, and the resting x after Erase or an
    /// instant Hide.
    /// </summary>
    [SerializeField]
    private float startPos;
    /// <summary>
    /// Show picks fixPos when conversationUI.charaPositionType is 0 and fixPos2 otherwise, storing
    /// the choice in curFixPos.
    /// </summary>
    [SerializeField]
    private float fixPos;
    [SerializeField]
    private float fixPos2;
    /// <summary>
    /// Candidates searched by their ConversationFigure.figureType; the first match is instantiated.
    /// </summary>
    [SerializeField]
    private GameObject[] figurePrefabs;
    public bool isTalking;
    /// <summary>
    /// Set when SetCharacter arrives while the portrait is not NONE; the next four fields then hold
    /// the request until HIDING finishes.
    /// </summary>
    public bool waitingNext;

    public CharaParam.TYPE charaTypeNext;
    public BASE_TYPE baseTypeNext;
    public EXPRESSION expressionNext;
    public FIGURE_TYPE figureTypeNext;

    public enum BASE_TYPE
    {
        NORMAL = 0,
        NUDE,
        OTHER1,
        OTHER2,
        OTHER3,
        OTHER4,
        OTHER5,
        OTHER6,
        OTHER7,
        OTHER8,
        OTHER9,
        OTHER10,
        OTHER11,
        OTHER12,
        OTHER13,
        OTHER14,
        OTHER15
    }

    public enum EXPRESSION
    {
        NORMAL = 0,
        SMILE,
        SAD,
        ANGRY,
        LAUGH,
        SURPRISED,
        STUNNED,
        SWEAT

    }

    public enum SIZE
    {
        NORMAL = 0,
        BUST,
        FAR,
        LONG,
        MIDDLE,
    }

    public enum FIGURE_TYPE
    {
        CHIRORI01 = 0,
        TANPOPO01,
        CHIRORI_MINI
    }

    private readonly float IDLE_DURATION = 2f;
    /// <summary>
    /// Length of the slide; Hide overwrites it with a capped value and nothing resets it, so a
    /// later Show reuses it: after Hide(true, 0.5) both the slide-out and the next slide-in take
    /// 0.1 s.
    /// </summary>
    private float slideDuration = 0.2f;
    private readonly float TALK_FRAME = 0.1f;
    private readonly float SHAKE_DURATION = 0.5f;
    private readonly float SHAKE_DISTANCE = 20f;
    public STATE state;
    private float timer;
    private float curFixPos;
    private float fadeDuration;
    private List<PartsParam> partsParams = new List<PartsParam>();
    private ConversationFigure figure;
    private float idleTimer;
    private int talkCounter;
    private float talkTimer;
    private GeneralCallback callback;
    public GeneralCallback shownCallback;
    public GeneralCallback hiddenCallback;

    private const float SLIDE_DURATION = 0.2f;

    public enum STATE
    {
        NONE = 0,
        SHOWING,
        FIXED,
        HIDING,
        SHAKING
    }

    void Start()
    {

    }

    void Update()
    {
        switch (state)
        {
            case STATE.SHOWING:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    // Snap to the exact target because the last eased frame can stop short;
                    // shownCallback is cleared after one call so it cannot fire again on a later
                    // show.
                    transform.localPosition = new Vector3(curFixPos, POS_Y, 0);
                    state = STATE.FIXED;
                    timer = 0;
                    if (shownCallback != null)
                    {
                        shownCallback.Invoke();
                        shownCallback = null;
                    }
                }
                else
                {
                    // rate climbs from 0 to 1 as timer runs down: with slideDuration 0.2 and timer
                    // 0.05, rate is 0.75 and x is most of the way to curFixPos before easing.
                    float rate = 1f - timer / slideDuration;
                    float x = Mathf.Lerp(startPos, curFixPos, Utility.EaseOut(rate));
                    transform.localPosition = new Vector3(x, POS_Y, 0);
                }
                break;
            case STATE.HIDING:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = 0;
                    state = STATE.NONE;
                    charaParam = null;

                    // State is already NONE here, so SetCharacter below loads at once and Show's
                    // NONE guard passes; SetCharacter also consumes waitingNext and applies
                    // baseTypeNext.
                    if (waitingNext)
                    {
                        SetCharacter(charaTypeNext, baseTypeNext);
                        SetExpression(expressionNext);
                        ProcessPartsParams();

                        Show(true);
                        waitingNext = false;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                    // hiddenCallback is not cleared, so it fires at the end of every slide-out,
                    // including one followed by a re-show.
                    if (hiddenCallback != null)
                    {
                        hiddenCallback.Invoke();
                    }
                }
                else
                {
                    // rate falls from 1 to 0, so the portrait moves from curFixPos back toward
                    // startPos.
                    float rate = timer / slideDuration;
                    float x = Mathf.Lerp(startPos, curFixPos, Utility.EaseOut(rate));
                    transform.localPosition = new Vector3(x, POS_Y, 0);
                }
                break;
            case STATE.SHAKING:
                timer -= Time.deltaTime;

                if (timer <= 0)
                {
                    state = STATE.FIXED;

                    // Shake is only entered from FIXED, so this restores the rest position: the
                    // origin for CENTER, curFixPos and POS_Y otherwise.
                    if (direction == GameController.DIRECTION2D.CENTER)
                    {
                        transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        transform.localPosition = new Vector3(curFixPos, POS_Y, 0);
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    // Each frame picks a fresh random offset up to 20 units on both axes, around
                    // curFixPos and POS_Y for side portraits.
                    Vector3 pos = new Vector3(
                        Random.Range(-SHAKE_DISTANCE, SHAKE_DISTANCE),
                        Random.Range(-SHAKE_DISTANCE, SHAKE_DISTANCE), 0);
                    if (direction != GameController.DIRECTION2D.CENTER)
                    {
                        pos.x += curFixPos;
                        pos.y += POS_Y;
                    }

                    transform.localPosition = pos;
                }
                break;

        }

        // Talking needs a figure; with none, the state machine above still runs.
        if (figure == null)
        {
            return;
        }

        if (isTalking)
        {
            talkTimer -= Time.deltaTime;
            if (talkTimer <= 0)
            {
                // Integer Random.Range excludes the upper bound, giving 0, 1 or 2, the NORMAL,
                // HALF and OPEN mouth frames, re-rolled every TALK_FRAME (0.1 s).
                talkCounter = Random.Range(0, 3);
                figure.SetMouthOpen((FigureMouse.PARTS_TYPE)talkCounter);
                talkTimer = TALK_FRAME;
            }
        }
    }

    public void SetCharacter(CharaParam.TYPE type, BASE_TYPE baseType)
    {
        // A visible or moving portrait is not swapped at once: the request is queued, and the end
        // of the slide-out in Update calls this again with state NONE.
        if (state != STATE.NONE)
        {
            charaTypeNext = type;
            baseTypeNext = baseType;
            waitingNext = true;
            Hide(true);
            return;
        }

        // Detach before Destroy, which only takes effect at the end of the frame, so the old
        // figure leaves the hierarchy immediately.
        if (figure != null)
        {
            figure.transform.SetParent(null);
            Destroy(figure.gameObject);
            figure = null;
        }

        // The new character stays inactive until Show activates it.
        gameObject.SetActive(false);
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        charaParam = gameController.charaManager.GetCharaParamByType(type);
        GameObject stillPrefab = GetFigurePrefab(type, baseType);

        // A character type with no prefab leaves figure null, and the null-checked methods below
        // then do nothing.
        if (stillPrefab != null)
        {
            GameObject stillObj = GameObject.Instantiate(stillPrefab);
            stillObj.transform.SetParent(transform, false);
            figure = stillObj.GetComponent<ConversationFigure>();
            figure.ResetParts();
        }

        // Reached from the HIDING branch of Update; clearing the flag first lets SetBaseType apply
        // the clothing instead of queuing it again.
        if (waitingNext)
        {
            waitingNext = false;
            SetBaseType(baseTypeNext);
        }
        idleTimer = Random.Range(0, IDLE_DURATION);
    }

    private GameObject GetFigurePrefab(CharaParam.TYPE type, BASE_TYPE baseType)
    {
        // Any CENTER portrait uses the mini figure regardless of character; side portraits map
        // CHIRORI and TANPOPO to their own figures and other types to none.
        if (direction == GameController.DIRECTION2D.CENTER)
        {
            return GetFigurePrefab(FIGURE_TYPE.CHIRORI_MINI);
        }

        switch (type)
        {
            case CharaParam.TYPE.CHIRORI:
                return GetFigurePrefab(FIGURE_TYPE.CHIRORI01);
            case CharaParam.TYPE.TANPOPO:
                return GetFigurePrefab(FIGURE_TYPE.TANPOPO01);
            default:
                return null;
        }
    }

    private GameObject GetFigurePrefab(FIGURE_TYPE type)
    {
        foreach (GameObject prefab in figurePrefabs)
        {
            ConversationFigure figure = prefab.GetComponent<ConversationFigure>();
            // Prefabs without a ConversationFigure are skipped; null means no figure of that type
            // is listed.
            if (figure == null)
            {
                continue;
            }

            if (figure.figureType == type)
            {
                return prefab;
            }
        }

        return null;
    }

    public void SetSize(SIZE size)
    {
        if (figure == null)
        {
            return;
        }

        figure.SetSize(size);
    }

    public void SetBaseType(BASE_TYPE type)
    {
        if (figure == null)
        {
            return;
        }

        // The mini figure takes no clothing change, and while a swap is pending the type is saved
        // for the queued character. Only NORMAL and NUDE map to clothing; OTHER values change
        // nothing.
        if (figure.figureType == FIGURE_TYPE.CHIRORI_MINI)
        {
            return;
        }

        if (waitingNext)
        {
            baseTypeNext = type;
            return;
        }

        switch (type)
        {
            case BASE_TYPE.NORMAL:
                figure.ShowCloth(ConversationFigure.CLOTH_TYPE.NORMAL);
                break;
            case BASE_TYPE.NUDE:
                figure.ShowCloth(ConversationFigure.CLOTH_TYPE.NUDE);
                break;
        }
    }

    public void SetExpression(EXPRESSION expression)
    {
        // During a slide-out the expression is stored, and Update applies it after a queued
        // character loads. LAUGH, STUNNED and SWEAT have no case below and leave the face as it
        // is.
        if (state == STATE.HIDING)
        {
            expressionNext = expression;
            return;
        }

        if (figure == null)
        {
            return;
        }

        switch (expression)
        {
            case EXPRESSION.NORMAL:
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)ConversationFigure.EYEBROW_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)ConversationFigure.EYE_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)ConversationFigure.MOUTH_TYPE.NORMAL);
                break;
            case EXPRESSION.SMILE:
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)ConversationFigure.EYEBROW_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)ConversationFigure.EYE_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)ConversationFigure.MOUTH_TYPE.SMILE);
                break;
            case EXPRESSION.SAD:
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)ConversationFigure.EYEBROW_TYPE.SAD);
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)ConversationFigure.EYE_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)ConversationFigure.MOUTH_TYPE.NORMAL);
                break;
            case EXPRESSION.ANGRY:
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)ConversationFigure.EYEBROW_TYPE.ANGRY);
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)ConversationFigure.EYE_TYPE.NORMAL);
                figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)ConversationFigure.MOUTH_TYPE.ANGRY);
                break;
            case EXPRESSION.SURPRISED:
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)ConversationFigure.EYEBROW_TYPE.AMAZED);
                figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)ConversationFigure.EYE_TYPE.AMAZED);
                figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)ConversationFigure.MOUTH_TYPE.AMAZED);
                break;
        }
    }

    public void SetFaceParts(ConversationFigure.EYEBROW_TYPE eyebrowType, ConversationFigure.EYE_TYPE eyeType, ConversationFigure.MOUTH_TYPE mouthType)
    {
        figure.SetParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)eyebrowType);
        figure.SetParts(ConversationFigure.PARTS_TYPE.EYE, (int)eyeType);
        figure.SetParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)mouthType);
    }

    public void SetNextFaceParts(ConversationFigure.EYEBROW_TYPE eyebrowType, ConversationFigure.EYE_TYPE eyeType, ConversationFigure.MOUTH_TYPE mouthType)
    {
        // Queued rather than applied, for ProcessPartsParams to set later, as happens when a
        // queued character loads.
        ShowNextParts(ConversationFigure.PARTS_TYPE.EYEBROW, (int)eyebrowType, true);
        ShowNextParts(ConversationFigure.PARTS_TYPE.EYE, (int)eyeType, true);
        ShowNextParts(ConversationFigure.PARTS_TYPE.MOUTH, (int)mouthType, true);
    }

    public void ShowParts(ConversationFigure.PARTS_TYPE partsType, int index, bool value)
    {
        figure.ShowParts(partsType, index, value);
    }

    public void ShowNextFaceParts(ConversationFigure.PARTS_TYPE partsType, int index, bool value)
    {
        ShowNextParts(partsType, index, value);
    }

    public void ShowCloth(ConversationFigure.CLOTH_TYPE type)
    {
        figure.ShowCloth(type);
    }

    public void ShowPose(ConversationFigure.POSE_TYPE type)
    {
        figure.ShowPose(type);
    }

    public void StartTalking()
    {
        if (figure == null)
        {
            Debug.Log("this.figure == null");
            return;
        }

        figure.StartTalking();
        // talkTimer starts at one frame, so the first mouth swap in Update comes 0.1 s later.
        talkTimer = TALK_FRAME;
        isTalking = true;
        figure.StartTalking();
        // The speaker is tinted white, against SetDark's gray.
        SetBright();
    }

    public void StopTalking()
    {
        if (figure == null)
        {
            return;
        }

        isTalking = false;
        figure.StopTalking();
    }

    public void PauseTalking()
    {
        figure.PauseTalking();
    }

    public void ResumeTalking()
    {
        figure.ResumeTalking();
    }

    public void SetBright()
    {
        if (figure == null)
        {
            return;
        }

        figure.SetColor(Color.white);
    }

    public void SetDark()
    {
        if (figure == null)
        {
            return;
        }

        figure.SetColor(Color.gray);
    }

    public void Show(bool slide, float durationRatio = 1.0f, GeneralCallback callback = null)
    {
        // Only an idle portrait can be shown; calls while showing, fixed, hiding or shaking are
        // logged and dropped.
        if (state != STATE.NONE)
        {
            Debug.Log(string.Format("this.state == {0}", this.state));
            return;
        }

        curFixPos = SingletonMonoBehaviour<GameController>.Instance.uiManager.conversationUI.charaPositionType == 0 ? fixPos : fixPos2;
        shownCallback = callback;

        if (slide)
        {
            transform.localPosition = new Vector3(startPos, POS_Y, 0);
            state = STATE.SHOWING;
            // slideDuration never exceeds 0.2 s, so fadeDuration equals it and SHOWING's rate runs
            // the full 0 to 1.
            fadeDuration = (slideDuration < SLIDE_DURATION) ? slideDuration : SLIDE_DURATION;
            timer = fadeDuration;
            gameObject.SetActive(true);
            SoundManager.PlaySE(SoundManager.SE_TYPE.SWING);
        }
        else
        {
            // Without a slide the portrait appears at its target at once and the callback runs
            // before Show returns.
            transform.localPosition = new Vector3(curFixPos, POS_Y, 0);
            state = STATE.FIXED;
            gameObject.SetActive(true);

            if (shownCallback != null)
            {
                shownCallback();
            }
        }
    }

    public void Erase()
    {
        // Unlike Hide, this destroys the figure, skips any slide and does not call hiddenCallback.
        if (figure != null)
        {
            figure.transform.SetParent(null);
            Destroy(figure.gameObject);
            figure = null;
        }

        transform.localPosition = new Vector3(startPos, POS_Y, 0);
        state = STATE.NONE;
        charaParam = null;
        gameObject.SetActive(false);
    }

    public void Hide(bool slide, float durationRatio = 1.0f)
    {
        // Hiding an idle portrait or one already sliding out does nothing, so SetCharacter can
        // call this repeatedly while its request is queued.
        if (state == STATE.NONE)
        {
            return;
        }

        if (state == STATE.HIDING)
        {
            return;
        }

        if (slide)
        {
            transform.localPosition = new Vector3(curFixPos, POS_Y, 0);
            // The ratio can only shorten the slide: 0.5 gives 0.1 s, while 2.0 is capped at 0.2 s.
            slideDuration = Mathf.Min(SLIDE_DURATION * durationRatio, SLIDE_DURATION);
            timer = slideDuration;
            fadeDuration = (slideDuration < SLIDE_DURATION) ? slideDuration : SLIDE_DURATION;
            timer = fadeDuration;
            state = STATE.HIDING;
            SoundManager.PlaySE(SoundManager.SE_TYPE.SWING);
        }
        else
        {
            // An instant hide resets to startPos and calls hiddenCallback before returning.
            transform.localPosition = new Vector3(startPos, POS_Y, 0);
            state = STATE.NONE;
            charaParam = null;
            gameObject.SetActive(false);

            if (hiddenCallback != null)
            {
                hiddenCallback.Invoke();
            }
        }
    }

    public void ShowNextParts(ConversationFigure.PARTS_TYPE type, int index, bool value)
    {
        partsParams.Add(new PartsParam(type, index, value));
    }

    public void ProcessPartsParams()
    {
        if (figure == null)
        {
            return;
        }

        if (partsParams.Count <= 0)
        {
            return;
        }

        // Eyebrow, eye and mouth select a variant by index and ignore flag; every other part type
        // is shown or hidden by flag.
        foreach (PartsParam param in partsParams)
        {
            switch (param.type)
            {
                case ConversationFigure.PARTS_TYPE.EYEBROW:
                case ConversationFigure.PARTS_TYPE.EYE:
                case ConversationFigure.PARTS_TYPE.MOUTH:
                    figure.SetParts(param.type, param.index);
                    break;
                default:
                    figure.ShowParts(param.type, param.index, param.flag);
                    break;
            }
        }

        // Clearing makes each queued change apply once; when figure is null the queue is kept for
        // a later call.
        partsParams.Clear();
    }

    public void Shake(GeneralCallback callback_)
    {
        // A portrait that is not FIXED does not shake, but the callback still runs at once so the
        // caller always continues.
        if (state != STATE.FIXED)
        {
            callback_();
            return;
        }

        callback = callback_;
        // Update jitters the portrait for 0.5 s, then restores it and calls callback.
        timer = SHAKE_DURATION;
        state = STATE.SHAKING;
    }
}
