/*
 * Food item asset with normal and cold expiration values; Dish derives from it, so dishes share
 * these overrides.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Food", menuName = "Item/CreateFood")]
public class Food : Item {
    public int expirationNormal; // 常温で消費期限
    public int expirationCold; // 冷たいときに消費期限
    public ParameterControl[] parameterControls;// 能力にかかる影響

    public Food() {
        category = CATEGORY.FOOD;
    }

    /// <summary>
    /// True when either value is positive, e.g. normal 2 and cold 0 gives true; zero and negative
    /// values both count as none.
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
