using TMPro;
using UnityEngine;

/// <summary>
/// Yes/no question over the open screens. The callback gets (int)RESULT: YES is 1, so callers
/// test result == 1.
/// </summary>
public class YesNoWindow : MonoBehaviour
{
    public enum RESULT
    {
        NO,
        YES
    }

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textMessage;

    private ListCallback callback;

    public void Show(string message, ListCallback callback_)
    {
        callback = callback_;

        popupWindow.SetHidden();
        textMessage.text = message;

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnYes()
    {
        SoundManager.PlayPositiveSE();
        Close(RESULT.YES);
    }

    public void OnNo()
    {
        SoundManager.PlayNegativeSE();
        Close(RESULT.NO);
    }

    private void Close(RESULT result)
    {
        // The callback is taken at the first click, so a second click while closing does nothing.
        ListCallback cb = callback;
        callback = null;
        if (cb == null) return;

        popupWindow.Hide(delegate {
            Hide();
            cb((int)result);
        });
    }
}
