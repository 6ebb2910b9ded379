/*
 * Popup that lists every ability from the skill manager as AbilityItem rows and shows the player's
 * current XP. Show rebuilds the rows and then opens the popup. A row click comes back to
 * SelectItem, which checks ownership and XP, asks for confirmation, spends the XP and then calls
 * the row back to mark itself opened. OnCancel closes the popup and reports -1 to the callback
 * given to Show.
 */
using UnityEngine;
using TMPro;

public class AbilityUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private DescriptionPanel descriptionPanel;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private TMP_Text textXP;

    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private TMP_Text textDescription;

    [SerializeField]
    private GameObject AbilityItemPrefab;

    /// <summary>
    /// Stored by Show and invoked by OnCancel once the popup has finished hiding.
    /// </summary>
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

        // The popup and the description panel are reset before the window is activated and opened.
        popupWindow.SetHidden();
        descriptionPanel.Erase();

        // Old rows are destroyed first, so calling Show again does not stack duplicate rows.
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
        SkillManager sysSkill = GameController.Instance.skillManager;

        for (int i = 0; i < sysSkill.abilities.Length; ++i)
        {
            var ability = sysSkill.abilities[i];

            var itemObj = GameObject.Instantiate(AbilityItemPrefab);
            itemObj.transform.SetParent(listBase, false);
            // Rows are named by list index with two digits, for example AbilityItem03.
            itemObj.name = string.Format("AbilityItem{0:D2}", i);

            itemObj.GetComponent<AbilityItem>().Show(ability, this);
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
            // Destroy takes effect only at the end of the frame. Detaching the child first lowers
            // childCount now, so the loop can end.
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();

        popupWindow.Hide(delegate {
            Hide();
            // -1 tells the caller that nothing was chosen.
            callback(-1);
        });
    }

    public void SelectItem(Ability.TYPE type, GeneralCallback callback_)
    {
        GameController gameController = GameController.Instance;

        // An ability that is already opened is ignored: no sound, no message.
        if (gameController.skillManager.IsAbilityOpened(type)) return;

        SoundManager.PlaySelectButtonSE();

        Ability ability = gameController.skillManager.GetAbility(type);

        // Only a strictly larger requirement fails. With requiredExp 500 and curXp 300 the
        // shortage message appears and the method stops; with curXp 500 it goes on.
        if(ability.requiredExp > gameController.curXp)
        {
            gameController.uiManager.ShowMessageWindow("この能力を取得するには、XPが足りません", delegate {
            });

            return;
        }

        gameController.uiManager.yesNoWindow.Show(ability.name + "\nを取得しますか？", (int result) =>
        {
            // Only result 1 spends the XP and opens the ability. Any other result changes nothing,
            // so the row stays clickable.
            if (result == 1)
            {
                gameController.curXp -= ability.requiredExp;
                gameController.skillManager.SetAbilityOpened(type, true);
                textXP.text = string.Format("{0:#,0}", GameController.Instance.curXp);
                callback_();
            }
        });
    }

    public void ShowDescription(Ability ability)
    {
        // No description is shown while the tutorial runs.
        if (GameController.IsTutorial()) return;

        textTitle.text = ability.name;
        textDescription.text = ability.description;
        descriptionPanel.Show();
    }

    public void HideDescription()
    {
        descriptionPanel.Hide();
    }
}
