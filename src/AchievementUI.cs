/*
 * Popup that lists each achievement from the achievement manager, with its XP reward and progress,
 * alongside the player's current XP. Show rebuilds the rows before opening the popup. OnCancel
 * closes it and reports -1 to the callback given to Show.
 */
using UnityEngine;
using TMPro;

public class AchievementUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private TMP_Text textXP;

    [SerializeField]
    private GameObject AchievementItemPrefab;

    private ListCallback callback;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(ListCallback callback_)
    {
        callback = callback_;

        popupWindow.SetHidden();

        ClearItems();
        ShowItems();

        textXP.text = string.Format("{0:#,0}", GameController.Instance.curXp);

        gameObject.SetActive(true);
        popupWindow.Show(delegate {
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowItems()
    {
        AchievementManager achievementManager= GameController.Instance.achievementManager;

        for (int i = 0; i < achievementManager.achievements.Length; ++i)
        {
            var achievement = achievementManager.achievements[i];

            var itemObj = GameObject.Instantiate(AchievementItemPrefab);
            itemObj.transform.SetParent(listBase, false);
            itemObj.name = string.Format("Achievement{0:D2}", i);
            AchievementItem item = itemObj.GetComponent<AchievementItem>();

            // Progress record for this achievement. It can be null, and null is treated as no
            // progress yet.
            AchievementInfo info = achievementManager.GetAchievementInfo(achievement.type);
            string textValue;
            bool isCompleted;
            if(info != null)
            {
                isCompleted = info.isCompleted;
                if (isCompleted)
                {
                    // A completed achievement shows a fixed label instead of numbers.
                    textValue = string.Format("解除済み");
                }
                else
                {
                    // For example, curValue 3 with target 10 gives "3/10".
                    textValue = string.Format("{0}/{1}", info.curValue, achievement.target);
                }
            }
            else
            {
                isCompleted = false;
                // With no record, progress counts as zero, so a target of 10 shows "0/10".
                textValue = string.Format("0/{0}", achievement.target);
            }
            // The XP reward has no thousands grouping here, so 50 shows as "50xp".
            item.Show(achievement.name, string.Format("{0}xp", achievement.xpGain), textValue, isCompleted);
        }
    }

    /**
     * リストの子供のUIItem全部削除
     */
    private void ClearItems()
    {
        while (listBase.childCount > 0)
        {
            var child = listBase.GetChild(0);
            // Detaching before the deferred Destroy lowers childCount now, so the loop can end.
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    public void OnCancel()
    {
        popupWindow.Hide(delegate {
            Hide();
            // -1 means the list was closed without a selection.
            callback(-1);
        });
    }
}
