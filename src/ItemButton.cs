/*
 * One entry in the ItemUI list: shows an item's icon, name and count, and forwards clicks and
 * hover events to ItemUI with its index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemButton : MonoBehaviour
{

    [SerializeField]
    private Image icon = null;
    [SerializeField]
    private TMP_Text textTitle = null;
    [SerializeField]
    private TMP_Text textCount = null;

    /// <summary>
    /// The position in ItemUI's filtered list, not in storage.
    /// </summary>
    private int index = 0;
    ItemUI itemUI = null;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(int index_, StorageItem storageItem, ItemUI itemUI_)
    {
        index = index_;
        icon.sprite = storageItem.item.icon;
        itemUI = itemUI_;
        // A multiple-use ingredient shows its quantity inside the title and hides the count. Other
        // items show the count only for MULTIPLE, "∞" for INFINITE, and nothing otherwise.
        if (storageItem.item.category == Item.CATEGORY.INGREDIENT && ((Ingredient)storageItem.item).isMultiple)
        {
            textTitle.text = string.Format("{0}({1}回分)", storageItem.item.name, storageItem.quantity);
            textCount.gameObject.SetActive(false);
        }
        else
        {
            textTitle.text = storageItem.item.name;
            if(storageItem.item.countType == Item.COUNT_TYPE.MULTIPLE)
            {
                textCount.text = string.Format("{0}", storageItem.count);
                textCount.gameObject.SetActive(true);
            }
            else if (storageItem.item.countType == Item.COUNT_TYPE.INFINITE)
            {
                textCount.text = "∞";
                textCount.gameObject.SetActive(true);
            }
            else
            {
                textCount.gameObject.SetActive(false);
            }
        }
    }

    public void OnClick()
    {
        itemUI.SelectItem(index);
    }

    public void ShowDescription()
    {
        itemUI.ShowDescription(index);
    }

    public void HideDescription()
    {
        itemUI.HideDescription();
    }
}
