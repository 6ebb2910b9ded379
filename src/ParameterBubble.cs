using UnityEngine;
using TMPro;

/// <summary>
/// A bubble that rises from a parameter meter showing a change ("+3") or a set value, fades out,
/// and then calls its callback once. LifeUI destroys it in that callback.
/// </summary>
public class ParameterBubble : MonoBehaviour
{
    private readonly float DURATION = 1.0f;
    private readonly float RISE_DISTANCE = 40f;

    [SerializeField]
    private TMP_Text textValue;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private float timer = 0f;
    private bool isShowing = false;
    private Vector3 startPos;
    private GeneralCallback callback;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isShowing)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= DURATION)
        {
            End();
            return;
        }
        float ratio = timer / DURATION;
        Vector3 pos = startPos;
        pos.y += RISE_DISTANCE * Utility.EaseOut2(ratio);
        transform.localPosition = pos;
        // Fully visible for the first half, then fades out.
        canvasGroup.alpha = ratio < 0.5f ? 1f : (1f - ratio) * 2f;
    }

    public void Show(Parameter parameter, int value, bool setValue, GeneralCallback callback_)
    {
        if (setValue)
        {
            Show(string.Format("{0} {1}", parameter.name, value), callback_);
        }
        else
        {
            Show(value > 0 ? string.Format("{0} +{1}", parameter.name, value) : string.Format("{0} {1}", parameter.name, value), callback_);
        }
    }

    protected void Show(string text, GeneralCallback callback_)
    {
        callback = callback_;
        textValue.text = text;
        canvasGroup.alpha = 1f;
        startPos = transform.localPosition;
        timer = 0f;
        isShowing = true;
        gameObject.SetActive(true);
        // No frames reach an object under an inactive parent, so it ends at once.
        if (!gameObject.activeInHierarchy)
        {
            End();
        }
    }

    private void End()
    {
        isShowing = false;
        gameObject.SetActive(false);
        GeneralCallback callback_ = callback;
        callback = null;
        if (callback_ != null)
        {
            callback_();
        }
    }
}
