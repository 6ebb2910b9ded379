/*
 * Base ScriptableObject for every game data asset, holding an ID, a component type, a name, a
 * description and an icon. Subclass constructors set compoType after this base constructor runs.
 * The virtual methods default to the plain description, no sub-items and a null sub-item list.
 */
using UnityEngine;
using System.ComponentModel;

public class Component : ScriptableObject {
    public enum COMPONENT_TYPE {
        PARAMETER,		// パラメータ
        BEHAVIOR,		// 行動
        JOB,				// アルバイト
        SKILL,			// スキル
        ABILITY,		// 能力
        ITEM,               // アイテム
        COST,               // 料金項目（厳密にはコンポーネントとは言い難いが便宜的に・・・）
        SHOP,             // ショップ
        INFRA,	// インフラ設備
        ABNORMALITY,		// 異常
        DESTINATION, // 行き先
        ACHIEVEMENT, // 成果
        BILL,	// 請求書
        EVENT, // イベント
        MILESTONE, // マイルストーン
    };

    public string ID;

    public COMPONENT_TYPE compoType;    // コンポーネントタイプ

		public string name;                 // 名前
    [SerializeField]
    [TextArea(1, 5)]
    public string description;                  // アイテムの説明
    public Sprite icon;                  // アイコンに使う画像

    public Component() {
        // Each construction draws a new random ID of length GameController.ID_LENGTH from Utility.
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
    }
    public virtual string GetDescription() {
        return description;
    }

    public virtual bool HasSubItems() {
        return false;
    }

    public virtual Component[] GetSubItems() {
        return null;
    }

}
