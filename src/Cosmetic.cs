/*
 * Cosmetic item asset: the constructor tags it COSMETIC, and ParameterControlText turns
 * parameterControls into text through the parameter manager.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Cosmetic", menuName = "Item/CreateCosmetic")]
public class Cosmetic : Item {
    public ParameterControl[] parameterControls;

    public Cosmetic() {
        category = CATEGORY.COSMETIC;
    }

    public override string ParameterControlText() {
        return GameController.Instance.parameterManager.GetParameterControlDescription(parameterControls);
    }

}
