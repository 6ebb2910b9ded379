/*
 * Holds one save slot's game state and moves it between GameController and a JSON file.
 * UpdateFromGame copies the controller's and its managers' values into the fields, and Save writes
 * them out with JsonUtility. Load reads a file back into a new object, which RestoreToGame then
 * writes into the game. Asset references such as the current behavior, job and milestone are
 * stored as enum ints and looked up again in the managers on restore. Lists and arrays are
 * assigned, not copied, so after either transfer this object and the game share the same
 * collections.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One save slot: everything a game in progress holds. Assets are kept by type or ID and looked
/// up again on load, as the ...Param copies do, so the designer data must be loaded first.
/// </summary>
[System.Serializable]
public class GameData
{
	// シーン
	public GameController.SCENE_TYPE curSceneType;

	// 日時
	public int curMonth;
	public int curDayInMonth;
	public int totalDay;
	public int curTime;
	public int totalTime;
	public int timeScale;

	// 進行
	public int curMoney;
	public int prevMoney;
	public int curXp;
	public int cookingLevel;
	public int tutorialFlagIndex;
	public bool isAbilityOpened;
	public bool isAchievementOpened;
	public bool isDailyScheduleOpened;
	public List<Behavior.TYPE> behaviorHistory;

	// 現在の行動など(-1 はなし)
	public int curBehavior = -1;
	public int prevBehavior = -1;
	public int curJob = -1;
	public int curMilestone = -1;
	public List<Job.TYPE> jobsNotAchieved;

	// フラグ
	public bool isBehaviorEnded;
	public bool isTerminationNeeded;
	public bool isNewDay;
	public bool isMinigameShown;
	public bool overrideSchedule;
	public bool miniGameAvailable;
	public bool moneyWindowCloseAuto;

	// 体調
	public Abnormal.TYPE curAbnormalType;
	public int abnormalStartTime;

	// インフラ・請求
	public bool[] infraAvailable;
	public BillInfo[] billInfos;

	// 各マネージャ
	public int[] parameterValues;
	public int minMotivation;
	public SkillInfoParam[] skillInfos;
	public bool[] abilityOpened;
	public bool[] behaviorOpened;
	public StorageItemParam[] storageItems;
	public List<ScheduleItem> scheduleItems;
	public List<DailySchedule> dailySchedules;
	public List<string> dailyItemIDs;
	public List<JobInfo> acceptedJobs;
	public bool[] destinationOpened;
	public List<AchievementInfo> achievementInfos;
	public List<Item.TYPE> ownedItems;
	public int milestoneStartTime;
	public bool milestoneCompleted;
	public List<Variable> variables;

	/// <summary>
	/// Collects the running state before Save. It reads gc and its managers only and changes
	/// neither.
	/// </summary>
	public void UpdateFromGame(GameController gc)
	{
		curSceneType = gc.curSceneType;

		curMonth = gc.curMonth;
		curDayInMonth = gc.curDayInMonth;
		totalDay = gc.totalDay;
		curTime = gc.curTime;
		totalTime = gc.totalTime;
		timeScale = gc.timeScale;

		curMoney = gc.curMoney;
		prevMoney = gc.prevMoney;
		curXp = gc.curXp;
		cookingLevel = gc.cookingLevel;
		tutorialFlagIndex = gc.tutorialFlagIndex;
		isAbilityOpened = gc.isAbilityOpened;
		isAchievementOpened = gc.isAchievementOpened;
		isDailyScheduleOpened = gc.isDailyScheduleOpened;
		// behaviorHistory and the other lists and arrays below are plain reference assignments, so
		// changes the game makes before Save still reach the file.
		behaviorHistory = gc.behaviorHistory;

		// An asset is reduced to its enum type as an int, with -1 for null. For example, a null
		// curJob saves as -1 and restores as null.
		curBehavior = (gc.curBehavior != null) ? (int)gc.curBehavior.type : -1;
		prevBehavior = (gc.prevBehavior != null) ? (int)gc.prevBehavior.type : -1;
		curJob = (gc.curJob != null) ? (int)gc.curJob.type : -1;
		curMilestone = (gc.curMilestone != null) ? (int)gc.curMilestone.type : -1;
		jobsNotAchieved = gc.jobsNotAchieved;

		isBehaviorEnded = gc.isBehaviorEnded;
		isTerminationNeeded = gc.isTerminationNeeded;
		isNewDay = gc.isNewDay;
		isMinigameShown = gc.isMinigameShown;
		overrideSchedule = gc.overrideSchedule;
		miniGameAvailable = gc.miniGameAvailable;
		moneyWindowCloseAuto = gc.moneyWindowCloseAuto;

		curAbnormalType = gc.curAbnormalType;
		abnormalStartTime = gc.abnormalStartTime;

		infraAvailable = gc.infraAvailable;
		billInfos = gc.billInfos;

		parameterValues = gc.parameterManager.curValues;
		minMotivation = gc.parameterManager.minMotivation;
		// Skills, abilities and storage go through the managers' own array conversions instead of
		// a direct field reference.
		skillInfos = gc.skillManager.SkillInfoToArray();
		abilityOpened = gc.skillManager.AbilityOpenedToArray();
		behaviorOpened = gc.behaviorManager.behaviorOpened;
		storageItems = gc.storage.StorageItemToArray();
		scheduleItems = gc.scheduleManager.items;
		dailySchedules = gc.scheduleManager.dailySchedules;
		dailyItemIDs = gc.scheduleManager.dailyItemIDs;
		acceptedJobs = gc.jobManager.acceptedJobs;
		destinationOpened = gc.destinationManager.destinationOpened;
		achievementInfos = gc.achievementManager.achievementInfos;
		ownedItems = gc.achievementManager.ownedItems;
		milestoneStartTime = gc.milestoneManager.startTime;
		milestoneCompleted = gc.milestoneManager.isCompleted;
		variables = gc.variableManager.variables;
	}

	/// <summary>
	/// Writes the loaded values back into gc. Enum ints are resolved through gc's managers here, so
	/// their asset data must already be in place.
	/// </summary>
	public void RestoreToGame(GameController gc)
	{
		gc.curSceneType = curSceneType;

		gc.curMonth = curMonth;
		gc.curDayInMonth = curDayInMonth;
		gc.totalDay = totalDay;
		gc.curTime = curTime;
		gc.totalTime = totalTime;
		gc.timeScale = timeScale;

		gc.curMoney = curMoney;
		gc.prevMoney = prevMoney;
		gc.curXp = curXp;
		gc.cookingLevel = cookingLevel;
		gc.tutorialFlagIndex = tutorialFlagIndex;
		// A running scenario is not saved, so a game saved in the tutorial comes back past it.
		gc.isTutorial = false;
		gc.isAbilityOpened = isAbilityOpened;
		gc.isAchievementOpened = isAchievementOpened;
		gc.isDailyScheduleOpened = isDailyScheduleOpened;
		gc.behaviorHistory = behaviorHistory;

		// A saved int of 0 or more is cast back to its enum and looked up. Any negative value
		// gives null.
		gc.curBehavior = (curBehavior >= 0) ? gc.behaviorManager.GetBehavior((Behavior.TYPE)curBehavior) : null;
		gc.prevBehavior = (prevBehavior >= 0) ? gc.behaviorManager.GetBehavior((Behavior.TYPE)prevBehavior) : null;
		gc.curJob = (curJob >= 0) ? gc.jobManager.GetJob((Job.TYPE)curJob) : null;
		gc.curMilestone = (curMilestone >= 0) ? gc.milestoneManager.GetMilestone((Milestone.TYPE)curMilestone) : null;
		gc.jobsNotAchieved = jobsNotAchieved;

		gc.isBehaviorEnded = isBehaviorEnded;
		gc.isTerminationNeeded = isTerminationNeeded;
		gc.isNewDay = isNewDay;
		gc.isMinigameShown = isMinigameShown;
		gc.overrideSchedule = overrideSchedule;
		gc.miniGameAvailable = miniGameAvailable;
		gc.moneyWindowCloseAuto = moneyWindowCloseAuto;

		gc.curAbnormalType = curAbnormalType;
		gc.abnormalStartTime = abnormalStartTime;

		gc.infraAvailable = infraAvailable;
		// Bills are copied one by one into the game's existing BillInfo objects, not swapped in as
		// an array. The loop runs over the game's length, so the saved array needs at least that
		// many entries.
		for (int i = 0; i < gc.billInfos.Length; i++)
		{
			gc.billInfos[i].CopyFrom(billInfos[i]);
		}

		gc.parameterManager.curValues = parameterValues;
		gc.parameterManager.minMotivation = minMotivation;
		// This runs right after curValues is replaced, so the backup is taken from the loaded
		// values rather than the previous ones.
		gc.parameterManager.BackupCurValues();
		gc.skillManager.SkillInfoFromArray(skillInfos);
		gc.skillManager.AbilityOpenedFromArray(abilityOpened);
		gc.behaviorManager.behaviorOpened = behaviorOpened;
		gc.storage.StorageItemFromArray(storageItems);
		gc.scheduleManager.items = scheduleItems;
		gc.scheduleManager.dailySchedules = dailySchedules;
		gc.scheduleManager.dailyItemIDs = dailyItemIDs;
		// Each accepted job gets its job reference back from its saved jobType before the list is
		// handed to jobManager.
		foreach (JobInfo jobInfo in acceptedJobs)
		{
			jobInfo.job = gc.jobManager.GetJob(jobInfo.jobType);
		}
		gc.jobManager.acceptedJobs = acceptedJobs;
		gc.destinationManager.destinationOpened = destinationOpened;
		gc.achievementManager.achievementInfos = achievementInfos;
		gc.achievementManager.ownedItems = ownedItems;
		gc.milestoneManager.startTime = milestoneStartTime;
		gc.milestoneManager.isCompleted = milestoneCompleted;
		// 変数は同じオブジェクト(ScenarioManagerと共有)のまま値を戻す
		foreach (Variable variable in variables)
		{
			Variable target = gc.variableManager.GetVariableByID(variable.ID);
			// A saved variable whose ID the manager does not know is dropped. Variables missing
			// from the save keep their current values.
			if (target != null)
			{
				target.value = variable.value;
			}
		}
	}

	public void Save(string path)
	{
		// Serializes the public fields to JSON and replaces any file already at path.
		File.WriteAllText(path, JsonUtility.ToJson(this));
	}

	/// <summary>
	/// Returns null when the file is missing or unreadable.
	/// </summary>
	public static GameData Load(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		// Any exception from reading or parsing is caught. A corrupt file therefore looks the same
		// to the caller as a missing one.
		try
		{
			return JsonUtility.FromJson<GameData>(File.ReadAllText(path));
		}
		catch (System.Exception)
		{
			return null;
		}
	}
}
