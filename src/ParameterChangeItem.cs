using UnityEngine;

/// <summary>
/// One parameter change to show as a bubble. A class, not a struct: LifeUI folds a new change into
/// a queued one by adding to its value in place.
/// </summary>
public class ParameterChangeItem
{
    public Parameter parameter;
    public int value;       // 変化量（setValueのときは設定値）
    public bool setValue;   // 加算ではなく値の設定

    public ParameterChangeItem(Parameter parameter_, int value_, bool setValue_ = false)
    {
        parameter = parameter_;
        value = value_;
        setValue = setValue_;
    }
}
