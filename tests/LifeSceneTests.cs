/*
 * Tests the life scene through its controller gc. Each test either drives the running scene with
 * Run scripts of waits and UI calls and then reads the text from Screen, or sets controller fields
 * by hand and calls the time and parameter methods directly. Time is counted in cells of
 * TIMECELLS_IN_DAY per day and days of DAYS_IN_MONTH per month, and totalTime, totalDay, curMonth,
 * curDayInMonth and curTime must always agree with one another. Most tests begin with NewGame, so
 * they rely on its starting day, time and behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The life scene runs day by day.
public class LifeSceneTests : GameTest
{
    /// <summary>
    /// Reads one current value, for comparing with the snapshot of curValues taken under the same
    /// enum index.
    /// </summary>
    private int Value(Parameter.TYPE type)
    {
        return gc.parameterManager.GetCurValue(type);
    }

    [Fact]
    public void NewGamePlaysPickedBehaviorsHourByHourIntoTheNextDay()
    {
        NewGame();
        Assert.Contains("textRemain: あと", Screen());
        // The first night's story scenes are not under test; the clock goes to 23:30 while waiting.
        foreach (string flag in new[] { "FirstWaitingFinished", "NoMotivationFinished" })
        {
            gc.variableManager.variables.Find(v => v.name == flag).SetFlagValue(true);
        }
        gc.AddTime(32);
        // Clone snapshots the array, so the asserts below measure only this run's change; a plain
        // assignment would share the live array and every difference would read as zero.
        int[] before = (int[])gc.parameterManager.curValues.Clone();

        Run("wait 5");
        string screen = Screen();
        // Once the behavior starts, the countdown text is replaced by the behavior's title and
        // duration.
        Assert.DoesNotContain("textRemain", screen);
        Assert.Contains("behaviorTitle: 筋トレ", screen);
        Assert.Contains("behaviorDuration: 30分", screen);
        Assert.Contains("textTime: 11:3", screen);

        // Ten more seconds end the 30-minute cell, and the day rolls over to day 1 at cell 0.
        Run("wait 10");
        Assert.Equal(1, gc.totalDay);
        Assert.Equal(0, gc.curTime);
        // 筋トレ's controls for the cell, plus the natural drift where there is one
        Assert.Equal(before[(int)Parameter.TYPE.MUSCLE] + 4, Value(Parameter.TYPE.MUSCLE));
        Assert.Equal(before[(int)Parameter.TYPE.STAMINA] - 3, Value(Parameter.TYPE.STAMINA));
        // Hunger is where both parts add up: two from the behavior and two from drift.
        Assert.Equal(before[(int)Parameter.TYPE.HUNGRY] + 2 + 2, Value(Parameter.TYPE.HUNGRY));
        Assert.Equal(before[(int)Parameter.TYPE.SLEEPINESS] + 2, Value(Parameter.TYPE.SLEEPINESS));
        Assert.Equal(1, gc.curXp);
        screen = Screen();
        Assert.Contains("textTime: 00:0", screen);
        Assert.Contains("textDay: 2", screen);
        // Day index 1 is shown as day 2, a Tuesday, so day 0 is the Monday that the last test
        // checks.
        Assert.Contains("textWeekday: 火曜日", screen);
        Assert.Contains("textXP: 1", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CommandButtonOpensTheCommandsInsteadOfWaiting()
    {
        NewGame();
        // After the command button and 8 seconds, the behavior list is open and totalTime has
        // reached 15, but no behavior has been started.
        Run("call LifeUI OnCommandButton\nwait 8");
        Assert.Contains("BehaviorUI#0.OnCancel", Screen());
        Assert.Equal(15, gc.totalTime);
        Assert.Null(gc.curBehavior);

        // Cancelling brings back the waiting countdown, and five seconds later MUSCLEBUILD starts,
        // the same pick as in the first test.
        Run("call BehaviorUI OnCancel\nwait 1");
        Assert.Contains("textRemain: あと", Screen());
        Run("wait 5");
        Assert.Equal(Behavior.TYPE.MUSCLEBUILD, gc.curBehavior.type);
    }

    // A menu opened while the wait window closes holds the behavior until it closes.
    [Fact]
    public void MenuOpenedAsTheWaitWindowClosesLetsTheBehaviorRun()
    {
        NewGame();
        // The storage menu opens at 4.8 seconds, just before the wait ends; after it is cancelled,
        // 30 seconds bring the clock to eight o'clock, so the behavior did run.
        Run("wait 4.8\ncall LifeUI OnStorageButton\nwait 1\ncall ItemUI OnCancel\nwait 30");
        Assert.Contains("textTime: 08:", Screen());
    }

    // From day d at cell c, one cell (IncrementTime) or several (AddTime).
    [Theory]
    [InlineData(5, 46, 1, false, 0, 5, 47)]
    [InlineData(5, 47, 1, true, 0, 6, 0)]
    [InlineData(29, 47, 1, true, 1, 0, 0)]
    [InlineData(28, 40, 100, true, 1, 0, 44)]
    public void TimeRollsOverDaysAndMonths(int day, int cell, int cells, bool newDay, int month, int dayInMonth, int time)
    {
        // Sets a consistent state by hand; the data implies 48 cells a day and 30 days a month,
        // e.g. cell 40 of day 28 plus 100 cells is cell 44 of day 30, which is day 0 of month 1.
        gc.totalDay = day;
        gc.curMonth = day / GameController.DAYS_IN_MONTH;
        gc.curDayInMonth = day % GameController.DAYS_IN_MONTH;
        gc.curTime = cell;
        gc.totalTime = day * GameController.TIMECELLS_IN_DAY + cell;
        Behavior behavior = gc.behaviorManager.GetBehavior(Behavior.TYPE.MANGA);
        // One MANGA schedule in the last cell of the day before and one at the current cell show
        // what a rollover keeps.
        ScheduleItem yesterday = gc.scheduleManager.AddSchedule(day - 1, 47, day - 1, 47, behavior, out _);
        ScheduleItem today = gc.scheduleManager.AddSchedule(day, cell, day, cell, behavior, out _);

        // One cell uses IncrementTime, more use AddTime; both return whether a new day began.
        Assert.Equal(newDay, cells == 1 ? gc.IncrementTime() : gc.AddTime(cells));
        Assert.Equal(month, gc.curMonth);
        Assert.Equal(dayInMonth, gc.curDayInMonth);
        Assert.Equal(month * GameController.DAYS_IN_MONTH + dayInMonth, gc.totalDay);
        Assert.Equal(time, gc.curTime);
        Assert.Equal(gc.totalDay * GameController.TIMECELLS_IN_DAY + time, gc.totalTime);
        // Schedules before yesterday are dropped.
        Assert.Equal(!newDay, gc.scheduleManager.items.Contains(yesterday));
        // Only the one-cell step keeps today's schedule; the 100-cell jump also drops it.
        Assert.Equal(cells == 1, gc.scheduleManager.items.Contains(today));
    }

    [Fact]
    public void ParametersStayInTheirRangeEachCell()
    {
        ParameterManager pm = gc.parameterManager;
        // Values start at or next to the ends of the 0 to 100 range.
        pm.SetValue(Parameter.TYPE.HUNGRY, 99);
        pm.SetValue(Parameter.TYPE.CLEAN, 0);
        pm.SetValue(Parameter.TYPE.STAMINA, 98);

        ParameterChangeItem[] drift = pm.UpdateParametersByTime();
        gc.UpdateByTime(gc.behaviorManager.GetBehavior(Behavior.TYPE.SLEEPING));

        Assert.Equal(100, Value(Parameter.TYPE.HUNGRY));
        Assert.Equal(0, Value(Parameter.TYPE.CLEAN));
        Assert.Equal(100, Value(Parameter.TYPE.STAMINA));
        // Hunger at 99 is recorded as rising by 1 rather than by its usual drift, and clean at 0
        // gets no entry, so the drift list holds the change after clamping.
        Assert.Equal(1, System.Array.Find(drift, i => i.parameter.type == Parameter.TYPE.HUNGRY).value);
        Assert.DoesNotContain(drift, i => i.parameter.type == Parameter.TYPE.CLEAN);
    }

    [Fact]
    public void BehaviorEndShowsEachControlsOwnChange()
    {
        NewGame();
        Run("call LifeUI OnInfoButton");
        // Starting at 60, both reductions apply in full and leave 10.
        gc.parameterManager.SetValue(Parameter.TYPE.THIRST, 60);
        // 飲む lowers thirst by 10, the city water by 40.
        gc.OnBehaviorFinished(gc.behaviorManager.GetBehavior(Behavior.TYPE.DRINKING), gc.itemManager.GetItem(Item.TYPE.CITYWATER));
        Run("wait 1");
        string screen = Screen();
        Assert.Contains("textValue: 渇き -10", screen);
        Assert.Contains("textValue: 渇き -40", screen);
        Assert.Equal(10, Value(Parameter.TYPE.THIRST));
    }

    [Theory]
    [InlineData("OnPauseButton", 0)]
    [InlineData("OnPlay3Button", 3)]
    public void SpeedButtonsSetTheGameSpeed(string button, int speed)
    {
        NewGame();
        Run("wait 5\ncall LifeUI " + button);
        int progress = gc.timeSelProgress;
        Run("wait 2");
        Assert.Equal(speed, gc.timeScale);
        // Progress grows by about ten a second for each speed step: 60 ± 2 at speed 3, and 0 ± 2
        // when paused.
        Assert.InRange(gc.timeSelProgress - progress, speed * 20 - 2, speed * 20 + 2);
        Image[] images = Inspector.Get<Image[]>(gc.uiManager.lifeUI, "playButtonImages");
        for (int i = 0; i < images.Length; i++)
        {
            // The button at the speed index gets textColors[0]; every other button gets
            // textColors[2].
            Assert.Equal(GameController.textColors[i == speed ? 0 : 2], images[i].color);
        }
    }

    [Fact]
    public void SkipTimeRunsTheRestOfTheBehaviorFast()
    {
        NewGame();
        gc.scheduleManager.AddSchedule(0, 15, 0, 16, gc.behaviorManager.GetBehavior(Behavior.TYPE.MANGA), out _);
        Run("wait 5\ncall LifeScene OnSkipTime\nwait 5");
        // Its two cells take 20 seconds unskipped.
        Assert.Equal(17, gc.totalTime);
        Assert.Equal(Behavior.TYPE.MANGA, gc.prevBehavior.type);
    }

    [Fact]
    public void BehaviorThatCannotRunIsRefusedWithItsMessage()
    {
        NewGame();
        gc.SetInfraAvailable(Infra.TYPE.WATER_SUPPLY, false);
        // The 排泄 meter lists トイレ, which needs water.
        Run("call LifeUI SelectParameter 6\ncall BehaviorListButton OnClicked\nwait 1");
        Assert.Contains("textMessage: 水道が必要です", Screen());
        // A refused behavior leaves no schedule behind.
        Assert.DoesNotContain(gc.scheduleManager.items, i => i.behaviorType == Behavior.TYPE.TOILET);
    }

    [Fact]
    public void ClockShowsTodayAndReturnsToTheScene()
    {
        NewGame();
        Run("wait 5\ncall LifeUI OnClock\nwait 1");
        // Day 0 is shown as the first day of month I, a Monday.
        Assert.Contains("TimeUI/textDate: I月1日(月)", Screen());
        int progress = gc.timeSelProgress;
        Run("wait 1\ncall TimeUI OnOk\nwait 1");
        Assert.DoesNotContain("TimeUI/", Screen());
        Assert.InRange(gc.timeSelProgress, progress + 8, progress + 12);
    }

    [Fact]
    public void NewGameAfterAnEarlierGameStartsOnTheFirstDay()
    {
        // A day left over from an earlier game must be reset by NewGame.
        gc.totalDay = 12;
        NewGame();
        Assert.Equal(0, gc.totalDay);
        Assert.Contains("textWeekday: 月曜日", Screen());
    }
}
