/*
 * Defines a skill as a Component whose constructor sets compoType to SKILL, with prerequisite
 * skills, a study time, an optional mini-game and a demo flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skill", menuName = "CreateSkill")]
public class Skill : Component
{
    public TYPE type;
    public TYPE[] requiredSkills;
    public int requiredTime;
    public GameObject miniGame;
    public bool availableInDemo;

    public enum TYPE
    {
        PCINPUT = 0,
        PROGRAMMING,
        VIDEOEDITING,
        WRITING,
        ACCOUNTANT,
        COMMUNICATION,
        BUSINESSMANNER,
        JOKING,
        CLEANING,
        STORING,
        CUISINE,
        MAKINGUP,
        SEXAPPEAL,
        CUISINE2
    }

    public Skill () {
        compoType = Component.COMPONENT_TYPE.SKILL;
    }

    /// <summary>
    /// A type outside the 14 listed names throws IndexOutOfRangeException.
    /// </summary>
    public static string SkillName (TYPE type)
    {
        // One name for each TYPE, in the enum's order.
        return new string[] {"PC入力", "プログラミング", "動画編集術", "文章術", "会計術", "コミュニケーション術", "ビジネスマナー",
                      "小粋なジョーク術", "お掃除術", "収納術", "料理術", "メイク術", "セックスアピール術", "上級料理術"}[(int) type];
    }

    public int GetRequiredTime ()
    {
        // With STUDYLOVER opened the time is cut by 10% and truncated: 25 becomes (int)22.5, which
        // is 22.
        if (SingletonMonoBehaviour<GameController>.Instance.skillManager.IsAbilityOpened(Ability.TYPE.STUDYLOVER))
        {
            return (int)(requiredTime * 0.9f);
        }
        else
        {
            return requiredTime;
        }
    }
}
