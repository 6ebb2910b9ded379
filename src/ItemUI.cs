/*
 * Shows a tabbed popup of the storage items, with one tab per item category. The tabs allowed by
 * an ITEM_FLAG mask are enabled, and the first enabled tab opens. Switching tabs rebuilds the
 * button list from storage and records the listed StorageItems in the same order, so a button's
 * index maps back to its item. On selection the callback receives the item's position in storage,
 * or -1 on cancel, after the popup closes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow = null;

    [SerializeField]
    private Image tabBase = null;

    [SerializeField]
    private Color[] tabColors = null;

    [SerializeField]
    private Button[] tabButtons = null;

    [SerializeField]
    private Transform listBase = null;

    [SerializeField]
    private GameObject itemButtonPrefab = null;

    [SerializeField]
    private DescriptionPanel descriptionPanel = null;
    [SerializeField]
    private Image descIcon = null;
    [SerializeField]
    private TMP_Text textDescTitle = null;
    [SerializeField]
    private TMP_Text textDescription = null;
    [SerializeField]
    private TMP_Text textDescExpiration = null;
    [SerializeField]
    private GameObject descExpirationLabel = null;

    ListCallback callback = null;

    /// <summary>
    /// Parallel to the buttons under listBase: entry i is the item behind the button with index i.
    /// </summary>
    List<StorageItem> storageItems = new List<StorageItem>();

    /// <summary>
    /// Bit n enables tab n, in the order of OnClickTab's cases. ALL is the union of the seven bits:
    /// 0x01 + 0x02 + ... + 0x40 = 0x7f.
    /// </summary>
    public enum ITEM_FLAG : uint
    {
        FOOD        = 0x0001,
        DRINK       = 0x0002,
        INGREDIENT  = 0x0004,
        CLOTHING    = 0x0008,
        COSMETIC    = 0x0010,
        SEX_TOY     = 0x0020,
        ANIME_GOODS = 0x0040,
        ALL         = 0x007f
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(ItemUI.ITEM_FLAG flag, ListCallback callback_)
    {
        callback = callback_;

        popupWindow.SetHidden();

        uint uiFlag = (uint)flag;
        uint uiTab = 0x1;

        int index = 0;
        int tabIndex = -1;
        // For example, a flag of DRINK | INGREDIENT (0x6) enables tabs 1 and 2, disables the
        // others and opens tab 1.
        for(; index < tabButtons.Length; index++)
        {
            if((uiFlag & uiTab) != 0)
            {
                tabButtons[index].interactable = true;
                if(tabIndex < 0)
                {
                    tabIndex = index;
                }
            }
            else
            {
                tabButtons[index].interactable = false;
            }
            uiTab <<= 1;
        }

        // Opening the first tab also plays the click sound and fills the list.
        OnClickTab(tabIndex);

        descriptionPanel.Erase();

        gameObject.SetActive(true);
        popupWindow.Show(() => { });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowItems(Item.CATEGORY category1, Item.CATEGORY category2 = Item.CATEGORY.NONE)
    {
        Storage storage = SingletonMonoBehaviour<GameController>.Instance.storage;
        
        ClearItems();
        int index = 0;
        // index counts only matching items, so button names and indices run 0, 1, 2 with no gaps.
        foreach (StorageItem storageItem in storage.items)
        {
            if (storageItem.item.category == category1 || (category2 != Item.CATEGORY.NONE && storageItem.item.category == category2))
            {
                GameObject button = Instantiate(itemButtonPrefab);
                button.transform.SetParent(listBase, false);
                button.name = string.Format("ItemButton{0:D2}", index);
                button.GetComponent<ItemButton>().Show(index, storageItem, this);
                index++;
                storageItems.Add(storageItem);
            }
        }
    }

    private void ClearItems()
    {
        // Destroy only takes effect at the end of the frame. Detaching the child first lowers
        // childCount now, which lets the loop end.
        while (listBase.childCount > 0)
        {
            Transform trans = listBase.GetChild(0);
            trans.SetParent(null);
            Destroy(trans.gameObject);
        }
        storageItems.Clear();
    }

    public void OnClickTab(int index)
    {
        SoundManager.PlaySE(SoundManager.SE_TYPE.CLICK);

        tabBase.color = tabColors[index];

        switch (index)
        {
            //  食べ物
            case 0:
                // The food tab lists both FOOD and DISH items.
                ShowItems(Item.CATEGORY.FOOD, Item.CATEGORY.DISH);
                break;
            //  飲み物
            case 1:
                ShowItems(Item.CATEGORY.DRINK);
                break;
            //  食材
            case 2:
                ShowItems(Item.CATEGORY.INGREDIENT);
                break;
            //  服
            case 3:
                ShowItems(Item.CATEGORY.CLOTHING);
                break;
            //  化粧品
            case 4:
                ShowItems(Item.CATEGORY.COSMETIC);
                break;
            //  エッチなトイ
            case 5:
                ShowItems(Item.CATEGORY.SEX_TOY);
                break;
            //  萌え系グッズ
            case 6:
                ShowItems(Item.CATEGORY.ANIME_GOODS);
                break;
        }
    }

    public void SelectItem(int index)
    {
        // Guards against an index from a button of a list that has since been rebuilt shorter.
        if(index >= storageItems.Count)
        {
            return;
        }

        SoundManager.PlaySelectButtonSE();

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        if (gameController.isTutorial && gameController.tutorialFlagIndex == 8 && index == 0)
        {
            gameController.uiManager.HideUIMask();
            gameController.uiManager.ShowMaskPanel();
        }

        StorageItem storageItem = storageItems[index];
        popupWindow.Hide(() =>
        {
            Hide();
            // The item is looked up in storage after the hide transition, so the reported index is
            // its storage position at that moment.
            callback(SingletonMonoBehaviour<GameController>.Instance.storage.IndexOf(storageItem));
        });
    }

    //  キャンセルボタン
    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        popupWindow.Hide(() =>
        {
            Hide();
            callback(-1);
        });
    }

    //  説明文を表示
    public void ShowDescription(int index)
    {
        if (index >= storageItems.Count)
        {
            return;
        }

        StorageItem storageItem = storageItems[index];
        descIcon.sprite = storageItem.item.icon;
        textDescTitle.text = storageItem.item.name;
        textDescription.text = storageItem.item.description;
        if (storageItem.item.HasExpiration())
        {
            descExpirationLabel.SetActive(true);
            string expiration = "";
            // Each storage condition is listed only when its expiration is above zero.
            if (storageItem.item.GetExpirationNormal() > 0)
            {
                expiration += "常温：" +  GameController.DurationToStrings(storageItem.item.GetExpirationNormal()) + " ";
            }
            if (storageItem.item.GetExpirationCold() > 0)
            {
                expiration += "冷蔵：" + GameController.DurationToStrings(storageItem.item.GetExpirationCold()) + " ";
            }
            textDescExpiration.text = expiration;
            textDescExpiration.gameObject.SetActive(true);
        }
        else
        {
            descExpirationLabel.SetActive(false);
            textDescExpiration.gameObject.SetActive(false);
        }

        if (!GameController.IsTutorial())
        {
            descriptionPanel.Show();
        }
    }

    //  説明文を非表示
    public void HideDescription()
    {
        descriptionPanel.Hide();
    }
}
