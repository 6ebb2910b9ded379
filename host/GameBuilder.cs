// Host, a stand-in for what the engine does at launch: lays out the objects the engine's scenes
// would hold (the persistent GameController with its managers, the UI, the scenario manager),
// sets the inspector values the code reads, loads the designer data, and registers the scene
// builders.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Assembles by hand everything a launched game would already have in memory, and registers how
/// each scene is built when it is loaded.
/// </summary>
public static class GameBuilder
{
    // Small widgets a scene holds inside a screen; FillWidgets makes a child for each null field.
    private static readonly Type[] Widgets =
    {
        typeof(PopupWindow), typeof(DescriptionPanel), typeof(BehaviorDescription), typeof(BehaviorList),
        typeof(SchedulePanel), typeof(MilestoneWindow), typeof(SkillGetWindow), typeof(BehaviorGuage),
        typeof(AchievementBubble), typeof(QuotaBubble), typeof(ChibiChara), typeof(BlinkIcon),
        typeof(MinigameHelp), typeof(Telop), typeof(ContinueBubble), typeof(InfoBubble), typeof(DialogBox),
        typeof(DailyConfirmWindow), typeof(DailySchedulePanel)
    };

    // Builds the game and shows the title. A seed makes the run repeatable.
    public static GameController Build(int seed = 0)
    {
        // Clears whatever a previous Build left in the engine, so Build can be called again for a
        // fresh game.
        Engine.Reset();
        // Seeded before any component exists, so every random draw from here on follows from the
        // seed. With the default seed 0, two runs given the same commands produce the same output.
        UnityEngine.Random.InitState(seed);
        // The events are registered before any animated widget is created, so each clip's trigger
        // finds its timed calls.
        RegisterAnimationEvents();

        GameObject root = new GameObject("GameController");
        // The root stays inactive while it is being wired. As in the engine, its components'
        // activation callbacks then wait until SetActive(true) near the end, when every manager,
        // the data and the UI are in place.
        root.SetActive(false);
        GameController gc = root.AddComponent<GameController>();
        // Four meter colours running from red through orange and yellow to green.
        Inspector.Set(gc, "meterColorsPrivate", new[] { Color.red, new Color(1f, 0.5f, 0f, 1f), new Color(1f, 1f, 0f, 1f), new Color(0f, 1f, 0f, 1f) });
        // Ten category colours, all white. The count matches the ten category names and the ten
        // icons given to the behavior manager below.
        Color[] categoryColors = new Color[10];
        for (int i = 0; i < categoryColors.Length; i++) categoryColors[i] = Color.white;
        Inspector.Set(gc, "categoryColorsPrivate", categoryColors);
        Inspector.Set(gc, "textColorsPrivate", new[] { Color.black, Color.red, Color.gray, Color.yellow });
        // Five empty save slots. SaveMenu's textSlots is filled with five texts to match.
        gc.slotDatas = new SlotData[5];
        for (int i = 0; i < gc.slotDatas.Length; i++) gc.slotDatas[i] = new SlotData();

        // FillWidgets is called here without the Widgets list, unlike the other calls.
        gc.soundManager = Inspector.FillWidgets(root.AddComponent<SoundManager>());
        gc.variableManager = root.AddComponent<VariableManager>();
        gc.charaManager = root.AddComponent<CharaManager>();
        gc.parameterManager = root.AddComponent<ParameterManager>();
        gc.behaviorManager = root.AddComponent<BehaviorManager>();
        gc.behaviorManager.categorieNames = new[] { "生理", "娯楽", "家事", "身繕い", "回復", "R18", "外出", "自己改善", "バイト", "イベント" };
        gc.behaviorManager.categoryIcons = new Sprite[10];
        gc.skillManager = root.AddComponent<SkillManager>();
        gc.jobManager = root.AddComponent<JobManager>();
        gc.itemManager = root.AddComponent<ItemManager>();
        gc.scheduleManager = root.AddComponent<ScheduleManager>();
        gc.storage = root.AddComponent<Storage>();
        gc.shopManager = root.AddComponent<ShopManager>();
        gc.destinationManager = root.AddComponent<DestinationManager>();
        gc.achievementManager = root.AddComponent<AchievementManager>();
        gc.eventManager = root.AddComponent<EventManager>();
        gc.movieManager = root.AddComponent<MovieManager>();
        gc.milestoneManager = root.AddComponent<MilestoneManager>();
        gc.infoManager = root.AddComponent<InfoManager>();
        gc.scenarioManager = root.AddComponent<ScenarioManager>();
        // The one mini-game prefab the data names.
        GameObject miniGame = Prefab<MiniGame>("MiniGameTyping");
        miniGame.GetComponent<MiniGame>().type = MiniGame.TYPE.TYPING;
        DesignerData.Prefabs["MiniGameTyping"] = miniGame;
        // The travel animation the destinations share: no art, but it slides in and out.
        DesignerData.Prefabs["TravelAnimation"] = Prefab<BehaviorAnimation>("TravelAnimation");
        // This has to come before BuildUI, which reads the loaded parameters, destinations and
        // bills to decide how many meters, sets, buttons and bill icons to make.
        DesignerData.LoadInto(gc);

        // The scenario manager's private references are set only after this call, because the UI
        // manager they point to does not exist until then.
        gc.uiManager = BuildUI(root.transform, gc);
        Inspector.Set(gc.scenarioManager, "gameController", gc);
        Inspector.Set(gc.scenarioManager, "uiManager", gc.uiManager);
        Inspector.Set(gc.scenarioManager, "variableManager", gc.variableManager);

        // Each builder runs only when its scene is loaded. Nothing here builds a scene in advance.
        SceneManager.RegisterBuilder("TopScene", () => BuildScene<TopScene>("TopScene", GameController.SCENE_TYPE.TOP));
        SceneManager.RegisterBuilder("ConversationScene", () => BuildScene<ConversationScene>("ConversationScene", GameController.SCENE_TYPE.CONVERSATION, scene =>
        {
            // The conversation scene gets a text-only row for its options. Its selection panel
            // starts hidden.
            Inspector.Set(scene, "optionPrefab", TextPrefab("Option"));
            Inspector.Get<GameObject>(scene, "selectionPanel").SetActive(false);
        }));
        SceneManager.RegisterBuilder("LifeScene", () => BuildScene<LifeScene>("LifeScene", GameController.SCENE_TYPE.LIFE, scene =>
        {
            // Three transport-animation slots, all left null, since no art ships for them.
            Inspector.Set(scene, "transportAnimations", new GameObject[3]);
        }));

        // Activating the root now runs the components' activation callbacks with every field
        // already set.
        root.SetActive(true);
        SceneManager.LoadScene("TopScene");
        // One frame is run, so the title scene is built and showing before the controller is
        // returned.
        Engine.Step();
        return gc;
    }

