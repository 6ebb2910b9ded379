using UnityEngine;

/// <summary>
/// Opens the screens and windows on the UI canvas and hands each call on to the screen that does
/// the work. It lives beside the GameController and, like it, survives scene loads.
/// </summary>
public class UIManager : MonoBehaviour
{
    public LifeUI lifeUI;
    public BehaviorUI behaviorUI;
    public ConversationUI conversationUI;
    public TimeUI timeUI;
    public UIEffect uiEffect;
    public UIMask uiMask;
    public YesNoWindow yesNoWindow;

    [SerializeField]
    private ItemUI itemUI;
    [SerializeField]
    private GoOutUI goOutUI;
    [SerializeField]
    private CalendarUI calendarUI;
    [SerializeField]
    private AbilityUI abilityUI;
    [SerializeField]
    private AchievementUI achievementUI;
    [SerializeField]
    private JobUI jobUI;
    [SerializeField]
    private SkillUI skillUI;
    [SerializeField]
    private RecipeUI recipeUI;
    [SerializeField]
    private ShopUI shopUI;
    [SerializeField]
    private TimeTableUI timeTableUI;
    [SerializeField]
    private SystemMenu systemMenu;
    [SerializeField]
    private SaveMenu saveMenu;
    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private MoneyWindow moneyWindow;
    [SerializeField]
    private GuideUI guideUI;
    [SerializeField]
    private Fader fader;
    [SerializeField]
    private MaskPanel maskPanel;

    public void ShowLifeUI(LifeScene scene)
    {
        lifeUI.Show(scene);
    }

    public void ShowBehaviorUI(bool forSchedule, ListCallback callback)
    {
        behaviorUI.Show(forSchedule, callback);
    }

    public void ShowItemUI(ItemUI.ITEM_FLAG flag, ListCallback callback)
    {
        itemUI.Show(flag, callback);
    }

    public void ShowJobUI(JobUI.MODE mode, JobUI.JobCallback callback)
    {
        jobUI.Show(mode, callback);
    }

    public void ShowSkillUI(ListCallback callback)
    {
        skillUI.Show(callback);
    }

    public void ShowRecipeUI(RecipeUI.MODE mode, ListCallback callback)
    {
        recipeUI.Show(mode, callback);
    }

    public void ShowShopUI(Shop shop, ListCallback callback)
    {
        shopUI.Show(shop, callback);
    }

    public void ShowGoOutUI(ListCallback callback)
    {
        goOutUI.Show(callback);
    }

    /// <summary>
    /// The clock: today's timeline, nothing to pick.
    /// </summary>
    public void ShowTimeUI(TimeUI.TimeCallback callback)
    {
        GameController gameController = GameController.Instance;
        timeUI.Show(gameController.totalDay, gameController.curTime, null, null, callback);
    }

    /// <summary>
    /// With a null behavior the day is only shown; with one, a time range for it is picked.
    /// </summary>
    public void ShowTimeUI(int day, int startTime, Behavior behavior, string jobID, TimeUI.TimeCallback callback)
    {
        timeUI.Show(day, startTime, behavior, jobID, callback);
    }

    /// <summary>
    /// Picks a range for the behavior from now on; a job ID takes the length limits from the job.
    /// </summary>
    public void ShowTimeUIForBehaviorDuration(Behavior behavior, string jobID, TimeUI.TimeCallback callback)
    {
        GameController gameController = GameController.Instance;
        timeUI.Show(gameController.totalDay, gameController.curTime, behavior, jobID, callback);
    }

    /// <summary>
    /// Closes the time screen as cancelled, so its callback still runs.
    /// </summary>
    public void HideTimeUI()
    {
        timeUI.Close(false);
    }

    public void ShowCalenderUI(ListCallback callback)
    {
        calendarUI.Show(callback);
    }

    /// <summary>
    /// Closes the calendar as cancelled (-1), so the caller's callback still runs.
    /// </summary>
    public void HideCalenderUI()
    {
        if (calendarUI.gameObject.activeSelf)
        {
            calendarUI.OnClose();
        }
    }

    public void ShowDailySchedule(GeneralCallback callback)
    {
        timeTableUI.Show(callback);
    }

    public void ShowAbilityUI(ListCallback callback)
    {
        abilityUI.Show(callback);
    }

    public void ShowAchievementUI(ListCallback callback)
    {
        achievementUI.Show(callback);
    }

    public void ShowSystemMenu(ResultCallback callback)
    {
        systemMenu.Show(callback);
    }

    public void ShowSaveMenu(SaveMenu.MODE mode, ListCallback callback)
    {
        saveMenu.Show(mode, callback);
    }

    public void ShowMessageWindow(string message, GeneralCallback callback = null)
    {
        messageWindow.Show(message, callback);
    }

    public void ShowMoneyWindow(MoneyWindow.MODE mode, int amount, int prevMoney, int curMoney, GeneralCallback callback)
    {
        moneyWindow.Show(mode, amount, prevMoney, curMoney, callback);
    }

    public void ShowParameterBubbles(ParameterChangeItem[] items)
    {
        lifeUI.ShowParameterBubbles(items);
    }

    public void ShowXpBubble(int xp)
    {
        lifeUI.AddXpBubble(xp);
    }

    public void ShowUIEffect(UIEffect.EX_TYPE type)
    {
        uiEffect.Show(type);
    }

    public void HideUIEffect(UIEffect.EX_TYPE type)
    {
        uiEffect.Hide(type);
    }

    public void HideUIEffect()
    {
        uiEffect.Hide();
    }

    public void FadeOut(float seconds, GeneralCallback callback)
    {
        fader.FadeOut(seconds, callback);
    }

    public void FadeIn(float seconds, GeneralCallback callback)
    {
        fader.FadeIn(seconds, callback);
    }

    public bool IsFaded()
    {
        return fader.IsFaded();
    }

    public void SetFadeColor(Color color)
    {
        fader.SetFadeColor(color);
    }

    public void ShowMaskPanel()
    {
        maskPanel.Show();
    }

    public void HideMaskPanel()
    {
        maskPanel.Hide();
    }

    public void SetMaskPanelOpaque()
    {
        maskPanel.SetOpaque();
    }

    public void SetMaskPanelTransparent()
    {
        maskPanel.SetTransparent();
    }

    /// <summary>
    /// The target is found by its object name, e.g. "ItemButton00".
    /// </summary>
    public void ShowUIMask(string target)
    {
        uiMask.Show(GameObject.Find(target));
    }

    public void HideUIMask()
    {
        uiMask.Hide();
    }

    public void ShowGuideUI()
    {
        guideUI.Show();
    }

    public void ShowGuideUI(int index)
    {
        guideUI.ShowGuide(index);
    }

    public void HideGuideUI()
    {
        guideUI.Hide();
    }

    public void ShowConversationUI()
    {
        conversationUI.Show();
    }

    /// <summary>
    /// True while any screen or window that waits for the player is open.
    /// </summary>
    public bool IsShown()
    {
        MonoBehaviour[] screens = { behaviorUI, itemUI, goOutUI, calendarUI, abilityUI, achievementUI, jobUI, skillUI,
            recipeUI, shopUI, timeUI, timeTableUI, systemMenu, saveMenu, messageWindow, moneyWindow, yesNoWindow };
        foreach (MonoBehaviour screen in screens)
        {
            if (screen.gameObject.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A canvas element's position in the effect layer's space, for UIEffect.SetEffectPos.
    /// </summary>
    public Vector3 PositionFromCanvas(Vector3 worldPos)
    {
        return worldPos - uiEffect.transform.position;
    }
}
