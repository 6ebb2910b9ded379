using UnityEngine;
using TMPro;

/// <summary>
/// Hover panel of a parameter meter. LifeUI fills textValue with "cur/max" before Show.
/// </summary>
public class ParamDescPanel : DescriptionPanel
{
    public TMP_Text textValue;
}
