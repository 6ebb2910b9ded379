using UnityEngine;
using TMPro;

/// <summary>
/// Announces a new milestone, or that the current one is completed. It stays until the player
/// closes it; the callback runs once the window has closed.
/// </summary>
public class MilestoneWindow : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;
    [SerializeField]
    private TMP_Text textTitle;
    [SerializeField]
    private TMP_Text textDescription;

    private GeneralCallback callback;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(Milestone milestone, bool completed, GeneralCallback callback_)
    {
        callback = callback_;
        textTitle.text = completed ? "目標達成！" : "新しい目標";
        textDescription.text = milestone.description;
        popupWindow.SetHidden();
        gameObject.SetActive(true);
        popupWindow.Show();
    }

    // 閉じるボタン
    public void OnClose()
    {
        // Ignored while already closing, so the callback runs once.
        if (!popupWindow.IsShown())
        {
            return;
        }
        SoundManager.PlayPushButtonSE();
        popupWindow.Hide(() =>
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }
}
