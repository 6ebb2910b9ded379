/*
 * Show stores the shop and callback, fills the title and rows, then activates the object and plays
 * the popup's show animation. OnBuy checks the money, then deducts the price, adds one item,
 * refreshes the life screen's wallet and rebuilds the rows. OnClose hides the popup, then
 * deactivates the object and reports -1.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// A shop's goods with their prices. Buying takes the price from the wallet and puts one of the
/// item in storage. The callback gets -1 when the shop is left.
/// </summary>
public class ShopUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private TMP_Text textMoney;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private GameObject shopItemPrefab;

    private Shop shop;
    private ListCallback callback;

    public void Show(Shop shop_, ListCallback callback_)
    {
        shop = shop_;
        callback = callback_;

        // Reset to the hidden state first so the show animation starts from there.
        popupWindow.SetHidden();

        textTitle.text = shop.name;
        ShowItems();

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // Rebuilt after each purchase, since the counts held change.
    private void ShowItems()
    {
        GameController gameController = GameController.Instance;
        // The #,0 format groups thousands: 12345 becomes ￥12,345.
        textMoney.text = string.Format("所持金 ￥{0:#,0}", gameController.curMoney);

        ListRows.Clear(listBase);
        for (int i = 0; i < shop.items.Length; i++)
        {
            Item item = shop.items[i];
            string text = string.Format("{0}  ￥{1:#,0}  {2}", item.name, item.price, gameController.storage.GetItemCountText(item.type));
            // Rows are named by index with two digits: item 3 gives ShopItem03.
            ListRows.AddText(shopItemPrefab, listBase, string.Format("ShopItem{0:D2}", i), text);
        }
    }

    public void OnBuy(int index)
    {
        if (index >= shop.items.Length) return;

        GameController gameController = GameController.Instance;
        Item item = shop.items[index];
        // Money equal to the price is enough: 500 buying a 500 item leaves 0.
        if (gameController.curMoney < item.price)
        {
            SoundManager.PlayNegativeSE();
            gameController.uiManager.ShowMessageWindow("所持金が足りません");
            return;
        }

        SoundManager.PlayPositiveSE();
        gameController.curMoney -= item.price;
        gameController.storage.Own(item, 1);
        gameController.uiManager.lifeUI.ShowWallet();
        ShowItems();
    }

    public void OnClose()
    {
        SoundManager.PlayNegativeSE();

        // Cleared before the animation, so a second press finds no callback and returns, and the
        // callback runs once.
        ListCallback cb = callback;
        callback = null;
        if (cb == null) return;

        popupWindow.Hide(delegate {
            Hide();
            cb(-1);
        });
    }
}