    // The animation events the clips would send (GameObject or component name, trigger, method, seconds).
    private static void RegisterAnimationEvents()
    {
        // The chibi's Appear clip calls OnAnimationHalfEnd after 1.0 s and OnAnimationEnd after
        // 2.0 s. The other entries follow the same name, trigger, method, seconds pattern.
        Animator.RegisterEvent("ChibiChara", "Appear", "OnAnimationHalfEnd", 1.0f);
        Animator.RegisterEvent("ChibiChara", "Appear", "OnAnimationEnd", 2.0f);
        Animator.RegisterEvent("AchievementBubble", "Show", "OnAnimationEnd", 2.0f);
        Animator.RegisterEvent("ContinueBubble", "Show", "OnAnimationEnded", 1.5f);
        Animator.RegisterEvent("InfoBubble", "Show", "OnAnimationEnded", 2.0f);
        Animator.RegisterEvent("BlinkIcon", "Empty", "PlaySound", 0.5f);
    }

    private static T Add<T>(Transform parent, string name = null) where T : MonoBehaviour
    {
        // With no name given, the object takes the component's type name, so Add<TimeUI>(t) makes
        // a child called TimeUI.
        GameObject go = new GameObject(name ?? typeof(T).Name);
        // Passing false keeps the child's local placement rather than its world placement.
        go.transform.SetParent(parent, false);
        return Inspector.FillWidgets(go.AddComponent<T>(), Widgets);
    }

