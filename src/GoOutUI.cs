/*
 * Shows a popup listing go-out destinations as buttons, and reports the chosen destination's
 * behavior type, or -1 on cancel, through a ListCallback once the popup has closed. Button i,
 * behaviors[i] and Destination.TYPE value i refer to the same destination. Hovering a button fills
 * a shared description panel with that behavior's details and its required parameter. Several
 * tutorial steps are advanced or masked from here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GoOutUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow = null;
    [SerializeField]
    private DescriptionPanel descriptionPanel = null;
    [SerializeField]
    private Image icon = null;
    [SerializeField]
    private TMP_Text textTitle = null;
    [SerializeField]
    private TMP_Text textDescription = null;
    [SerializeField]
    private TMP_Text textRequired = null;
    [SerializeField]
    private Button[] buttons = null;

    /// <summary>
    /// Indexed in parallel with buttons, as the behavior each destination button stands for.
    /// </summary>
    [SerializeField]
    private Behavior[] behaviors = null;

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

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        BehaviorManager behaviorManager = gameController.behaviorManager;

        popupWindow.SetHidden();

        // Unopened destinations are hidden. Opened ones are clickable during the tutorial
        // regardless of availability; otherwise they are clickable only when the behavior is
        // AVAILABLE.
        for (int i = 0; i < buttons.Length; i++)
        {
            bool isOpened = gameController.destinationManager.IsDestinationOpened((Destination.TYPE)i);
            buttons[i].gameObject.SetActive(isOpened);
            if (isOpened)
            {
                if (gameController.isTutorial)
                {
                    buttons[i].interactable=true;
                }
                else
                {
                    Behavior behavior = behaviors[i];
                    buttons[i].interactable = behaviorManager.IsBehaviorAvailable(behavior) == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE;
                }
            }
        }

        gameObject.SetActive(true);
        popupWindow.Show(() =>
        {
            // Tutorial steps 1 and 30 are cleared only after the popup finishes opening.
            if (gameController.isTutorial)
            {
                if (gameController.tutorialFlagIndex == 1)
                {
                    gameController.ClearTutorialFlag(1);
                }
                else if (gameController.tutorialFlagIndex == 30)
                {
                    gameController.ClearTutorialFlag(30);
                }
            }
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();

        popupWindow.Hide(() =>
        {
            Hide();
            callback(-1);
        });
    }

    /// <summary>
    /// index is the button's position in buttons and behaviors. The callback receives the
    /// behavior's type, not this index.
    /// </summary>
    public void SelectDestination(int index)
    {
        SoundManager.PlaySelectButtonSE();

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        if (gameController.isTutorial)
        {
            // At tutorial steps 2 and 31, the UI mask is swapped for the mask panel before the
            // popup closes.
            if(gameController.tutorialFlagIndex == 2 ||
                gameController.tutorialFlagIndex == 31)
            {
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
        }

        popupWindow.Hide(() =>
        {
            Hide();
            Behavior behavior = behaviors[index];
            callback((int)behavior.type);
        });
    }

    public void ShowDescription(int index)
    {
        if (GameController.IsTutorial())
        {
            return;
        }

        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        SkillManager skillManager = gameController.skillManager;

        Behavior behavior = behaviors[index];
        icon.sprite = behavior.icon;
        textTitle.text = behavior.name;
        textDescription.text = behavior.description;

        RequiredParameterValue requiredParameterValue = behavior.GetRequiredParameter();
        if(requiredParameterValue != null)
        {
            // The current value ratio is scaled to a percentage to compare with the required
            // value. For example, a ratio of 0.45 becomes 45, and against a required 50 the text
            // turns red.
            float ratio = gameController.parameterManager.GetCurValueRatio(requiredParameterValue.paramType) * 100.0f;
            textRequired.text = BehaviorManager.RequiredParameterTextByCategory(requiredParameterValue);
            textRequired.color = (ratio >= requiredParameterValue.value) ? Color.white : Color.red;
        }
        else
        {
            // A behavior without a requirement clears the text left by an earlier hover.
            textRequired.text = "";
        }
        descriptionPanel.Show();
    }

    public void HideDescription()
    {
        descriptionPanel.Hide();
    }
}
