/*
 * Drink item asset with normal and cold expiration values; it overrides the Item expiration and
 * parameter-text hooks with its own fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Drink", menuName = "Item/CreateDrink")]
public class Drink : Item {
    public int expirationNormal; // 常温で消費期限
    public int expirationCold; // 冷たいときに消費期限
    public ParameterControl[] parameterControls;// 能力にかかる影響

    public Drink() {
        category = CATEGORY.DRINK;
    }

    /// <summary>
    /// Either value above zero counts: normal 0 and cold 3 gives true, both 0 gives false.
    /// </summary>
    public override bool HasExpiration() {
        return expirationNormal > 0 || expirationCold > 0;
    }

    public override int GetExpirationNormal() {
        return expirationNormal;
    }

    public override int GetExpirationCold() {
        return expirationCold;
    }
    public override string ParameterControlText() {
        return GameController.Instance.parameterManager.GetParameterControlDescription(parameterControls);
    }

}