    // Moves the objects of the owner's widget fields (an array's elements too) under the parent, as the scene nests them.
    private static void Under(Transform parent, UnityEngine.Component owner, params string[] fields)
    {
        foreach (string field in fields)
        {
            // A single value is wrapped in a one-element array, so plain fields and array fields
            // share one loop. A null entry, or one that is neither a GameObject nor a Component,
            // is left where it is.
            object value = Inspector.Get(owner, field);
            foreach (object widget in value as Array ?? new[] { value })
            {
                (widget as GameObject)?.transform.SetParent(parent, false);
                (widget as UnityEngine.Component)?.transform.SetParent(parent, false);
            }
        }
    }

    // A list row: a prefab holding the component, filled like a scene's row.
    private static GameObject Prefab<T>(string name) where T : MonoBehaviour
    {
        // Made through Engine.CreatePrefab so that lists can instantiate it like a scene's row.
        // Its widget fields are filled the same way as a scene object's.
        GameObject prefab = Engine.CreatePrefab(name);
        Inspector.FillWidgets(prefab.AddComponent<T>(), Widgets);
        return prefab;
    }

    // A row that is only a text.
    private static GameObject TextPrefab(string name)
    {
        // A prefab holding only a TextMeshPro text, for list rows the screens fill with a string.
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<TMPro.TextMeshProUGUI>();
        return prefab;
    }

