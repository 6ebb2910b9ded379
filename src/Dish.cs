/*
 * Cooked dish item built from a list of ingredient types. Dish derives from Food, so Food's
 * constructor sets FOOD first and the Dish constructor then overwrites it with DISH.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Dish", menuName = "Item/CreateDish")]
public class Dish : Food {
    public Item.TYPE[] ingredients;
    public int level;

    public Dish() {
        category = CATEGORY.DISH;
    }

    /// <summary>
    /// Resolves each ingredient type through the item manager, logging and skipping any type that
    /// resolves to null.
    /// </summary>
    public Item[] GetIngredients() {
        ItemManager itemManager = GameController.Instance.itemManager;
        List<Item> tmpIngredients = new List<Item>();
        foreach (TYPE type in ingredients) {
            Item item = itemManager.GetItem(type);
            if (item == null) {
                Debug.Log("item == null");
                continue;
            }
            tmpIngredients.Add(item);
        }

        return tmpIngredients.ToArray();
    }
    /// <summary>
    /// Like GetIngredients, but MEAT resolves to the PORK item and an ingredient that is itself a
    /// Dish is replaced by that dish's own ingredients. The expansion goes one level deep via
    /// GetIngredients, so MEAT or a dish inside it stays as is.
    /// </summary>
    public Item[] GetAccurateIngredients() {
        ItemManager itemManager = GameController.Instance.itemManager;
        List<Item> tmpIngredients = new List<Item>();
        foreach (TYPE type in ingredients) {
            Item item = itemManager.GetItem(type);
            if (item == null) {
                Debug.Log("item == null");
                continue;
            }
            // @important MEATは豚肉相当なので変換する
            if (type == TYPE.MEAT) {
                item = itemManager.GetItem(TYPE.PORK);
            }
            if (item.category == CATEGORY.DISH) {
                Dish innerDish = (Dish)item;
                tmpIngredients.AddRange(innerDish.GetIngredients());
            }
            else {
                tmpIngredients.Add(item);
            }
        }
        return tmpIngredients.ToArray();
    }
}
