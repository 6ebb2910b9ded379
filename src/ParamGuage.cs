using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One line of a behavior description: a label and, unless it is a label-only line, a gauge
/// showing the parameter's current value and the value the behavior leads to.
/// </summary>
public class ParamGuage : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textLabel;
    [SerializeField]
    private GameObject guageBase;
    [SerializeField]
    private Image imageCurValue;     // 現在値
    [SerializeField]
    private Image imageNextValue;    // 行動後の値

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// BehaviorDescription only deactivates unused lines, so setting a label shows the line again.
    /// </summary>
    public void SetLabel(string label)
    {
        textLabel.text = label;
        gameObject.SetActive(true);
    }

    public void ShowGuage(bool value)
    {
        guageBase.SetActive(value);
    }

    /// <summary>
    /// Draws the control's effect on the current value: ONCE and BY_TIME add the value (one step),
    /// RESET sets it. An external value is decided elsewhere, so only the current value is shown.
    /// </summary>
    public void ShowControl(ParameterControl control, int curValue)
    {
        Parameter parameter = GameController.Instance.parameterManager.GetParameter(control.paramType);

        int nextValue = curValue;
        if (!control.external)
        {
            switch (control.costType)
            {
                case ParameterControl.COST_TYPE.ONCE:
                case ParameterControl.COST_TYPE.BY_TIME:
                    nextValue = curValue + control.value;
                    break;
                case ParameterControl.COST_TYPE.RESET:
                    nextValue = control.value;
                    break;
            }
        }
        nextValue = Mathf.Clamp(nextValue, parameter.minValue, parameter.maxValue);

        imageCurValue.fillAmount = Mathf.Clamp01(parameter.GeltValueRatio(curValue));
        imageNextValue.fillAmount = Mathf.Clamp01(parameter.GeltValueRatio(nextValue));
        ShowGuage(true);
    }
}