    /// <summary>
    /// Builds each screen, fills its arrays and private fields, nests widgets the way a scene does,
    /// and leaves every screen hidden.
    /// </summary>
    private static UIManager BuildUI(Transform parent, GameController gc)
    {
        UIManager ui = Add<UIManager>(parent);
        Transform t = ui.transform;

        // The life screen is built first. Its meters are made from the parameters that LoadInto
        // has just filled.
        ui.lifeUI = BuildLifeUI(t, gc);

        ui.behaviorUI = Add<BehaviorUI>(t);
        Inspector.Set(ui.behaviorUI, "baseWindow", Add<SlideWindow>(ui.behaviorUI.transform, "baseWindow"));
        Inspector.Set(ui.behaviorUI, "selectWindow", Add<SlideWindow>(ui.behaviorUI.transform, "selectWindow"));
        // Nine category icons and twelve behavior buttons. FillArray's third argument gives the
        // element type when it differs from the field's declared type.
        Inspector.FillArray(ui.behaviorUI, "categoryIcons", 9);
        Inspector.FillArray(ui.behaviorUI, "buttons", 12, typeof(IconButton));
        // The categories and history sit in the base window, a category's behaviors in the select window.
        Under(Inspector.Get<SlideWindow>(ui.behaviorUI, "baseWindow").transform, ui.behaviorUI, "categoryIcons", "jobButton", "historyBase");
        Under(Inspector.Get<SlideWindow>(ui.behaviorUI, "selectWindow").transform, ui.behaviorUI, "behaviorTitle", "behaviorIcon", "buttons");
        // Empty named objects that the tutorial mask looks up by name.
        Targets(ui.behaviorUI, "UpperLevelButton", "BehaviorCancelButton");
        Inspector.Set(ui.behaviorUI, "historyItemPrefab", Prefab<HistoryItem>("HistoryItem"));
        BehaviorList behaviorList = Inspector.Get<BehaviorList>(ui.behaviorUI, "behaviorList");
        // The popup window is added to the behavior list's own object, rather than to a separate
        // child.
        Inspector.Set(behaviorList, "popupWindow", behaviorList.gameObject.AddComponent<PopupWindow>());
        Inspector.Set(behaviorList, "buttonPrefab", Prefab<BehaviorListButton>("BehaviorListButton"));
        // A set for each parameter that has related ones: those whose basicType names it, and each
        // room's mess under the room mess (ParameterManager.UpdateBasicParameters).
        var parameterSets = new System.Collections.Generic.List<ParameterSet>();
        // For each parameter, a set is made from the parameters whose basicType names it. For
        // example, if two parameters both have basicType X, the X parameter gets a set of those
        // two types with two name texts. ROOM_MESS always gets the four area messes instead.
        foreach (Parameter parameter in gc.parameterManager.parameters)
        {
            Parameter.TYPE[] related = parameter.type == Parameter.TYPE.ROOM_MESS
                ? new[] { Parameter.TYPE.LIVING_MESS, Parameter.TYPE.KITCHEN_MESS, Parameter.TYPE.BATH_MESS, Parameter.TYPE.TOILET_MESS }
                : Array.ConvertAll(Array.FindAll(gc.parameterManager.parameters, p => p.basicType == parameter.type && p != parameter), p => p.type);
            // A parameter with no related parameters gets no set at all.
            if (related.Length == 0) continue;
            ParameterSet parameterSet = Add<ParameterSet>(behaviorList.transform, "ParameterSet" + parameter.type);
            parameterSet.paramType = parameter.type;
            Inspector.Set(parameterSet, "paramTypes", related);
            Inspector.FillArray(parameterSet, "textNames", related.Length);
            parameterSets.Add(parameterSet);
        }
        Inspector.Set(behaviorList, "parameterSets", parameterSets.ToArray());
        // Both description widgets, the behavior screen's and the behavior list's, get the same
        // four infra slots and eight gauges.
        foreach (BehaviorDescription description in new[] { Inspector.Get<BehaviorDescription>(ui.behaviorUI, "description"), Inspector.Get<BehaviorDescription>(behaviorList, "description") })
        {
            Inspector.FillArray(description, "descInfras", 4);
            Inspector.FillArray(description, "paramGuages", 8, typeof(ParamGuage));
        }

        ItemUI itemUI = Add<ItemUI>(t);
        // Seven tab colours, seven tab buttons and seven labels. Label indexes the texts by the
        // button count, so the two lengths must match.
        Inspector.Set(itemUI, "tabColors", new[] { Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white });
        Inspector.FillArray(itemUI, "tabButtons", 7);
        Label(itemUI, "tabButtons", new[] { "食べ物", "飲み物", "食材", "服", "化粧品", "エッチなトイ", "萌え系グッズ" });
        Inspector.Set(itemUI, "itemButtonPrefab", Prefab<ItemButton>("ItemButton"));

        GoOutUI goOutUI = Add<GoOutUI>(t);
        // Buttons for the places one goes out to, the first five Destination types.
        Inspector.FillArray(goOutUI, "buttons", 5);
        // Indexed by (int)Destination.type. If two destinations share a type, the later one wins.
        // A type of 11 or more would throw here.
        Behavior[] goOutBehaviors = new Behavior[11];
        foreach (Destination destination in gc.destinationManager.destinations)
        {
            goOutBehaviors[(int)destination.type] = destination.relatedBehavior;
        }
        Inspector.Set(goOutUI, "behaviors", goOutBehaviors);
        // Label stops at the five buttons, so only the first five entries get a label. An empty
        // slot gets an empty text.
        Label(goOutUI, "buttons", Array.ConvertAll(goOutBehaviors, b => b != null ? b.name : ""));

        CalendarUI calendarUI = Add<CalendarUI>(t);
        Inspector.Set(calendarUI, "slideWindow", Add<SlideWindow>(calendarUI.transform, "slideWindow"));
        // FillArray returns the array it created, so the elements can be reparented below.
        UnityEngine.UI.Button[] dayButtons = (UnityEngine.UI.Button[])Inspector.FillArray(calendarUI, "dayButtons", 42);
        TMPro.TMP_Text[] dayTexts = (TMPro.TMP_Text[])Inspector.FillArray(calendarUI, "dayTexts", 42);
        Inspector.FillArray(calendarUI, "dots", GameController.MAX_MONTH);
        // One icon per loaded bill. Because LoadInto sorted the bills by Bill.TYPE, icon i belongs
        // to gc.bills[i].
        Transform[] billIcons = (Transform[])Inspector.FillArray(calendarUI, "bills", gc.bills.Length);
        // Each day's number sits on its button.
        for (int i = 0; i < dayTexts.Length; i++)
        {
            // Relies on dayButtons and dayTexts having the same length of 42.
            dayTexts[i].transform.SetParent(dayButtons[i].transform, false);
        }
        // A bill's state shows while the pointer is on its icon.
        for (int i = 0; i < billIcons.Length; i++)
        {
            // The description is made as a child of the icon and starts hidden. Only the hover
            // trigger shows it.
            BillDescription description = Add<BillDescription>(billIcons[i], "BillDescription");
            Inspector.Set(description, "bill", gc.bills[i]);
            description.gameObject.SetActive(false);
            EventTrigger hover = billIcons[i].gameObject.AddComponent<EventTrigger>();
            // Entry 0 is the enter entry and entry 1 the exit entry, because of the order they are
            // added in. The listeners below index them that way. From a typed command this is
            // EventTrigger#n OnPointerEnter Left.
            hover.triggers.Add(new EventTrigger.Entry { eventID = EventTrigger.EventTriggerType.PointerEnter });
            hover.triggers[0].callback.AddListener(data => description.Show());
            hover.triggers.Add(new EventTrigger.Entry { eventID = EventTrigger.EventTriggerType.PointerExit });
            hover.triggers[1].callback.AddListener(data => description.Hide());
        }
        Inspector.Set(calendarUI, "dotColor", Color.red);
        // The neighbouring months' names sit on the buttons that move to them.
        Inspector.Get<TMPro.TMP_Text>(calendarUI, "textPrev").transform.SetParent(Inspector.Get<GameObject>(calendarUI, "buttonPrev").transform, false);
        Inspector.Get<TMPro.TMP_Text>(calendarUI, "textNext").transform.SetParent(Inspector.Get<GameObject>(calendarUI, "buttonNext").transform, false);

        AbilityUI abilityUI = Add<AbilityUI>(t);
        // Each list screen gets its own row prefab: a component row or a text-only row.
        Inspector.Set(abilityUI, "AbilityItemPrefab", Prefab<AbilityItem>("AbilityItem"));
        AchievementUI achievementUI = Add<AchievementUI>(t);
        Inspector.Set(achievementUI, "AchievementItemPrefab", Prefab<AchievementItem>("AchievementItem"));

        JobUI jobUI = Add<JobUI>(t);
        Inspector.Set(jobUI, "jobItemPrefab", TextPrefab("JobItem"));
        SkillUI skillUI = Add<SkillUI>(t);
        Inspector.Set(skillUI, "skillItemPrefab", TextPrefab("SkillItem"));
        RecipeUI recipeUI = Add<RecipeUI>(t);
        Inspector.Set(recipeUI, "recipeItemPrefab", TextPrefab("RecipeItem"));
        ShopUI shopUI = Add<ShopUI>(t);
        Inspector.Set(shopUI, "shopItemPrefab", TextPrefab("ShopItem"));
        Targets(shopUI, "ShopCloseButton");
        Targets(calendarUI, "CalendarCloseButton");

        ui.timeUI = Add<TimeUI>(t);
        Inspector.Set(ui.timeUI, "bandPrefab", Prefab<TimeBandIcon>("TimeBandIcon"));
        Targets(ui.timeUI, "TimeOkButton");
        // The picker's texts are nested under its base, so showing or hiding the base also shows
        // or hides them.
        Under(Inspector.Get<GameObject>(ui.timeUI, "pickerBase").transform, ui.timeUI, "textBehavior", "textRange", "textPriority");
        TimeTableUI timeTableUI = Add<TimeTableUI>(t);
        Inspector.Set(timeTableUI, "dailyItemPrefab", TextPrefab("DailyItem"));
        Targets(timeTableUI, "DailyAddButton", "DailyOkButton", "DailyCloseButton");
        Under(Inspector.Get<GameObject>(timeTableUI, "pickerBase").transform, timeTableUI, "textPicker");
        DailySchedulePanel dailySchedulePanel = Inspector.Get<DailySchedulePanel>(timeTableUI, "dailySchedulePanel");
        // These texts are moved into the description panel held by the daily schedule panel.
        Under(Inspector.Get<DescriptionPanel>(dailySchedulePanel, "descriptionPanel").transform, dailySchedulePanel, "textName", "textStart", "textEnd", "textWeekday");
        DailyConfirmWindow dailyConfirmWindow = Inspector.Get<DailyConfirmWindow>(timeTableUI, "dailyConfirmWindow");
        Inspector.FillArray(dailyConfirmWindow, "toggleDays", 7);
        Targets(dailyConfirmWindow, "ConfirmOkButton");
        Under(Inspector.Get<GameObject>(dailyConfirmWindow, "daysBase").transform, dailyConfirmWindow, "toggleDays");
        // The listener ignores the new value and calls OnToggleWeekday on every change.
        Inspector.Get<UnityEngine.UI.Toggle>(dailyConfirmWindow, "toggleWeekday").onValueChanged.AddListener(on => dailyConfirmWindow.OnToggleWeekday());
        for (int i = 0; i < 7; i++)
        {
            // Seven weekday buttons, indices 0 to 6, each pointing back to the timetable. No field
            // here keeps them; commands reach them as ExclusiveButton#n while the timetable is
            // active.
            ExclusiveButton weekday = Add<ExclusiveButton>(timeTableUI.transform, "Weekday" + i);
            Inspector.Set(weekday, "timeTableUI", timeTableUI);
            Inspector.Set(weekday, "index", i);
        }

        SystemMenu systemMenu = Add<SystemMenu>(t);
        SaveMenu saveMenu = Add<SaveMenu>(t);
        Inspector.FillArray(saveMenu, "textSlots", 5);
        MessageWindow messageWindow = Add<MessageWindow>(t);
        MoneyWindow moneyWindow = Add<MoneyWindow>(t);
        ui.yesNoWindow = Add<YesNoWindow>(t);

        GuideUI guideUI = Add<GuideUI>(t);
        // Twenty-four guide slots.
        Inspector.FillArray(guideUI, "guides", 24);
        // The guide's art, as a text the screen command prints while the guide shows.
        GameObject guideLabel = new GameObject("label");
        guideLabel.transform.SetParent(guideUI.transform, false);
        guideLabel.AddComponent<TMPro.TextMeshProUGUI>().text = "ガイド";
        ui.uiEffect = Add<UIEffect>(t);
        // One effect slot per EX_TYPE value, so an effect can be indexed by its enum value.
        Inspector.FillArray(ui.uiEffect, "effects", Enum.GetValues(typeof(UIEffect.EX_TYPE)).Length);
        ui.uiMask = Add<UIMask>(t);
        MaskPanel maskPanel = Add<MaskPanel>(t);
        Fader fader = Add<Fader>(t);

        ui.conversationUI = BuildConversationUI(t);
        // Private fields of the UI manager are set through Inspector. Its public fields were
        // assigned directly above.
        Inspector.Set(ui, "itemUI", itemUI);
        Inspector.Set(ui, "goOutUI", goOutUI);
        Inspector.Set(ui, "calendarUI", calendarUI);
        Inspector.Set(ui, "abilityUI", abilityUI);
        Inspector.Set(ui, "achievementUI", achievementUI);
        Inspector.Set(ui, "jobUI", jobUI);
        Inspector.Set(ui, "skillUI", skillUI);
        Inspector.Set(ui, "recipeUI", recipeUI);
        Inspector.Set(ui, "shopUI", shopUI);
        Inspector.Set(ui, "timeTableUI", timeTableUI);
        Inspector.Set(ui, "systemMenu", systemMenu);
        Inspector.Set(ui, "saveMenu", saveMenu);
        Inspector.Set(ui, "messageWindow", messageWindow);
        Inspector.Set(ui, "moneyWindow", moneyWindow);
        Inspector.Set(ui, "guideUI", guideUI);
        Inspector.Set(ui, "maskPanel", maskPanel);
        Inspector.Set(ui, "fader", fader);

        // Screens start hidden; their Show activates them.
        foreach (MonoBehaviour screen in new MonoBehaviour[] { ui.lifeUI, ui.behaviorUI, itemUI, goOutUI, calendarUI,
            abilityUI, achievementUI, jobUI, skillUI, recipeUI, shopUI, ui.timeUI, timeTableUI,
            systemMenu, saveMenu, messageWindow, moneyWindow, ui.yesNoWindow, guideUI, dailyConfirmWindow })
        {
            screen.gameObject.SetActive(false);
        }
        // The effects are hidden one by one, since the UIEffect object itself stays active.
        foreach (GameObject effect in Inspector.Get<GameObject[]>(ui.uiEffect, "effects"))
        {
            effect.SetActive(false);
        }
        // The mask panel is hidden separately, since it is not in the screens list above.
        maskPanel.gameObject.SetActive(false);
        return ui;
    }

