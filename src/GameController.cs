/*
 * Holds the game's shared state as a persistent singleton (money, XP, a calendar counted in
 * half-hour time cells, current behavior and job, bills and infrastructure flags) and drives the
 * managers it references. Scene changes run through ChangeSceneTo or LoadScene and the uiManager
 * fade callbacks; SetCurScene initializes the loaded scene and runs the pending scene callback,
 * and OnFadeInEnded starts it. IncrementTime and AddTime roll days and months, rerun UpdateBills
 * and prune old schedules. Parameter effects go through the Collect helpers into change bubbles.
 * Scenario endings go through endScenarioCallback, one shared slot that each assignment replaces.
 * Settings and slots are saved as files under persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : SingletonMonoBehaviour<GameController>, global::FadeOwner
{
	/// <summary>
	/// Scene names indexed by (int)SCENE_TYPE, so entries must stay in enum order; ChangeSceneTo
	/// and LoadScene return without doing anything for a type whose index is at or past the end of
	/// this array, so an enum value added without a name here is ignored.
	/// </summary>
	string[] sceneNames = new string[]
	{
		"",
		"TopScene",
		"ConversationScene",
		"LifeScene",
		"AnimeTestScene"
	};

	/// <summary>
	/// Combined with Application.persistentDataPath in Initialize, SaveUserData and LoadUserData;
	/// the GameData name below is the base that GetDataSlotName extends with a slot number.
	/// </summary>
	private readonly string USERDATA_FILENAME = "UserData";
	private readonly string GAMEDATA_FILENAME = "GameData";

	public enum SCENE_TYPE
	{
		NONE,
		TOP,
		CONVERSATION,
		LIFE,
		ANIME_TEST
	}

	public SettingsData settingsData = new SettingsData();

	/// <summary>
	/// Inspector copy of the meter colors; Awake copies it into the static meterColors so static
	/// code can read the colors without an instance.
	/// </summary>
	[SerializeField]
	private Color[] meterColorsPrivate;
	/// <summary>
	/// Static, so it stays null until Awake of an instance has run.
	/// </summary>
	public static Color[] meterColors;

	/// <summary>
	/// Copied into the static categoryColors in Awake; the GetCategoryColor overloads index it by
	/// (int)Behavior.CATEGORY, so it needs one color per category in enum order.
	/// </summary>
	[SerializeField]
	private Color[] categoryColorsPrivate;
	public static Color[] categoryColors;

	public enum TEXT_COLOR_TYPE
	{
		NORMAL,
		SUNDAY,
		DISABLED,
		SELECTED
	}

	/// <summary>
	/// Copied into the static textColors in Awake, the same way as the other two color arrays.
	/// </summary>
	[SerializeField]
	private Color[] textColorsPrivate;
	public static Color[] textColors;

	public FunctionManager functionManager = new FunctionManager();

	public static bool IS_DEBUG = false;

	/// <summary>
	/// With IS_DEMO on, CheckDemoEnding stops time advance and plays the demo ending once totalDay
	/// reaches DEMO_TOTAL_DAYS.
	/// </summary>
	public static bool IS_DEMO = true;
	/// <summary>
	/// Read by OnNewGame: when true, a new game sets isTutorial and starts the prologue scenario.
	/// </summary>
	public static bool TUTORIAL_AVAILABLE = true;
	public static int DEMO_TOTAL_DAYS = 30;

	/// <summary>
	/// CheckVersion accepts any value at or above FIRST_VERSION_NUMBER; with both set to 0, every
	/// non-negative version passes.
	/// </summary>
	public static int VERSION_NUMBER = 0;
	public static int FIRST_VERSION_NUMBER = 0;

	/// <summary>
	/// Full-screen resolution used by SetFullScreen. The halves are computed from the float copies
	/// when the type is initialized, so a later change to any of these fields does not update them.
	/// </summary>
	public static int SCREEN_WIDTH = 1440;
	public static int SCREEN_HEIGHT = 1080;
	public static float SCREEN_WIDTH_F = 1440.0f;
	public static float SCREEN_HEIGHT_F = 1080.0f;
	public static float SCREEN_WIDTH_HALF = SCREEN_WIDTH_F / 2.0f;
	public static float SCREEN_HEIGHT_HALF = SCREEN_HEIGHT_F / 2.0f;
	/// <summary>
	/// Resolution used by SetFullScreen(false) for windowed mode.
	/// </summary>
	public static int WINDOWED_WIDTH = 960;
	public static int WINDOWED_HEIGHT = 720;

	public static float SCENE_CHANGE_FADE_DURATION = 0.5f;	// シーン遷移終了まで
	public static float SLEEP_FADE_DURATION = 2.5f;		// 睡眠中の暗転の長さ

	public static int ID_LENGTH = 8;

	/// <summary>
	/// The calendar: 30-day months and 48 cells a day at 2 cells an hour, so one cell is half an
	/// hour. TIMECELLS_IN_DAY is not derived from TIMECELLS_IN_HOUR, so the two must be changed
	/// together.
	/// </summary>
	public static int DAYS_IN_MONTH = 30;
	public static int TIMECELLS_IN_HOUR = 2;
	public static int TIMECELLS_IN_DAY = 48;
	/// <summary>
	/// Computed once at type initialization: 48 / 2 = 24.
	/// </summary>
	public static int TIMECELLS_IN_HALFDAY = TIMECELLS_IN_DAY / 2;

	public static int MAX_MONTH = 5;	// 全5月(0～4)
	/// <summary>
	/// Equals MAX_MONTH times DAYS_IN_MONTH, 5 × 30 = 150.
	/// </summary>
	public static int MAX_TOTAL_DAY = 150;

	/// <summary>
	/// Indexed directly by month in the formatting helpers, so a month of 5 or more throws an
	/// IndexOutOfRangeException.
	/// </summary>
	public static string[] MONTH_NAMES = { "I", "II", "III", "IV", "V" };
	/// <summary>
	/// Indexed by totalDay % 7 in GetCurWeekDay, so day 0 of the game, and every seventh day after
	/// it, is shown with the first name, Monday.
	/// </summary>
	public static string[] WEEKDAY_NAMES = {
		"月", "火", "水", "木", "金", "土", "日"
	};

	public static float[] METER_COLOR_ZONE = new float[] { 0.25f, 0.5f, 0.75f, 1.0f };

	/// <summary>
	/// TimeSelProgressToRatio divides timeSelProgress by TIME_SEL_RESOLUTION and
	/// RatioToTimeSelProgress multiplies back, so progress 50 is ratio 0.5 and ratio 0.25 is
	/// progress 25.
	/// </summary>
	public static float TIME_SEL_DURATION = 10.0f;
	public static float TIME_SEL_RESOLUTION = 100.0f;

	public static int MEDICAL_PRICE = 25000;

	public static int DISHES_FOR_COOK = 3;

	/// <summary>
	/// Indexed by (int)TRANFORM_TYPE in TransformNameByType, so its order must match WALK, BICYCLE,
	/// TRAIN.
	/// </summary>
	private static string[] transformNames = { "徒歩", "自転車", "電車" };
	public enum TRANFORM_TYPE
	{
		WALK,
		BICYCLE,
		TRAIN
	}
	public static string TransformNameByType(TRANFORM_TYPE type)
	{
		return transformNames[(int)type];
	}

	/// <summary>
	/// CENTER is an alias of FRONT (both 0), so the two cannot be told apart at run time; LEFT is 1
	/// and RIGHT is 2.
	/// </summary>
	public enum DIRECTION2D
	{
		FRONT,
		CENTER = FRONT,
		LEFT,
		RIGHT
	}

	// 画面サイズ
	// フルスクリーン←→ウィンドウ切り替え
	public void SetFullScreen(bool value)
	{
		// Switching the mode also switches the resolution: full screen uses SCREEN_WIDTH ×
		// SCREEN_HEIGHT and windowed uses WINDOWED_WIDTH × WINDOWED_HEIGHT.
		if (value)
		{
			Screen.SetResolution(SCREEN_WIDTH, SCREEN_HEIGHT, true);
		}
		else
		{
			Screen.SetResolution(WINDOWED_WIDTH, WINDOWED_HEIGHT, false);
		}
	}
	public bool IsFullScreen()
	{
		// Reads Unity's current state rather than settingsData; OnSettingsUpdated compares the two
		// before changing the mode.
		return Screen.fullScreen;
	}

	// UserData読み込みバージョン確認
	public static bool CheckVersion(int value)
	{
		return value >= FIRST_VERSION_NUMBER;
	}
	/// <summary>
	/// Per-slot save metadata (isSaved, date, day) that SaveGameData fills; SaveDataExist and
	/// GetDataSlotName assume five slots, indexes 0 to 4.
	/// </summary>
	public SlotData[] slotDatas;

	public SlotData GetSlotData(int index)
	{
		// An out-of-range index gives null instead of throwing.
		if (index < 0 || index >= slotDatas.Length)
		{
			return null;
		}
		return slotDatas[index];
	}

	public Infra GetInfra(Infra.TYPE type)
	{
		// Linear search that returns the first Infra with the requested type, or null when none
		// matches.
		foreach (Infra infra in infras)
		{
			if (infra.type == type)
			{
				return infra;
			}
		}
		return null;
	}

	// ゲームデータ

	public UIManager uiManager;
	public SoundManager soundManager;
	public ScenarioManager scenarioManager;
	public VariableManager variableManager;
	public CharaManager charaManager;
	public ParameterManager parameterManager;
	public BehaviorManager behaviorManager;
	public SkillManager skillManager;
	public JobManager jobManager;
	public ItemManager itemManager;
	public ScheduleManager scheduleManager;
	public Storage storage;
	public ShopManager shopManager;
	public DestinationManager destinationManager;
	public AchievementManager achievementManager;
	public EventManager eventManager;
	public MovieManager movieManager;
	public MilestoneManager milestoneManager;
	public InfoManager infoManager;

	// インフラ
	public Infra[] infras;
	/// <summary>
	/// Indexed by (int)Infra.TYPE in IsInfraAvailable and SetInfraAvailable, but by bill index in
	/// UpdateBills and PayBill, so bills, billInfos and Infra.TYPE must list the services in the
	/// same order.
	/// </summary>
	public bool[] infraAvailable = new bool[5];

	// 請求
	public Bill[] bills;
	public int maxGameRank = 0;

	// 各シーン
	public SCENE_TYPE curSceneType = SCENE_TYPE.TOP;
	/// <summary>
	/// Target of the scene change in progress; OnFadeOutEnded does nothing while it is NONE.
	/// </summary>
	public SCENE_TYPE nextSceneType = SCENE_TYPE.NONE;
	/// <summary>
	/// Scene left by the last ChangeSceneTo; BackToPreviewScene returns to it.
	/// </summary>
	public SCENE_TYPE prevSceneType = SCENE_TYPE.NONE;

	// 所持金
	public int curMoney = 0;
	/// <summary>
	/// Money before the latest change, set just before each change so the money windows can show
	/// the old amount next to curMoney.
	/// </summary>
	public int prevMoney = 0;

	// 経験値
	public int curXp = 0;

	// 現在/総エンゲージの日時
	public int curMonth = 0;
	/// <summary>
	/// Day within the month, 0 to 29; the string helpers show it plus one.
	/// </summary>
	public int curDayInMonth = 0;
	/// <summary>
	/// Days since the start; it drives the weekday, quota resets and schedule pruning.
	/// </summary>
	public int totalDay = 0;
	/// <summary>
	/// curTime is the cell within the day, 0 to 47. IncrementTime and AddTime raise it and
	/// totalTime together, so totalTime stays at totalDay × 48 + curTime when the two start in
	/// step, e.g. day 2 cell 10 is 106.
	/// </summary>
	public int curTime = 0;
	public int totalTime = 0;

	// ゲームのスピード
	public int timeScale = 1;

	// 予定画面の経過時間
	public int timeSelProgress = 0;

	public bool isTutorial = false;
	public bool isAbilityOpened = false;
	public bool isAchievementOpened = false;
	public bool isDailyScheduleOpened = false;

	/// <summary>
	/// Most recent first with no duplicates, kept that way by AddBehaviorToHistory; InitializeAll
	/// clears it.
	/// </summary>
	public List<Behavior.TYPE> behaviorHistory = new List<Behavior.TYPE>();

	// 現在の行動
	public Behavior curBehavior;
	// 1つ前の行動
	public Behavior prevBehavior;

	// 現在進行中のお仕事
	public Job curJob;

	// 現在進行中のMilestone
	public Milestone curMilestone;

	// 未達になったノルマ
	private string curScenarioName = "";
	/// <summary>
	/// Filled by IncrementTime from jobManager.ResetQuota at each day rollover and emptied by
	/// ShowNotAchievedMessage once it has listed them; AddTime does not add to it.
	/// </summary>
	public List<Job.TYPE> jobsNotAchieved = new List<Job.TYPE>();

	// チュートリアルのフラグ
	public int tutorialFlagIndex = -1;

	// 料理のレベル
	public int cookingLevel = 0;

	// 行動の終了・中断フラグ
	public bool isBehaviorEnded = false;
	/// <summary>
	/// Cleared together with isBehaviorEnded by InitializeAll and ResetAll.
	/// </summary>
	public bool isTerminationNeeded = false;

	// 日が変わったか
	public bool isNewDay = false;

	public bool isMinigameShown = false;

	// ロード直後かどうか
	public bool justLoaded = false;

	// スケジュールしたアイテムを使用しない指示
	public bool overrideSchedule = false;

	// UI制御
	public bool moneyWindowCloseAuto = false;
	public bool miniGameAvailable = false;

	// ミニゲーム種類の決定
	private int motivationForJob = 0;

	/// <summary>
	/// One abnormality is tracked at a time: CheckAbnormality sets it together with
	/// abnormalStartTime, a totalTime value, and CheckAbnormalityEnd clears it once the
	/// abnormality's duration has passed.
	/// </summary>
	public Abnormal.TYPE curAbnormalType = Abnormal.TYPE.NONE;
	public int abnormalStartTime = 0;

	/// <summary>
	/// Parallel to bills by index: billInfos[i] holds the payment state and lastPayedMonth of
	/// bills[i], and GetBillAtPayday maps back to bills through billType.
	/// </summary>
	public BillInfo[] billInfos;

    /// <summary>
    /// Guards Initialize so that the files and managers are set up once.
    /// </summary>
    private bool isInitialized = false;

    /// <summary>
    /// Copies each serialized color array element by element into its static counterpart; Awake
    /// runs before Start, so the static colors exist before Initialize runs.
    /// </summary>
    private void Awake()
    {
		meterColors = new Color[meterColorsPrivate.Length];
		for (int i = 0; i < meterColorsPrivate.Length; i++)
		{
			meterColors[i] = meterColorsPrivate[i];
		}
		categoryColors = new Color[categoryColorsPrivate.Length];
		for (int i = 0; i < categoryColorsPrivate.Length; i++)
		{
			categoryColors[i] = categoryColorsPrivate[i];
		}
		textColors = new Color[textColorsPrivate.Length];
		for (int i = 0; i < textColorsPrivate.Length; i++)
		{
			textColors[i] = textColorsPrivate[i];
		}
	}

	/// <summary>
	/// Defers setup to Initialize.
	/// </summary>
	void Start()
    {
		Initialize();
	}

    void Update()
    {
    }

	void Initialize()
	{
		// Runs before the guard, so every call marks the object to survive scene loads, while the
		// data setup below runs once.
		DontDestroyOnLoad(gameObject);

		if (isInitialized) return;

		// Volumes are reset first; OnSettingsUpdated below then applies the saved volumes on top.
		soundManager.ResetVolume();

		// 変数リスト(Scenario/variable.jsonから読む)
		JsonReader.ReadVariable("Scenario/variable", ref variableManager);

		// UserData(settingsDataなど)
		UserData userData = UserData.Load(Path.Combine(Application.persistentDataPath, USERDATA_FILENAME));
		// Without a readable file, the defaults in settingsData stay in place.
		if (userData != null)
		{
			userData.ReflectToParam(this);
		}

		// ゲームデータを最初に戻す
		parameterManager.ResetToInitialValue();

		// 処理途中のパラメータを設定
		OnSettingsUpdated(false);

		isInitialized = true;
	}

	public void SaveUserData()
	{
		// Builds a fresh snapshot from this controller on each call and overwrites the UserData
		// file.
		UserData userData = new UserData();

		userData.UpdateFromParam(this);

		userData.Save(Path.Combine(Application.persistentDataPath, USERDATA_FILENAME));
	}

	public void LoadUserData()
	{
		// The same load as in Initialize; when nothing is read, the current values stay.
		UserData userData = UserData.Load(Path.Combine(Application.persistentDataPath, USERDATA_FILENAME));
		if (userData != null)
		{
			userData.ReflectToParam(this);
		}
	}

	// データスロット
	public void SaveGameData(int index)
	{
		// Order: the slot file is written first, then the slot metadata is set in memory, then
		// SaveUserData writes the user file after that change. index must be a valid position in
		// slotDatas, which is indexed directly.
		GameData gameData = new GameData();

		// ゲームデータを構築・オブジェクトとして返す
		gameData.UpdateFromGame(this);

		// タイトルへ戻ったときのロードを考慮して、書き出し
		gameData.Save(Path.Combine(Application.persistentDataPath, GetDataSlotName(index)));

		// Stored as local time formatted by DateTime.ToString, so the text follows the current
		// culture.
		System.DateTime now = System.DateTime.Now;
		slotDatas[index].isSaved = true;
		slotDatas[index].date = now.ToString();
		slotDatas[index].day = totalDay;

		SaveUserData();
	}
	/// <summary>
	/// The default -1 makes GetDataSlotName return the base name: index 2 reads GameData2 and -1
	/// reads GameData.
	/// </summary>
	public void LoadGameData(int index = -1)
	{
		GameData gameData = GameData.Load(Path.Combine(Application.persistentDataPath, GetDataSlotName(index)));
		// When no data is read, nothing changes and no scene change starts.
		if (gameData != null)
		{
			// ロード時にセーブされているシーンに進むとき、現在のシーン終了処理
			if (curScene != null && !curScene.IsEnded())
			{
				// The current scene is wound down before RestoreToGame overwrites the state;
				// AboutToExitScene is called only if exiting has not already begun.
				if (!curScene.IsExiting())
				{
					curScene.AboutToExitScene();
				}
				curScene.ExitScene();
			}

			// 解析。ゲーム反映
			gameData.RestoreToGame(this);

			timeSelProgress = 0;

			// Skills restored as opened do not pass through UpdateSkillByTime, so the MAKEUP
			// behavior that unlocking MAKINGUP opens is reopened here.
			foreach (var skillInfo in skillManager.skillInfos)
			{
				if (skillInfo.isOpened && skillInfo.skill.type == Skill.TYPE.MAKINGUP)
				{
					behaviorManager.OpenBehavior(Behavior.TYPE.MAKEUP);
				}
			}

			milestoneManager.UpdateProgress();

			// The scene loaded is the restored curSceneType, loaded through SceneManager directly
			// rather than LoadScene. nextSceneType follows it, and justLoaded is set only when
			// that scene is LIFE.
			uiManager.FadeOut(SCENE_CHANGE_FADE_DURATION, delegate ()
			{
				SceneManager.LoadScene(sceneNames[(int)curSceneType]);
				nextSceneType = curSceneType;
				justLoaded = (curSceneType == SCENE_TYPE.LIFE);
				uiManager.FadeIn(SCENE_CHANGE_FADE_DURATION, delegate ()
				{
					OnFadeInEnded();
				});
			});
		}
	}

	public bool SaveDataExist(int index)
	{
		// Fixed bound of five slots, shared with GetDataSlotName; slotDatas must have at least
		// that many entries.
		if (index < 0 || index >= 5)
		{
			return false;
		}
		return slotDatas[index].isSaved;
	}

	public string GetDataSlotName(int index)
	{
		if (index >= 0 && index < 5)
		{
			// Slots 0 to 4 map to GameData0 to GameData4; any other index falls back to GameData.
			return string.Format("{0}{1}", GAMEDATA_FILENAME, index);
		}
		return GAMEDATA_FILENAME;
	}

    // 設定変更
    public void OnSettingsUpdated(bool save = true)
	{
		// ゲーム音声
		soundManager.SetBGMVolume(settingsData.bgmVolume);
		soundManager.SetSEVolume(settingsData.seVolume);
		soundManager.SetEnvVolume(settingsData.environmentVolume);
		soundManager.SetVoiceVolume(settingsData.voiceVolume);

		// The two display toggles are copied into lifeUI on each call.
		uiManager.lifeUI.showParameterChange = settingsData.showParameter;
		uiManager.lifeUI.showScheduleChange = settingsData.showSchedule;

		// 画面
		if (IsFullScreen() != settingsData.isFullscreen)
		{
			// The resolution is set only when the mode differs, so saving other settings leaves
			// the current window as it is.
			SetFullScreen(settingsData.isFullscreen);
		}

		// 記録保存
		if (save)
		{
			// Initialize passes false, so applying the settings just loaded does not rewrite the
			// file.
			SaveUserData();
		}
	}

	public void OnNewGame()
	{
		// ゲームデータ初期化
		InitializeAll();

		// 所持金
		curMoney = 5013;

		// 現在の時刻・累積時間
		curTime = 15;
		// InitializeAll, called first, has zeroed the day, so with curTime 15 totalTime becomes
		// 15, shown as 7時30分.
		totalTime = (curDayInMonth * TIMECELLS_IN_DAY) + curTime;

		// パラメータ初期値計算
		parameterManager.UpdateBasicParameters(false);

		// Achievements are cleared for the new game after the starting parameters are computed.
		achievementManager.ClearAll();

		// チュートリアル開始
		if (TUTORIAL_AVAILABLE)
		{
			isTutorial = true;
			// Started through scenarioManager directly, so endScenarioCallback keeps whatever it
			// held; OnScenarioEnded calls it if set and otherwise restarts the current scene.
			scenarioManager.StartScenario("prologue", true);
		}
	}

	/// <summary>
	/// Puts the managers and every field listed back to new-game values; it is the broad
	/// counterpart of ResetAll.
	/// </summary>
	public void InitializeAll()
	{
		parameterManager.ResetToInitialValue();
		scheduleManager.ClearSchedules();
		scheduleManager.ClearDailySchedules();
		jobManager.ClearAcceptedJobs();

		behaviorHistory.Clear();

		storage.Clear();

		// These four services are marked available; UpdateBills recomputes the flags at the next
		// day rollover.
		SetInfraAvailable(Infra.TYPE.ELECTRICAL, true);
		SetInfraAvailable(Infra.TYPE.GAS, true);
		SetInfraAvailable(Infra.TYPE.INTERNET, true);
		SetInfraAvailable(Infra.TYPE.WATER_SUPPLY, true);

		// Right after being cleared, the storage gets one entry, city water.
		storage.AddItem(itemManager.GetItem(Item.TYPE.CITYWATER), 0, 0);

		curMonth = 0;
		curDayInMonth = 0;
		totalDay = 0;

		curXp = 0;

		timeScale = 1;

		isAbilityOpened = false;
		isAchievementOpened = false;
		isDailyScheduleOpened = false;

		curBehavior = null;
		prevBehavior = null;

		curJob = null;

		curMilestone = null;

		// チュートリアルフラグチェック番号
		tutorialFlagIndex = -1;

		// 料理レベル
		cookingLevel = 0;

		isBehaviorEnded = false;
		isTerminationNeeded = false;

		isNewDay = false;

		isMinigameShown = false;

		motivationForJob = 0;

		justLoaded = false;

		overrideSchedule = false;

		moneyWindowCloseAuto = false;
		miniGameAvailable = false;

		curAbnormalType = Abnormal.TYPE.NONE;
		abnormalStartTime = 0;

		// What a loaded or earlier game changed in the managers goes back to its start.
		skillManager.SkillInfoFromArray(null);
		skillManager.AbilityOpenedFromArray(new bool[0]);
		behaviorManager.Start();
		destinationManager.InitOpened();
		// Replaces each BillInfo's contents with a fresh BillInfo that keeps only its billType, so
		// the payment state and counts return to BillInfo's defaults while the objects in
		// billInfos stay the same.
		foreach (BillInfo billInfo in billInfos)
		{
			billInfo.CopyFrom(new BillInfo { billType = billInfo.billType });
		}
		milestoneManager.startTime = 0;
		milestoneManager.isCompleted = false;
		// The same read as in Initialize, so flags set during a previous game go back to what
		// Scenario/variable holds.
		JsonReader.ReadVariable("Scenario/variable", ref variableManager);
	}

	/// <summary>
	/// CheckGameOver calls this: parameters, schedules, accepted jobs and the two behavior-end
	/// flags are reset, while money, calendar, storage and bills are kept.
	/// </summary>
	public void ResetAll()
	{
		parameterManager.ResetToInitialValue();
		scheduleManager.ClearSchedules();
		scheduleManager.ClearDailySchedules();
		jobManager.ClearAcceptedJobs();

		isBehaviorEnded = false;
		isTerminationNeeded = false;
	}

	// シーンの変更
	public void ChangeSceneTo(SCENE_TYPE type, GeneralCallback callback = null)
	{
		// An out-of-range type returns before anything changes, the stored callback included.
		if ((int)type >= sceneNames.Length)
		{
			return;
		}
		// The callback does not run when the fade ends but in SetCurScene, right after the new
		// scene's InitScene.
		changeSceneCallback = callback;

		// 次に行くシーンで、現在のシーンを終了する
		if (curScene != null && !curScene.IsEnded() && !curScene.IsExiting())
		{
			// AboutToExitScene runs once here; LoadScene later sees IsExiting, skips it and calls
			// only ExitScene.
			curScene.AboutToExitScene();
		}

		// Records the scene being left, even when it equals the target.
		prevSceneType = curSceneType;
		nextSceneType = type;

		// フェードアウト済みかどうか
		if (uiManager.IsFaded())
		{
			// シーン終了
			OnFadeOutEnded();
		}
		else
		{
			// When the screen is already faded, OnFadeOutEnded exits, loads and fades in at once.
			// Otherwise this fades out first, loads nextSceneType as it stands when the fade ends,
			// then fades in and starts the scene.
			uiManager.FadeOut(SCENE_CHANGE_FADE_DURATION, delegate ()
			{
				// シーン終了
				LoadScene(nextSceneType);

				uiManager.FadeIn(SCENE_CHANGE_FADE_DURATION, delegate ()
				{
					OnFadeInEnded();
				});
			});
		}
	}
	public void BackToPreviewScene()
	{
		// After the change prevSceneType holds the scene just left, so two calls in a row go back
		// and forth between the same two scenes.
		if (prevSceneType == SCENE_TYPE.NONE)
		{
			return;
		}
		ChangeSceneTo(prevSceneType);
	}

	public void LoadScene(SCENE_TYPE type)
	{
		if ((int)type >= sceneNames.Length)
		{
			return;
		}
		if (curScene != null && !curScene.IsEnded())
		{
			if (!curScene.IsExiting())
			{
				curScene.AboutToExitScene();
			}
			curScene.ExitScene();
		}
		// Unity's SceneManager.LoadScene finishes loading on the next frame, so curSceneType is
		// updated before the new scene exists and is set again by SetCurScene.
		SceneManager.LoadScene(sceneNames[(int)type]);

		curSceneType = type;
	}

	public void SaveScene(ResultCallback callback)
	{
		uiManager.ShowSaveMenu(SaveMenu.MODE.SAVE, delegate (int result)
		{
			// The save menu returns a slot index, negative when cancelled; the slot shown to the
			// player is the index plus one, so slot 0 reads スロット1.
			if (result >= 0)
			{
				SoundManager.PlaySE(SoundManager.SE_TYPE.INFO_A);

				// SaveUserData runs here and again inside SaveGameData, the second time after the
				// slot metadata changed.
				SaveUserData();
				SaveGameData(result);

				uiManager.ShowMessageWindow(string.Format("スロット{0}に保存しました", result + 1), delegate ()
				{
					callback(true);
				});
			}
			else
			{
				callback(false);
			}
		});
	}

	/// <summary>
	/// One shared slot: each assignment replaces the pending callback, StartScenario with no
	/// callback clears it, and OnScenarioEnded does not clear it after calling it, so a scenario
	/// started directly through scenarioManager reuses whatever is left.
	/// </summary>
	private GeneralCallback endScenarioCallback;
	/// <summary>
	/// Set by ChangeSceneTo and cleared in SetCurScene after it runs once.
	/// </summary>
	private GeneralCallback changeSceneCallback;

	/// <summary>
	/// Null until a scene is passed to SetCurScene.
	/// </summary>
	SceneBase curScene;
	/// <summary>
	/// Takes the scene's own sceneType as curSceneType, overriding what the change methods set,
	/// then initializes the scene before the pending change callback runs.
	/// </summary>
	public void SetCurScene(SceneBase sceneBase)
	{
		curScene = sceneBase;
		curSceneType = curScene.sceneType;
		curScene.InitScene();

		if (changeSceneCallback != null)
		{
			changeSceneCallback();
			changeSceneCallback = null;
		}
	}
	/// <summary>
	/// Unlike OnFadeInEnded there is no null check, so curScene must already be set;
	/// OnScenarioEnded calls this when no scenario callback is pending.
	/// </summary>
	public void RestartScene()
	{
		curScene.StartScene();
	}

	/// <summary>
	/// Looks up a GameObject named ConversationScene; null when no such object exists, or when it
	/// lacks the component.
	/// </summary>
	public static ConversationScene FindConversationScene()
	{
		GameObject sceneObject = GameObject.Find("ConversationScene");
		if (sceneObject == null)
		{
			return null;
		}
		return sceneObject.GetComponent<ConversationScene>();
	}

	public DialogInterface FindDialogInterface()
	{
		if (curScene == null)
		{
			return null;
		}
		// Gives the current scene only if it implements DialogInterface; otherwise the cast yields
		// null.
		return curScene as DialogInterface;
	}

	/// <summary>
	/// Same name lookup as FindConversationScene; callers here skip their LifeScene work when it
	/// gives null.
	/// </summary>
	public static LifeScene FindLifeScene()
	{
		GameObject sceneObject = GameObject.Find("LifeScene");
		if (sceneObject == null)
		{
			return null;
		}
		return sceneObject.GetComponent<LifeScene>();
	}

	public AnimationInterface GetAnimationInterface()
	{
		return null;
	}
	public static bool IsUIShown()
	{
		// Static shortcut through the singleton; it needs the instance and its uiManager to exist.
		return SingletonMonoBehaviour<GameController>.Instance.uiManager.IsShown();
	}

	/// <summary>
	/// Fade-in completion handler: starts whatever scene SetCurScene has registered by then, and
	/// returns when there is none.
	/// </summary>
	public void OnFadeInEnded()
	{
		if (curScene == null)
		{
			return;
		}
		curScene.StartScene();
	}

	/// <summary>
	/// Completes a change requested while the screen was already faded; ExitScene runs without
	/// AboutToExitScene here, since ChangeSceneTo has already called it.
	/// </summary>
	public void OnFadeOutEnded()
	{
		if (nextSceneType == SCENE_TYPE.NONE)
		{
			return;
		}
		if (curScene != null)
		{
			curScene.ExitScene();
		}

		SceneManager.LoadScene(sceneNames[(int)nextSceneType]);
		uiManager.FadeIn(SCENE_CHANGE_FADE_DURATION, delegate ()
		{
			OnFadeInEnded();
		});

		// Set after the load is requested and the fade-in has begun; SetCurScene sets it again
		// from the scene.
		curSceneType = nextSceneType;
	}

	public void StartScenario(string filename, bool conversation, GeneralCallback callback = null)
	{
		// A null callback clears the slot, so OnScenarioEnded then falls back to RestartScene.
		endScenarioCallback = callback;
		scenarioManager.StartScenario(filename, conversation);
	}

	public void StartScenarioFromLifeScene(string filename, bool conversation, LifeSceneCallback callback)
	{
		// The LifeScene is looked up when the scenario ends, not now, so the callback gets null if
		// no LifeScene object exists at that time.
		endScenarioCallback = delegate ()
		{
			callback(FindLifeScene());
		};
		scenarioManager.StartScenario(filename, conversation);
	}

	public bool CheckIfScenarioCompleted(string filename)
	{
		// The flag name is the file name plus Finished, e.g. prologue checks prologueFinished.
		string varName = filename + "Finished";
		return variableManager.GetFlagValueByName(varName);
	}

	public bool IsScenarioOngoing()
	{
		return scenarioManager.IsScenarioOngoing();
	}

	public void OnScenarioStarted(string name)
	{
		curScenarioName = name;
	}

	public void OnScenarioEnded()
	{
		// The name is cleared first, and the UI that scenarios change (mask, guide, system dialog,
		// pass-through events, dialog position) is reset before any callback runs, so the callback
		// starts from the default UI.
		curScenarioName = "";

		// マスク・ガイドを消す
		uiManager.HideUIMask();
		uiManager.uiMask.SetOparue();
		uiManager.HideGuideUI();
		uiManager.SetMaskPanelOpaque();
		uiManager.conversationUI.dialogBox.SetSystemDialog(false);
		// 会話の位置戻すし、イベント戻すし
		uiManager.conversationUI.dialogBox.SetThroughEvent(false);
		uiManager.conversationUI.dialogBox.SetPosition(DialogBox.POSITION.DEFAULT);

		// Cleared on every scenario end, including the prologue that OnNewGame starts.
		isTutorial = false;

		// With a pending callback the scene is not restarted here; the callback decides what
		// follows.
		if (endScenarioCallback != null)
		{
			endScenarioCallback();
		}
		else
		{
			RestartScene();
		}
	}

	/// <summary>
	/// Both only clear isTutorial, leaving tutorialFlagIndex and the scenario as they are.
	/// </summary>
	public void OnSkipTutorial()
	{
		isTutorial = false;
	}
	public void AbortTutorial()
	{
		isTutorial = false;
	}
	public void ClearTutorialFlag(int index)
	{
		// Only the flag the tutorial waits for resumes it: the index must match, then the scenario
		// is unpaused and the index set to 0, so a second call with the same nonzero index does
		// nothing.
		if (tutorialFlagIndex != index)
		{
			return;
		}
		scenarioManager.PauseScenario(false);
		tutorialFlagIndex = 0;
	}

	/// <summary>
	/// Advances one cell. Only when curTime reaches 48 does it wrap to 0 and roll the day: cell 47
	/// becomes cell 0 with totalDay one higher, and day 29 of a month becomes day 0 of the next
	/// month. Returns true only on that rollover.
	/// </summary>
	public bool IncrementTime()
	{
		curTime++;
		totalTime++;
		if (curTime >= TIMECELLS_IN_DAY)
		{
			curTime = 0;

			// The day that just ended, whose quotas ResetQuota checks.
			int lastDay = totalDay;

			curDayInMonth++;
			totalDay++;

			if (curDayInMonth >= DAYS_IN_MONTH)
			{
				curDayInMonth = 0;
				curMonth++;
			}

			// Bills are rechecked after the date has moved, so UpdateBills sees the new day.
			UpdateBills();

			// The jobs returned are queued for ShowNotAchievedMessage; null or empty adds nothing.
			Job.TYPE[] noachievementJobs = jobManager.ResetQuota(lastDay);
			if (noachievementJobs != null && noachievementJobs.Length > 0)
			{
				jobsNotAchieved.AddRange(noachievementJobs);
			}

			// On the first rollover (totalDay 1) nothing is pruned; after that
			// RemoveScheduleBeforeDay gets yesterday's number, e.g. 4 at totalDay 5.
			if (totalDay > 1)
			{
				scheduleManager.RemoveScheduleBeforeDay(totalDay - 1);
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Adds a block of cells at once and rolls as many days as needed, running UpdateBills and
	/// schedule pruning for each day; unlike IncrementTime it does not reset job quotas. Example:
	/// curTime 40 plus 144 gives 184, the loop runs three times, and curTime ends at 40.
	/// </summary>
	public bool AddTime(int value)
	{
		totalTime += value;
		curTime += value;

		int lastDay = totalDay;

		while (curTime >= TIMECELLS_IN_DAY)
		{
			curTime -= TIMECELLS_IN_DAY;

			curDayInMonth++;
			totalDay++;

			if (curDayInMonth >= DAYS_IN_MONTH)
			{
				curDayInMonth = 0;
				curMonth++;
			}

			UpdateBills();

			if (totalDay > 1)
			{
				scheduleManager.RemoveScheduleBeforeDay(totalDay - 1);
			}
		}
		// Compared with the day before the call, so it is true when at least one day passed; a
		// zero or negative value passes none.
		return totalDay > lastDay;
	}
	public void AdvanceTime(int duration, bool changeParameter)
	{
		// Converts a duration in cells into an absolute target time.
		AdvanceTimeTo(totalTime + duration, changeParameter);
	}
	private void AdvanceTimeTo(int goalTime, bool changeParameter)
	{
		// Steps one cell per iteration, so the per-cell parameter updates and the new-day UI run
		// for each cell and each rollover.
		while (totalTime < goalTime)
		{
			// Keeps the result of the last step, so after the loop it tells whether the final cell
			// started a new day.
			isNewDay = IncrementTime();
			if (isNewDay)
			{
				// デモ版 終了確認
				if (CheckDemoEnding())
				{
					// When the demo ends here the method returns at once, leaving totalTime short
					// of goalTime and skipping the UI reset below.
					return;
				}

				uiManager.lifeUI.ShowCalender();
				uiManager.lifeUI.UpdateQuotas();
				uiManager.lifeUI.BoundCalender();
				soundManager.MuteBGM(2.0f);
				soundManager.PlaySEByType(SoundManager.SE_TYPE.NEWDAY);
			}
			// timeSelProgress goes back to 0 on every cell.
			RatioToTimeSelProgress(0.0f);
			// With changeParameter false only time, bills, quotas and the new-day UI move;
			// parameters and the current behavior's effects are not applied.
			if (changeParameter)
			{
				UpdateParametersByTime();
				if (curBehavior != null)
				{
					UpdateByTime(curBehavior);
				}
			}
		}

		// 時間経過後にUIをすべて隠す
		uiManager.lifeUI.HideAll();
		// This closing UI refresh also runs when goalTime was not ahead of totalTime and the loop
		// did nothing.
		uiManager.lifeUI.ShowClock(0.0f);
		uiManager.lifeUI.UpdateNextDailySchedule();
	}

	public bool CheckDemoEnding()
	{
		if (!IS_DEMO)
		{
			return false;
		}
		if (totalDay < DEMO_TOTAL_DAYS)
		{
			return false;
		}
		// Started with no scenario callback, so when it ends OnScenarioEnded restarts the current
		// scene; any later check with totalDay at or past the limit starts it again.
		StartScenario("demo_ending2", false);

		return true;
	}

	public void ShowNotAchievedMessage(GeneralCallback callback)
	{
		// An empty list calls the callback at once, with no window.
		if (jobsNotAchieved.Count <= 0)
		{
			callback();
			return;
		}

		// Jobs whose penalty reports a firing, kept so they can be announced after the summary
		// window.
		List<Job> firedJobs = new List<Job>();

		string jobNames = "";
		// Each entry adds its name and applies one penalty, so a job listed twice is named and
		// penalized twice; two jobs give "A,Bのノルマが未達成でした".
		foreach (Job.TYPE jobType in jobsNotAchieved)
		{
			Job job = jobManager.GetJob(jobType);
			if (jobNames.Length > 0)
			{
				jobNames += ",";
			}
			jobNames += job.name;

			if (jobManager.AddPenalty(job))
			{
				firedJobs.Add(job);
			}
		}
		jobNames += "のノルマが未達成でした";

		uiManager.ShowMessageWindow(jobNames, delegate ()
		{
			if (firedJobs.Count > 0)
			{
				// The fired messages are chained one at a time, while the quota displays of those
				// jobs are hidden right away, before the first fired message closes.
				ShowFiredMessage(firedJobs.ToArray(), 0, callback);
				foreach (Job job in firedJobs)
				{
					uiManager.lifeUI.HideQuota(job);
				}
			}
			else
			{
				callback();
			}
		});

		// Cleared right after the window is requested, before it closes; the closure reads
		// firedJobs, not this list.
		jobsNotAchieved.Clear();
	}

	public void ShowFiredMessage(Job[] jobs, int index, GeneralCallback callback)
	{
		// Shows one window per job, opening the next from the previous window's close; an index
		// past the end, which includes an empty array, runs the callback.
		if (index >= jobs.Length)
		{
			callback();
			return;
		}
		Job job = jobs[index];

		uiManager.ShowMessageWindow(job.name + "を解雇されました", delegate ()
		{
			ShowFiredMessage(jobs, index + 1, callback);
		});
	}

	public bool IsWorkingJob(Job job)
	{
		// The current schedule counts as this job when it is a JOB entry whose additionalText
		// holds the job's ID, as the job scheduling methods store it.
		ScheduleItem item = scheduleManager.GetCurrentSchedule();
		if (item == null)
		{
			return false;
		}

		if (item.behaviorType != Behavior.TYPE.JOB)
		{
			return false;
		}
		return item.additionalText.Equals(job.ID);
	}

	public void OnJobStarted()
	{
		// Snapshot taken at the start, so the bonus in OnJobEnded depends on motivation when the
		// job began.
		motivationForJob = parameterManager.GetCurValue(Parameter.TYPE.MOTIVATION);
	}
	public int OnJobEnded(Job job)
	{
		// The bonus is paid only above half the maximum motivation and scales linearly up to the
		// full payment at the maximum, rounded down to hundreds: max 100 gives half 50, motivation
		// 80 gives rate 0.6, and payment 1234 gives 740, paid as 700.
		int half = parameterManager.GetMaxValue(Parameter.TYPE.MOTIVATION) / 2;
		if (motivationForJob <= half)
		{
			return 0;
		}
		float rate = (float)(motivationForJob - half) / half;
		return (int)(job.payment * rate) / 100 * 100;
	}


	public void OnJobEventEnded(Job.TYPE jobType)
	{
		Job job = jobManager.GetJob(jobType);

		prevMoney = curMoney;
		// payment × duration / TIMECELLS_IN_HOUR, multiplied first so an odd duration keeps its
		// half hour: payment 1000 for 3 cells gives 1500.
		int income = job.payment * job.duration / TIMECELLS_IN_HOUR;
		curMoney += income;

		// The bonus window, if any, opens only after the income window closes, and both paths end
		// in OnLifeEventEnded.
		uiManager.ShowMoneyWindow(MoneyWindow.MODE.INCOME, income, prevMoney, curMoney, delegate ()
		{
			int bonus = OnJobEnded(job);
			if (bonus > 0)
			{
				uiManager.ShowUIEffect(UIEffect.EX_TYPE.BONUS);

				prevMoney = curMoney;
				curMoney += bonus;
				uiManager.ShowMoneyWindow(MoneyWindow.MODE.BONUS, bonus, prevMoney, curMoney, delegate ()
				{
					uiManager.HideUIEffect(UIEffect.EX_TYPE.BONUS);

					OnLifeEventEnded();
				});
			}
			else
			{
				OnLifeEventEnded();
			}
		});
	}
	public void OnLifeEventEnded()
	{
		// ライフスタート再開
		LifeScene lifeScene = FindLifeScene();
		// Without a LifeScene object there is nothing to resume.
		if (lifeScene == null)
		{
			return;
		}
		lifeScene.StartScene();
		// StartJobEvent paused with StartPause(false): there is no stored state to restore.
		lifeScene.EndPause(false);
	}

	// パラメータ値指定変更
	private int AddParameterValue(Parameter.TYPE paramType, int value)
	{
		return parameterManager.AddValue(paramType, value);
	}
	
	// パラメータの値変更
	public void UpdateParametersByTime()
	{
		// The manager computes the per-cell changes itself; bubbles appear only when something
		// changed.
		ParameterChangeItem[] items = parameterManager.UpdateParametersByTime();
		if (items.Length == 0)
		{
			return;
		}
		uiManager.ShowParameterBubbles(items);
	}
	public bool UpdateSkillByTime(Skill skill)
	{
		if (skill == null)
		{
			return false;
		}

		// Each call adds one to the stored progress; once it reaches GetRequiredTime the skill is
		// opened and progress held at that value. Returns true when this call's progress met the
		// requirement, e.g. required 10 with stored 9 becomes 10 and returns true.
		int skillProgress = skillManager.GetSkillProgress(skill.type);
		skillProgress++;

		bool justUnlocked = false;
		if (skillProgress >= skill.GetRequiredTime())
		{
			skillManager.SetSkillOpened(skill.type, true);
			skillProgress = skill.GetRequiredTime();
			justUnlocked = true;
		}

		skillManager.SetSkillProgress(skill.type, skillProgress);

		if (justUnlocked)
		{
			// Unlocking MAKINGUP also opens the MAKEUP behavior; LoadGameData repeats this for
			// loaded games.
			if (skill.type == Skill.TYPE.MAKINGUP)
			{
				behaviorManager.OpenBehavior(Behavior.TYPE.MAKEUP);
			}
		}

		return justUnlocked;
	}
	/// <summary>
	/// One cell of a behavior: XP first, then a parameter backup, then the behavior's BY_TIME
	/// controls with ability modifiers, then the consumed item's controls, then room visuals and
	/// bubbles.
	/// </summary>
	public void UpdateByTime(Behavior behavior, Item item = null)
	{
		// 経験値
		int xp = behavior.xpGain;
		if (xp > 0)
		{
			curXp += xp;
			uiManager.ShowXpBubble(xp);
			uiManager.lifeUI.ShowXP();
		}

		// 値を保存
		parameterManager.BackupCurValues();

		// The backup must come before the collectors, which report each change as current minus
		// backed-up value. Both collectors measure from the same backup, so if the behavior raises
		// a parameter from 50 to 53 and the item then raises it to 55, the item's entry reports
		// +5.
		List<ParameterChangeItem> parameterChangeItems = new List<ParameterChangeItem>();

		// 実行行動による変化
		CollectParameterChangeItemsByTime(behavior, ref parameterChangeItems);

		// アイテムによる変化
		if (item != null)
		{
			// The six listed categories carry parameter controls here; each cast relies on the
			// item's category matching its class, and any other category adds nothing.
			switch (item.category)
			{
				case Item.CATEGORY.FOOD:
					{
						Food itemF = (Food)item;
						CollectParameterChangeItemsByTime(itemF.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.DRINK:
					{
						Drink itemD = (Drink)item;
						CollectParameterChangeItemsByTime(itemD.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.DISH:
					{
						Dish itemD = (Dish)item;
						CollectParameterChangeItemsByTime(itemD.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.COSMETIC:
					{
						Cosmetic itemC = (Cosmetic)item;
						CollectParameterChangeItemsByTime(itemC.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.SEX_TOY:
					{
						SexToy itemS = (SexToy)item;
						CollectParameterChangeItemsByTime(itemS.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.ANIME_GOODS:
					{
						AnimeGoods itemA = (AnimeGoods)item;
						CollectParameterChangeItemsByTime(itemA.parameterControls, ref parameterChangeItems);
					}
					break;
			}
		}

		// 部屋の見た目を更新
		if (parameterChangeItems.Count > 0)
		{
			// The room is redrawn for each change item on one of the four listed mess parameters,
			// so several such changes in one cell redraw it more than once.
			LifeScene lifeScene = FindLifeScene();
			if (lifeScene != null)
			{
				foreach (ParameterChangeItem changeItem in parameterChangeItems)
				{
					Parameter.TYPE type = changeItem.parameter.type;
					switch (type)
					{
						case Parameter.TYPE.LIVING_MESS:
						case Parameter.TYPE.KITCHEN_MESS:
						case Parameter.TYPE.BATH_MESS:
						case Parameter.TYPE.TOILET_MESS:
							lifeScene.UpdateRoom();
							break;
					}
				}
			}
			uiManager.ShowParameterBubbles(parameterChangeItems.ToArray());
		}
	}
	/// <summary>
	/// The job counterpart of UpdateByTime: XP, the backup and the job's BY_TIME controls, with no
	/// ability modifiers, item or room update.
	/// </summary>
	public void UpdateJobByTime(Job job)
	{
		// 経験値
		int xp = job.xpGain;
		if (xp > 0)
		{
			curXp += xp;
			uiManager.ShowXpBubble(xp);
			uiManager.lifeUI.ShowXP();
		}

		// 値を保存
		parameterManager.BackupCurValues();

		List<ParameterChangeItem> parameterChangeItems = new List<ParameterChangeItem>();

		// 実行行動による変化
		CollectParameterChangeItemsByTime(job.parameterControls, ref parameterChangeItems);

		if (parameterChangeItems.Count > 0)
		{
			uiManager.ShowParameterBubbles(parameterChangeItems.ToArray());
		}
	}

	/// <summary>
	/// End-of-behavior effects: the ONCE and RESET controls of the behavior, then of the item in
	/// the same category order as UpdateByTime, then whatever UpdateBasicParameters reports, all
	/// shown in one set of bubbles.
	/// </summary>
	public void OnBehaviorFinished(Behavior behavior, Item item = null)
	{
		List<ParameterChangeItem> parameterChangeItems = new List<ParameterChangeItem>();

		CollectParameterChangeItemsFinished(behavior.parameterControls, ref parameterChangeItems);

		// アイテム
		if (item != null)
		{
			switch (item.category)
			{
				case Item.CATEGORY.FOOD:
					{
						Food itemF = (Food)item;
						CollectParameterChangeItemsFinished(itemF.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.DRINK:
					{
						Drink itemD = (Drink)item;
						CollectParameterChangeItemsFinished(itemD.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.DISH:
					{
						Dish itemD = (Dish)item;
						CollectParameterChangeItemsFinished(itemD.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.COSMETIC:
					{
						Cosmetic itemC = (Cosmetic)item;
						CollectParameterChangeItemsFinished(itemC.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.SEX_TOY:
					{
						SexToy itemS = (SexToy)item;
						CollectParameterChangeItemsFinished(itemS.parameterControls, ref parameterChangeItems);
					}
					break;
				case Item.CATEGORY.ANIME_GOODS:
					{
						AnimeGoods itemA = (AnimeGoods)item;
						CollectParameterChangeItemsFinished(itemA.parameterControls, ref parameterChangeItems);
					}
					break;
			}
		}

		// 基本ステータスを更新
		parameterChangeItems.AddRange(parameterManager.UpdateBasicParameters());

		if (parameterChangeItems.Count > 0)
		{
			uiManager.ShowParameterBubbles(parameterChangeItems.ToArray());
		}
	}

	/// <summary>
	/// Applies only BY_TIME controls. The change recorded is current minus the value saved by
	/// BackupCurValues. Controls that leave the value unchanged, for example because it is clamped,
	/// add no item. Returns the number of items added.
	/// </summary>
	private int CollectParameterChangeItemsByTime(ParameterControl[] parameterControls, ref List<ParameterChangeItem> parameterChangeItems)
	{
		if (parameterControls == null)
		{
			return 0;
		}
		if (parameterControls.Length == 0)
		{
			return 0;
		}

		int numItems = 0;

		foreach (ParameterControl control in parameterControls)
		{
			if (control.costType != ParameterControl.COST_TYPE.BY_TIME)
			{
				continue;
			}

			// The control's value is applied as is; the Behavior overload below may skip or scale
			// it first.
			parameterManager.AddValue(control.paramType, control.value);
			Parameter parameter = parameterManager.GetParameter(control.paramType);

			int curValue = parameterManager.GetCurValue(control.paramType);
			int prevValue = parameterManager.GetPrevValue(control.paramType);

			if (curValue != prevValue)
			{
				if (parameter.type == Parameter.TYPE.APPROVAL)
				{
					Debug.Log(string.Format("APPROVAL {0}", curValue - prevValue));
				}
				parameterChangeItems.Add(new ParameterChangeItem(parameter, curValue - prevValue));
				++numItems;
			}
		}
		return numItems;
	}

	// スキルボーナスが乗る可能性のある影響
	private int CollectParameterChangeItemsByTime(Behavior behavior, ref List<ParameterChangeItem> parameterChangeItems)
	{
		// Without controls this returns 0 before the GAMEBRAIN and going-out extras further down,
		// so a behavior with no controls gets neither.
		if (behavior.parameterControls == null || behavior.parameterControls.Length == 0)
		{
			return 0;
		}

		int numItems = 0;

		// Each BY_TIME control may be skipped for this cell by an ability roll, or scaled, and is
		// then applied; a skipped control changes nothing.
		foreach (ParameterControl control in behavior.parameterControls)
		{
			if (control.costType != ParameterControl.COST_TYPE.BY_TIME)
			{
				continue;
			}
			int value = control.value;

			// スキル修正
			bool isMinus = (value < 0);
			// isMinus comes from the unscaled value and decides which direction each ability
			// guards against.
			switch (control.paramType)
			{
				case Parameter.TYPE.STRESS:
					if (!isMinus)
					{
						// ストレス抵抗
						if (BehaviorManager.IsGoOut(behavior.type) && skillManager.IsAbilityOpened(Ability.TYPE.GOOUTRESIST))
						{
							// Random.Range with int bounds excludes the upper bound and gives 0 to
							// 9, so < 2 is a 20% chance, < 3 is 30% and < 5 is 50%. The stress
							// checks roll separately, so a behavior matching two abilities gets
							// two chances to skip.
							if (Random.Range(0, 10) < 2)
							{
								continue;
							}
						}

						// 気持ちの鎧
						if (behavior.type == Behavior.TYPE.JOB && skillManager.IsAbilityOpened(Ability.TYPE.HARDMENTAL))
						{
							if (Random.Range(0, 10) < 2)
							{
								continue;
							}
						}

						// 家事の達人
						if (behavior.category == Behavior.CATEGORY.HOUSEHOLD && skillManager.IsAbilityOpened(Ability.TYPE.HOUSEHOLDMASTER))
						{
							if (Random.Range(0, 10) < 5)
							{
								continue;
							}
						}
					}
					break;
				case Parameter.TYPE.STAMINA:
					// 肉体の鎧
					if (isMinus && behavior.type == Behavior.TYPE.JOB && skillManager.IsAbilityOpened(Ability.TYPE.HARDPHYSICAL))
					{
						if (Random.Range(0, 10) < 2)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.POSITIVITY:
					// 自己肯定感
					if (isMinus && skillManager.IsAbilityOpened(Ability.TYPE.SELFCONFIDENCE))
					{
						if (Random.Range(0, 10) < 3)
						{
							continue;
						}
					}
					break;
				// NEATHABITS skips increases of these four mess parameters half the time.
				case Parameter.TYPE.ROOM_MESS:
				case Parameter.TYPE.KITCHEN_MESS:
				case Parameter.TYPE.BATH_MESS:
				case Parameter.TYPE.TOILET_MESS:
					// 清潔な習慣
					if (!isMinus && skillManager.IsAbilityOpened(Ability.TYPE.NEATHABITS))
					{
						if (Random.Range(0, 10) < 5)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.DESIRE:
					// アッケラァール
					if (!isMinus && skillManager.IsAbilityOpened(Ability.TYPE.CANDIDLY))
					{
						if (Random.Range(0, 10) < 3)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.THIRST:
					// 保湿
					if (!isMinus && skillManager.IsAbilityOpened(Ability.TYPE.MOISTURE))
					{
						if (Random.Range(0, 10) < 3)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.HUNGRY:
					// 少食
					if (!isMinus && skillManager.IsAbilityOpened(Ability.TYPE.SMALLEATER))
					{
						if (Random.Range(0, 10) < 3)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.SOCIOPHOBIA:
					// 対人気力（猛勉強）
					if (!isMinus && behavior.type == Behavior.TYPE.JOB && skillManager.IsAbilityOpened(Ability.TYPE.FRIENDLY))
					{
						if (Random.Range(0, 10) < 3)
						{
							continue;
						}
					}
					break;
				case Parameter.TYPE.MUSCLE:
					// 筋肉マスター
					if (!isMinus && behavior.type == Behavior.TYPE.MUSCLEBUILD)
					{
						if (skillManager.IsAbilityOpened(Ability.TYPE.MUSCLEMASTER))
						{
							// Scaled by 1.3 and rounded with System.Math.Round: 4 becomes 5 and 10
							// becomes 13.
							value = (int)System.Math.Round(value * 1.3f);
						}
					}
					break;
			}

			// 深い眠り(全体に影響)
			if (behavior.type == Behavior.TYPE.SLEEPING && skillManager.IsAbilityOpened(Ability.TYPE.DEEPSLEEP))
			{
				// DEEPSLEEP applies after the switch to any control that ParameterManager counts
				// as positive, with the same 1.3 factor.
				if (ParameterManager.IsParameterControllPositive(control))
				{
					value = (int)System.Math.Round(value * 1.3f);
				}
			}

			// 値を変動
			parameterManager.AddValue(control.paramType, value);
			Parameter parameter = parameterManager.GetParameter(control.paramType);

			// Measured against the BackupCurValues snapshot, as in the array overload.
			int curValue = parameterManager.GetCurValue(control.paramType);
			int prevValue = parameterManager.GetPrevValue(control.paramType);

			if (curValue != prevValue)
			{
				parameterChangeItems.Add(new ParameterChangeItem(parameter, curValue - prevValue));
				++numItems;
			}

		}

		// ゲーム脳
		if (BehaviorManager.IsGame(behavior.type) && skillManager.IsAbilityOpened(Ability.TYPE.GAMEBRAIN))
		{
			// GAMEBRAIN adds 3 concentration per cell of a game behavior; numItems counts this
			// step even when the value was at its limit and no item was added.
			Parameter concentrationParam = parameterManager.GetParameter(Parameter.TYPE.CONCENTRATION);
			parameterManager.AddValue(Parameter.TYPE.CONCENTRATION, 3);
			int curValue = parameterManager.GetCurValue(Parameter.TYPE.CONCENTRATION);
			int prevValue = parameterManager.GetPrevValue(Parameter.TYPE.CONCENTRATION);
			if (curValue != prevValue)
			{
				parameterChangeItems.Add(new ParameterChangeItem(concentrationParam, curValue - prevValue));
			}
			++numItems;
		}

		// 外出で見た目が高い場合に自己肯定
		if (IsGoingOut())
		{
			// Going out with VISUAL at 80% or more of its range adds 3 positivity per cell; the
			// info message appears only when the value actually rose.
			if (parameterManager.GetCurValueRatio(Parameter.TYPE.VISUAL) >= 0.8f)
			{
				parameterManager.AddValue(Parameter.TYPE.POSITIVITY, 3);
				Parameter positivityParam = parameterManager.GetParameter(Parameter.TYPE.POSITIVITY);
				int curValue = parameterManager.GetCurValue(Parameter.TYPE.POSITIVITY);
				int prevValue = parameterManager.GetPrevValue(Parameter.TYPE.POSITIVITY);
				if (curValue > prevValue)
				{
					parameterChangeItems.Add(new ParameterChangeItem(positivityParam, curValue - prevValue));

					infoManager.ShowMessage(InfoManager.INFO_TYPE.VISUAL_GOOUT);
				}
				++numItems;
			}
		}

		return numItems;
	}
	/// <summary>
	/// Applies ONCE (add) and RESET (set) controls. BY_TIME controls are skipped. prevValue is
	/// read before each change here, so no BackupCurValues call is needed.
	/// </summary>
	private int CollectParameterChangeItemsFinished(ParameterControl[]
		parameterControls, ref List<ParameterChangeItem> parameterChangeItems)
	{
		if (parameterControls == null)
		{
			return 0;
		}
		if (parameterControls.Length == 0)
		{
			return 0;
		}
		int numItems = 0;

		foreach (ParameterControl control in parameterControls)
		{
			Parameter parameter = parameterManager.GetParameter(control.paramType);
			int prevValue = parameterManager.GetCurValue(control.paramType);

			switch (control.costType)
			{
				case ParameterControl.COST_TYPE.ONCE:
					parameterManager.AddValue(control.paramType, control.value);
					break;
				// RESET sets the value outright, so its reported change is the distance from the
				// old value: 70 reset to 20 reports -50.
				case ParameterControl.COST_TYPE.RESET:
					parameterManager.SetValue(control.paramType, control.value);
					break;
				default:
					continue;
			}

			int curValue = parameterManager.GetCurValue(control.paramType);

			if (curValue != prevValue)
			{
				parameterChangeItems.Add(new ParameterChangeItem(parameter, curValue - prevValue));
				++numItems;
			}
		}
		return numItems;
	}

	/// <summary>
	/// Returns false only when no parameter is at its limit. Otherwise parameter is set and a
	/// behavior other than the current one that affects it is sought.
	/// </summary>
	public bool CheckParameterLimit(out Parameter parameter, out Behavior nextBehavoir,
		out StorageItem storageItem, out BehaviorManager.BEHAVIOR_CONDITION condition)
	{
		parameter = null;
		nextBehavoir = null;
		storageItem = null;
		condition = BehaviorManager.BEHAVIOR_CONDITION.NOT_AVAILABLE;

		Parameter param = parameterManager.CheckParametersLimit();
		if (param == null)
		{
			return false;
		}
		parameter = param;

		// 上限対象パラメータに影響する行動を確認
		Behavior[] behaviors = ParameterManager.GetBehaviorsForParameter(param);
		// With no behavior for that parameter the result is true, with nextBehavoir null and
		// condition NOT_AVAILABLE.
		if (behaviors.Length == 0)
		{
			return true;
		}

		// 現在の行動を除いたインデックス一覧作成
		List<int> effectingBehaviorIndexes = new List<int>();
		for (int i = 0; i < behaviors.Length; i++)
		{
			Behavior behavior = behaviors[i];
			if (curBehavior == null || curBehavior.type != behavior.type)
			{
				effectingBehaviorIndexes.Add(i);
			}
		}

		// 上限対象パラメータへの影響を持つ行動リストからアイテムを探索
		int[] indexes = Utility.RandomizeNumbers(effectingBehaviorIndexes.ToArray());
		// Candidates are tried in shuffled order; the first AVAILABLE one is returned with
		// storage's efficient item of the category it needs, if any. Otherwise the first candidate
		// whose condition is anything but NOT_AVAILABLE is reported with that condition, so the
		// caller can tell why it cannot run.
		foreach (int index in indexes)
		{
			Behavior behavior = behaviors[index];

			BehaviorManager.BEHAVIOR_CONDITION cond = behaviorManager.IsBehaviorAvailable(behavior);
			if (cond == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE)
			{
				nextBehavoir = behavior;
				condition = cond;
				Item.CATEGORY itemCategory = BehaviorManager.GetStorageItemNeededByBehavior(behavior);
				if (itemCategory != Item.CATEGORY.NONE)
				{
					storageItem = storage.GetEfficientItemOfCategory(itemCategory, parameter);
				}
				else
				{
					storageItem = null;
				}
				return true;
			}
			else if (cond != BehaviorManager.BEHAVIOR_CONDITION.NOT_AVAILABLE)
			{
				if (nextBehavoir == null)
				{
					nextBehavoir = behavior;
					condition = cond;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Going out means a GO_OUT behavior, or a JOB behavior whose current job is in the ARBEIT
	/// category; a JOB behavior before curJob is set counts as staying in.
	/// </summary>
	bool IsGoingOut()
	{
		if (curBehavior == null)
		{
			return false;
		}
		if (curBehavior.category == Behavior.CATEGORY.GO_OUT)
		{
			return true;
		}
		if (curBehavior.type == Behavior.TYPE.JOB)
		{
			// お仕事行動中だけど、お仕事がまだ？
			if (curJob == null)
			{
				return false;
			}
			if (curJob.category == Job.CATEGORY.ARBEIT)
			{
				return true;
			}
		}
		return false;
	}

	// ゲームオーバー
	public bool CheckGameOver()
	{
		// Game over needs both MENTAL and PHYSICAL at 0 or below; if either is above 0 this
		// returns false.
		if (parameterManager.GetCurValue(Parameter.TYPE.MENTAL) > 0)
		{
			return false;
		}
		if (parameterManager.GetCurValue(Parameter.TYPE.PHYSICAL) > 0)
		{
			return false;
		}

		// With less than MEDICAL_PRICE the game_over scenario plays and ResetAll follows it;
		// exactly 25000 is enough for the hospital path, which leaves 0.
		if (curMoney < MEDICAL_PRICE)
		{
			StartScenario("game_over", true, delegate ()
			{
				ResetAll();
			});
			return true;
		}

		// Hospital path: the life scene is reset and paused, parameters and schedules are reset,
		// and three days (144 cells) are skipped with AddTime, which runs bills and pruning but no
		// per-cell parameter updates.
		LifeScene lifeScene = FindLifeScene();
		if (lifeScene != null)
		{
			lifeScene.ResetAll();
			lifeScene.StartPause();
		}
		ResetAll();

		// 3日間(スキップ)
		AddTime(TIMECELLS_IN_DAY * 3);

		// The fee is charged in the scenario-end callback, assigned before the scenario starts
		// because scenarioManager.StartScenario does not set it: 30000 becomes 5000.
		endScenarioCallback = delegate ()
		{
			int lastMoney = curMoney;
			curMoney -= MEDICAL_PRICE;

			uiManager.ShowMoneyWindow(MoneyWindow.MODE.MEDICAL, MEDICAL_PRICE, lastMoney, curMoney, delegate ()
			{
				uiManager.ShowMessageWindow("受注した仕事、予定・日課はすべてリセットされました", delegate ()
				{
					// The LifeScene is looked up again here, after the scenario and both windows.
					lifeScene = FindLifeScene();
					if (lifeScene != null)
					{
						// The screen shows the reset parameters, the date three days on and the wallet after the fee.
						uiManager.ShowLifeUI(lifeScene);
						lifeScene.StartWaiting();
					}
					Debug.Log("6");
				});
			});
		};

		if (!variableManager.GetFlagValueByName("FirstHospitalFinished"))
		{
			// The first_hospital scenario plays until the FirstHospitalFinished flag is set; later
			// stays play hospital.
			scenarioManager.StartScenario("first_hospital", true);
		}
		else
		{
			scenarioManager.StartScenario("hospital", true);
		}
		return true;
	}
	public bool OnBehaviorStart(Behavior behavior, LifeScene lifeScene, GeneralCallback callback)
	{
		// Returns true when it started a first-time scenario, with the life scene paused and the
		// callback run at its end; false means nothing to play, because the behavior lacks a flag
		// or scenario name or the flag is already set.
		if (behavior.firsttimeFlag.Length <= 0 || behavior.firsttimeScenario.Length <= 0)
		{
			return false;
		}
		if (variableManager.GetFlagValueByName(behavior.firsttimeFlag))
		{
			return false;
		}

		lifeScene.StartPause();
		StartScenario(behavior.firsttimeScenario, true, callback);

		return true;
	}
	public bool CheckAbnormality(Behavior behavior, Item item)
	{
		// Only drinking city water can cause an abnormality here, and only while none is active;
		// the chance is GetStomachacheRatio percent, since Random.Range(0, 100) gives 0 to 99.
		if (behavior == null || item == null)
		{
			return false;
		}
		if (curAbnormalType != Abnormal.TYPE.NONE)
		{
			return false;
		}
		if (behavior.type == Behavior.TYPE.DRINKING && item.type == Item.TYPE.CITYWATER)
		{
			if (Random.Range(0, 100) < ItemManager.GetStomachacheRatio())
			{
				curAbnormalType = Abnormal.TYPE.STOMACHACHE;
				// The start is stored as totalTime so CheckAbnormalityEnd can measure the duration
				// in cells.
				abnormalStartTime = totalTime;
				return true;
			}
		}
		return false;
	}
	public bool CheckAbnormalityEnd()
	{
		if (curAbnormalType == Abnormal.TYPE.NONE)
		{
			return false;
		}
		Abnormal abnormal = parameterManager.GetAbnormal(curAbnormalType);
		if (abnormal == null)
		{
			return false;
		}

		// The abnormality ends once totalTime reaches start plus duration: started at 100 with
		// duration 12, it clears at 112, and only that call returns true. If no Abnormal is found
		// the state stays set.
		int goalTime = abnormalStartTime + abnormal.duration;
		if (totalTime >= goalTime)
		{
			curAbnormalType = Abnormal.TYPE.NONE;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plays first_parameter_limit only on the first non-suspended limit, and its end runs the
	/// callback through endScenarioCallback; in any other case the callback runs at once.
	/// </summary>
	public void OnFirstParameterLimit(bool suspend, GeneralCallback callback)
	{
		// 初回のみシナリオを再生
		if (!suspend && !variableManager.GetFlagValueByName("FirstParameterLimitFinished"))
		{
			endScenarioCallback = callback;
			scenarioManager.StartScenario("first_parameter_limit", false);
		}
		else
		{
			callback();
		}
	}
	public void OnDesireLimit(bool suspend, GeneralCallback callback)
	{
		// The chibi animation plays first; the first-time check follows when it ends.
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.DESIRE, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	/// <summary>
	/// endScenarioCallback is set before the animation, but OnFirstParameterLimit replaces it when
	/// it starts the first-time scenario; when it does not, this assignment stays pending for the
	/// next scenario end.
	/// </summary>
	public void OnHungryLimit(bool suspend, bool noFood, GeneralCallback callback)
	{
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.HUNGRY, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	/// <summary>
	/// Same flow as OnHungryLimit, except that the callback placed in endScenarioCallback passes
	/// false for suspend while the animation path passes suspend through; OnDefecateLimit,
	/// OnBoredomLimit and OnStressLimit do the same.
	/// </summary>
	public void OnThurstLimit(bool suspend, bool noDrink, GeneralCallback callback)
	{
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(false, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.THIRST, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	public void OnSleepinessLimit(bool suspend, GeneralCallback callback)
	{
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.SLEEPINESS, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	public void OnDefecateLimit(bool suspend, GeneralCallback callback)
	{
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(false, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.DEFECATE, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	public void OnBoredomLimit(bool suspend, GeneralCallback callback)
	{
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(false, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.BOREDOM, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	public void OnStressLimit(bool suspend, GeneralCallback callback)
    {
		endScenarioCallback = delegate ()
		{
			OnFirstParameterLimit(false, callback);
		};
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.STRESS, delegate ()
		{
			OnFirstParameterLimit(suspend, callback);
		});
	}
	/// <summary>
	/// Sound and chibi animation only, with the callback run when the animation ends; OnNoFood and
	/// OnNoDrink work the same way.
	/// </summary>
	public void OnStomachache(GeneralCallback callback)
	{
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.STOMACHACHE, delegate ()
		{
			callback();
		});
	}

	public void OnNoFood(GeneralCallback callback)
	{
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.NO_FOOD, delegate ()
		{
			callback();
		});
	}
	public void OnNoDrink(GeneralCallback callback)
	{
		soundManager.PlaySEByType(SoundManager.SE_TYPE.BAD2);
		uiManager.lifeUI.ShowChibiChara(ChibiChara.MODE.NO_DRINK, delegate ()
		{
			callback();
		});

	}
	public bool OnJobFinished(Job job, LifeScene lifeScene, GeneralCallback callback)
	{
		// Mirrors OnBehaviorStart for a job's first-time scenario, checked when the job finishes.
		if (job.firsttimeFlag.Length <= 0 || job.firsttimeScenario.Length <= 0)
		{
			return false;
		}

		if (variableManager.GetFlagValueByName(job.firsttimeFlag))
		{
			return false;
		}

		lifeScene.StartPause();
		StartScenario(job.firsttimeScenario, true, callback);

		return true;
	}

	public void OnCookingFinished(Dish dish)
	{
		// 材料をその場消費
		foreach (Item.TYPE type in dish.ingredients)
		{
			// One unit of each listed ingredient is used, so an ingredient listed twice uses two;
			// DISHES_FOR_COOK (3) portions of the dish are then stored.
			storage.UseStorageItem(type, 1);
		}

		// 出来立てを3つ保存
		storage.Own(dish, DISHES_FOR_COOK);
	}

	public bool IsBehaviorAvailable(Behavior behavior)
	{
		// Only AVAILABLE counts; every other condition gives false.
		return behaviorManager.IsBehaviorAvailable(behavior) == BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE;
	}
	public bool IsBehaviorAvailable(Behavior.TYPE type)
	{
		return IsBehaviorAvailable(behaviorManager.GetBehavior(type));
	}
	public bool IsCurBehaviorType(Behavior.TYPE type)
	{
		if (curBehavior == null)
		{
			return false;
		}
		return curBehavior.type == type;
	}
	public bool IsCurBehaviorCategory(Behavior.CATEGORY category)
	{
		if (curBehavior == null)
		{
			return false;
		}
		return curBehavior.category == category;
	}
	public bool IsCurBehaviorAffectParameter(Parameter.TYPE paramType)
	{
		if (curBehavior == null)
		{
			return false;
		}
		return behaviorManager.IsBehaviorAffectParameter(curBehavior.type, paramType);
	}

	public void AddBehaviorToHistory(Behavior.TYPE type)
	{
		// Keeps the list most recent first without duplicates: adding B to [A, B, C] gives [B, A,
		// C], then adding D gives [D, B, A, C]; the list has no size limit.
		if (behaviorHistory.Count <= 0)
		{
			behaviorHistory.Add(type);
		}
		else
		{
			for (int i = 0; i < behaviorHistory.Count; i++)
			{
				if (behaviorHistory[i] == type)
				{
					behaviorHistory.RemoveAt(i);
					break;
				}
			}
			behaviorHistory.Insert(0, type);
		}
	}

	public void SelectBehaviorForSchedule(ScheduleCallback callback)
	{
		uiManager.ShowBehaviorUI(true, delegate (int behaviorResult)
		{
			if (behaviorResult >= 0)
			{
				// The behavior UI returns the behavior's enum value as an int; negative means
				// cancelled.
				Behavior.TYPE type = (Behavior.TYPE)behaviorResult;
				Behavior behavior = behaviorManager.GetBehavior(type);

				AddScheduleWithBehavior(behavior, callback);
			}
			else
			{
				callback(null, null);
			}
		});
	}

	public void AddScheduleWithBehavior(Behavior behavior, ScheduleCallback callback)
	{
		// アイテム
		if (behavior.DoesConsumeItem())
		{
			// The item check comes first, so any behavior that consumes items goes to item
			// selection, whatever its type.
			SelectItemForSchedule(behavior, callback);
		}
		// 仕事
		else if (behavior.type == Behavior.TYPE.JOB)
		{
			SelectJobForSchedule(behavior, callback);
		}
		// スキル研究
		else if (behavior.type == Behavior.TYPE.SKILLSTUDY)
		{
			SelectSkillForSchedule(behavior, callback);
		}
		// 料理
		else if (behavior.type == Behavior.TYPE.COOKING)
		{
			SelectRecipeForSchedule(behavior, callback);
		}
		// 共通
		else
		{
			SelectTimeForSchedule(behavior, callback);
		}
	}

	public void SelectTimeForSchedule(Behavior behavior, ScheduleCallback callback)
	{
		uiManager.ShowTimeUIForBehaviorDuration(behavior, "", delegate (bool res,
			int startDay, int startTime, int endDay, int endTime, int priority)
		{
			if (res)
			{
				// AddSchedule also returns the entries it displaced in removed; both go to the
				// callback, and cancelling passes null for both.
				ScheduleItem scheduleItem = scheduleManager.AddSchedule(
					startDay, startTime, endDay, endTime, behavior, out ScheduleItem[] removed);

				scheduleItem.priority = priority;

				callback(scheduleItem, removed);
			}
			else
			{
				callback(null, null);
			}
		});
	}
	public void SelectTimeForJob(Behavior behavior, Job job, ScheduleCallback callback)
	{
		// A job whose maxDuration exceeds its duration lets the player pick the time; a
		// fixed-length job is appended after the last schedule without asking, and no priority is
		// set.
		if (job.maxDuration > job.duration)
		{
			uiManager.ShowTimeUIForBehaviorDuration(behavior, job.ID, delegate (bool res,
				int startDay, int startTime, int endDay, int endTime, int priority)
			{
				if (res)
				{
					ScheduleItem scheduleItem = scheduleManager.AddSchedule(
						startDay, startTime, endDay, endTime, behavior, out ScheduleItem[] removed);
					scheduleItem.additionalText = job.ID;
					scheduleItem.priority = priority;
					callback(scheduleItem, removed);
				}
				else
				{
					callback(null, null);
				}
			});
		}
		else
		{
			ScheduleItem scheduleItem = scheduleManager.AddScheduleToLast(behavior, out ScheduleItem[] removed);
			scheduleItem.additionalText = job.ID;
			callback(scheduleItem, removed);
		}
	}

	// アイテム
	public void SelectItemForSchedule(Behavior behavior, ScheduleCallback callback)
	{
		// Only EATING and DRINKING pick an item; other behaviors are cancelled at once with nulls.
		ItemUI.ITEM_FLAG flag;
		switch (behavior.type)
		{
			case Behavior.TYPE.EATING:
				flag = ItemUI.ITEM_FLAG.FOOD;
				break;
			case Behavior.TYPE.DRINKING:
				flag = ItemUI.ITEM_FLAG.DRINK;
				break;
			default:
				callback(null, null);
				return;
		}

		uiManager.ShowItemUI(flag, delegate (int itemResult)
		{
			if (itemResult < 0)
			{
				callback(null, null);
				return;
			}

			// The item UI returns a storage index; the item is read now, while its ID is written
			// to the schedule only after a time is chosen.
			StorageItem storageItem = storage.GetStorageItemAt(itemResult);

			SelectTimeForSchedule(behavior, delegate (ScheduleItem scheduleItem, ScheduleItem[] removed)
			{
				if (scheduleItem != null)
				{
					scheduleItem.additionalText = storageItem.ID;
					callback(scheduleItem, removed);
				}
				else
				{
					callback(null, null);
				}
			});
		});
	}
	// 仕事
	public void SelectJobForSchedule(Behavior behavior, ScheduleCallback callback)
	{
		// A null job cancels; otherwise the job's ID is stored once a time is chosen, which
		// IsWorkingJob later compares.
		uiManager.ShowJobUI(JobUI.MODE.HOMEWORK, delegate (Job job, JobUI.RESULT result)
		{
			if (job == null)
			{
				callback(null, null);
				return;
			}

			SelectTimeForSchedule(behavior, delegate (ScheduleItem scheduleItem, ScheduleItem[] removed)
			{
				if (scheduleItem != null)
				{
					scheduleItem.additionalText = job.ID;
					callback(scheduleItem, removed);
				}
				else
				{
					callback(null, null);
				}
			});
		});
	}
	// スキル
	public void SelectSkillForSchedule(Behavior behavior, ScheduleCallback callback)
	{
		uiManager.ShowSkillUI(delegate (int skillResult)
		{
			if (skillResult < 0)
			{
				callback(null, null);
				return;
			}

			// The skill UI returns the skill's enum value as an int; the skill's ID is stored once
			// a time is chosen.
			Skill skill = skillManager.GetSkill((Skill.TYPE)skillResult);

			SelectTimeForSchedule(behavior, delegate (ScheduleItem scheduleItem, ScheduleItem[] removed)
			{
				if (scheduleItem != null)
				{
					scheduleItem.additionalText = skill.ID;
					callback(scheduleItem, removed);
				}
				else
				{
					callback(null, null);
				}
			});
		});
	}
	// レシピ
	public void SelectRecipeForSchedule(Behavior behavior, ScheduleCallback callback)
	{
		uiManager.ShowRecipeUI(RecipeUI.MODE.COOKING, delegate (int recipeResult)
		{
			if (recipeResult < 0)
			{
				callback(null, null);
				return;
			}

			Dish dish = (Dish)itemManager.GetItem((Item.TYPE)recipeResult);

			// チュートリアル
			GameController gameController = SingletonMonoBehaviour<GameController>.Instance;

			// During the tutorial with tutorialFlagIndex 38, the dish is scheduled at the current
			// cell, starting and ending there, with no time UI.
			if (gameController.isTutorial && gameController.tutorialFlagIndex == 38)
			{
				ScheduleItem scheduleItem = gameController.scheduleManager.AddSchedule(gameController.totalDay, gameController.curTime,
					gameController.totalDay, gameController.curTime, behavior, out ScheduleItem[] removed);
				scheduleItem.additionalText = dish.ID;
				callback(scheduleItem, removed);
				return;
			}

			SelectTimeForSchedule(behavior, delegate (ScheduleItem scheduleItem, ScheduleItem[] removed)
			{
				if (scheduleItem != null)
				{
					scheduleItem.additionalText = dish.ID;
					callback(scheduleItem, removed);
				}
				else
				{
					callback(null, null);
				}
			});
		});
	}

	public ScheduleItem AddScheduleToNow(Behavior behavior, out ScheduleItem[] removed)
	{
		// Schedules at the current time; EATING and DRINKING then need a stored item, with a
		// random dish tried before a random food. When nothing is found this returns null and
		// shows no panel.
		ScheduleItem item = scheduleManager.AddScheduleToNow(behavior, out removed);
		if (item == null)
		{
			return null;
		}

		switch (item.behaviorType)
		{
			case Behavior.TYPE.EATING:
				// ランダム選択
				StorageItem foodItem = storage.GetRandomItemOfCategory(Item.CATEGORY.DISH);
				if (foodItem == null)
				{
					foodItem = storage.GetRandomItemOfCategory(Item.CATEGORY.FOOD);
				}
				if (foodItem == null)
				{
					return null;
				}
				item.additionalText = foodItem.ID;
				break;
			case Behavior.TYPE.DRINKING:
				StorageItem drinkItem = storage.GetRandomDrink();
				if (drinkItem == null)
				{
					return null;
				}
				item.additionalText = drinkItem.ID;
				break;
		}

		uiManager.lifeUI.ShowSchedulePanel(item);

		return item;
	}

	// 強制スケジュール予定
	public void OnScheduleRemoved(ScheduleItem scheduleItem)
	{
		// The canceled panel appears only in the life scene and outside the tutorial.
		if (curSceneType != SCENE_TYPE.LIFE || isTutorial)
		{
			return;
		}

		uiManager.lifeUI.ShowCanceledSchedulePanel(scheduleItem);
	}

	public void CheckAchievement()
	{
		// The manager returns the newly reached achievements; their XP is added, and the bubbles
		// and XP display appear only when there is at least one.
		Achievement[] achievements = achievementManager.UpdateAchievementInfo();
		if (achievements == null)
		{
			return;
		}
		if (achievements.Length == 0)
		{
			return;
		}
		foreach (Achievement achievement in achievements)
		{
			curXp += achievement.xpGain;
		}
		uiManager.lifeUI.ShowAchievementBubble(achievements);
		uiManager.lifeUI.ShowXP();
	}

	public bool IsInfraAvailable(Infra.TYPE type)
	{
		// Indexed by the enum value with no range check; the array is created with five entries.
		return infraAvailable[(int)type];
	}
	public void SetInfraAvailable(Infra.TYPE type, bool value)
	{
		infraAvailable[(int)type] = value;
	}

	public int GetCurTotalTimeCells()
	{
		return totalTime;
	}
	public int GetCurWeekDay()
	{
		// Weekday index 0 to 6 from totalDay: day 9 gives 2, shown as WEEKDAY_NAMES[2].
		return totalDay % 7;
	}
	public string GetCurWeekDayName()
	{
		return WEEKDAY_NAMES[GetCurWeekDay()];
	}
	public float TimeSelProgressToRatio()
	{
		return (float)timeSelProgress / TIME_SEL_RESOLUTION;
	}
	public int RatioToTimeSelProgress(float value)
	{
		// Truncates: ratio 0.257 gives progress 25.
		timeSelProgress = (int)(TIME_SEL_RESOLUTION * value);
		return timeSelProgress;
	}

	public void UpdateBills()
	{
		// 請求
		for (int i = 0; i < bills.Length; i++)
		{
			// Recomputes each bill's state and service availability for today; IncrementTime and
			// AddTime call it after each day change. bills and billInfos are read at the same
			// index, so they must have the same length.
			Bill bill = bills[i];
			BillInfo info = billInfos[i];

			// 今日の日付が請求日か、滞納期限はいつか
			int day = curDayInMonth + 1;

			// day is 1-based to compare with payDay, and limitMonth ends up as curMonth plus one
			// from the pay day on, the count of payments due by today: with payDay 10, month 0 day
			// 9 gives 0 and month 0 day 10 gives 1.
			int limitMonth = curMonth;
			if (limitMonth > 0 || day >= bill.payDay)
			{
				if (day >= bill.payDay)
				{
					limitMonth++;
				}
			}

			// Checked in this order, so PAYDAY is reported only when the bill is not already paid
			// up, and DELAYED means the missed payments are still within delayMonth.
			if (info.lastPayedMonth >= limitMonth)
			{
				info.state = Bill.PAYMENT_STATE.PAYED;
				infraAvailable[i] = true;
			}
			else if (day == bill.payDay)
			{
				info.state = Bill.PAYMENT_STATE.PAYDAY;
				infraAvailable[i] = true;
			}
			else if (info.lastPayedMonth + bill.delayMonth >= limitMonth)
			{
				info.state = Bill.PAYMENT_STATE.DELAYED;
				infraAvailable[i] = true;
			}
			else if (info.lastPayedMonth + bill.delayMonth == limitMonth - 1)
			{
				// The expiry day is the day after payDay, e.g. payDay 10 gives 11; on it the state
				// is EXPIRED_DAY, on other days EXPIRED.
				int expire = bill.payDay + 1;
				if (expire >= DAYS_IN_MONTH)
				{
					expire -= DAYS_IN_MONTH;
				}
				if (expire == day)
				{
					info.state = Bill.PAYMENT_STATE.EXPIRED_DAY;
				}
				else
				{
					info.state = Bill.PAYMENT_STATE.EXPIRED;
				}
				// Example with payDay 10, delayMonth 1 and lastPayedMonth 0: month 0 day 10 is
				// PAYDAY and day 11 DELAYED, month 1 day 10 is PAYDAY again, day 11 EXPIRED_DAY
				// and day 12 EXPIRED, with the service off from day 11 of month 1.
				infraAvailable[i] = false;
			}
			else
			{
				info.state = Bill.PAYMENT_STATE.EXPIRED;
				infraAvailable[i] = false;
			}
		}
	}
	public void PayBill(Bill.TYPE type, ResultCallback callback)
	{
		int index = (int)type;
		Bill bill = bills[index];
		BillInfo info = billInfos[index];

		// 支払い済みの場合
		if (info.state == Bill.PAYMENT_STATE.PAYED)
		{
			callback(false);
			return;
		}

		if (curMoney < bill.fee)
		{
			// Without enough money the state becomes DELAYED, whatever it was, and a message
			// explains the failure before the callback gets false.
			info.state = Bill.PAYMENT_STATE.DELAYED;

			uiManager.ShowMessageWindow("所持金不足で\n" + bill.name + "の支払いが出来ませんでした", delegate ()
			{
				callback(false);
			});
		}
		else
		{
			int prevMoney = curMoney;
			curMoney -= bill.fee;

			MoneyWindow.MODE mode;
			switch (bill.type)
			{
				case Bill.TYPE.ELECTRICAL:
					mode = MoneyWindow.MODE.ELECTRICAL;
					break;
				case Bill.TYPE.GAS:
					mode = MoneyWindow.MODE.GAS;
					break;
				case Bill.TYPE.WATER_SUPPLY:
					mode = MoneyWindow.MODE.WATER_SUPPLY;
					break;
				case Bill.TYPE.INTERNET:
					mode = MoneyWindow.MODE.INTERNET;
					break;
				default:
					return;
			}

			// Each payment covers one more month; the state is then recomputed against today's
			// target without the PAYDAY and EXPIRED_DAY cases of UpdateBills.
			info.lastPayedMonth++;
			info.dayPayed = totalDay;

			// As in UpdateBills, the target counts the payments due by today: curMonth, plus one
			// from the pay day on. For example, curMonth 1 with curDayInMonth 12 and payDay 10 gives 2.
			int limitMonth = curMonth;
			if (curDayInMonth + 1 >= bill.payDay)
			{
				limitMonth++;
			}

			// 今回はもとより、将来分まで払い済み（次支払日でリセットされるから問題ない）
			if (info.lastPayedMonth >= limitMonth)
			{
				info.state = Bill.PAYMENT_STATE.PAYED;
				infraAvailable[index] = true;
			}
			// 滞った月分まで払った
			else if (info.lastPayedMonth + bill.delayMonth >= limitMonth)
			{
				info.state = Bill.PAYMENT_STATE.DELAYED;
				infraAvailable[index] = true;
			}
			else
			{
				// Example with payDay 10 and delayMonth 1, in EXPIRED_DAY on day 11 of month 1:
				// one payment raises lastPayedMonth from 0 to 1 against a target of 2, giving
				// DELAYED with the service back on; a second payment gives 2 and PAYED.
				info.state = Bill.PAYMENT_STATE.EXPIRED;
				infraAvailable[index] = false;
			}

			// The callback fires after the money window closes and the wallet is redrawn.
			uiManager.ShowMoneyWindow(mode, bill.fee, prevMoney, curMoney, delegate ()
			{
				uiManager.lifeUI.ShowWallet();

				callback(true);
			});
		}
	}
	public Bill.PAYMENT_STATE GetBillPaymentState(Bill.TYPE type)
	{
		return billInfos[(int)type].state;
	}
	public void SetBillPaymentState(Bill.TYPE type, Bill.PAYMENT_STATE state)
	{
		billInfos[(int)type].state = state;
	}
	public Bill GetBillAtPayday()
	{
		// The first bill whose state is PAYDAY, reached through its info's billType; null when
		// none.
		foreach (BillInfo info in billInfos)
		{
			if (info.state == Bill.PAYMENT_STATE.PAYDAY)
			{
				return bills[(int)info.billType];
			}
		}
		return null;
	}
	public Bill GetBillAtPayday(int day)
	{
		foreach (Bill bill in bills)
		{
			// day is 0-based while payDay is 1-based, so day 9 matches a payDay of 10.
			if (bill.payDay == (day + 1))
			{
				return bill;
			}
		}
		return null;
	}

	public Bill GetBillAtExpireDay()
	{
		foreach (BillInfo info in billInfos)
		{
			// UpdateBills sets EXPIRED_DAY only on the day after payDay, so this finds a bill only
			// on that day.
			if (info.state == Bill.PAYMENT_STATE.EXPIRED_DAY)
			{
				return bills[(int)info.billType];
			}
		}
		return null;
	}
	public int GetRamainDaysToPay(Bill.TYPE type)
	{
		Bill bill = bills[(int)type];
		BillInfo info = billInfos[(int)type];

		int day = curDayInMonth + 1;

		// Days until the next pay day, wrapping past the month end: payDay 10 on day 12 gives -2,
		// then 28. On the pay day itself a PAYED bill reports 30 instead of 0.
		int days = bill.payDay - day;
		if (days == 0 && info.state == Bill.PAYMENT_STATE.PAYED)
		{
			return DAYS_IN_MONTH;
		}

		if (days < 0)
		{
			days += DAYS_IN_MONTH;
		}
		return days;
	}
	public int GetRamainDaysToExpire(Bill.TYPE type)
	{
		Bill bill = bills[(int)type];
		BillInfo info = billInfos[(int)type];

		// Only DELAYED bills have a deadline; any other state gives -1.
		if (info.state != Bill.PAYMENT_STATE.DELAYED)
		{
			return -1;
		}

		int day = totalDay + 1;
		// The deadline in 1-based days from the start is (lastPayedMonth + delayMonth) × 30 +
		// payDay, and today is totalDay + 1: lastPayedMonth 0, delayMonth 1 and payDay 10 on
		// totalDay 10 give 40 - 11 = 29.
		return info.lastPayedMonth * DAYS_IN_MONTH + bill.payDay + bill.delayMonth * DAYS_IN_MONTH - day;
	}

	public Sprite GetBGSprite(string fileName)
	{
		// The living-room background follows the room level of LIVING_MESS: level 1 gives variant
		// 2, level 2 gives variant 3, any other level variant 1. Other names load as given from
		// Resources/BG, and a missing sprite comes back as null.
		if (fileName == "BG_livingroom")
		{
			switch (parameterManager.GetRoomLevel(Parameter.TYPE.LIVING_MESS))
			{
				case 1:
					fileName = "BG_livingroom2";
					break;
				case 2:
					fileName = "BG_livingroom3";
					break;
				default:
					fileName = "BG_livingroom1";
					break;
			}
        }
		return Resources.Load<Sprite>("BG/" + fileName);
	}

	public static int GetSerializedTime(int day, int time)
	{
		// Same result as DayTimeToTotalTimeCells: day 2 time 10 gives 106.
		return (day * TIMECELLS_IN_DAY) + time;
	}
	public static void SerializedTimeToDayTime(int serialized, out int day, out int time)
	{
		day = serialized / TIMECELLS_IN_DAY;
		time = serialized % TIMECELLS_IN_DAY;
	}
	public static string SerializedTimeToMonthWeekDayTimeToStrings(int serialized)
	{
		// Example: 1500 gives 31 days and cell 12, that is month 1 and day 1, shown as II月2日(木)
		// 6時.
		int days = serialized / TIMECELLS_IN_DAY;
		int time = serialized % TIMECELLS_IN_DAY;

		int month = days / DAYS_IN_MONTH;
		int day = days % DAYS_IN_MONTH;

		return MonthWeekDayTimeToStrings(month, day, time);
	}

	public static int MonthDayToDays(int month, int day)
	{
		// Month and day are both 0-based here.
		return month * DAYS_IN_MONTH + day;
	}

	public static int MonthDayTimeToTotalTimeCells(int month, int day, int time)
	{
		// Month 1, day 1, time 12 gives (30 + 1) × 48 + 12 = 1500.
		return ((month * DAYS_IN_MONTH) + day) * TIMECELLS_IN_DAY + time;
	}
	public static int DayTimeToTotalTimeCells(int day, int time)
	{
		return day * TIMECELLS_IN_DAY + time;
	}
	public static void TotalTimeCellsToDayTime(int totalTime, out int day, out int time)
	{
		day = totalTime / TIMECELLS_IN_DAY;
		time = totalTime % TIMECELLS_IN_DAY;
	}
	public static void DaysToMonthDay(int days, out int month, out int day)
	{
		month = days / DAYS_IN_MONTH;
		day = days % DAYS_IN_MONTH;
	}

	public static void TotalTimeCellsToMonthDayTime(int total, out int month, out int day, out int time)
	{
		// Inverse of MonthDayTimeToTotalTimeCells: 1500 gives month 1, day 1, time 12.
		int dayTmp = total / TIMECELLS_IN_DAY;
		month = dayTmp / DAYS_IN_MONTH;
		day = (dayTmp) % DAYS_IN_MONTH;
		time = total % TIMECELLS_IN_DAY;
	}

	public static void TimeToHourMinit(int time, out int hour, out int minit)
	{
		// Half-hour cells: 31 gives hour 15 and minute 30, and an even cell gives minute 0.
		hour = time / TIMECELLS_IN_HOUR;
		bool overHourRemains = time % TIMECELLS_IN_HOUR != 0;
		minit = overHourRemains ? 30 : 0;
	}
	/// <summary>
	/// For example, 31 gives 15時30分.
	/// </summary>
	public static string TimeToStrings(int time)
	{
		bool overHourRemains = time % TIMECELLS_IN_HOUR != 0;
		string text = string.Format("{0}時", time / TIMECELLS_IN_HOUR);
		if (overHourRemains)
		{
			text += "30分";
		}
		return text;
	}
	public static string DurationToStrings(int time)
	{
		// Zero or less shows "0"; otherwise whole hours, then a half hour: 3 gives 1時間30分, 4 gives
		// 2時間 and 1 gives 30分.
		if (time <= 0)
		{
			return "0";
		}

		bool overHourRemains = time % TIMECELLS_IN_HOUR != 0;

		int hour = time / TIMECELLS_IN_HOUR;
		return (hour > 0 ? string.Format("{0}時間", hour) : "") + (overHourRemains ? "30分" : "");
	}
	public static string MonthDayToStrings(int month, int day)
	{
		// day is 0-based and shown plus one; month indexes MONTH_NAMES.
		return string.Format("{0}月{1}日", MONTH_NAMES[month], day + 1);
	}
	public static string MonthWeekDayToStrings(int month, int day)
	{
		return string.Format("{0}月{1}日({2})", MONTH_NAMES[month], day + 1, MonthDayToWeekDayName(month, day));
	}
	public static string MonthDayTimeToStrings(int month, int day, int time)
	{
		return string.Format("{0}月{1}日 ", MONTH_NAMES[month], day + 1) + TimeToStrings(time);
	}
	public static string MonthWeekDayTimeToStrings(int month, int day, int time)
	{
		return string.Format("{0}月{1}日({2}) ", MONTH_NAMES[month], day + 1, MonthDayToWeekDayName(month, day)) + TimeToStrings(time);
	}

	public static int GetElapsedTime(int start, int end)
	{
		// Counts both ends: cells 10 to 12 are 3 cells, and equal start and end give 1.
		return end - start + 1;
	}

	public static int GetElapsedTimePossiblyOverDay(int start, int end)
	{
		// An earlier end is taken as the next day: start 46 to end 1 covers 46, 47, 0 and 1,
		// giving 4.
		if (end >= start)
		{
			return end - start + 1;
		}
		else
		{
			return (end + TIMECELLS_IN_DAY) - start + 1;
		}
	}

	public static int AddTime(int start, int length, out int daysPast)
	{
		// Wraps the sum into one day and counts the days passed: start 40 plus 20 is 60, giving 12
		// and daysPast 1. This static overload leaves the game's time untouched.
		int result = start + length;
		int days = 0;

		while (result >= TIMECELLS_IN_DAY)
		{
			result -= TIMECELLS_IN_DAY;
			++days;
		}
		daysPast = days;

		return result;
	}

	public static int GetElapsedTime(int startDay, int startTime, int endDay, int endTime)
	{
		// Counts both ends, like the single-value overload: day 0 cell 46 to day 1 cell 1 gives 4.
		int start = startDay * TIMECELLS_IN_DAY + startTime;
		int end = endDay * TIMECELLS_IN_DAY + endTime;
		return GetElapsedTime(start, end);
	}

	public static int GetElapsedTime(int startMonth, int startDay, int startTime, int endMonth, int endDay, int endTime)
	{
		int start = MonthDayTimeToTotalTimeCells(startMonth, startDay, startTime);
		int end = MonthDayTimeToTotalTimeCells(endMonth, endDay, endTime);
		return GetElapsedTime(start, end);
	}

	public static int GetTimeAfter(int startDay, int startTime, int duration, out int endDay, out int endTime)
	{
		// The end is start plus duration with no +1, unlike GetElapsedTime: day 1 cell 46 plus 4
		// gives 98, which is day 2 cell 2.
		int start = GetSerializedTime(startDay, startTime);
		int end = start + duration;
		SerializedTimeToDayTime(end, out endDay, out endTime);
		return end;
	}

	public static int MonthDayToWeekDay(int month, int day)
	{
		// Same weekday numbering as GetCurWeekDay, counted from month 0 day 0.
		return MonthDayToDays(month, day) % 7;
	}
	public static string MonthDayToWeekDayName(int month, int day)
	{
		return WEEKDAY_NAMES[MonthDayToDays(month, day) % 7];
	}

	public static string GetMonthName(int month)
	{
		// Appends 月 to the month's numeral.
		return MONTH_NAMES[month] + "月";
	}
	public static string GetWeekDayName(int weekday)
	{
		// Wraps any non-negative weekday with % 7; a negative value gives a negative index.
		return WEEKDAY_NAMES[weekday % 7];
	}

	public static Color GetCategoryColor(Behavior.CATEGORY category)
	{
		// Reads the static copy filled in Awake, indexed by the enum value.
		return categoryColors[(int)category];
	}
	public static Color GetCategoryColor(int index)
	{
		return categoryColors[index];
	}
	public static Color GetCategoryColor(Behavior behavior)
	{
		return GetCategoryColor(behavior.category);
	}
	public static Color GetCategoryColor(Behavior.TYPE type)
	{
		// Looks the behavior up through the singleton's behaviorManager to get its category.
		return GetCategoryColor(SingletonMonoBehaviour<GameController>.Instance.behaviorManager.GetBehavior(type).category);
	}

	public static bool IsTutorial()
	{
		// Static shortcut that reads isTutorial from the singleton instance.
		return SingletonMonoBehaviour<GameController>.Instance.isTutorial;
	}
}
