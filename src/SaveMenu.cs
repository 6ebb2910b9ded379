/*
 * Show fills each slot text from GameController's save data and opens the popup; OnSlot and
 * OnCancel close it and pass the slot index or -1 to the callback after the animation.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Five save slots. SAVE picks any slot; LOAD (the title's continue) refuses an empty one.
/// The callback gets the slot index, or -1 when closed.
/// </summary>
public class SaveMenu : MonoBehaviour
{
    public enum MODE
    {
        SAVE,
        LOAD
    }

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private TMP_Text[] textSlots;

    private MODE mode;
    private ListCallback callback;

    public void Show(MODE mode_, ListCallback callback_)
    {
        mode = mode_;
        callback = callback_;

        // Hiding at once lets Show replay the open animation even when the menu is already up.
        popupWindow.SetHidden();

        textTitle.text = (mode == MODE.SAVE) ? "セーブ" : "ロード";
        for (int i = 0; i < textSlots.Length; ++i)
        {
            GameController gameController = GameController.Instance;
            if (gameController.SaveDataExist(i))
            {
                SlotData slotData = gameController.GetSlotData(i);
                // Slots and days are shown from 1: slot index 0 with day 0 reads スロット1 and 1日目.
                textSlots[i].text = string.Format("スロット{0}  {1}日目  {2}", i + 1, slotData.day + 1, slotData.date);
            }
            else
            {
                textSlots[i].text = string.Format("スロット{0}  データなし", i + 1);
            }
        }

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnSlot(int index)
    {
        // 空のスロットはロードできない
        if (mode == MODE.LOAD && !GameController.Instance.SaveDataExist(index))
        {
            // In LOAD mode an empty slot only plays the negative sound, and the menu stays open.
            SoundManager.PlayNegativeSE();
            return;
        }
        SoundManager.PlayPushButtonSE();

        // The window is deactivated before the callback, which runs when the close animation ends.
        popupWindow.Hide(delegate {
            Hide();
            callback(index);
        });
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();

        popupWindow.Hide(delegate {
            Hide();
            callback(-1);
        });
    }
}
