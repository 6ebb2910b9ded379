using UnityEngine;
using TMPro;

/// <summary>
/// A caption across the life screen, optionally blinking. It hides itself after the given
/// duration; a duration of 0 or less keeps it up until Hide.
/// </summary>
public class Telop : MonoBehaviour
{
    // Seconds of one blink, from fully visible back to fully visible
    private readonly float BLINK_PERIOD = 1.0f;

    [SerializeField]
    private TMP_Text textTelop;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private bool isBlinking = false;
    private float duration = 0f;
    private float timer = 0f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (duration > 0f && timer >= duration)
        {
            Hide();
            return;
        }
        if (isBlinking)
        {
            // The alpha swings between 1 and 0 once per period.
            float phase = (timer % BLINK_PERIOD) / BLINK_PERIOD;
            canvasGroup.alpha = Mathf.Abs(1f - phase * 2f);
        }
    }

    public void Show(string text, bool blink, float duration_)
    {
        textTelop.text = text;
        isBlinking = blink;
        duration = duration_;
        timer = 0f;
        canvasGroup.alpha = 1f;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
