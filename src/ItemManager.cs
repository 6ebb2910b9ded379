using UnityEngine;

/// <summary>
/// Holds the Item assets of every kind (Food, Drink, Dish, Ingredient, SexToy, Cosmetic, Clothing,
/// AnimeGoods) and looks them up by type or ID.
/// </summary>
public class ItemManager : MonoBehaviour
{
    // 水道水でお腹を壊す確率(%)
    private static readonly int STOMACHACHE_RATIO = 10;
    // 鉄の胃袋があるとき
    private static readonly int STOMACHACHE_RATIO_IRONSTOMACH = 2;

    public Item[] items;

    /// <summary>
    /// Returns the first item of the type, or null.
    /// </summary>
    public Item GetItem(Item.TYPE type)
    {
        foreach (Item item in items)
        {
            if (item.type == type)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the item with the ID (ScheduleItem.additionalText holds a dish's ID), or null.
    /// </summary>
    public Item GetItemByID(string ID)
    {
        foreach (Item item in items)
        {
            if (item.ID.Equals(ID))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// The value of the item's first control on the parameter, or 0 when it has none.
    /// </summary>
    public int GetItemParameterValue(Item.TYPE itemType, Parameter.TYPE paramType)
    {
        ParameterControl[] parameterControls = GetParameterControls(GetItem(itemType));
        if (parameterControls == null)
        {
            return 0;
        }
        foreach (ParameterControl control in parameterControls)
        {
            if (control.paramType == paramType)
            {
                return control.value;
            }
        }
        return 0;
    }

    // カテゴリごとの能力にかかる影響（材料にはない）
    private static ParameterControl[] GetParameterControls(Item item)
    {
        switch (item.category)
        {
            case Item.CATEGORY.FOOD:
            case Item.CATEGORY.DISH:
                return ((Food)item).parameterControls;
            case Item.CATEGORY.DRINK:
                return ((Drink)item).parameterControls;
            case Item.CATEGORY.SEX_TOY:
                return ((SexToy)item).parameterControls;
            case Item.CATEGORY.COSMETIC:
                return ((Cosmetic)item).parameterControls;
            case Item.CATEGORY.CLOTHING:
                return ((Clothing)item).parameterControls;
            case Item.CATEGORY.ANIME_GOODS:
                return ((AnimeGoods)item).parameterControls;
        }
        return null;
    }

    /// <summary>
    /// Percent chance that drinking city water gives a stomach ache; lower with IRONSTOMACH.
    /// </summary>
    public static int GetStomachacheRatio()
    {
        if (GameController.Instance.skillManager.IsAbilityOpened(Ability.TYPE.IRONSTOMACH))
        {
            return STOMACHACHE_RATIO_IRONSTOMACH;
        }
        return STOMACHACHE_RATIO;
    }
}
