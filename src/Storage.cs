/*
 * Item inventory kept as a list of StorageItem entries. Each entry has a generated ID, the item, a
 * pack count, a date and a quantity. Own adds a new entry or merges into an existing one depending
 * on the item's count type. DeleteStorageItem removes by entry ID, and UseStorageItem consumes by
 * item type across several entries. The other methods search, count or pick from the list.
 * StorageItemParam is the flat form, with the item type as an int, that StorageItemToArray and
 * StorageItemFromArray convert to and from. Entry creation and restoring go through
 * GameController.Instance, so it must exist first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StorageItem
{
    /// <summary>
    /// Generated in each constructor. DeleteStorageItem, GetStorageItemByID and IndexOf match
    /// entries by this value.
    /// </summary>
    public string ID;
    public Item item;
    public int count;
    /// <summary>
    /// Own sets this from GameController.totalTime and merges an expiring item only into an entry
    /// whose date equals the current totalTime.
    /// </summary>
    public int date;
    public int quantity; //実際の量（加工肉等の場合pack_count*quantity）

    /// <summary>
    /// Used when restoring; CopyFrom then overwrites the generated ID and fills the other fields.
    /// </summary>
    public StorageItem()
    {
        //UUID生成
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);
    }

    public StorageItem(Item item_, int count_, int date_)
    {
        //UUID生成
        ID = Utility.GetRandomIDNative(GameController.ID_LENGTH);

        item = item_;
        count = count_;
        date = date_;
        quantity = count_;

        // Ingredients store the total amount. For example, 3 packs of an ingredient with quantity
        // 200 give quantity 600; any other item keeps quantity equal to the count.
        if (item.category == Item.CATEGORY.INGREDIENT)
        {
            // The cast assumes that every item in the INGREDIENT category is an Ingredient.
            Ingredient ingredient = (Ingredient)item;
            quantity = ingredient.quantity * count_;
        }
    }

    public void CopyFrom(StorageItemParam src)
    {
        ID = src.ID;

        // The item is looked up by its stored type, so a restored entry refers to the item
        // manager's Item for that type.
        item = GameController.Instance.itemManager.GetItem((Item.TYPE)src.itemType);

        count = src.count;
        date = src.date;
        quantity = src.quantity;
    }
}

[System.Serializable]
public class StorageItemParam
{
    public string ID;
    public int itemType;
    public int count;
    public int date;
    public int quantity;

    public StorageItemParam()
    {
    }

    public void CopyFrom(StorageItem src)
    {
        ID = src.ID;
        // The type is stored as an int; StorageItem.CopyFrom casts it back to Item.TYPE.
        itemType = (int)src.item.type;
        count = src.count;
        date = src.date;
        quantity = src.quantity;
    }
}

/**
 * 倉庫データ
 */
public class Storage : MonoBehaviour
{
    public List<StorageItem> items = new List<StorageItem>();

    void Start()
    {

    }

    void Update()
    {

    }

    /**
     * アイテム追加
     */
    public void AddItem(Item item, int count, int date)
    {
        // Always appends a new entry with the caller's date; it never merges.
        items.Add(new StorageItem(item, count, date));
    }

    /**
     * 所有
     */
    public void Own(Item item, int count)
    {
        GameController gameController = GameController.Instance;
        // The item is recorded as owned for achievements before it is stored, whatever the count
        // type.
        gameController.achievementManager.AddOwnedItem(item.type);

        // The current totalTime becomes the entry date for both matching and new entries.
        int curDay = gameController.totalTime;

        if (item.countType == Item.COUNT_TYPE.MULTIPLE)
        {
            // Expiring items merge only into an entry of the same type with the same date. Owning
            // one at time 5 and again at time 6 leaves two entries.
            if (item.HasExpiration())
            {
                foreach (var storageItem in items)
                {
                    if (storageItem.item.type == item.type && storageItem.date == curDay)
                    {
                        storageItem.count += count;
                        // Quantity grows the same way the constructor sets it: ingredients add
                        // their per-pack quantity times count, other items add count.
                        storageItem.quantity += item.category == Item.CATEGORY.INGREDIENT ? ((Ingredient)item).quantity * count : count;
                        return;
                    }
                }
            }
            else
            {
                // Items that do not expire merge into the first entry of the same type, whatever
                // its date.
                foreach (var storageItem in items)
                {
                    if (storageItem.item.type == item.type)
                    {
                        storageItem.count += count;
                        storageItem.quantity += item.category == Item.CATEGORY.INGREDIENT ? ((Ingredient)item).quantity * count : count;
                        return;
                    }
                }
            }
        }

        // INDEPENDENT and INFINITE items, and MULTIPLE items with no stack to merge into, always get a
        // new entry.
        items.Add(new StorageItem(item, count, curDay));
    }

