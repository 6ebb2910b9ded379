/*
 * Shows a message bubble with a "Show" animator trigger and a sound, and counts the bubbles
 * started but not yet ended. When the last one ends, it clears the message and invokes the most
 * recently supplied callback. OnAnimationEnded is expected once per accepted Show.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoBubble : MonoBehaviour
{
    [SerializeField]
    private TMP_Text text = null;
    [SerializeField]
    private CanvasGroup canvasGroup = null;
    [SerializeField]
    private Animator animator = null;

    /// <summary>
    /// The number of accepted Show calls not yet matched by OnAnimationEnded.
    /// </summary>
    int liveCount = 0;

    bool isShown = false;

    string content = "";

    GeneralCallback callback;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns false and changes nothing if the same message is already showing. A different
    /// message restarts the bubble, raises liveCount, and replaces the callback.
    /// </summary>
    public bool Show(string message, GeneralCallback callback_)
    {
        if(isShown && content.Equals(message))
        {
            return false;
        }

        callback = callback_;

        content = message;

        text.text = message;
        canvasGroup.alpha = 0;
        gameObject.SetActive(true);
        animator.SetTrigger("Show");
        isShown = true;
        liveCount++;
        SoundManager.PlaySE(SoundManager.SE_TYPE.CLOUD);
        return true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Two different messages shown in a row give a liveCount of 2. The first end leaves 1 and no
    /// callback, and the second end reaches 0 and calls back. Clearing content lets the same
    /// message be shown again.
    /// </summary>
    public void OnAnimationEnded()
    {
        Hide();
        liveCount--;
        isShown = (liveCount > 0);
        if (!isShown)
        {
            content = "";
            if(callback != null)
            {
                callback();
            }
        }
    }
}
