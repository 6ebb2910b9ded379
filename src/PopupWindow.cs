using UnityEngine;

/// <summary>
/// Pops a window open and closed by scaling it over ANIMATION_DURATION seconds of frames. Show
/// activates the window's own object, Hide deactivates it when the close animation ends.
/// Each callback runs once, when its animation ends. A new request cuts a running animation
/// short and runs that animation's callback first, so no callback is lost.
/// </summary>
public class PopupWindow : MonoBehaviour
{
    protected readonly float ANIMATION_DURATION = 0.2f;

    private enum STATE
    {
        NONE,
        SHOWING,
        HIDING,
    }
    private STATE state = STATE.NONE;

    private float timer = 0f;

    // 0 for the pop animation; SlideWindow uses -1 (left) and 1 (right)
    private int side = 0;

    private GeneralCallback callback;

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
            EndAnimation();
            return;
        }
        float ratio = Utility.EaseOut2(timer / ANIMATION_DURATION);
        SetPose(side, state == STATE.SHOWING ? ratio : 1f - ratio);
    }

    public void Show(GeneralCallback callback_ = null)
    {
        Open(0, callback_);
    }

    public void Hide(GeneralCallback callback_ = null)
    {
        Close(0, callback_);
    }

    /// <summary>
    /// Hides at once, with no animation.
    /// </summary>
    public void SetHidden()
    {
        Finish();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// True from Show until Hide or SetHidden, including the open animation.
    /// </summary>
    public bool IsShown()
    {
        return gameObject.activeSelf && state != STATE.HIDING;
    }

    protected void Open(int side_, GeneralCallback callback_)
    {
        Finish();
        bool wasShown = gameObject.activeSelf;
        gameObject.SetActive(true);
        // Already up, or under an inactive parent where no frame reaches it: nothing to animate.
        if (wasShown || !gameObject.activeInHierarchy)
        {
            SetPose(side_, 1f);
            if (callback_ != null)
            {
                callback_();
            }
            return;
        }
        Begin(STATE.SHOWING, side_, callback_);
        SetPose(side, 0f);
    }

    protected void Close(int side_, GeneralCallback callback_)
    {
        Finish();
        // An inactive window gets no frames, so it is hidden at once.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            if (callback_ != null)
            {
                callback_();
            }
            return;
        }
        Begin(STATE.HIDING, side_, callback_);
        SetPose(side, 1f);
    }

    /// <summary>
    /// Shown state at ratio 1, hidden at 0: the pop animation scales the window.
    /// </summary>
    protected virtual void SetPose(int side_, float ratio)
    {
        transform.localScale = new Vector3(ratio, ratio, 1f);
    }

    /// <summary>
    /// Ends a running animation at once. Its callback may start another one, which is ended too.
    /// </summary>
    protected void Finish()
    {
        while (state != STATE.NONE)
        {
            EndAnimation();
        }
    }

    private void Begin(STATE state_, int side_, GeneralCallback callback_)
    {
        state = state_;
        side = side_;
        timer = 0f;
        callback = callback_;
    }

    private void EndAnimation()
    {
        bool hiding = state == STATE.HIDING;
        state = STATE.NONE;
        SetPose(side, hiding ? 0f : 1f);
        if (hiding)
        {
            gameObject.SetActive(false);
        }
        // Cleared before the call, so the callback can start a new animation.
        GeneralCallback callback_ = callback;
        callback = null;
        if (callback_ != null)
        {
            callback_();
        }
    }
}
