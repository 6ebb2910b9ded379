using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One parameter meter of the life screen. The fill shows the parameter's current value as a
/// ratio of its maximum; with animation it moves there over frames.
/// </summary>
public class MeterBar : MonoBehaviour
{
    // Seconds a full-length change takes when animated
    private readonly float FILL_DURATION = 0.5f;

    public Parameter parameter;
    /// <summary>
    /// The meter sits on the alternate row, so bubbles for it go higher.
    /// </summary>
    public bool alternate = false;

    [SerializeField]
    private Image imageValue;

    // パラメータ名と値
    [SerializeField]
    private TMP_Text textValue;

    private float targetRatio = 0f;
    private bool isAnimating = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAnimating)
        {
            return;
        }
        // Moves toward the target by a fixed step a frame and stops on it.
        imageValue.fillAmount = Mathf.MoveTowards(imageValue.fillAmount, targetRatio, Time.deltaTime / FILL_DURATION);
        if (imageValue.fillAmount == targetRatio)
        {
            isAnimating = false;
        }
    }

    public void ShowValue(bool animation = false)
    {
        ParameterManager parameterManager = GameController.Instance.parameterManager;
        textValue.text = parameter.name + " " + parameterManager.GetParamValueText(parameter.type);
        targetRatio = Mathf.Clamp01(parameterManager.GetCurValueRatio(parameter.type));
        // An inactive meter gets no frames, so it is set at once.
        if (animation && gameObject.activeInHierarchy)
        {
            isAnimating = true;
        }
        else
        {
            isAnimating = false;
            imageValue.fillAmount = targetRatio;
        }
    }
}
