/*
 * Drives the job system through a new game. Some tests click the job list and the windows it
 * opens; others call the job manager and the controller directly. WaitFor advances the life scene
 * one second at a time and plays any scenario that starts, so a hire or company event cannot stall
 * it. SetTime moves curTime and totalTime together, which puts the clock at that cell of day 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
    // Runs the life scene until done, playing any scenario on the way.
    private void WaitFor(System.Func<bool> done)
    {
        // At most 200 one-second steps. A running scenario is played before each step; the final
        // assertion fails if the condition never held.
        for (int i = 0; i < 200 && !done(); i++)
        {
            if (gc.IsScenarioOngoing()) PlayScenario();
            Run("wait 1");
        }
        Assert.True(done());
    }

    private void WaitFor(string handler)
    {
        // Waits until the given handler name, such as MoneyWindow#0.OnOk, appears in the screen
        // text.
        WaitFor(() => Screen().Contains(handler));
    }

    // Moves the clock to a cell of the first day, so a test need not wait the hours away.
    private void SetTime(int cell)
    {
        // totalTime equals curTime only on day 0, the day the tests run on.
        gc.curTime = cell;
        gc.totalTime = cell;
    }

    [Fact]
    public void ArbeitJobFromHireToFirstShiftPaysWage()
    {
        NewGame();
        Run("call LifeUI OnJobButton\nwait 1");
        Assert.Contains("JobItem03: コンビニ店員  時給￥1,000 / 月,水,土 / 17時～21時 / 必要: 特になし", Screen());
        Run("call JobUI OnAccept 3\nwait 1");
        Assert.Contains("コンビニ店員に採用されました / 最初の出勤日時はI月1日(月) 17時です", Screen());
        Run("call MessageWindow OnOk\nwait 1");
        PlayScenario();
        Assert.True(gc.isDailyScheduleOpened);
        Assert.True(gc.scheduleManager.GetDailySchedules().Single().isLocked);

        // Moves the clock forward to cell 33 of day 0, so the first shift comes up without waiting
        // through the hours before it.
        SetTime(33);
        int money = gc.curMoney;
        Run("call LifeUI OnPlay3Button");
        WaitFor("MoneyWindow#0.OnOk");
        Assert.Contains("textAmount: +￥4,000", Screen());
        // The 4-hour shift at ￥1,000 an hour pays +￥4,000 and is recorded as a workingTime of 8.
        Assert.Equal(8, gc.jobManager.acceptedJobs[0].workingTime);
        Assert.True(gc.curMoney >= money + 4000);

        Run("call MoneyWindow OnOk\nwait 1");
        // A second money window may follow the first; it is closed only if it shows.
        if (Screen().Contains("MoneyWindow#0.OnOk")) Run("call MoneyWindow OnOk\nwait 1");
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnRetire 3\nwait 1");
        Assert.False(gc.jobManager.acceptedJobs[0].isAccepted);
        Assert.Empty(gc.scheduleManager.GetDailySchedules());
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(50, 0)]
    [InlineData(80, 600)]
    public void BonusOnlyAboveHalfMotivation(int motivation, int bonus)
    {
        NewGame();
        gc.parameterManager.SetValue(Parameter.TYPE.MOTIVATION, motivation);
        // The job is started before it is ended. At exactly 50 motivation the bread factory pays
        // no bonus, and at 80 it pays 600.
        gc.OnJobStarted();
        Assert.Equal(bonus, gc.OnJobEnded(gc.jobManager.GetJob(Job.TYPE.BREADFACTORY)));
    }

    [Theory]
    [InlineData(Job.TYPE.ADDRESSSEAL, 0, false)]
    [InlineData(Job.TYPE.ADDRESSSEAL, 3, true)]
    [InlineData(Job.TYPE.MOVIEEDITOR, 1, true)]
    public void MissedQuotaIsPenalisedAndFiresAtCap(Job.TYPE type, int penalty, bool fired)
    {
        NewGame();
        Job job = gc.jobManager.GetJob(type);
        gc.jobManager.AcceptJob(job);
        // The quota panel is shown so that its row for the job can be checked at the end.
        gc.uiManager.lifeUI.ShowQuotas();
        JobInfo info = gc.jobManager.GetJobInfo(job);
        // The job is made to look accepted the day before day 0, and cell 47 is the last cell of
        // the day, so the next increment runs the end-of-day quota check.
        info.acceptedDay = -1;
        info.penalty = penalty;
        SetTime(47);
        gc.IncrementTime();
        Run("wait 1");
        Assert.Contains(job.name + "のノルマが未達成でした", Screen());
        Run("call MessageWindow OnOk\nwait 1");
        // The penalty always rises by one. For the address seal job it fires on the way from 3 to
        // 4 but not from 0 to 1; for the movie editor it fires from 1 to 2.
        Assert.Equal(penalty + 1, info.penalty);
        Assert.Equal(fired, Screen().Contains(job.name + "を解雇されました"));
        Assert.Equal(!fired, info.isAccepted);
        Assert.Equal(!fired, Screen().Contains("quotaInfos[0]/textName: " + job.name));
    }

    [Theory]
    [InlineData(15, "必要なスキルを習得していません")]
    [InlineData(10, "この仕事は体験版では応募できません")]
    [InlineData(6, "ビジュアル 30%以上が必要です")]
    public void HireIsRefusedWithReason(int index, string reason)
    {
        NewGame();
        gc.skillManager.SetSkillOpened(Skill.TYPE.COMMUNICATION, true);
        // With the communication skill opened and visual at 10, each index is refused for a
        // different reason; index 6 fails because 10 is below the 30% it needs.
        gc.parameterManager.SetValue(Parameter.TYPE.VISUAL, 10);
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept " + index + "\nwait 1");
        Assert.Contains("MessageWindow/textMessage: " + reason, Screen());
        Assert.Empty(gc.jobManager.acceptedJobs);
    }

    [Fact]
    public void HomeworkQuotaIsMetAndDueAgainNextDay()
    {
        NewGame();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1");
        PlayScenario();
        Assert.Contains("quotaInfos[0]/textQuota: 0/1時間", Screen());
        // Accepting the already accepted homework again asks for a work time, and OnOk starts the
        // work.
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1\ncall TimeUI OnOk");
        WaitFor("MoneyWindow#0.OnOk");
        Assert.Contains("textAmount: +￥500", Screen());
        Assert.Contains("quotaBubble/textMessage: 宛名シール貼りのノルマ達成！", Screen());
        Run("call MoneyWindow OnOk\nwait 3");
        // Once the quota is met, its row leaves the panel until the next day resets it to 0/1.
        Assert.DoesNotContain("quotaInfos[0]/textQuota", Screen());
        SetTime(47);
        WaitFor(() => gc.totalDay == 1);
        Assert.Contains("quotaInfos[0]/textQuota: 0/1時間", Screen());
    }

    [Fact]
    public void CancelledWorkTimeOfAcceptedHomeworkSchedulesNothingAndLifeGoesOn()
    {
        NewGame();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1");
        PlayScenario();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 1\ncall TimeUI OnCancel\nwait 20");
        Assert.DoesNotContain(gc.scheduleManager.items, i => i.behaviorType == Behavior.TYPE.JOB);
        // A totalTime past 15 shows that the clock kept running after the cancel.
        Assert.True(gc.totalTime > 15);
    }

    [Fact]
    public void CompanyEventPaysGeneralDutyShiftAndLifeGoesOn()
    {
        NewGame();
        gc.jobManager.AcceptJob(gc.jobManager.GetJob(Job.TYPE.GENERALDUTY));
        WaitFor("MoneyWindow#0.OnOk");
        Assert.True(gc.variableManager.GetFlagValueByName("CompanySM1Finish"));
        Assert.Contains("textAmount: +￥11,200", Screen());
        // The event's pay arrives at cell 34; after the window is closed, the clock must move past
        // 35.
        Assert.Equal(34, gc.totalTime);
        Run("call MoneyWindow OnOk");
        WaitFor(() => gc.totalTime > 35);
    }

    [Fact]
    public void ItJobAfterEarlierHomeworkResumesLife()
    {
        NewGame();
        gc.skillManager.SetSkillOpened(Skill.TYPE.PROGRAMMING, true);
        // Setting the flag directly stands for having done the homework before.
        gc.variableManager.variables.First(v => v.name == "FirstHomeworkFinished").SetFlagValue(true);
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 18\nwait 1");
        PlayScenario();
        Assert.True(gc.jobManager.IsJobAccepted(gc.jobManager.GetJob(Job.TYPE.WEBPROGRAMER)));
        // Exactly one event schedule is created for the IT job.
        Assert.Single(gc.scheduleManager.items, i => i.behaviorType == Behavior.TYPE.EVENT);
        Run("wait 20");
        Assert.True(gc.totalTime > 15);
    }
}
