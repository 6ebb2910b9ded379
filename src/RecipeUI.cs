/*
 * Show lists the qualifying dishes and opens the popup; a row pick or a cancel goes through Close,
 * which plays the hide animation and then reports once to the callback.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Recipe picker: the dishes up to the cooking level whose ingredients are all in storage, each
/// with its ingredients. The callback gets the dish's (int)Item.TYPE, or -1 when closed.
/// </summary>
public class RecipeUI : MonoBehaviour
{
    public enum MODE
    {
        COOKING
    }

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private GameObject recipeItemPrefab;

    private ListCallback callback;
    // Kept in step with the rows.
    private List<Dish> dishes = new List<Dish>();

    public void Show(MODE mode, ListCallback callback_)
    {
        callback = callback_;

        // Deactivating the window first makes the following Show animate from closed, even if it
        // was still open.
        popupWindow.SetHidden();

        GameController gameController = GameController.Instance;
        dishes.Clear();
        foreach (Item item in gameController.itemManager.items)
        {
            // A dish is kept only when IsRecipeAvailable returns null; the same index then names
            // its row and its dishes entry.
            if (item.category == Item.CATEGORY.DISH && ((Dish)item).level <= gameController.cookingLevel
                && gameController.storage.IsRecipeAvailable((Dish)item) == null)
            {
                dishes.Add((Dish)item);
            }
        }

        ListRows.Clear(listBase);
        for (int i = 0; i < dishes.Count; i++)
        {
            // Rows are named with two digits, e.g. index 3 gives "RecipeItem03".
            ListRows.AddText(recipeItemPrefab, listBase, string.Format("RecipeItem{0:D2}", i), RecipeText(dishes[i]));
        }

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private string RecipeText(Dish dish)
    {
        return dish.name + "\n材料: " + ItemNames(dish.GetIngredients());
    }

    private static string ItemNames(Item[] items)
    {
        List<string> names = new List<string>();
        foreach (Item item in items)
        {
            names.Add(item.name);
        }
        return string.Join(", ", names);
    }

    public void OnSelect(int index)
    {
        // Indices past the dish list are ignored, with no sound.
        if (index >= dishes.Count) return;

        SoundManager.PlaySelectButtonSE();
        Close((int)dishes[index].type);
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        Close(-1);
    }

    private void Close(int result)
    {
        // The callback is cleared before hiding, so a second pick or cancel during the close
        // animation finds null and does nothing.
        ListCallback cb = callback;
        callback = null;
        if (cb == null) return;

        // Runs after the close animation; this object is deactivated before the caller gets the
        // result.
        popupWindow.Hide(delegate {
            Hide();
            cb(result);
        });
    }
}
