/*
 * Exercises ScheduleManager through the controller gc inherited from GameTest, which each test
 * either prepares directly or drives through Run scripts of "call Type Method args" and "wait n"
 * lines. Routines are added with AddRoutine, one-off schedule items with AddItem, and the clock is
 * set with SetNow. Lookups go through GetScheduleAt with an absolute time cell, where day d, cell
 * c is d * TIMECELLS_IN_DAY + c. Results are read from Screen text, controller fields and
 * Engine.Errors, which UI-driven tests expect to stay empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScheduleTests : GameTest
{
    private ScheduleManager Schedules => gc.scheduleManager;

    /// <summary>
    /// Each of the seven characters of days becomes one weekDays entry, and only '1' turns a day
    /// on. For example, "1000000" enables only the first entry, day 0.
    /// </summary>
    private DailySchedule AddRoutine(Behavior.TYPE type, int start, int end, int priority, string days = "1111111")
    {
        DailySchedule daily = new DailySchedule { behaviorType = type, startTime = start, endTime = end, priority = priority };
        daily.weekDays = days.Select(c => c == '1').ToArray();
        Schedules.AddDailySchedule(daily);
        return daily;
    }

    /// <summary>
    /// Both day arguments are 0, so start and end are cells of day 0; removed receives the items
    /// the new one displaced.
    /// </summary>
    private ScheduleItem AddItem(Behavior.TYPE type, int start, int end, out ScheduleItem[] removed)
    {
        return Schedules.AddSchedule(0, start, 0, end, gc.behaviorManager.GetBehavior(type), out removed);
    }

    /// <summary>
    /// Day, time of day and totalTime are set together so the three clock fields stay consistent
    /// for code that reads either form.
    /// </summary>
    private void SetNow(int day, int time)
    {
        gc.totalDay = day;
        gc.curTime = time;
        gc.totalTime = GameController.GetSerializedTime(day, time);
    }

    [Fact]
    public void StudyScheduledThroughBehaviorUIAndTimePickerRunsAtItsTime()
    {
        NewGame();
        // Picks the first behavior of category 7 and its first skill, then sets the start to cell
        // 16. The panel reports 8時～9時 for that cell, a one-hour slot.
        Run("call LifeUI OnInfoButton\ncall LifeUI OnBehaviorButton\nwait 1\ncall BehaviorUI SelectCategory 7\nwait 1\n" +
            "call BehaviorUI SelectBehaviour 0\nwait 1\ncall SkillUI OnSelect 0\nwait 1\ncall TimeUI OnSelectStart 16\ncall TimeUI OnOk\nwait 1");
        Assert.Contains("schedulePanel/textName: 勉強", Screen());
        Assert.Contains("schedulePanel/textTime: 8時～9時", Screen());

        // After 25 waits the clock has reached the slot, so study is running and PCINPUT progress
        // has risen from zero.
        Run("wait 25");
        Assert.InRange(gc.totalTime, 16, 17);
        Assert.Equal(Behavior.TYPE.SKILLSTUDY, gc.curBehavior.type);
        Assert.Contains("behaviorTitle: 勉強", Screen());
        Assert.True(gc.skillManager.GetSkillProgress(Skill.TYPE.PCINPUT) > 0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AddedScheduleRemovesEveryItemItOverlapsButNoRoutine()
    {
        // SHOWER at 23-30 overlaps ANIME at 20-23 at cell 23 and VIDEO at 30-31 at cell 30, so a
        // shared end cell counts as overlap. WALKING at 34-35 is untouched.
        AddRoutine(Behavior.TYPE.MANGA, 22, 23, 1);
        AddItem(Behavior.TYPE.ANIME, 20, 23, out _);
        AddItem(Behavior.TYPE.VIDEO, 30, 31, out _);
        ScheduleItem kept = AddItem(Behavior.TYPE.WALKING, 34, 35, out _);

        ScheduleItem added = AddItem(Behavior.TYPE.SHOWER, 23, 30, out ScheduleItem[] removed);

        Assert.Equal(new[] { Behavior.TYPE.ANIME, Behavior.TYPE.VIDEO }, removed.Select(i => i.behaviorType));
        // Only the kept item and the new one remain, with the new item listed after the earlier
        // one.
        Assert.Equal(new[] { kept, added }, Schedules.items);
        // The routine survives, and cell 22 lies before SHOWER's start, so it still resolves to
        // MANGA.
        Assert.Equal(Behavior.TYPE.MANGA, Schedules.GetScheduleAt(22).behaviorType);
    }

    // A routine MANGA at cells 16-19 with priority 2 and a schedule ANIME at 18-21.
    [Theory]
    [InlineData(1, 18, Behavior.TYPE.MANGA)]   // the higher routine takes the cells it shares
    [InlineData(1, 20, Behavior.TYPE.ANIME)]   // the schedule keeps the cells left to it
    [InlineData(2, 18, Behavior.TYPE.ANIME)]   // at the same priority the schedule wins
    [InlineData(3, 16, Behavior.TYPE.MANGA)]
    public void ScheduleAndRoutineShareCellsByPriority(int priority, int cell, Behavior.TYPE expected)
    {
        AddRoutine(Behavior.TYPE.MANGA, 16, 19, 2);
        // Priority is set on the returned item after AddSchedule, and the theory expects
        // GetScheduleAt to use that value.
        AddItem(Behavior.TYPE.ANIME, 18, 21, out _).priority = priority;

        Assert.Equal(expected, Schedules.GetScheduleAt(cell).behaviorType);
    }

    [Fact]
    public void RoutineOverMidnightRunsIntoTheNextDayFromItsOwnWeekdayOnly()
    {
        // End 1 is below start 46, so the routine wraps past midnight. Only day 0 is on, so next
        // week's day 7 is the next occurrence.
        AddRoutine(Behavior.TYPE.SLEEPING, 46, 1, 1, "1000000");

        Assert.Equal(Behavior.TYPE.SLEEPING, Schedules.GetScheduleAt(46).behaviorType);
        Assert.Equal(Behavior.TYPE.SLEEPING, Schedules.GetScheduleAt(GameController.TIMECELLS_IN_DAY + 1).behaviorType);
        Assert.Null(Schedules.GetScheduleAt(GameController.TIMECELLS_IN_DAY + 2));
        Assert.Null(Schedules.GetScheduleAt(GameController.TIMECELLS_IN_DAY + 46));
        Assert.Equal(Behavior.TYPE.SLEEPING, Schedules.GetScheduleAt(7 * GameController.TIMECELLS_IN_DAY + 47).behaviorType);
        ScheduleItem item = Schedules.GetScheduleAt(7 * GameController.TIMECELLS_IN_DAY + 46);
        // With two cells per hour, the cells 46, 47, 0 and 1 give the length 4.
        Assert.Equal(4, item.GetLength());
    }

    // Monday (day 0) at 10:00 (cell 20), one routine; the text LifeUI shows for the next one.
    [Theory]
    [InlineData(30, "1000000", "15時～")]
    [InlineData(10, "0100000", "明日5時～")]
    [InlineData(40, "0100000", null)]   // tomorrow after this time of day is more than a day away
    [InlineData(10, "1011111", null)]
    public void NearestRoutineIsTheNextWithinADay(int start, string days, string label)
    {
        // Traced from cell 20 of day 0: Monday at 30 is 10 cells ahead, and Tuesday at 10 is 38
        // ahead. Tuesday at 40 is 68 ahead, beyond a day. With "1011111", Monday's 10 has passed,
        // Tuesday is off and Wednesday is too far.
        SetNow(0, 20);
        gc.isDailyScheduleOpened = true;
        DailySchedule daily = AddRoutine(Behavior.TYPE.MANGA, start, start + 1, 1, days);
        // Refreshes the LifeUI label before the assertions read it.
        gc.uiManager.lifeUI.UpdateNextDailySchedule();

        Assert.Equal(label == null ? null : daily, Schedules.GetNearestDailySchedule());
        TMPro.TMP_Text text = Inspector.Get<TMPro.TMP_Text>(gc.uiManager.lifeUI, "textNextDailyTime");
        Assert.Equal(label != null, text.gameObject.activeSelf);
        if (label != null) Assert.Equal(label, text.text);
    }

    // After a locked ARBEIT routine was looked at (Up refused), a new routine gets its priority and
    // the weekdays left on; none on is kept as a routine that never applies.
    [Theory]
    [InlineData("2 3 4 5 6 7", "1000000", "textNextDailyTime: 12時～")]
    [InlineData("1 2 3 4 5 6 7", "0000000", "textNextDailyTime: 17時～")]
    public void RoutineEditorAddsRoutineOnChosenWeekdaysBesideLockedJob(string offToggles, string days, string next)
    {
        NewGame();
        gc.isDailyScheduleOpened = true;
        gc.jobManager.AcceptJob(gc.jobManager.GetJobByID("JOB_CONVENIENCESTAFF"));
        Run("call LifeUI OnDailyButton\nwait 1\ncall TimeTableUI OnSelect 0\nwait 1\ncall DailyConfirmWindow OnButtonUp\n" +
            "call DailyConfirmWindow OnButtonOk\nwait 1\ncall TimeTableUI OnAdd\nwait 1\ncall BehaviorUI SelectCategory 1\nwait 1\n" +
            "call BehaviorUI SelectBehaviour 2\nwait 1\ncall TimeTableUI OnSelectStart 24\ncall TimeTableUI OnSelectEnd 25\n" +
            "call TimeTableUI OnOk\nwait 1\ncall DailyConfirmWindow OnButtonUp\ncall Toggle#0 Click");
        // These clicks, together with Toggle#0 above, leave the weekday pattern given in days.
        foreach (string toggle in offToggles.Split(' ')) Run("call Toggle#" + toggle + " Click");
        Run("call DailyConfirmWindow OnButtonOk\nwait 1\ncall TimeTableUI OnClose\nwait 1");

        // The accepted job's routine was created first, so it sits at index 0 and the editor's
        // routine at index 1.
        DailySchedule job = Schedules.dailySchedules[0], added = Schedules.dailySchedules[1];
        Assert.Equal(ScheduleItem.MAX_PRIORITY, job.priority);
        Assert.Equal(2, added.priority);
        Assert.Equal(days, string.Concat(added.weekDays.Select(on => on ? '1' : '0')));
        Assert.Contains(next, Screen());
    }

    [Fact]
    public void HomeworkScheduledOverTheRunningBehaviorStartsAfterItsHour()
    {
        NewGame();
        // Lets a behavior start running before homework is scheduled over it.
        Run("wait 15");
        Assert.NotNull(gc.curBehavior);
        Run("call LifeUI OnJobButton\ncall JobUI OnAccept 13\nwait 2");
        PlayScenario();
        Run("call LifeUI OnJobButton\ncall JobUI OnAccept 13\nwait 1");
        // The second accept opens the time picker proposing Monday 8時～9時.
        Assert.Contains("textRange: I月1日(月) 8時～9時", Screen());
        Run("call TimeUI OnOk\nwait 25");

        // Past that hour, one unit of working time has been recorded on the ADDRESSSEAL job.
        Assert.InRange(gc.totalTime, 18, 19);
        Assert.Equal(1, gc.jobManager.GetJobInfo(gc.jobManager.GetJob(Job.TYPE.ADDRESSSEAL)).workingTime);
        Assert.Empty(Engine.Errors);
    }

    // Each meter opens the list of its behaviors; a primary's list leads on to a related parameter's.
    [Fact]
    public void EveryMeterOpensItsBehaviorList()
    {
        NewGame();
        // Reads the private meters array so the loop covers every meter LifeUI holds.
        MeterBar[] meters = Inspector.Get<MeterBar[]>(gc.uiManager.lifeUI, "meters");
        for (int i = 0; i < meters.Length; i++)
        {
            Run("call LifeUI SelectParameter " + i + "\nwait 1");
            Assert.Contains("behaviorList/parameterTitle: " + meters[i].parameter.name, Screen());
            Run("call BehaviorList OnClose\nwait 1");
        }
        // From meter 0's list, ParameterSet entry 1 opens another parameter's list.
        Run("call LifeUI SelectParameter 0\nwait 1\ncall ParameterSet OnClick 1\nwait 1");
        Assert.Contains("behaviorList/parameterTitle: ストレス", Screen());
        Assert.Empty(Engine.Errors);
    }
}
