using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen cover for scene changes and scenario fades. It sits under the persistent
/// UIManager, so a fade keeps running across SceneManager.LoadScene.
/// </summary>
public class Fader : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Image image;

    private float targetAlpha;
    private float speed;
    private bool isFading = false;
    private GeneralCallback callback;

    void Update()
    {
        if (!isFading) return;

        canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, targetAlpha, Time.deltaTime * speed);
        if (canvasGroup.alpha == targetAlpha)
        {
            isFading = false;
            GeneralCallback cb = callback;
            callback = null;
            if (cb != null)
            {
                cb();
            }
        }
    }

    // 画面を覆う
    public void FadeOut(float seconds, GeneralCallback callback_)
    {
        StartFade(1f, seconds, callback_);
    }

    // 画面を出す
    public void FadeIn(float seconds, GeneralCallback callback_)
    {
        StartFade(0f, seconds, callback_);
    }

    private void StartFade(float alpha, float seconds, GeneralCallback callback_)
    {
        // A fade still running is cut short: its callback runs now, so each one runs once.
        while (callback != null)
        {
            GeneralCallback cb = callback;
            callback = null;
            cb();
        }

        targetAlpha = alpha;
        // Seconds for a full fade; zero or less ends at the next frame.
        speed = seconds > 0f ? 1f / seconds : float.PositiveInfinity;
        callback = callback_;
        isFading = true;
    }

    /// <summary>
    /// True while the screen is fully covered.
    /// </summary>
    public bool IsFaded()
    {
        return canvasGroup.alpha >= 1f;
    }

    public void SetFadeColor(Color color)
    {
        image.color = color;
    }
}
