using UnityEngine;
using TMPro;

/// <summary>
/// Announces that a homework job's quota for the day is met. It stays for DURATION seconds, then
/// hides and calls its callback once. A new Show while one is up ends the earlier one first, so
/// its callback still runs.
/// </summary>
public class QuotaBubble : MonoBehaviour
{
    private readonly float DURATION = 2.0f;

    [SerializeField]
    private TMP_Text textMessage;

    private float timer = 0f;
    private bool isShowing = false;
    private GeneralCallback callback;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isShowing)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= DURATION)
        {
            End();
        }
    }

    public void Show(string jobName, GeneralCallback callback_)
    {
        if (isShowing)
        {
            End();
        }
        callback = callback_;
        textMessage.text = jobName + "のノルマ達成！";
        timer = 0f;
        isShowing = true;
        gameObject.SetActive(true);
        SoundManager.PlaySE(SoundManager.SE_TYPE.SUCCESS);
        // No frames reach an object under an inactive parent, so it ends at once.
        if (!gameObject.activeInHierarchy)
        {
            End();
        }
    }

    private void End()
    {
        isShowing = false;
        gameObject.SetActive(false);
        GeneralCallback callback_ = callback;
        callback = null;
        if (callback_ != null)
        {
            callback_();
        }
    }
}
