using UnityEngine;
using TMPro;

/// <summary>
/// Base component of a mini-game prefab, run beside a behavior, job or skill. Show brings it out
/// of the mini-game button to its place; SetInvisible runs it hidden (mini-games turned off);
/// Close puts it back into the button and Appear brings it out again; Hide ends it. Its help
/// shows once, the first time it is seen, and pauses the owner meanwhile.
/// The game itself: each OnTap types one character; reaching the goal fast-forwards the time.
/// </summary>
public class MiniGame : MonoBehaviour
{
    private readonly float ANIMATION_DURATION = 0.3f;

    public enum TYPE
    {
        TYPING,     // タイピング（事務作業）
    }
    public TYPE type;

    [SerializeField]
    private TMP_Text textScore;
    // 時刻飛ばしまでの入力数
    [SerializeField]
    private int goal = 10;

    private enum STATE
    {
        NONE,
        APPEARING,      // ボタンから出てくる
        CLOSING,        // ボタンへ戻る
        HIDING,         // 終了
    }
    private STATE state = STATE.NONE;
    private float timer = 0f;

    private MiniGameOwner owner;
    private GeneralCallback callback;

    private int score = 0;
    private bool isHelpDone = false;
    private bool isHelpShown = false;
    private bool isSkipping = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (state == STATE.NONE)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= ANIMATION_DURATION)
        {
            EndAnimation(true);
            return;
        }
        float ratio = Utility.EaseOut2(timer / ANIMATION_DURATION);
        SetPose(state == STATE.APPEARING ? ratio : 1f - ratio);
    }

    public void Show(MiniGameOwner owner_)
    {
        owner = owner_;
        ShowScore();
        Appear();
    }

    /// <summary>
    /// Runs without being seen; Appear shows it later.
    /// </summary>
    public void SetInvisible(MiniGameOwner owner_)
    {
        owner = owner_;
        ShowScore();
        Finish();
        gameObject.SetActive(false);
    }

    public void Appear()
    {
        Finish();
        gameObject.SetActive(true);
        state = STATE.APPEARING;
        timer = 0f;
        SetPose(0f);
        // No frames reach an object under an inactive parent, so it is placed at once.
        if (!gameObject.activeInHierarchy)
        {
            EndAnimation(true);
        }
    }

    /// <summary>
    /// The player turned mini-games off: it goes back into the button, then the owner is told.
    /// </summary>
    public void Close()
    {
        Finish();
        if (isSkipping)
        {
            isSkipping = false;
            owner.StopSkipTime();
        }
        state = STATE.CLOSING;
        timer = 0f;
        if (!gameObject.activeInHierarchy)
        {
            EndAnimation(true);
        }
    }

    /// <summary>
    /// The behavior has ended: it shrinks away, then the callback runs once.
    /// </summary>
    public void Hide(GeneralCallback callback_)
    {
        Finish();
        callback = callback_;
        state = STATE.HIDING;
        timer = 0f;
        if (!gameObject.activeInHierarchy)
        {
            EndAnimation(true);
        }
    }

    // 入力ボタン
    public void OnTap()
    {
        if (isHelpShown || owner.IsPaused())
        {
            return;
        }
        score++;
        ShowScore();
        // Reaching the goal speeds the behavior up until it ends.
        if (score == goal)
        {
            isSkipping = true;
            owner.OnSkipTime();
        }
    }

    private void ShowScore()
    {
        textScore.text = string.Format("{0}/{1}", score, goal);
    }

    /// <summary>
    /// ratio 1 is in place, 0 is gone: it moves between the button and its place while appearing
    /// or closing, and only shrinks when hidden.
    /// </summary>
    private void SetPose(float ratio)
    {
        if (state != STATE.HIDING)
        {
            transform.position = Vector3.Lerp(owner.GetClosePosition(), owner.GetMinigamePosition(), ratio);
        }
        transform.localScale = new Vector3(ratio, ratio, 1f);
    }

    /// <summary>
    /// Ends a running animation at once, so its effect and callback are not lost.
    /// </summary>
    private void Finish()
    {
        while (state != STATE.NONE)
        {
            EndAnimation(false);
        }
    }

    private void EndAnimation(bool completed)
    {
        STATE ended = state;
        SetPose(ended == STATE.APPEARING ? 1f : 0f);
        state = STATE.NONE;
        switch (ended)
        {
            case STATE.APPEARING:
                // The help waits until the mini-game is in place, and is skipped if cut short.
                if (completed)
                {
                    ShowHelpOnce();
                }
                break;
            case STATE.CLOSING:
                gameObject.SetActive(false);
                owner.OnMiniGameClosed();
                break;
            case STATE.HIDING:
                gameObject.SetActive(false);
                GeneralCallback callback_ = callback;
                callback = null;
                if (callback_ != null)
                {
                    callback_();
                }
                break;
        }
    }

    private void ShowHelpOnce()
    {
        if (isHelpDone)
        {
            return;
        }
        isHelpDone = true;
        isHelpShown = true;
        owner.OnHelpShown();
        GameController.Instance.uiManager.lifeUI.ShowMiniGameHelp(type, () =>
        {
            isHelpShown = false;
            owner.OnHelpHidden();
        });
    }
}
