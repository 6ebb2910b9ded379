/*
 * Fades a panel in and out through its CanvasGroup alpha, using a small state machine driven by
 * Update. Show fades in over FADE_DURATION. Hide from the fully shown state first waits
 * WAIT_DURATION, then fades out and deactivates the object. Calls made mid-transition reverse or
 * cancel the transition from its current point, and Erase drops it at once.
 */
using UnityEngine;

public class DescriptionPanel : MonoBehaviour
{
    [SerializeField]
    CanvasGroup canvasGroup = null;

    private readonly float FADE_DURATION = 0.2f;
    private readonly float WAIT_DURATION = 0.2f;

    enum STATE
    {
        NONE,
        SHOWING,
        SHOWN,
        WAIT,
        HIDING
    }
    
    /// <summary>
    /// NONE means hidden and inactive. WAIT means fully visible but counting down to HIDING.
    /// </summary>
    STATE state = STATE.NONE;

    /// <summary>
    /// In SHOWING and HIDING it is the elapsed fade time that sets alpha. In WAIT it is the
    /// remaining delay.
    /// </summary>
    float timer = 0;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case STATE.SHOWING:
                timer += Time.deltaTime;
                if (timer >= FADE_DURATION)
                {
                    canvasGroup.alpha = 1.0f;
                    state = STATE.SHOWN;
                }
                else
                {
                    // Alpha grows linearly; after 0.1 s of a 0.2 s fade it is 0.5.
                    canvasGroup.alpha = timer / FADE_DURATION;
                }
                break;
            case STATE.HIDING:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    canvasGroup.alpha = 0.0f;
                    state = STATE.NONE;
                    // Deactivating the object also stops Update until the next Show activates it
                    // again.
                    gameObject.SetActive(false);
                }
                else
                {
                    canvasGroup.alpha = timer / FADE_DURATION;
                }
                break;
            case STATE.WAIT:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    state = STATE.HIDING;
                    timer = FADE_DURATION;
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing during the tutorial. From HIDING the timer keeps its current value and counts
    /// up again, so the fade reverses from the current alpha without a jump. From WAIT the pending
    /// fade-out is simply cancelled.
    /// </summary>
    public virtual void Show()
    {
        if (SingletonMonoBehaviour<GameController>.Instance.isTutorial) { return; }

        switch (state)
        {
            case STATE.NONE:
                state = STATE.SHOWING;
                timer = 0;
                canvasGroup.alpha = 0.0f;
                gameObject.SetActive(true);
                break;
            case STATE.WAIT:
                state = STATE.SHOWN;
                break;
            case STATE.HIDING:
                state = STATE.SHOWING;
                break;
            case STATE.SHOWING:
            case STATE.SHOWN:
                //  何もしない
                break;
        }   
    }

    /// <summary>
    /// Only a fully shown panel gets the wait delay, so moving the pointer across adjacent items
    /// keeps it visible. A panel still fading in turns straight to fading out from its current
    /// alpha.
    /// </summary>
    public void Hide()
    {
        switch (state)
        {
            case STATE.SHOWN:
                state = STATE.WAIT;
                timer = WAIT_DURATION;
                break;
            case STATE.SHOWING:
                state = STATE.HIDING;
                break;
            case STATE.HIDING:
                //  何もしない
                break;
            case STATE.NONE:
            case STATE.WAIT:
                //  何もしない
                break;
        }
    }

    /// <summary>
    /// Skips both the wait and the fade, and resets the state so the next Show fades in from zero.
    /// </summary>
    public void Erase()
    {
        canvasGroup.alpha = 0.0f;
        state = STATE.NONE;
        gameObject.SetActive(false);
    }
}
