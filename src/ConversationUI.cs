using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The conversation view over the scenes: the character portraits, the system buttons (skip), the
/// slide show, and the DialogBox. Its own object stays active; Show/Hide switch the character layer
/// and the system buttons, and the DialogBox shows and hides itself, so lines also type out while
/// the conversation view is hidden.
/// </summary>
public class ConversationUI : MonoBehaviour
{
    public enum SLIDE_TYPE
    {
        PROLOGUE
    }

    private enum SLIDE_STATE
    {
        NONE,
        SHOWING,
        SHOWN,
        HIDING
    }

    private readonly float SLIDE_FADE_DURATION = 0.5f;
    // スライド画像のパス: Slide/<種類>_<番号>
    private readonly string SLIDE_PATH = "Slide/";

    public DialogBox dialogBox;
    // 0: ConversationChara.fixPos, 他: fixPos2
    public int charaPositionType = 0;
    // キャラ出入りのスライド時間の倍率
    public float slideSpeed = 1.0f;

    // 立ち絵(directionごとに一つ)。charaLayerの下に置く
    [SerializeField]
    private ConversationChara[] charas = new ConversationChara[0];
    [SerializeField]
    private GameObject charaLayer;
    [SerializeField]
    private GameObject systemButtons;
    [SerializeField]
    private GameObject slidePanel;
    [SerializeField]
    private Image slideImage;

    private bool isSystemButtonHidden;

    private SLIDE_STATE slideState = SLIDE_STATE.NONE;
    private SLIDE_TYPE slideType;
    private int slideIndex;
    private float slideTimer;
    private GeneralCallback slideCallback;

    void Update()
    {
        // 文字送りが終わったら口パクを止める
        if (!dialogBox.isShowingMessage)
        {
            foreach (ConversationChara chara in charas)
            {
                if (chara.isTalking)
                {
                    chara.StopTalking();
                }
            }
        }

        switch (slideState)
        {
            case SLIDE_STATE.SHOWING:
                slideTimer += Time.deltaTime;
                if (slideTimer >= SLIDE_FADE_DURATION)
                {
                    SetSlideAlpha(1f);
                    slideState = SLIDE_STATE.SHOWN;
                    InvokeSlideCallback();
                }
                else
                {
                    SetSlideAlpha(slideTimer / SLIDE_FADE_DURATION);
                }
                break;
            case SLIDE_STATE.HIDING:
                slideTimer -= Time.deltaTime;
                if (slideTimer <= 0)
                {
                    SetSlideAlpha(0f);
                    slideState = SLIDE_STATE.NONE;
                    slidePanel.SetActive(false);
                }
                else
                {
                    SetSlideAlpha(slideTimer / SLIDE_FADE_DURATION);
                }
                break;
        }
    }

    public bool IsShown()
    {
        return charaLayer.activeSelf;
    }

    public void Show()
    {
        charaLayer.SetActive(true);
        systemButtons.SetActive(!isSystemButtonHidden);
    }

    public void Hide()
    {
        charaLayer.SetActive(false);
        systemButtons.SetActive(false);
        dialogBox.Hide();
    }

    /// <summary>
    /// The portrait of that direction takes the character. immediate: it appears at once,
    /// otherwise it slides in. A portrait still holding someone first slides them out. The callback
    /// fires once the character is in place (at once when there is no portrait).
    /// </summary>
    public void ShowCharacter(GameController.DIRECTION2D direction, CharaParam.TYPE type, ConversationChara.BASE_TYPE baseType,
        ConversationChara.EXPRESSION expression, ConversationChara.SIZE size, bool immediate, GeneralCallback callback)
    {
        ConversationChara chara = GetCharaByDirection(direction);
        if (chara == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        if (chara.state != ConversationChara.STATE.NONE)
        {
            // 退場させて次のキャラを待たせる。入場はConversationChara.Updateが始める
            chara.SetCharacter(type, baseType);
            chara.SetExpression(expression);
            AddHiddenCallback(chara, delegate ()
            {
                if (chara.state == ConversationChara.STATE.SHOWING)
                {
                    chara.SetSize(size);
                    chara.shownCallback = callback;
                }
                else if (callback != null)
                {
                    // 入場が取り消された
                    callback();
                }
            });
            return;
        }

        chara.SetCharacter(type, baseType);
        chara.SetBaseType(baseType);
        chara.SetSize(size);
        chara.SetExpression(expression);
        // 非表示のレイヤーではスライドが進まないのですぐに出す
        chara.Show(!immediate && IsShown(), slideSpeed, callback);
    }

    /// <summary>
    /// The character leaves (immediate: at once). The callback fires once they are gone, at once
    /// when they are not shown.
    /// </summary>
    public void HideCharacter(CharaParam.TYPE type, bool immediate, GeneralCallback callback)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null || chara.state == ConversationChara.STATE.NONE)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // 入場待ちのキャラは入場を取り消す
        if (chara.waitingNext && chara.charaTypeNext == type)
        {
            chara.waitingNext = false;
        }

