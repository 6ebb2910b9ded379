using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the parameter assets and the current and previous value of each Parameter.TYPE, indexed by
/// (int)Parameter.TYPE. Every change is clamped to the parameter's minValue..maxValue; MOTIVATION's
/// floor is raised by minMotivation. Saves keep curValues and minMotivation.
/// </summary>
public class ParameterManager : MonoBehaviour
{
    // Parameter.TYPEの数（NONEを除く）
    public static readonly int PARAMETER_COUNT = System.Enum.GetValues(typeof(Parameter.TYPE)).Length - 1;

    // 部屋の見た目の段階（BG_livingroom1～3）
    private static readonly int ROOM_LEVEL_COUNT = 3;

    public Parameter[] parameters;
    public Abnormal[] abnormals;

    /// <summary>
    /// 30分ごとの自然変化。Designer data: each BY_TIME control adds its value to its parameter
    /// every cell (other cost types are ignored here).
    /// </summary>
    public ParameterControl[] naturalControls;

    // 現在値・前回値
    public int[] curValues = new int[PARAMETER_COUNT];
    public int[] prevValues = new int[PARAMETER_COUNT];

    // モチベーションの下限（シナリオで設定）
    public int minMotivation = 0;

    /// <summary>
    /// Returns the first asset of the type, or null.
    /// </summary>
    public Parameter GetParameter(Parameter.TYPE type)
    {
        foreach (Parameter parameter in parameters)
        {
            if (parameter.type == type)
            {
                return parameter;
            }
        }
        return null;
    }

    public Abnormal GetAbnormal(Abnormal.TYPE type)
    {
        foreach (Abnormal abnormal in abnormals)
        {
            if (abnormal.type == type)
            {
                return abnormal;
            }
        }
        return null;
    }

    public string GetParameterName(Parameter.TYPE type)
    {
        return GetParameter(type).name;
    }

    public Parameter.GROUP GetParamererGroup(Parameter.TYPE type)
    {
        return GetParameter(type).GetGroup();
    }

    public int GetCurValue(Parameter.TYPE type)
    {
        return curValues[(int)type];
    }

    public int GetPrevValue(Parameter.TYPE type)
    {
        return prevValues[(int)type];
    }

    public int GetMaxValue(Parameter.TYPE type)
    {
        return GetParameter(type).maxValue;
    }

    /// <summary>
    /// cur / max (Parameter.GeltValueRatio); callers compare ratio × 100 with percents.
    /// </summary>
    public float GetCurValueRatio(Parameter.TYPE type)
    {
        return GetParameter(type).GeltValueRatio(GetCurValue(type));
    }

    // 値を保存（変化量は現在値－前回値）
    public void BackupCurValues()
    {
        System.Array.Copy(curValues, prevValues, PARAMETER_COUNT);
    }

    /// <summary>
    /// Adds value, clamped to the parameter's range, and returns the new value.
    /// </summary>
    public int AddValue(Parameter.TYPE type, int value)
    {
        SetValue(type, GetCurValue(type) + value);
        return GetCurValue(type);
    }

    public void SetValue(Parameter.TYPE type, int value)
    {
        Parameter parameter = GetParameter(type);
        int min = parameter.minValue;
        // モチベーションはシナリオで下限が上がる
        if (type == Parameter.TYPE.MOTIVATION)
        {
            min = Mathf.Max(min, minMotivation);
        }
        value = Mathf.Max(value, min);
        value = Mathf.Min(value, parameter.maxValue);
        curValues[(int)type] = value;
    }

    /// <summary>
    /// Sets MOTIVATION's floor (in MOTIVATION's own units) and raises the current value to it.
    /// </summary>
    public void SetMinMotivationValue(int value)
    {
        minMotivation = value;
        SetValue(Parameter.TYPE.MOTIVATION, GetCurValue(Parameter.TYPE.MOTIVATION));
    }

    // ゲームデータを最初に戻す
    public void ResetToInitialValue()
    {
        minMotivation = 0;
        foreach (Parameter parameter in parameters)
        {
            curValues[(int)parameter.type] = parameter.initValue;
        }
        BackupCurValues();
    }

    // 例: "30/100"
    public string GetParamValueText(Parameter.TYPE type)
    {
        return string.Format("{0}/{1}", GetCurValue(type), GetMaxValue(type));
    }

    // 例: "30/100 (30%)"
    public string GetParamValueDetailedText(Parameter.TYPE type)
    {
        return string.Format("{0}/{1} ({2}%)", GetCurValue(type), GetMaxValue(type), Mathf.RoundToInt(GetCurValueRatio(type) * 100.0f));
    }

