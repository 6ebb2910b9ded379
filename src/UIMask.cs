using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial mask with a cut-out over one UI object, the control the scenario asks the player to
/// use. Opaque darkens the rest of the screen; transparent only blocks it.
/// </summary>
public class UIMask : MonoBehaviour
{
    private readonly float FADE_DURATION = 0.5f;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Image maskImage;

    [SerializeField]
    private Transform hole;

    [SerializeField]
    private Color opaqueColor = new Color(0f, 0f, 0f, 0.5f);

    /// <summary>
    /// The highlighted object, or null when the mask is hidden or the target was not found.
    /// </summary>
    public GameObject target;

    private float targetAlpha = 1f;

    // The fades run on frames while the mask is shown.
    void Update()
    {
        canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, targetAlpha, Time.deltaTime / FADE_DURATION);
    }

    public void Show(GameObject target_)
    {
        target = target_;
        if (target != null)
        {
            hole.position = target.transform.position;
        }
        hole.gameObject.SetActive(target != null);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        target = null;
        gameObject.SetActive(false);
    }

    // 完全透明中抜き
    public void SetTransparent()
    {
        maskImage.color = Color.clear;
    }

    // 不透明中抜き
    public void SetOparue()
    {
        maskImage.color = opaqueColor;
    }

    public void FadeIn()
    {
        targetAlpha = 1f;
    }

    public void FadeOut()
    {
        targetAlpha = 0f;
    }
}
