/*
 * Describes an editor-created achievement asset with a broad category, a specific type, integer
 * target and value fields, and an experience reward. Its constructor tags it with the ACHIEVEMENT
 * component type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Achievement", menuName = "CreateAchievement")]
public class Achievement : Component
{
    public enum CATEGORY
    {
        EARN_MONEY,
        SKILL_COUNT,
        JOB_LEVEL,
        JOB_COUNT,
        PARAMETER_FULL,
        COMPLETE_BEHAVIOR,
        COOK_COUNT,
        COMPLETE_ITEM
    };

    /// <summary>
    /// Blank lines split TYPE into five groups, and the EARN_ members run from EARN_10K in the
    /// first group to EARN_300K in the last.
    /// </summary>
    public enum TYPE
    {
        EARN_10K,
        GET_1_SKILL,
        HIRED_NOVICE_ARBEIT,
        HIRED_NOVICE_HOMEWORK,
        MENTAL_FULL,
        PHYSICAL_FULL,
        COMPLETE_ENTERTAINMENT,

        EARN_50K,
        GET_3_SKILL,
        HIRED_MEDIUM_ARBEIT,
        HIRED_MEDIUM_HOMEWORK,
        MOTIVATION_FULL,
        COMPLETE_HOUSEHOLD,
        COMPLETE_IMPROVEMENT,
        COOK_3_DISH,

        EARN_100K,
        GET_5_SKILL,
        HIRED_UPPER_ARBEIT,
        HIRED_UPPER_HOMEWORK,
        VISUAL_FULL,
        COOK_5_DISH,
        COMPLETE_ANIMEGOODS,

        EARN_200K,
        HIRED_ALL_HOMEWORK,
        GET_10_SKILL,
        COOK_10_DISH,
        COMPLETE_SEXTOY,

        EARN_300K,
        HIRED_ALL_ARBEIT,
        GET_ALL_SKILL,
        COOK_ALL_DISH
    };

    /// <summary>
    /// Category and type are set separately, so a matching pair has to be chosen when the asset is
    /// made.
    /// </summary>
    public CATEGORY category;
    public TYPE type;
    public int target;
    public int value;
    public int xpGain;

    public Achievement()
    {
        compoType = COMPONENT_TYPE.ACHIEVEMENT;
    }
}
