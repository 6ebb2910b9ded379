/*
 * Checks that a saved slot brings a game back exactly: state is compared as the JSON a slot holds,
 * before saving and after loading from the title. Other tests check that settings and the slot
 * table survive rebuilding the game, that missing or broken user data falls back to defaults, and
 * that empty slots don't load. They also check that a new game after a played one starts clean,
 * and that games saved in a tutorial, with a goal just reached, or during the hour's pay window go
 * on once loaded.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SaveLoadTests : GameTest
{
    private void SaveToSlot(int slot)
    {
        // Commands number slots from zero but the message numbers them from one, so slot 2
        // confirms as スロット3.
        Run("call LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnSave\nwait 1\ncall SaveMenu OnSlot " + slot + "\nwait 1");
        Assert.Contains("スロット" + (slot + 1) + "に保存しました", Screen());
        Run("call MessageWindow OnOk\nwait 1");
    }

    private void ToTitle()
    {
        Run("call LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnTitle\nwait 2");
        Assert.Equal(GameController.SCENE_TYPE.TOP, gc.curSceneType);
    }

    // What a save slot holds, as JSON.
    private static string Snapshot(GameController game)
    {
        // Builds the same GameData a save writes, so two snapshots are equal only when every saved
        // field matches.
        GameData gameData = new GameData();
        gameData.UpdateFromGame(game);
        return JsonUtility.ToJson(gameData);
    }

    // A game played on: every kind of state a slot keeps.
    private void PlayOn()
    {
        // Each line changes a different manager, so the load comparison covers every kind of state
        // a slot keeps.
        gc.curMoney = 12345;
        gc.parameterManager.SetValue(Parameter.TYPE.STRESS, 77);
        gc.skillManager.SetSkillProgress(Skill.TYPE.PROGRAMMING, 5);
        gc.skillManager.SetAbilityOpened(Ability.TYPE.DEEPSLEEP, true);
        gc.behaviorManager.OpenBehavior(Behavior.TYPE.COOKING);
        gc.destinationManager.OpenDestination(Destination.TYPE.RESTAURANT);
        gc.jobManager.AcceptJob(System.Array.Find(gc.jobManager.jobs, j => j.category == Job.CATEGORY.HOMEWORK));
        gc.storage.AddItem(gc.itemManager.items[3], 2, 0);
        gc.scheduleManager.AddSchedule(1, 20, 1, 21, gc.behaviorManager.GetBehavior(Behavior.TYPE.ANIME), out _);
        gc.achievementManager.UpdateAchievementInfo();
        gc.billInfos[2].lastPayedMonth = 1;
        gc.curMilestone = gc.milestoneManager.StartMilestone(Milestone.TYPE.EARN_50K_YEN);
        gc.variableManager.variables[5].SetFlagValue(true);
    }

    [Fact]
    public void SavedSlotLoadsFromTheTitleBackToTheSavedGame()
    {
        NewGame();
        PlayOn();
        Run("wait 12");
        SaveToSlot(2);
        string saved = Snapshot(gc);
        int curTime = gc.curTime;

        // State is changed after the save, so a load that fails to restore any of it makes the
        // snapshots differ.
        Run("wait 25");
        gc.curMoney = 1;
        gc.skillManager.SkillInfoFromArray(null);
        gc.storage.Clear();
        gc.variableManager.variables[5].SetFlagValue(false);
        ToTitle();
        Run("call TopScene OnContinue\nwait 1");
        Assert.Contains("スロット3  1日目", Screen());
        Run("call SaveMenu OnSlot 2\nwait 2");

        Assert.Equal(GameController.SCENE_TYPE.LIFE, gc.curSceneType);
        Assert.Equal(saved, Snapshot(gc));
        Assert.NotNull(gc.jobManager.acceptedJobs[0].job);
        Assert.Equal(Skill.TYPE.PROGRAMMING, gc.skillManager.skillInfos[0].skill.type);
        // With two cells an hour, a 24-cell half day and 30 minutes a cell, cell 27 gives 27 % 24
        // / 2 = 1 and 27 % 2 × 30 = 30, PM, so "01:30 PM".
        string clock = string.Format("{0:D2}:{1:D2} {2}", curTime % GameController.TIMECELLS_IN_HALFDAY / GameController.TIMECELLS_IN_HOUR, curTime % GameController.TIMECELLS_IN_HOUR * 30, curTime < GameController.TIMECELLS_IN_HALFDAY ? "AM" : "PM");
        string screen = Screen();
        Assert.Contains("waitCommandWindow/textRemain", screen);
        Assert.Contains("textTime: " + clock, screen);
        Assert.Contains("textWallet: ￥12,345", screen);
        Run("wait 12");
        // Time runs on after the load, so the state moves away from the snapshot.
        Assert.NotEqual(saved, Snapshot(gc));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsAndSlotTableOutliveARestart()
    {
        NewGame();
        Run("call LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnBgmVolume 0.25\ncall SystemMenu OnVoiceVolume 0.5\n"
            + "call SystemMenu OnFullscreen true\ncall SystemMenu OnShowParameter false\ncall SystemMenu OnCancel\nwait 1");
        Assert.Equal(0.25f, gc.soundManager.bgmVolume);
        SaveToSlot(4);
        int totalTime = gc.totalTime;

        // A freshly built game reads the settings the earlier one wrote; the SE volume was never
        // changed, so it keeps 0.8.
        GameController restarted = GameBuilder.Build(1);
        SettingsData settings = restarted.settingsData;
        Assert.Equal((0.25f, 0.8f, 0.5f, true, false), (settings.bgmVolume, settings.seVolume, settings.voiceVolume, settings.isFullscreen, settings.showParameter));
        Assert.Equal(0.25f, restarted.soundManager.bgmVolume);
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.False(restarted.uiManager.lifeUI.showParameterChange);
        Assert.True(restarted.SaveDataExist(4));
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 4\nwait 2");
        Assert.Equal(GameController.SCENE_TYPE.LIFE, restarted.curSceneType);
        Assert.Equal(totalTime, restarted.totalTime);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ \"version\": ")]
    public void MissingOrUnreadableUserDataLoadsAsNullAndTheGameStartsWithDefaults(string content)
    {
        // With null content nothing is written, so the file is expected to be absent; the cut-off
        // JSON cannot be parsed, and both loaders must return null.
        string path = Path.Combine(Application.persistentDataPath, "UserData");
        if (content != null) File.WriteAllText(path, content);
        Assert.Null(UserData.Load(path));
        Assert.Null(GameData.Load(path));

        GameController restarted = GameBuilder.Build(1);
        Assert.Equal(0.8f, restarted.soundManager.bgmVolume);
        Assert.False(restarted.SaveDataExist(0));
    }

    [Fact]
    public void EmptySlotIsNotLoaded()
    {
        // No game was started, so slot 1 is empty: choosing it shows no data and the title scene
        // stays.
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 1\nwait 2");
        Assert.Contains("スロット2  データなし", Screen());
        Assert.Equal(GameController.SCENE_TYPE.TOP, gc.curSceneType);
        Assert.Null(GameController.FindLifeScene());
    }

    [Fact]
    public void NewGameAfterAPlayedGameStartsClean()
    {
        NewGame();
        // Quoted eight-character words are replaced by ID before comparing, so values of that
        // shape that differ between two new games don't fail the test.
        string clean = Regex.Replace(Snapshot(gc), "\"\\w{8}\"", "ID");
        PlayOn();
        // A later day is set on top of PlayOn's changes, so resetting the day count is covered
        // too.
        gc.totalDay = 3;
        ToTitle();
        NewGame();
        Assert.Equal(clean, Regex.Replace(Snapshot(gc), "\"\\w{8}\"", "ID"));
    }

    [Fact]
    public void SkippedOrLeftTutorialLetsTheLifeSceneRun()
    {
        NewGameIntoTutorial();
        SaveToSlot(0);
        Run("call LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnSkipTutorial\nwait 17");
        Assert.False(gc.isTutorial);
        Assert.True(gc.totalTime > 15);

        // Saved in one tutorial, loaded after leaving another one for the title.
        ToTitle();
        // Entering a second tutorial and leaving it for the title must not stop the slot saved in
        // the first from running once loaded.
        NewGameIntoTutorial();
        ToTitle();
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 0\nwait 17");
        Assert.False(gc.IsScenarioOngoing());
        Assert.True(gc.totalTime > 15);
    }

    // A game saved with its goal reached, before the hour's end checked it, completes the goal once
    // loaded, at the next behavior's end.
    [Fact]
    public void LoadedGameCompletesAGoalReachedBeforeItsSave()
    {
        NewGame();
        gc.curMilestone = gc.milestoneManager.StartMilestone(Milestone.TYPE.EARN_10K_YEN);
        // 10,300 yen already meets the 10,000 yen goal before the save, so the goal is only
        // checked after the load.
        gc.curMoney = 10300;
        SaveToSlot(1);
        ToTitle();
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 1\nwait 2");

        Assert.True(Engine.RunUntil(() => Screen().Contains("milestoneWindow/textTitle: 目標達成！"), 40));
        Run("call MilestoneWindow OnClose\nwait 1");
        PlayScenario();
        Assert.True(gc.isAchievementOpened && gc.isAbilityOpened);
        Assert.Equal(Milestone.TYPE.EARN_50K_YEN, gc.curMilestone.type);
    }

    // A game saved while the hour's wrap-up waits on its pay window goes on from the next hour once
    // loaded, without waiting for a command first.
    [Fact]
    public void GameSavedDuringTheHoursWrapUpStartsTheNextHourOnceLoaded()
    {
        NewGame();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1");
        PlayScenario();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1\ncall TimeUI OnOk");
        // Saves while the hour's wrap-up is still waiting for the pay window's OK.
        Assert.True(Engine.RunUntil(() => Screen().Contains("MoneyWindow#0.OnOk"), 40));
        SaveToSlot(3);
        int totalTime = gc.totalTime;
        ToTitle();
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 3\nwait 2");

        // The loaded game is back in IN_PHASE with no wait-for-command window, at the time cell
        // that was saved.
        Assert.Equal(LifeScene.STATE.IN_PHASE, GameController.FindLifeScene().state);
        Assert.DoesNotContain("textRemain", Screen());
        Assert.Equal(totalTime, gc.totalTime);
    }

    // Settings saved with the info off: after a restart the info button still shows what is scheduled.
    [Fact]
    public void InfoButtonShowsTheSchedulePanelAfterARestart()
    {
        NewGame();
        SaveToSlot(1);
        GameBuilder.Build(1);
        // The info button is turned on and a behavior is then scheduled, so the schedule panel has
        // an entry to show.
        Run("call TopScene OnContinue\nwait 1\ncall SaveMenu OnSlot 1\nwait 2\ncall LifeUI OnInfoButton\ncall LifeUI OnBehaviorButton\nwait 1\n" +
            "call BehaviorUI SelectCategory 1\nwait 1\ncall BehaviorUI SelectBehaviour 2\nwait 1\ncall TimeUI OnOk\nwait 1");
        Assert.Contains("schedulePanel/textName", Screen());
    }
}
