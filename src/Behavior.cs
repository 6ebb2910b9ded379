/*
 * Behavior asset for one action the character can take: category, type, duration, cost, parameter
 * effects and the infrastructure and parameter it requires. The constructor stamps compoType as
 * BEHAVIOR after the base Component constructor has drawn an ID. Helper methods answer questions
 * about the type through the GameController managers: whether it consumes or needs an item, which
 * destination or shop it leads to, and whether its controls help a given Parameter. subItems lets
 * one behavior act as a menu of nested behaviors through the Component sub-item overrides.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Behavior", menuName = "CreateBehavior")]
public class Behavior : Component {
    public enum CATEGORY {
        PHYSIOLOGICAL,// 生理
        ENTERTAINMENT,// 娯楽
        HOUSEHOLD, // 家事
        GROOMING,// 身繕い
        RECOVERY,// 回復
        SEXUAL, // R18
        GO_OUT, // 外出
        IMPROVEMENT, // 自己改善
        JOB, // バイト
        EVENT, // イベント
    }
    public enum TYPE {
        // 生理
        TOILET,			// トイレ

        // 娯楽
        GAME_ROMANCE,      // ギャルゲーをする
        GAME_BL,      // BLゲームをする
        GAME_MMORPG,   // MMORPGをする
        GAME_OLFPS,    // OLFPSゲームをする
        GAME_SOCIAL,   // ソーシャルゲームをする
        ANIME,			// アニメを見る
        MANGA,			// マンガを読む
        VIDEO,			// ビデオを見る
        WATCHSNS,		// SNSを見る
        ANIMEGOODS, // アニメグッズを愛でる

        // 家事
        COOKING,		// 料理
        DISHWASH,		// 洗い物
        LAUNDRY,		// 洗濯
        CLEANROOM,		// 部屋の掃除
        CLEANBATH,		// 風呂掃除
        CLEANTOILET,	// トイレ掃除
        SHOPPING,		// 買い物

        // 身繕い
        CLEANSING,		// 洗顔
        BRUSHTEETH,    // 歯を磨く
        SHOWER,        // シャワー
        BATHING,        // 湯船に浸かる
        STYLING,		// スタイリング
        MAKEUP,			// メイク
        CHANGING,		// 着替える

        // 回復
        EATING,			// 食べる
        DRINKING,		// 飲む
        SLEEPING,		// 寝る

        // R1８
        EROGAME,// エロゲーをする
        ADULTVIDEO, // アダルトビデオを見る
        ASMR, // ASMRを聴く
        MASTURBATION, // ムラチオする

        // 外出
        WALKING, // 散歩
        CONVENIENCE, // コンビニに行く
        SUPERMARKET, // スーパーに行く
        RESTAURANT, // レストランに行く
        ANIMESHOP, // アニメショップに行く

        // 自己改善
        SKILLSTUDY,		// 勉強
        STREAMING, // 配信する
        POSTSNS, // 投稿
        MUSCLEBUILD,	// 筋トレ

        // バイト
        JOB, // バイト

        // フィボ観賞
        GAME,           // ゲーム中
        // イベント
        EVENT, // イベント

        /// <summary>
        /// MAX comes right after the last real entry, so its value equals the number of entries
        /// before it; NONE is pinned to -1 outside that range.
        /// </summary>
        MAX,
        NONE = -1,
    }

    public CATEGORY category;
    public TYPE type;
    public int duration;
    public int maxDuration;

    public ParameterControl[] parameterControls;// 能力にかかる影響
    public Infra.TYPE[] requiredInfra; // 必要インフラ
    public RequiredParameterValue requiredParameter;	// 必要パラメータ

    /// <summary>
    /// Nested behaviors returned by GetSubItems; an empty array means this behavior has no
    /// sub-menu.
    /// </summary>
    public Behavior[] subItems;

    public int cost;
    public string costName;// 料金項目名

    public int xpGain;

    public bool isOnceADay;// 一日1回

    public bool openedInitial;

    // 初回シナリオ
    public string firsttimeScenario;
    public string firsttimeFlag;

    public string additionalInfo; // 追加情報

    public GameObject animation; // アニメーション
    public GameObject miniGame; // ミニゲーム

    public Component relatedComponent;

    public Behavior() {
        compoType = COMPONENT_TYPE.BEHAVIOR;
    }

    /// <summary>
    /// Decides from the array length alone, so an empty array gives false.
    /// </summary>
    public override bool HasSubItems() {
        return subItems.Length > 0;
    }

    /// <summary>
    /// Returns null rather than an empty array when there are no sub-items, matching the Component
    /// base default.
    /// </summary>
    public override Component[] GetSubItems() {
        if (subItems.Length > 0) {
            return subItems;
        }
        return null;
    }

    /// <summary>
    /// Only EATING and DRINKING consume an item; both are also in DoesNeedItem, so every consuming
    /// type also needs an item.
    /// </summary>
    public bool DoesConsumeItem() {
        if (type == TYPE.EATING ||
            type == TYPE.DRINKING) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Six types need an item on hand; every other type returns false.
    /// </summary>
    public bool DoesNeedItem() {
        if (type == TYPE.ANIMEGOODS ||
            type == TYPE.COOKING ||
            type == TYPE.MAKEUP ||
            type == TYPE.EATING ||
            type == TYPE.DRINKING ||
            type == TYPE.MASTURBATION) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the four outing types to the Destination with the same enum name; WALKING and every
    /// non-outing type return null.
    /// </summary>
    public Destination GetDestination() {
        switch (type) {
            case TYPE.CONVENIENCE:
                return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.CONVENIENCE);
            case TYPE.SUPERMARKET:
                return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.SUPERMARKET);
            case TYPE.RESTAURANT:
                return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.RESTAURANT);
            case TYPE.ANIMESHOP:
                return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.ANIMESHOP);
        }
        return null;
    }

    /// <summary>
    /// Same name mapping as GetDestination but to a Shop; any other type returns null.
    /// </summary>
    public Shop GetShop() {
        switch (type) {
            case TYPE.CONVENIENCE:
                return GameController.Instance.shopManager.GetShop(Shop.TYPE.CONVENIENCE);
            case TYPE.SUPERMARKET:
                return GameController.Instance.shopManager.GetShop(Shop.TYPE.SUPERMARKET);
            case TYPE.RESTAURANT:
                return GameController.Instance.shopManager.GetShop(Shop.TYPE.RESTAURANT);
            case TYPE.ANIMESHOP:
                return GameController.Instance.shopManager.GetShop(Shop.TYPE.ANIMESHOP);
        }
        return null;
    }

    /// <summary>
    /// Treats a NONE parameter type or a zero value as no requirement and returns null, so a
    /// non-null result always has a real type and a non-zero value.
    /// </summary>
    public RequiredParameterValue GetRequiredParameter() {
        if(requiredParameter.paramType == Parameter.TYPE.NONE) {
            return null;
        }
        if(requiredParameter.value == 0) {
            return null;
        }
        return requiredParameter;
    }

    /// <summary>
    /// Only the first control whose paramType matches param.type decides; later matches are
    /// ignored. For a negative parameter a control value of -10 or 0 counts as good, while
    /// otherwise only a value above zero does, so 5 gives true and 0 gives false. No controls or no
    /// match gives false.
    /// </summary>
    public bool IsGoodForParameter(Parameter param) {
        if(parameterControls.Length == 0) {
            return false;
        }
        bool isNegative = param.isNegative;

        foreach( ParameterControl param_c in parameterControls) {
            if(param_c.paramType == param.type) {
                if(isNegative) {
                    return param_c.value <= 0;
                }
                else {
                    return param_c.value > 0;
                }
            }
        }
        return false;
    }

}