    /// <summary>
    /// The text BehaviorDescription shows for the same controls, one line each joined by "\n":
    /// ONCE "name +v", BY_TIME a "30分ごとに" header then "  name +v", RESET "nameをvに". An
    /// external value shows as "？".
    /// </summary>
    public string GetParameterControlDescription(ParameterControl[] parameterControls)
    {
        if (parameterControls == null)
        {
            return "";
        }
        List<string> lines = new List<string>();
        bool isTimeChanged = false;
        foreach (ParameterControl parameterControl in parameterControls)
        {
            Parameter parameter = GetParameter(parameterControl.paramType);
            switch (parameterControl.costType)
            {
                case ParameterControl.COST_TYPE.ONCE:
                    lines.Add(parameter.name + " " + GetControlValueText(parameterControl));
                    break;

                case ParameterControl.COST_TYPE.BY_TIME:
                    // ヘッダー
                    if (!isTimeChanged)
                    {
                        lines.Add("30分ごとに");
                        isTimeChanged = true;
                    }
                    lines.Add("  " + parameter.name + " " + GetControlValueText(parameterControl));
                    break;

                case ParameterControl.COST_TYPE.RESET:
                    lines.Add(string.Format("{0}を{1}に", parameter.name, parameterControl.value));
                    break;
            }
        }
        return string.Join("\n", lines);
    }

    private string GetControlValueText(ParameterControl parameterControl)
    {
        if (parameterControl.external)
        {
            return "？";
        }
        return parameterControl.value > 0 ? string.Format("+{0}", parameterControl.value) : string.Format("{0}", parameterControl.value);
    }

    /// <summary>
    /// Parameters in a bad state, worst first: isNegative ones above half of their max, the others
    /// below half. Never null.
    /// </summary>
    public Parameter[] GetParameterWithMinusValue()
    {
        List<Parameter> list = new List<Parameter>();
        foreach (Parameter parameter in parameters)
        {
            if (GetBadness(parameter) > 0.5f)
            {
                list.Add(parameter);
            }
        }
        list.Sort((a, b) => GetBadness(b).CompareTo(GetBadness(a)));
        return list.ToArray();
    }

    // 0（良い）～1（悪い）
    private float GetBadness(Parameter parameter)
    {
        float ratio = GetCurValueRatio(parameter.type);
        return parameter.isNegative ? ratio : 1.0f - ratio;
    }

    /// <summary>
    /// The first parameter, in the order of the parameters array, that is at its limitValue:
    /// cur ≥ limit when isNegative, else cur ≤ limit. A limitValue of 0 means no limit. null if
    /// none.
    /// </summary>
    public Parameter CheckParametersLimit()
    {
        foreach (Parameter parameter in parameters)
        {
            if (parameter.limitValue == 0)
            {
                continue;
            }
            int value = GetCurValue(parameter.type);
            if (parameter.isNegative ? value >= parameter.limitValue : value <= parameter.limitValue)
            {
                return parameter;
            }
        }
        return null;
    }

    /// <summary>
    /// Behaviors and sub-behaviors that are good for the parameter (Behavior.IsGoodForParameter),
    /// in the behavior table's order. Without includeClosed only opened ones are listed. Never
    /// null.
    /// </summary>
    public static Behavior[] GetBehaviorsForParameter(Parameter parameter, bool includeClosed = true)
    {
        BehaviorManager behaviorManager = GameController.Instance.behaviorManager;
        List<Behavior> behaviors = new List<Behavior>();
        foreach (Behavior behavior in behaviorManager.behaviors)
        {
            List<Behavior> candidates = new List<Behavior>();
            candidates.Add(behavior);
            candidates.AddRange(behavior.subItems);
            foreach (Behavior candidate in candidates)
            {
                if (!includeClosed && !behaviorManager.IsBehaviorOpened(candidate.type))
                {
                    continue;
                }
                if (candidate.IsGoodForParameter(parameter))
                {
                    behaviors.Add(candidate);
                }
            }
        }
        return behaviors.ToArray();
    }

    /// <summary>
    /// True when the control improves its parameter: a decrease for an isNegative parameter, else
    /// an increase.
    /// </summary>
    public static bool IsParameterControllPositive(ParameterControl control)
    {
        Parameter parameter = GameController.Instance.parameterManager.GetParameter(control.paramType);
        if (parameter.isNegative)
        {
            return control.value < 0;
        }
        return control.value > 0;
    }

