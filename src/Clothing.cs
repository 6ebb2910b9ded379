/*
 * Clothing item asset with a category, taste and layer; the constructor tags it CLOTHING and
 * ParameterControlText passes parameterControls to the parameter manager. The static helpers turn
 * enum values into display labels.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Clothing", menuName = "Item/CreateClothing")]
public class Clothing : Item {
    public enum CLOTH_CATEGORY {
        UNDERWEAR = 0,	// 下着
        LEGWEAR,	// レッグウエア
        TOPS,	// トップス
        BOTTOMS,	// ボトムス
        HATS,		// 帽子
        SHOES,		// 靴
    };

    /// <summary>
    /// LAYER starts at 1, unlike the other enums here, so a default 0 matches no layer.
    /// </summary>
    public enum LAYER {
        SHORTS = 1,		// ショーツ
        BRA,			// ブラ
        TIGHTS,			// タイツ・ストッキング
        SOCKS,			// ソックス
        BLOUSE,			// ブラウス
        BOTTOMS,		// ボトムス
        SHIRT,			// シャツ
        JACKET,			// アウター
        SHOES,			// 靴
        HAT,			// 帽子
    };

    public enum TASTE {
        NOTHING = 0, // 服のテイストなし
        CASUAL,		// カジュアル
        DRESSER, // おしゃれ着
        SOLID,		// かっちり
    };

    public CLOTH_CATEGORY clothCategory;
    public TASTE taste;
    public LAYER layer;

    public ParameterControl[] parameterControls;// 能力にかかる影響

    public Clothing() {
        category = CATEGORY.CLOTHING;
    }

    /// <summary>
    /// Indexes a fixed label array by the enum's int value, so the six labels must stay in
    /// CLOTH_CATEGORY order; UNDERWEAR (0) gives the first.
    /// </summary>
    public static string CategoryName(CLOTH_CATEGORY type) {
        string[] strings = { "下着", "レッグウエア", "トップス", "ボトムス", "帽子", "靴" };
        return strings[(int)type];
    }
    /// <summary>
    /// Four labels for TASTE 0 to 3 in declaration order; NOTHING gives the first.
    /// </summary>
    public static string TasteName(TASTE type) {
        string[] strings = { "なんでも", "カジュアル", "おしゃれ", "かっちり" };
        return strings[(int)type];
    }

    public override string ParameterControlText() {
        return GameController.Instance.parameterManager.GetParameterControlDescription(parameterControls);
    }
}
