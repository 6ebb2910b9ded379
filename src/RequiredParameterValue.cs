using UnityEngine;

/// <summary>
/// A behavior's required parameter. value is a percent of the parameter's max: callers compare it
/// with the current ratio times 100. NONE or a value of 0 means no requirement.
/// </summary>
[System.Serializable]
public class RequiredParameterValue
{
    public Parameter.TYPE paramType = Parameter.TYPE.NONE;
    public int value;   // 必要な割合(%)
}