    /// <summary>
    /// Recomputes the four primaries and ROOM_MESS and returns their changes (none when
    /// makeChangeItems is false). Never null.
    /// Rule: a primary (MENTAL, PHYSICAL, VISUAL, MOTIVATION) = its max × the average health of the
    /// other parameters whose basicType names it, health being the cur/max ratio, or 1 − ratio for
    /// an isNegative parameter; rounded, then clamped as SetValue does (MOTIVATION's floor
    /// included). A primary with no such parameter is left as it is. ROOM_MESS = its max × the
    /// average cur/max ratio of LIVING/KITCHEN/BATH/TOILET_MESS.
    /// </summary>
    public ParameterChangeItem[] UpdateBasicParameters(bool makeChangeItems = true)
    {
        List<ParameterChangeItem> items = new List<ParameterChangeItem>();

        // 基本ステータス
        Parameter.TYPE[] basicTypes = { Parameter.TYPE.MENTAL, Parameter.TYPE.PHYSICAL, Parameter.TYPE.VISUAL, Parameter.TYPE.MOTIVATION };
        foreach (Parameter.TYPE basicType in basicTypes)
        {
            float total = 0.0f;
            int count = 0;
            foreach (Parameter parameter in parameters)
            {
                if (parameter.basicType != basicType || System.Array.IndexOf(basicTypes, parameter.type) >= 0)
                {
                    continue;
                }
                float ratio = GetCurValueRatio(parameter.type);
                total += parameter.isNegative ? 1.0f - ratio : ratio;
                count++;
            }
            if (count > 0)
            {
                UpdateBasicParameter(basicType, total / count, items);
            }
        }

        // 部屋の汚れ具合（4か所の平均）
        float mess = (GetCurValueRatio(Parameter.TYPE.LIVING_MESS) +
            GetCurValueRatio(Parameter.TYPE.KITCHEN_MESS) +
            GetCurValueRatio(Parameter.TYPE.BATH_MESS) +
            GetCurValueRatio(Parameter.TYPE.TOILET_MESS)) / 4.0f;
        UpdateBasicParameter(Parameter.TYPE.ROOM_MESS, mess, items);

        if (!makeChangeItems)
        {
            return new ParameterChangeItem[0];
        }
        return items.ToArray();
    }

    // ratio（0～1）から値を設定し、変化があれば記録
    private void UpdateBasicParameter(Parameter.TYPE type, float ratio, List<ParameterChangeItem> items)
    {
        int lastValue = GetCurValue(type);
        SetValue(type, Mathf.RoundToInt(GetMaxValue(type) * ratio));
        int value = GetCurValue(type);
        if (value != lastValue)
        {
            items.Add(new ParameterChangeItem(GetParameter(type), value - lastValue));
        }
    }

    /// <summary>
    /// Runs once a cell: the natural drift (naturalControls), the BY_TIME controls of the current
    /// abnormality (GameController.curAbnormalType) while it lasts, then the primaries. Returns one
    /// change per parameter that moved, and leaves the previous values equal to the current ones,
    /// so that a later GetPrevValue reads the value before the next change. Never null.
    /// </summary>
    public ParameterChangeItem[] UpdateParametersByTime()
    {
        BackupCurValues();

        // 自然変化
        ApplyControlsByTime(naturalControls);

        // 異常（腹痛など）が続いている間の変化
        GameController gameController = GameController.Instance;
        if (gameController.curAbnormalType != Abnormal.TYPE.NONE)
        {
            Abnormal abnormal = GetAbnormal(gameController.curAbnormalType);
            if (abnormal != null)
            {
                ApplyControlsByTime(abnormal.parameterControls);
            }
        }

        // 基本ステータスを更新
        UpdateBasicParameters(false);

        List<ParameterChangeItem> items = new List<ParameterChangeItem>();
        foreach (Parameter parameter in parameters)
        {
            int diff = GetCurValue(parameter.type) - GetPrevValue(parameter.type);
            if (diff != 0)
            {
                items.Add(new ParameterChangeItem(parameter, diff));
            }
        }

        BackupCurValues();

        return items.ToArray();
    }

    private void ApplyControlsByTime(ParameterControl[] parameterControls)
    {
        if (parameterControls == null)
        {
            return;
        }
        foreach (ParameterControl control in parameterControls)
        {
            if (control.costType == ParameterControl.COST_TYPE.BY_TIME)
            {
                AddValue(control.paramType, control.value);
            }
        }
    }

    /// <summary>
    /// 0, 1 or 2 from the mess ratio in thirds (below 1/3, below 2/3, else), for BG_livingroom1-3.
    /// </summary>
    public int GetRoomLevel(Parameter.TYPE type)
    {
        int level = (int)(GetCurValueRatio(type) * ROOM_LEVEL_COUNT);
        return Mathf.Clamp(level, 0, ROOM_LEVEL_COUNT - 1);
    }
}