    /**
     * StorageItemを削除する。countは量ではなくパック数を指定する
     */
    public void DeleteStorageItem(StorageItem item, int count)
    {
        // Null entries and INFINITE items are left untouched.
        if (item == null) return;
        if (item.item.countType == Item.COUNT_TYPE.INFINITE) return;

        for (int i = 0; i < items.Count; ++i)
        {
            var storageItem = items[i];

            // Entries are matched by ID, not by type, so only this exact entry changes.
            if (storageItem.ID == item.ID)
            {
                if (storageItem.item.countType == Item.COUNT_TYPE.INDEPENDENT)
                {
                    items.RemoveAt(i);
                }
                else if (storageItem.count <= count)
                {   //同じだった場合、またはそれ以下だった場合の削除
                    // Example: an entry with count 2 is removed by a delete of 3, and an entry
                    // with count 5 drops to 2.
                    items.RemoveAt(i);
                    return;
                }
                else
                {
                    storageItem.count -= count;
                    return;
                }
                
            }
        }
    }

    /**
     * アイテム使用
     */
    public void UseStorageItem(Item.TYPE itemType, int count)
    {
        // Consumes count from entries of this type, in list order. For multiple ingredients count
        // is measured in quantity; for INDEPENDENT items one entry is one unit; for everything
        // else count means packs. If the entries run out before count is used up, the method
        // simply returns.
        for (int i = 0; i < items.Count; ++i)
        {
            var storageItem = items[i];

            if (storageItem.item.type == itemType)
            {
                if (storageItem.item.category == Item.CATEGORY.INGREDIENT)
                {
                    Ingredient ingredient = (Ingredient)storageItem.item;

                    // Example: entries with quantity 300 and 500, using 400. The first entry is
                    // removed with 100 still to take, and the second drops to 400.
                    if (ingredient.isMultiple)
                    {
                        if (storageItem.quantity == count)
                        {
                            items.RemoveAt(i);
                            return;
                        }
                        else if (storageItem.quantity > count)
                        {
                            storageItem.quantity -= count;
                            return;
                        }
                        else
                        {
                            count -= storageItem.quantity;
                            // The rest is taken from the next entry, which has shifted into index i.
                            items.RemoveAt(i--);
                            continue;
                        }
                    }
                }

                // Ingredients that are not multiple fall through to these count-based rules.
                if (storageItem.item.countType == Item.COUNT_TYPE.INDEPENDENT)
                {   //主に調理器具用
                    // Only one unit per entry, so the entry goes and the search keeps looking for
                    // the rest of the count.
                    items.RemoveAt(i--);
                    if (--count == 0) return;
                }
                else if (storageItem.count == count)
                {   //同じだった場合、またはそれ以下だった場合の削除
                    // Example: entries with counts 2 and 5, using 4. The first entry is removed
                    // with 2 still to take, and the second drops to 3.
                    items.RemoveAt(i);
                    return;
                }
                else if (storageItem.count < count)
                {
                    count -= storageItem.count;
                    // i is moved back, so the entry that shifted into index i is checked next.
                    items.RemoveAt(i--);
                }
                else
                {
                    storageItem.count -= count;
                    return;
                }
            }
        }
    }

    /**
     * 持っているアイテム取得
     */
    public StorageItem GetStorageItem(Item.TYPE type)
    {
        // Returns only the first entry of the type; later entries of the same type are ignored.
        foreach (var storageItem in items)
        {
            if (storageItem.item.type == type)
            {
                return storageItem;
            }
        }

        return null;
    }

    /**
     * 持っているアイテムをIDから取得
     */
    public StorageItem GetStorageItemByID(string ID)
    {
        if (ID == null || ID.Length <= 0) return null;

        foreach (var storageItem in items)
        {
            if (storageItem.ID.Equals(ID))
            {
                return storageItem;
            }
        }

        return null;
    }

    /**
     * 持っているアイテムをインデックスから取得
     */
    public StorageItem GetStorageItemAt(int index)
    {
        if (index < 0 || index >= items.Count) return null;

        return items[index];
    }

    public int GetStorageItemCount(Item.TYPE type)
    {
        // Only the first matching entry's count is returned, not a total over entries.
        StorageItem storageItem = GetStorageItem(type);

        if (storageItem == null) return 0;

        return storageItem.count;
    }

    /**
     * 大雑把なアイテム数を取得、肉なら、牛＋豚＋鶏
     */
    public int GetStorageRoughItemCount(Item.TYPE type)
    {
        // A direct entry wins. Only when there is none is MEAT counted as the sum of the first
        // beef, pork and chicken entries, each from GetStorageItemCount.
        StorageItem storageItem = GetStorageItem(type);

        if (storageItem == null)
        {
            //肉か？
            if (type == Item.TYPE.MEAT)
            {
                int count = 0;

                count += GetStorageItemCount(Item.TYPE.BEEF);
                count += GetStorageItemCount(Item.TYPE.PORK);
                count += GetStorageItemCount(Item.TYPE.CHICKEN);

                return count;
            }
            else
            {
                return 0;
            }
        }

        return storageItem.count;
    }

