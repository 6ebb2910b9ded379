/*
 * Fading tooltip that describes a behavior: its name, icon, duration or duration range, required
 * infrastructure icons, required parameter, and one ParamGuage row per effect. Show fills
 * everything in and starts or continues a fade-in. Hide(true) waits DESC_FADE_WAIT seconds, fades
 * out and deactivates; Hide(false) deactivates at once. Update drives the fade through the STATE
 * values. The gauge rows form a fixed pool: GetBehaviorDescription and
 * GetParameterControlDescription fill them in order through a shared index, and Show hides
 * whatever rows are left over.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BehaviorDescription : MonoBehaviour
{
    /// <summary>
    /// Alpha change per second, so a full fade between 0 and 1 takes 0.5 seconds.
    /// </summary>
    private readonly float DESC_FADE_SPEED = 2.0f;
    /// <summary>
    /// Seconds the panel stays at its current alpha after Hide(true) before it starts fading.
    /// </summary>
    private readonly float DESC_FADE_WAIT = 0.5f;

    [SerializeField]
    private CanvasGroup descCanvasGroup;

    [SerializeField]
    private TMP_Text descTitle;

    [SerializeField]
    private TMP_Text descDuration;

    [SerializeField]
    private TMP_Text descRequired;

    [SerializeField]
    private Image[] descInfras;

    [SerializeField]
    private Image descIcon;

    [SerializeField]
    private ParamGuage[] paramGuages;

    /// <summary>
    /// Delay left before the fade-out; it counts down only in HIDING.
    /// </summary>
    private float descTimer;

    /// <summary>
    /// NONE is hidden, SHOWING is fading in, SHOWN is fully visible, and HIDING is waiting and then
    /// fading out.
    /// </summary>
    private enum STATE
    {
        NONE,
        SHOWING,
        SHOWN,
        HIDING,
    }
    private STATE state;

    void Start()
    {
    }

    void Update()
    {
        switch (state)
        {
            case STATE.SHOWING:
                {
                    float value = descCanvasGroup.alpha;
                    // At 60 fps each frame adds about 0.033, so from 0 the panel reaches 1 in
                    // about 30 frames. It is then clamped to 1 and becomes SHOWN.
                    value += Time.deltaTime * DESC_FADE_SPEED;

                    if (value >= 1.0f)
                    {
                        descCanvasGroup.alpha = 1.0f;

                        state = STATE.SHOWN;
                    }
                    else
                    {
                        descCanvasGroup.alpha = value;
                    }
                }
                break;

            case STATE.HIDING:
                {
                    // While delay remains, the frame ends here without fading. In the frame where
                    // the timer runs out, it is clamped to 0 and fading starts in that same frame.
                    if (descTimer > 0.0f)
                    {
                        descTimer -= Time.deltaTime;
                        if(descTimer <= 0.0f)
                        {
                            descTimer = 0.0f;
                        }
                        else
                        {
                            break;
                        }
                    }

                    float value = descCanvasGroup.alpha;
                    value -= Time.deltaTime * DESC_FADE_SPEED;

                    if (value <= 0.0f)
                    {
                        descCanvasGroup.alpha = 0.0f;
                        // Once fully transparent, the object is deactivated. That also stops
                        // Update until Show activates it again.
                        gameObject.SetActive(false);

                        state = STATE.NONE;
                    }
                    else
                    {
                        descCanvasGroup.alpha = value;
                    }
                }
                break;
        }
    }

    public void Show(Behavior behavior)
    {
        GameController gameController = GameController.Instance;

        descTitle.text = behavior.name;

        descIcon.sprite = behavior.icon;

        int index = 0;

        // 通常の説明文
        string str = GameController.DurationToStrings(behavior.duration);
        // When the maximum is longer, both durations use the same formatting, joined as "min～max".
        if (behavior.maxDuration > behavior.duration)
        {
            string maxText = GameController.DurationToStrings(behavior.maxDuration);
            descDuration.text = str + "～" + maxText;
        }
        else
        {
            descDuration.text = str;
        }

        // index counts the gauge rows used so far; both helpers advance it through ref.
        index = 0;
        GetBehaviorDescription(behavior, ref paramGuages, ref index);

        // 使わないガイドは隠しておく
        for (; index < paramGuages.Length; ++index)
        {
            paramGuages[index].gameObject.SetActive(false);
        }

        // 必要インフラ
        for (int i = 0; i < descInfras.Length; ++i)
        {
            // Slots beyond the behavior's required infra are hidden. A slot whose infra lookup
            // returns null is still shown, with whatever sprite it held before.
            if (i < behavior.requiredInfra.Length)
            {
                Infra infra = gameController.GetInfra(behavior.requiredInfra[i]);
                if (infra != null) descInfras[i].sprite = infra.icon;
                descInfras[i].gameObject.SetActive(true);
            }
            else
            {
                descInfras[i].gameObject.SetActive(false);
            }
        }

        var requiredParam = behavior.GetRequiredParameter();
        if (requiredParam != null)
        {
            // The ratio becomes a percentage and is compared with requiredParam.value. A ratio of
            // 0.4 gives 40, which is white against a requirement of 40 and red against 50.
            float percent = gameController.parameterManager.GetCurValueRatio(requiredParam.paramType) * 100.0f;
            descRequired.text = BehaviorManager.RequiredParameterTextByCategory(requiredParam);
            descRequired.color = (percent >= requiredParam.value) ? Color.white : Color.red;
        }
        else
        {
            descRequired.text = "";
        }

        // Starts a fade-in from 0 when hidden, and from the current alpha when hiding; SHOWING and
        // SHOWN are left as they are so the panel does not flicker.
        switch (state)
        {
            case STATE.NONE:
                {
                    // From hidden, the fade restarts at fully transparent.
                    descCanvasGroup.alpha = 0.0f;
                    state = STATE.SHOWING;
                }
                break;

            case STATE.HIDING:
                {
                    // A panel that is mid fade-out turns back into a fade-in from its current
                    // alpha. The leftover delay is ignored in SHOWING and is set again by the next
                    // Hide(true).
                    state = STATE.SHOWING;
                }
                break;
        }

        // Update, and so the fade, runs only while the object is active.
        gameObject.SetActive(true);
    }

    public void Hide(bool animation)
    {
        if (animation)
        {
            state = STATE.HIDING;
            // Each call restarts the full delay, even if a fade-out is already running.
            descTimer = DESC_FADE_WAIT;
        }
        else
        {
            state = STATE.NONE;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills rows from index onward: first a note row for eating or drinking, then the rows for the
    /// parameter controls, then a note row for masturbation. Each stage checks the pool size first.
    /// The final index is written back through ref and also returned.
    /// </summary>
    private int GetBehaviorDescription(Behavior behavior, ref ParamGuage[] guages, ref int index)
    {
        if (index >= guages.Length) return index;

        BehaviorManager behaviorManager = GameController.Instance.behaviorManager;

        // 特殊効果
        switch (behavior.type)
        {
            case Behavior.TYPE.EATING:
                {
                    ParamGuage guage = guages[index++];
                    guage.SetLabel("食物の種類に応じてパラメーターが変化");
                    guage.ShowGuage(false);
                }
                break;

            case Behavior.TYPE.DRINKING:
                {
                    ParamGuage guage = guages[index++];
                    guage.SetLabel("飲物の種類に応じてパラメーターが変化");
                    guage.ShowGuage(false);
                }
                break;
        }

        // Index is passed by ref and also assigned from the return value; both carry the same
        // number.
        index = GetParameterControlDescription(behavior.parameterControls, ref guages, ref index);

        if (index >= guages.Length) return index;

        // 自慰特殊効果
        if (behavior.type == Behavior.TYPE.MASTURBATION)
        {
            ParamGuage guage = guages[index++];
            guage.SetLabel("\n※道具によるパラメーター調整あり");
            guage.ShowGuage(false);
        }

        return index;
    }

    /// <summary>
    /// Uses one row per control, plus one "30分ごとに" header row placed before the first BY_TIME
    /// control. If the pool runs out, it returns early and the remaining controls are not shown.
    /// </summary>
    private int GetParameterControlDescription(ParameterControl[] parameterControls, ref ParamGuage[] guages, ref int index)
    {
        if (index >= guages.Length) return index;

        ParameterManager sysParam = GameController.Instance.parameterManager;

        // パラメーター調整
        string text = "";
        bool isTimeChanged = false;
        if (parameterControls.Length > 0)
        {
            foreach (var parameterControl in parameterControls)
            {
                if (index >= guages.Length) return index;

                Parameter parameter = sysParam.GetParameter(parameterControl.paramType);
                ParamGuage guage = guages[index++];

                switch (parameterControl.costType)
                {
                    case ParameterControl.COST_TYPE.ONCE:
                        {
                            string valueText;
                            if (parameterControl.external)
                            {
                                // An external value has no fixed number, so it is shown as "？".
                                valueText = "？";
                            }
                            else
                            {
                                // Positive values get an explicit plus sign: 5 shows "+5", -3
                                // shows "-3" and 0 shows "0".
                                valueText = parameterControl.value > 0 ? string.Format("+{0}", parameterControl.value) : string.Format("{0}", parameterControl.value);
                            }

                            text = parameter.name + " " + valueText;
                            guage.SetLabel(text);
                            guage.ShowControl(parameterControl, sysParam.GetCurValue(parameter.type));
                        }
                        break;

                    case ParameterControl.COST_TYPE.BY_TIME:
                        {
                            string valueText;
                            if (parameterControl.external)
                            {
                                valueText = "？";
                            }
                            else
                            {
                                valueText = parameterControl.value > 0 ? string.Format("+{0}", parameterControl.value) : string.Format("{0}", parameterControl.value);
                            }

                            // ヘッダー
                            if (isTimeChanged == false)
                            {
                                text = string.Format("30分ごとに");
                                isTimeChanged = true;
                                guage.SetLabel(text);
                                guage.ShowGuage(false);

                                if (index >= guages.Length) return index;
                                guage = guages[index++];
                            }

                            // The two leading spaces indent the row under the header.
                            text = "  " + parameter.name + " " + valueText;
                            guage.SetLabel(text);
                            guage.ShowControl(parameterControl, sysParam.GetCurValue(parameter.type));
                        }
                        break;

                    case ParameterControl.COST_TYPE.RESET:
                        {
                            // A RESET row shows the value the parameter is set to, rather than a
                            // change.
                            text = string.Format("{0}を{1}に", parameter.name, parameterControl.value);
                            guage.SetLabel(text);
                            guage.ShowControl(parameterControl, sysParam.GetCurValue(parameter.type));
                        }
                        break;
                }
            }
        }

        return index;
    }
}
