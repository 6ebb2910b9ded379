/*
 * Destination asset for a place the character goes, linked to a behavior and a shop.
 * Behavior.GetDestination and Job.GetDestination look entries up by this TYPE, with several jobs
 * sharing OFFICE or PUB.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Destination", menuName = "CreateDestination")]
public class Destination : Component {
    public enum TYPE {
        WALKING, // 家
        CONVENIENCE, // コンビニ
        SUPERMARKET, // スーパー
        RESTAURANT, // 飲食店
        ANIMESHOP, // アニメショップ
        BREADFACTORY, // パンの工場
        WAREHOUSE, // 倉庫
        OFFICE, // オフィス
        CAFE, // カフェ
        PUB, // パブ
        GIRLSBAR, // ガールズバー

    }
    public TYPE type;
    public Behavior relatedBehavior;
    public Shop relatedShop;
    public int requiredMotivation;

    public GameController.TRANFORM_TYPE transportType;

    public GameObject animation;

    public Sprite bgSprite;

    public Destination() {
        compoType = COMPONENT_TYPE.DESTINATION;
    }

}
