/*
 * One row of the ability list. It shows an ability's name and required XP, and a check mark once
 * the ability is opened. Clicks and hover events go to the owning AbilityUI, which decides whether
 * the ability is unlocked. Show must run before any handler, because every handler uses the
 * ability and owner that Show stores.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityItem : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private TMP_Text textName;

    [SerializeField]
    private TMP_Text textXp;

    [SerializeField]
    private GameObject checkMark;

    [SerializeField]
    private Animator animator;

    private Ability ability;
    private AbilityUI abilityUI;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(Ability ability_, AbilityUI abilityUI_)
    {
        ability = ability_;
        abilityUI = abilityUI_;

        textName.text = ability.name ?? "";
        // The "#,0" format groups thousands with the current culture's separator, so 12000 shows
        // as "12,000xp".
        textXp.text = string.Format("{0:#,0}xp", ability.requiredExp);

        bool isOpened = GameController.Instance.skillManager.IsAbilityOpened(ability.type);
        checkMark.SetActive(isOpened);
        // An opened ability gets a check and can no longer be clicked.
        button.interactable = !isOpened;
    }

    public void OnClick()
    {
        // SetOpen is passed as the completion callback, so the row checks itself only after the
        // owner confirms the unlock.
        abilityUI.SelectItem(ability.type, delegate () {
            SetOpen();
        });
    }

    public void OnPointerEnter()
    {
        abilityUI.ShowDescription(ability);
    }

    public void OnPointerExit()
    {
        abilityUI.HideDescription();
    }

    public void SetOpen()
    {
        checkMark.SetActive(true);
        animator.SetTrigger("CheckOn");
        button.interactable = false;
    }
}