    public string GetItemCountText(Item.TYPE type)
    {
        int count = 0;

        // Sums count over every entry of this type, but an INFINITE entry returns its label at
        // once.
        foreach (var storageItem in items)
        {
            if (storageItem.item.type == type)
            {
                switch (storageItem.item.countType)
                {
                    case Item.COUNT_TYPE.INDEPENDENT:
                    case Item.COUNT_TYPE.MULTIPLE:
                        count += storageItem.count;
                        break;

                    case Item.COUNT_TYPE.INFINITE:
                        return "無限に所有";
                }
            }
        }

        // Example: two entries with counts 3 and 2 give "5個所有"; no entries give "所有なし".
        if(count <= 0)
        {
            return "所有なし";
        }
        else
        {
            return string.Format("{0}個所有", count);
        }
    }

    public StorageItem[] GetItemsOfCategory(Item.CATEGORY category)
    {
        // Matching entries keep their list order; an empty result is an empty array.
        List<StorageItem> categoryItems = new List<StorageItem>();

        foreach (var storageItem in items)
        {
            if (storageItem.item.category == category)
            {
                categoryItems.Add(storageItem);
            }
        }

        return categoryItems.ToArray();
    }

    /**
     * 持っているアイテムの総数取得（品数じゃなくてね
     */
    public int GetItemCountForCategory(Item.CATEGORY category)
    {
        int count = 0;

        foreach (var storageItem in items)
        {
            if (storageItem.item.category == category)
            {
                // INDEPENDENT and INFINITE entries count as one each.
                if (storageItem.item.countType == Item.COUNT_TYPE.MULTIPLE)
                {
                    count += storageItem.count;
                }
                else
                {
                    count += 1;
                }
            }
        }

        return count;
    }

    public StorageItem GetRandomItemOfCategory(Item.CATEGORY category)
    {
        var items = GetItemsOfCategory(category);

        if (items.Length == 0) return null;

        // The int form of Random.Range excludes the upper bound, so every index from 0 to Length-1
        // can be picked.
        int index = UnityEngine.Random.Range(0, items.Length);
        return items[index];
    }

    public StorageItem GetRandomDrink()
    {
        var items = GetItemsOfCategory(Item.CATEGORY.DRINK);

        if (items.Length == 0) return null;
        // A single drink is returned as it is. Otherwise the int Random.Range below starts at 1,
        // so the first drink in list order is never picked.
        if (items.Length <= 1) return items[0];
        
        //水以外から
        int index = UnityEngine.Random.Range(1, items.Length);

        return items[index];
    }

    public int IndexOf(StorageItem storeItem)
    {
        if (items.Count <= 0) return -1;

        for (int i = 0; i < items.Count; ++i)
        {
            // Entries are compared by ID, so a restored entry with the same ID is found.
            if (items[i].ID.Equals(storeItem.ID)) return i;
        }
        return -1;
    }

    public void Clear()
    {
        items.Clear();
    }

    public StorageItem GetEfficientItemOfCategory(Item.CATEGORY category, Parameter parameter)
    {
        var items = GetItemsOfCategory(category);
        if (items.Length == 0) return null;

        //いっちばん効果の大きい（絶対値）アイテムを使用する
        ItemManager itemManager = GameController.Instance.itemManager;
        // Picks the entry whose item changes the parameter most in absolute value. Only a strictly
        // larger value replaces the current pick, so ties keep the earlier entry: values -8, 5 and
        // 8 pick the -8 entry.
        int maxValue = 0;
        StorageItem maxItem = null;
        foreach (var item in items)
        {
            if(maxItem == null)
            {
                maxItem = item;
                maxValue = Math.Abs(itemManager.GetItemParameterValue(item.item.type, parameter.type));
            }
            else
            {
                int curValue = Math.Abs(itemManager.GetItemParameterValue(item.item.type, parameter.type));
                if (curValue > maxValue)
                {
                    maxItem = item;
                    maxValue = curValue;
                }
            }
        }

        return maxItem;
    }

    public StorageItemParam[] StorageItemToArray()
    {
        int size = items.Count;
        // An empty inventory gives null, not an empty array; StorageItemFromArray accepts either.
        if (size <= 0) return null;

        StorageItemParam[] srcArray = new StorageItemParam[size];
        for (int i=0;i<size;++i)
        {
            srcArray[i] = new StorageItemParam();
            srcArray[i].CopyFrom(items[i]);
        }

        return srcArray;
    }

    public void StorageItemFromArray(StorageItemParam[] src)
    {
        // The list is cleared first, so null or empty input leaves an empty inventory.
        items.Clear();
        if (src == null) return;
        int size = src.Length;
        if (size <= 0) return;

        for (int i = 0; i < size; ++i)
        {
            StorageItem item = new StorageItem();
            item.CopyFrom(src[i]);
            items.Add(item);
        }
    }

    /// <summary>
    /// Returns the items the dish needs that have no stock by the rough count, so MEAT is covered
    /// by beef, pork or chicken. Returns null when nothing is missing, and skips types with no
    /// Item.
    /// </summary>
    public Item[] IsRecipeAvailable(Dish dish)
    {
        List<Item> needs = new List<Item>();
        foreach (var type in dish.ingredients)
        {
            if (GetStorageRoughItemCount(type) <= 0)
            {
                var item = GameController.Instance.itemManager.GetItem(type);
                if (item != null)
                {
                    needs.Add(item);
                }
            }
        }

        if (needs.Count <= 0) return null;
        return needs.ToArray();
    }
}
