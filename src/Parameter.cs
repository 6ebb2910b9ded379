using UnityEngine;

[CreateAssetMenu(fileName = "Parameter", menuName = "CreateParameter")]
public class Parameter : Component {
    // @caution Jsonファイルに保存するためこの順番を変更するとセーブデータで互換性が失われます
    public enum TYPE {
        MENTAL,		// 精神
        PHYSICAL,		// 体力
        DESIRE,	// 性欲
        CLEAN,  //清潔感
        THIRST,	// 渇き
        HUNGRY,	// 空腹
        DEFECATE,		// 排泄
        HAIR_MESS,  // 寝癖
        STRESS,  // ストレス
        SLEEPINESS,  // 眠気
        MUSCLE,  // 筋力
        STAMINA,  // スタミナ
        POSITIVITY,  // ポジティブ
        VISUAL, // ビジュアル

        ROOM_MESS,  // 部屋の汚れ具合
        MOTIVATION,  // モチベーション
        OBESITY,  // 肥満度
        CONCENTRATION,	// 集中度
        SOCIALITY,	// 社交性
        SOCIOPHOBIA,	// 対人恐怖
        APPROVAL,	// 承認欲求
        LIVING_MESS,  //Mess of living 部屋の汚れ具合
        KITCHEN_MESS,  //Mess of kitchen　キッチンの汚れ具合
        BATH_MESS,  //Mess of bath　浴槽の汚れ具合
        TOILET_MESS,  //Mess of toilet　トイレの汚れ具合
        SENSE,  //感度
        BOREDOM, //退屈

        NONE = -1
    };

    public enum GROUP {
        MENTAL = 0, // 精神的欲求,心
        PHYSICAL,   // 体力
        VISUAL,     // 外見
        MOTIVATION, // 活力
        NONE,
    };

    public TYPE type;	// パラメータ種別
    public int maxValue; // 最大値
    public int minValue; // 最小値
    public int initValue; // 初期値
    public int limitValue;	// リミット値
    /// <summary>
    /// A negative status is one where lower is better. Behavior.IsGoodForParameter uses this flag.
    /// </summary>
    public bool isNegative; // ネガティブなステータス
    /// <summary>
    /// The primary parameter that a derived status is grouped under.
    /// </summary>
    public Parameter.TYPE basicType;

    public Parameter() {
        compoType = COMPONENT_TYPE.PARAMETER;
    }

    /// <summary>
    /// Returns value / maxValue without clamping, so values outside the range give ratios below 0
    /// or above 1. A maxValue of 0 returns 0 instead of dividing by zero. Example: 30 / 120 = 0.25.
    /// </summary>
    public virtual float GeltValueRatio(int value) {
        if (maxValue == 0) {
            return 0;
        }
        return (float)value / (float)maxValue;
    }

    /// <summary>
    /// The four primary types map to their own group. Any other type uses basicType, and anything
    /// left returns NONE.
    /// </summary>
    public Parameter.GROUP GetGroup() {
        Parameter.TYPE pt = type;
        switch (pt) {
            case Parameter.TYPE.MENTAL:
                return Parameter.GROUP.MENTAL;

            case Parameter.TYPE.PHYSICAL:
                return Parameter.GROUP.PHYSICAL;

            case Parameter.TYPE.VISUAL:
                return Parameter.GROUP.VISUAL;

            case Parameter.TYPE.MOTIVATION:
                return Parameter.GROUP.MOTIVATION;
        }
        // 派生ステータスはbasicTypeを見る
        pt = basicType;
        switch (pt) {
            case Parameter.TYPE.MENTAL:
                return Parameter.GROUP.MENTAL;

            case Parameter.TYPE.PHYSICAL:
                return Parameter.GROUP.PHYSICAL;

            case Parameter.TYPE.VISUAL:
                return Parameter.GROUP.VISUAL;

            case Parameter.TYPE.MOTIVATION:
                return Parameter.GROUP.MOTIVATION;
        }
        return Parameter.GROUP.NONE;// 付属項目なし
    }


}
