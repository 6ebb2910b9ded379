using UnityEngine;
using TMPro;

/// <summary>
/// Hover panel of the room-mess meter, which also lists the mess of each room.
/// </summary>
public class RoomMessDescPanel : ParamDescPanel
{
    [SerializeField]
    private TMP_Text textLiving;    // リビング
    [SerializeField]
    private TMP_Text textKitchen;   // キッチン
    [SerializeField]
    private TMP_Text textBath;      // 浴室
    [SerializeField]
    private TMP_Text textToilet;    // トイレ

    public void ShowParam()
    {
        ParameterManager parameterManager = GameController.Instance.parameterManager;
        textLiving.text = parameterManager.GetParamValueText(Parameter.TYPE.LIVING_MESS);
        textKitchen.text = parameterManager.GetParamValueText(Parameter.TYPE.KITCHEN_MESS);
        textBath.text = parameterManager.GetParamValueText(Parameter.TYPE.BATH_MESS);
        textToilet.text = parameterManager.GetParamValueText(Parameter.TYPE.TOILET_MESS);
    }
}
