/*
 * Shop asset listing the items it sells and how it is reached; Behavior.GetShop finds shops by
 * this TYPE, whose names match the first five Destination types.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Shop", menuName = "CreateShop")]
public class Shop : Component
{
		public enum TYPE {
        WALKING, // 家
        CONVENIENCE, // コンビニ
        SUPERMARKET, // スーパー
        RESTAURANT, // 飲食店
				ANIMESHOP, // アニメショップ
		}

        public enum TRANSPORTATION {
        WALK, // 徒歩
        BIKE, // 自転車
        TRAIN, // 電車
		}

        public TYPE type;
        public TRANSPORTATION transportation;
        public Item[] items; // ショップで扱えるアイテム
		public Shop() {
        compoType = COMPONENT_TYPE.SHOP;
    }
}
