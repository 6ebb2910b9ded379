/*
 * Sex toy item asset: the constructor tags it SEX_TOY, and ParameterControlText formats
 * parameterControls through the parameter manager.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SexToy", menuName = "Item/CreateSexToy")]
public class SexToy : Item {
    public ParameterControl[] parameterControls;

    public SexToy() {
        category = CATEGORY.SEX_TOY;
    }

    public override string ParameterControlText() {
        return GameController.Instance.parameterManager.GetParameterControlDescription(parameterControls);
    }
}
