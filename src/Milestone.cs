/*
 * Milestone asset with a category, type and numeric goal. TYPE is not sorted by amount, with
 * EARN_50K_YEN last, so the enum value does not rank milestones.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Milestone", menuName = "CreateMilestone")]
public class Milestone : Component {
    public enum CATEGORY {
        TIME,       // 時間
        MONEY,      // 金銭
        NONE = -1,
    }

    public enum TYPE {
        SPEND_24_HOURS, // 24時間以上浪費した
        EARN_10K_YEN,   // 10,000円以上稼いだ
        EARN_100K_YEN,  // 100,000円以上稼いだ
        EARN_200K_YEN,  // 200,000円以上稼いだ
        EARN_300K_YEN,  // 300,000円以上稼いだ
        EARN_50K_YEN,   // 50,000円以上稼いだ
    }

    public CATEGORY category;
    public TYPE type;
    public int goal;
    public Milestone() {
        compoType = COMPONENT_TYPE.MILESTONE;
    }
}
