/*
 * Achievement notification bubble. Show sets the title, makes the bubble transparent, activates
 * it, fires the "Show" animation trigger and marks it SHOWING. The animation must then call
 * OnAnimationEnd, which hides the bubble, resets the state to NONE and runs the callback passed to
 * Show.
 */
using UnityEngine;
using TMPro;

public class AchievementBubble : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Animator animator;

    public enum STATE
    {
        NONE,
        SHOWING,
    }
    public STATE state;

    /// <summary>
    /// Set by Show and invoked once, at the end of the animation.
    /// </summary>
    private GeneralCallback callback;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(string title, GeneralCallback callback_)
    {
        callback = callback_;

        canvasGroup.alpha = 0.0f;
        gameObject.SetActive(true);

        textTitle.text = title;

        animator.SetTrigger("Show");

        state = STATE.SHOWING;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /**
     * アニメーションの終了コールバック
     */
    public void OnAnimationEnd()
    {
        Hide();
        state = STATE.NONE;
        callback();
    }
}
