using UnityEngine;
using TMPro;

/// <summary>
/// The message box of the conversation UI. A line types out over frames; ScenarioManager polls the
/// public flags: a click while typing shows the whole line, a click on a finished line advances.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public enum POSITION
    {
        NONE,       // 変更なし
        DEFAULT,
        LEFT,
        RIGHT,
        UP,
        CENTER
    }

    // 1文字の表示間隔(秒)
    private readonly float CHAR_DURATION = 0.05f;

    // POSITIONの順(NONEは使わない)
    private readonly Vector3[] POSITIONS = {
        Vector3.zero,
        new Vector3(0f, -380f, 0f),
        new Vector3(-360f, -380f, 0f),
        new Vector3(360f, -380f, 0f),
        new Vector3(0f, 380f, 0f),
        new Vector3(0f, 0f, 0f),
    };

    [SerializeField]
    private TMP_Text textName;
    [SerializeField]
    private TMP_Text textMessage;
    // システムダイアログの見た目
    [SerializeField]
    private GameObject systemFrame;
    [SerializeField]
    private CanvasGroup canvasGroup;

    public bool isMessageAdvanced;  // クリックされた
    public bool isWaitingInput;     // 全文表示済みでクリック待ち
    public bool isShowingMessage;   // 文字送り中
    public bool isSkip;             // 入力なしで一度だけ進める

    private string message = "";
    private float timer;
    private bool isSystemDialog;
    private bool isThroughEvent;

    void Update()
    {
        if (!isShowingMessage)
        {
            return;
        }

        timer += Time.deltaTime;
        int count = (int)(timer / CHAR_DURATION);
        if (count >= message.Length)
        {
            ShowAllMessage();
        }
        else
        {
            textMessage.text = message.Substring(0, count);
        }
    }

    /// <summary>
    /// 地の文: no speaker. Returns wait (false: the caller goes on without waiting).
    /// </summary>
    public bool ShowDescription(Description description, bool wait)
    {
        textName.text = "";
        StartMessage(description.text);
        return wait;
    }

    /// <summary>
    /// セリフ: the speaker's name, then the line. Returns wait (false: the caller goes on without
    /// waiting).
    /// </summary>
    public bool ShowDialog(Dialog dialog, bool wait)
    {
        CharaParam charaParam = SingletonMonoBehaviour<GameController>.Instance.charaManager.GetCharaParamByType(dialog.chara);
        // システムダイアログには名前を出さない
        textName.text = (charaParam != null && !isSystemDialog) ? charaParam.name : "";
        StartMessage(dialog.text);
        return wait;
    }

    /// <summary>
    /// Ends the typing: the whole line is shown and the box waits for input. A box that lets input
    /// through does not wait: it tells ScenarioManager to go on (isSkip) and keeps the line shown.
    /// </summary>
    public void ShowAllMessage()
    {
        if (!isShowingMessage)
        {
            return;
        }

        textMessage.text = message;
        isShowingMessage = false;
        isWaitingInput = true;
        if (isThroughEvent)
        {
            isSkip = true;
        }
    }

    public void EndWaiting()
    {
        isWaitingInput = false;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        isShowingMessage = false;
        isWaitingInput = false;
        gameObject.SetActive(false);
    }

    public void SetSystemDialog(bool value)
    {
        isSystemDialog = value;
        systemFrame.SetActive(value);
    }

    /// <summary>
    /// チュートリアル用: clicks pass through the box to the UI under it, and lines do not wait for a
    /// click.
    /// </summary>
    public void SetThroughEvent(bool value)
    {
        isThroughEvent = value;
        canvasGroup.blocksRaycasts = !value;
    }

    public void SetPosition(POSITION position)
    {
        if (position == POSITION.NONE)
        {
            return;
        }
        transform.localPosition = POSITIONS[(int)position];
    }

    /// <summary>
    /// A click on the box: read by ScenarioManager while a line is up.
    /// </summary>
    public void OnClick()
    {
        if (isThroughEvent)
        {
            return;
        }
        // 行が出ていないときのクリックは次の行に持ち越さない
        if (isShowingMessage || isWaitingInput)
        {
            isMessageAdvanced = true;
        }
    }

    private void StartMessage(string text)
    {
        message = text ?? "";
        textMessage.text = "";
        timer = 0;
        isMessageAdvanced = false;
        isSkip = false;
        isWaitingInput = false;
        isShowingMessage = true;
        Show();
    }
}
