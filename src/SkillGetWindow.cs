using UnityEngine;
using TMPro;

/// <summary>
/// Announces a skill the character has learned. It stays until the player closes it; the
/// callback runs once the window has closed.
/// </summary>
public class SkillGetWindow : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;
    [SerializeField]
    private TMP_Text textName;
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

    public void Show(Skill skill, GeneralCallback callback_)
    {
        callback = callback_;
        textName.text = skill.name + "を習得！";
        textDescription.text = skill.description;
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