    // Controls the tutorial's mask finds by name (UIManager.ShowUIMask), as the scene names them.
    private static void Targets(UnityEngine.Component screen, params string[] names)
    {
        foreach (string name in names)
        {
            // Each name becomes an empty child object with no component. Only its name and its
            // place under the screen matter.
            new GameObject(name).transform.SetParent(screen.transform, false);
        }
    }

    // The labels a scene's buttons carry, as texts the screen command prints.
    private static void Label(MonoBehaviour screen, string field, string[] texts)
    {
        // Assumes the field is already filled and that texts has at least as many entries as there
        // are buttons.
        UnityEngine.UI.Button[] buttons = Inspector.Get<UnityEngine.UI.Button[]>(screen, field);
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject label = new GameObject("label");
            label.transform.SetParent(buttons[i].transform, false);
            label.AddComponent<TMPro.TextMeshProUGUI>().text = texts[i];
        }
    }

    /// <summary>
    /// Builds a meter and a description panel for each shown parameter, in parameter order, so
    /// meter i and panel i describe the same parameter.
    /// </summary>
    private static LifeUI BuildLifeUI(Transform parent, GameController gc)
    {
        LifeUI lifeUI = Add<LifeUI>(parent);
        // One meter per parameter; the four area messes show at the ROOM_MESS meter.
        var meters = new System.Collections.Generic.List<MeterBar>();
        var panels = new System.Collections.Generic.List<ParamDescPanel>();
        foreach (Parameter parameter in gc.parameterManager.parameters)
        {
            switch (parameter.type)
            {
                case Parameter.TYPE.LIVING_MESS:
                case Parameter.TYPE.KITCHEN_MESS:
                case Parameter.TYPE.BATH_MESS:
                case Parameter.TYPE.TOILET_MESS:
                    // The four area messes get no meter of their own.
                    continue;
            }
            MeterBar meter = Add<MeterBar>(lifeUI.transform, "Meter" + parameter.type);
            meter.parameter = parameter;
            // Counted over the meters actually made: the first is not alternate, the second is,
            // the third is not, and so on.
            meter.alternate = meters.Count % 2 == 1;
            meters.Add(meter);
            // ROOM_MESS gets the room-mess panel, which covers the four skipped areas. Every other
            // parameter gets a plain panel.
            panels.Add(parameter.type == Parameter.TYPE.ROOM_MESS
                ? Add<RoomMessDescPanel>(lifeUI.transform, "Desc" + parameter.type)
                : Add<ParamDescPanel>(lifeUI.transform, "Desc" + parameter.type));
        }
        Inspector.Set(lifeUI, "meters", meters.ToArray());
        Inspector.Set(lifeUI, "descriptionPanels", panels.ToArray());
        Inspector.FillArray(lifeUI, "playButtonImages", 4);
        Inspector.FillArray(lifeUI, "quotaInfos", 3, typeof(QuotaInfo));
        Inspector.Set(lifeUI, "parameterBubblePrefab", Prefab<ParameterBubble>("ParameterBubble"));
        Inspector.Set(lifeUI, "xpBubblePrefab", Prefab<XPBubble>("XPBubble"));
        // Four empty sprite slots.
        Inspector.Set(Inspector.Get<ChibiChara>(lifeUI, "chibiChara"), "sprites", new Sprite[4]);
        // The countdown sits in the wait-command window.
        Transform waitCommandWindow = Inspector.Get<PopupWindow>(lifeUI, "waitCommandWindow").transform;
        // The countdown text and gauge are moved into the wait-command window, so they show and
        // hide with it.
        Inspector.Get<TMPro.TMP_Text>(lifeUI, "textRemain").transform.SetParent(waitCommandWindow, false);
        Inspector.Get<UnityEngine.UI.Slider>(lifeUI, "waitCommandGuage").transform.SetParent(waitCommandWindow, false);
        Inspector.Get<TMPro.TMP_Text>(lifeUI, "textBill").transform.SetParent(Inspector.Get<PopupWindow>(lifeUI, "billPanel").transform, false);
        // Windows and slots that their Show activates.
        foreach (string field in new[] { "milestoneWindow", "skillGetWindow", "quotaBubble", "telop", "minigameHelp" })
        {
            ((MonoBehaviour)Inspector.Get(lifeUI, field)).gameObject.SetActive(false);
        }
        // All three quota slots start hidden.
        foreach (QuotaInfo quotaInfo in Inspector.Get<QuotaInfo[]>(lifeUI, "quotaInfos"))
        {
            quotaInfo.gameObject.SetActive(false);
        }
        // The buttons the tutorial highlights by name.
        Targets(lifeUI, "BehaviorButton", "GoOutButton", "DailyButton", "CalenderButton");
        return lifeUI;
    }

    private static ConversationUI BuildConversationUI(Transform parent)
    {
        ConversationUI cui = Add<ConversationUI>(parent);
        GameObject charaLayer = Inspector.Get<GameObject>(cui, "charaLayer");
        // One figure prefab per FIGURE_TYPE value, made anew for each character.
        int figures = Enum.GetValues(typeof(ConversationChara.FIGURE_TYPE)).Length;
        ConversationChara[] charas = new ConversationChara[3];
        for (int i = 0; i < charas.Length; i++)
        {
            charas[i] = Add<ConversationChara>(charaLayer.transform, "Chara" + i);
            // Character i gets direction i. Character 1 starts at -1200 and settles at -400 (-300
            // for fixPos2). Character 2 mirrors that on the positive side. Character 0 starts at
            // 1200 and settles at 0.
            charas[i].direction = (GameController.DIRECTION2D)i;
            Inspector.Set(charas[i], "startPos", i == 1 ? -1200f : 1200f);
            Inspector.Set(charas[i], "fixPos", i == 0 ? 0f : (i == 1 ? -400f : 400f));
            Inspector.Set(charas[i], "fixPos2", i == 0 ? 0f : (i == 1 ? -300f : 300f));
            GameObject[] figurePrefabs = new GameObject[figures];
            for (int f = 0; f < figures; f++)
            {
                figurePrefabs[f] = Prefab<ConversationFigure>("Figure" + f);
                figurePrefabs[f].GetComponent<ConversationFigure>().figureType = (ConversationChara.FIGURE_TYPE)f;
            }
            Inspector.Set(charas[i], "figurePrefabs", figurePrefabs);
            // Characters, the layer, the system buttons, the slide panel and the dialog box all
            // start hidden.
            charas[i].gameObject.SetActive(false);
        }
        Inspector.Set(cui, "charas", charas);
        charaLayer.SetActive(false);
        Inspector.Get<GameObject>(cui, "systemButtons").SetActive(false);
        Inspector.Get<GameObject>(cui, "slidePanel").SetActive(false);
        cui.dialogBox.gameObject.SetActive(false);
        return cui;
    }

    // A scene's root object, named as GameController finds it, with its SceneBase.
    private static void BuildScene<T>(string name, GameController.SCENE_TYPE type, Action<T> setup = null) where T : SceneBase
    {
        // The object is named as GameController looks it up, so the name passed in must match the
        // registered scene name.
        GameObject go = new GameObject(name);
        // Kept inactive while its fields, scene type and setup are applied. It is activated only
        // once all of them are in place.
        go.SetActive(false);
        T scene = Inspector.FillWidgets(go.AddComponent<T>(), Widgets);
        scene.sceneType = type;
        setup?.Invoke(scene);
        go.SetActive(true);
    }
}
