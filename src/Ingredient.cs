/*
 * Ingredient item asset with stock, quantity and expiration fields; unlike Food and Drink it does
 * not override the Item expiration methods.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Ingredient", menuName = "Item/CreateIngredient")]
public class Ingredient : Item {
    public bool isMultiple; // 買い出しでストックできるかどうか
    public int quantity = 1; // 個数
    public int expirationNormal; // 常温で消費期限
    public int expirationCold; // 冷たいときに消費期限
    public Item.TYPE subType;

    public Ingredient() {
        category = CATEGORY.INGREDIENT;
    }
}