        if (callback != null)
        {
            AddHiddenCallback(chara, callback);
        }
        chara.Hide(!immediate && IsShown(), slideSpeed);
    }

    public void SetCharaExpression(CharaParam.TYPE type, ConversationChara.EXPRESSION expression)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null)
        {
            return;
        }
        chara.SetExpression(expression);
    }

    public void SetFaceParts(CharaParam.TYPE type, ConversationFigure.EYEBROW_TYPE eyebrowType, ConversationFigure.EYE_TYPE eyeType, ConversationFigure.MOUTH_TYPE mouthType)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null)
        {
            return;
        }

        if (IsQueued(chara, type))
        {
            chara.SetNextFaceParts(eyebrowType, eyeType, mouthType);
        }
        else
        {
            chara.SetFaceParts(eyebrowType, eyeType, mouthType);
        }
    }

    public void ShowParts(CharaParam.TYPE type, ConversationFigure.PARTS_TYPE partsType, int index, bool value)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null)
        {
            return;
        }

        if (IsQueued(chara, type))
        {
            chara.ShowNextFaceParts(partsType, index, value);
        }
        else
        {
            chara.ShowParts(partsType, index, value);
        }
    }

    public void SetCloth(CharaParam.TYPE type, ConversationFigure.CLOTH_TYPE clothType)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null)
        {
            return;
        }
        chara.ShowCloth(clothType);
    }

    public void SetPose(CharaParam.TYPE type, ConversationFigure.POSE_TYPE poseType)
    {
        ConversationChara chara = GetCharaByType(type);
        if (chara == null)
        {
            return;
        }
        chara.ShowPose(poseType);
    }

    /// <summary>
    /// The speaker talks and is lit, the others listen darkened (until the line has typed out).
    /// </summary>
    public void SetSpeaker(CharaParam.TYPE type)
    {
        foreach (ConversationChara chara in charas)
        {
            if (chara.charaParam == null)
            {
                continue;
            }

            if (chara.charaParam.type == type)
            {
                chara.StartTalking();
            }
            else
            {
                chara.StopTalking();
                chara.SetDark();
            }
        }
    }

    public void HideSystemButton(bool hide)
    {
        isSystemButtonHidden = hide;
        systemButtons.SetActive(!hide && IsShown());
    }

    /// <summary>
    /// スキップボタン: the scenario runs to its end (still changing scene where it does).
    /// </summary>
    public void OnSkip()
    {
        if (!systemButtons.activeInHierarchy)
        {
            return;
        }
        SoundManager.PlayPushButtonSE();

        // 会話の表示を閉じてから終了させる(終了時のコールバックが次の会話を出せるように)
        ConversationScene scene = GameController.FindConversationScene();
        if (scene != null)
        {
            scene.HideSelection();
        }
        Hide();
        // The skipped scene's portraits leave with it.
        foreach (ConversationChara chara in charas)
        {
            chara.waitingNext = false;
            chara.Hide(false);
        }
        SingletonMonoBehaviour<GameController>.Instance.scenarioManager.SkipScenario();
    }

    /// <summary>
    /// The first slide fades in; the callback fires when it is shown.
    /// </summary>
    public void LoadSlideShow(SLIDE_TYPE type, GeneralCallback callback)
    {
        slideType = type;
        slideIndex = 0;
        slidePanel.SetActive(true);
        StartSlide(callback);
    }

    /// <summary>
    /// The next slide fades in; the callback fires when it is shown.
    /// </summary>
    public void ShowNextSlide(GeneralCallback callback)
    {
        slideIndex++;
        StartSlide(callback);
    }

    /// <summary>
    /// The slide show fades out. The caller does not wait, so the callback fires at once (later it
    /// would move on a scenario that is already waiting for something else).
    /// </summary>
    public void CloseSlideShow(GeneralCallback callback)
    {
        InvokeSlideCallback();
        if (slideState != SLIDE_STATE.NONE)
        {
            slideState = SLIDE_STATE.HIDING;
            slideTimer = SLIDE_FADE_DURATION;
        }
        if (callback != null)
        {
            callback();
        }
    }

    private void StartSlide(GeneralCallback callback)
    {
        // 前の待ちが残っていれば先に終わらせる
        InvokeSlideCallback();
        slideCallback = callback;
        slideImage.sprite = Resources.Load<Sprite>(string.Format("{0}{1}_{2:D2}", SLIDE_PATH, slideType.ToString().ToLower(), slideIndex));
        SetSlideAlpha(0f);
        slideTimer = 0;
        slideState = SLIDE_STATE.SHOWING;
    }

    private void InvokeSlideCallback()
    {
        GeneralCallback callback = slideCallback;
        slideCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    private void SetSlideAlpha(float alpha)
    {
        Color color = slideImage.color;
        color.a = alpha;
        slideImage.color = color;
    }

    private ConversationChara GetCharaByDirection(GameController.DIRECTION2D direction)
    {
        foreach (ConversationChara chara in charas)
        {
            if (chara.direction == direction)
            {
                return chara;
            }
        }
        return null;
    }

    /// <summary>
    /// The portrait showing the character, or waiting to bring them in.
    /// </summary>
    private ConversationChara GetCharaByType(CharaParam.TYPE type)
    {
        foreach (ConversationChara chara in charas)
        {
            if (chara.charaParam != null && chara.charaParam.type == type)
            {
                return chara;
            }
            if (IsQueued(chara, type))
            {
                return chara;
            }
        }
        return null;
    }

    private bool IsQueued(ConversationChara chara, CharaParam.TYPE type)
    {
        return chara.waitingNext && chara.charaTypeNext == type;
    }

    /// <summary>
    /// ConversationChara calls hiddenCallback on every hide and never clears it: this one clears
    /// itself and runs once, after any callback already waiting.
    /// </summary>
    private void AddHiddenCallback(ConversationChara chara, GeneralCallback callback)
    {
        GeneralCallback prevCallback = chara.hiddenCallback;
        chara.hiddenCallback = delegate ()
        {
            chara.hiddenCallback = null;
            if (prevCallback != null)
            {
                prevCallback();
            }
            callback();
        };
    }
}
