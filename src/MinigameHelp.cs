using UnityEngine;
using TMPro;

/// <summary>
/// How to play a mini-game. It stays until the player closes it; the callback runs once then.
/// Hide clears it at once without the callback, as LifeUI does when it resets the screen.
/// </summary>
public class MinigameHelp : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textTitle;
    [SerializeField]
    private TMP_Text textHelp;

    private GeneralCallback callback;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(MiniGame.TYPE type, GeneralCallback callback_)
    {
        callback = callback_;
        switch (type)
        {
            case MiniGame.TYPE.TYPING:
                textTitle.text = "タイピング";
                textHelp.text = "ボタンを押して文字を入力しよう。\n目標の数だけ入力すると作業がはかどり、時間が早く進みます。";
                break;
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        callback = null;
        gameObject.SetActive(false);
    }

    // 閉じるボタン
    public void OnClose()
    {
        SoundManager.PlayPushButtonSE();
        GeneralCallback callback_ = callback;
        Hide();
        if (callback_ != null)
        {
            callback_();
        }
    }
}
