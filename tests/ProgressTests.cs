/*
 * Tests skills learned through scheduled study, skill names on the job board, abilities bought
 * with XP, achievements awarded once, and milestones that follow one another. Most tests set
 * manager state directly, drive the UI with Run command scripts, and read the rendered text back
 * through Screen. WaitFor polls the screen one second at a time. EffectShown reads the private
 * effects array of the UI effect, indexed by effect type.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Skills, abilities, achievements and milestones.
public class ProgressTests : GameTest
{
    // Runs the game a second at a time until the screen shows the text.
    private void WaitFor(string text, int seconds = 40)
    {
        // The loop stops as soon as the text shows, so at most the given number of waits run; the
        // Assert after it fails if time ran out first.
        for (int i = 0; i < seconds && !Screen().Contains(text); i++) Run("wait 1");
        Assert.Contains(text, Screen());
    }

    private bool EffectShown(UIEffect.EX_TYPE type)
    {
        // The enum value is the array index, so the effects array has to be kept in EX_TYPE order.
        return Inspector.Get<GameObject[]>(gc.uiManager.uiEffect, "effects")[(int)type].activeSelf;
    }

    [Fact]
    public void StudyingASkillOnScheduleLearnsIt()
    {
        NewGame();
        // Two units short of the ten the skill needs, which the list shows as 8/10.
        gc.skillManager.SetSkillProgress(Skill.TYPE.MAKINGUP, 8);
        Run("call LifeUI OnSkillButton");
        Assert.Contains("SkillItem11: メイク術  8/10", Screen());
        Assert.Contains("SkillItem02: 動画編集術  0/16 / 必要: PC入力(未習得) / このスキルは体験版では学べません", Screen());
        // Six cells from now, and two more later in the day.
        Run("call SkillUI OnSelect 11\nwait 1\ncall TimeUI OnSelectEnd 20\ncall TimeUI OnOk\nwait 1");
        Run("call LifeUI OnSkillButton\ncall SkillUI OnSelect 11\nwait 1\ncall TimeUI OnSelectStart 30\ncall TimeUI OnOk\nwait 1");
        // The makeup behavior stays closed until the skill is learned, and is checked again
        // afterwards.
        Assert.False(gc.behaviorManager.IsBehaviorOpened(Behavior.TYPE.MAKEUP));

        WaitFor("skillGetWindow/textName: メイク術を習得！");
        Assert.Equal(17, gc.totalTime);
        Assert.True(gc.skillManager.IsSkillOpened(Skill.TYPE.MAKINGUP));
        Assert.True(EffectShown(UIEffect.EX_TYPE.GETSKILL));
        Assert.True(gc.behaviorManager.IsBehaviorOpened(Behavior.TYPE.MAKEUP));
        // The study ends with the hour it was learned in; the rest is off the schedule.
        Assert.DoesNotContain(gc.scheduleManager.GetAllSchedulesInRange(gc.totalTime, gc.totalTime + GameController.TIMECELLS_IN_DAY),
            i => i.behaviorType == Behavior.TYPE.SKILLSTUDY);

        Run("call SkillGetWindow OnClose\nwait 1");
        Assert.False(EffectShown(UIEffect.EX_TYPE.GETSKILL));
        Assert.Contains("スキルを覚えた！", Screen());
        PlayScenario();
        Assert.True(gc.variableManager.GetFlagValueByName("FirstSkillFinished"));
        // Once the popup and scenario are done, time must move on, and the current behavior must
        // no longer be study, because the rest of the study was removed.
        Run("wait 12");
        Assert.True(gc.totalTime > 17);
        Assert.NotEqual(Behavior.TYPE.SKILLSTUDY, gc.curBehavior.type);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JobBoardNamesEverySkillAJobNeeds()
    {
        NewGame();
        // Gives the job a skill the player lacks, so the board has to name it with the not-learned
        // mark.
        gc.jobManager.GetJob(Job.TYPE.BREADFACTORY).requiredSkills = new[] { Skill.TYPE.CUISINE2 };
        Run("call LifeUI OnJobButton\nwait 1");
        Assert.Contains("上級料理術(未習得)", Screen());
    }

    [Theory]
    [InlineData(80, true)]
    [InlineData(79, false)]
    public void AbilityIsUnlockedWithEnoughXP(int xp, bool unlocked)
    {
        NewGame();
        gc.curXp = xp;
        Run("call LifeUI OnAbilityButton\ncall AbilityItem#6 OnClick\nwait 1");
        if (unlocked)
        {
            Assert.Contains("YesNoWindow/textMessage: 勉強好き / を取得しますか？", Screen());
            Run("call YesNoWindow OnYes\nwait 1");
        }
        else
        {
            Assert.Contains("MessageWindow/textMessage: この能力を取得するには、XPが足りません", Screen());
            Run("call MessageWindow OnOk\nwait 1");
        }
        Assert.Equal(unlocked, gc.skillManager.IsAbilityOpened(Ability.TYPE.STUDYLOVER));
        // On unlock all 80 XP are spent, leaving 0; on refusal the XP is unchanged.
        Assert.Equal(unlocked ? 0 : xp, gc.curXp);
        // STUDYLOVER takes a tenth off every skill's study time.
        Run("call AbilityUI OnCancel\nwait 1\ncall LifeUI OnSkillButton");
        // With 8 units, a tenth off gives 8 × 0.9 = 7.2, shown as 7.
        Assert.Contains(unlocked ? "PC入力  0/7" : "PC入力  0/8", Screen());
    }

    [Fact]
    public void AchievementCompletesOnceWithItsBubbleAndXP()
    {
        NewGame();
        // 60,000 yen meets both the 10,000 and the 50,000 yen saving achievements at once, which
        // together give 30 XP.
        gc.curMoney = 60000;
        gc.CheckAchievement();
        Assert.Equal(30, gc.curXp);
        Assert.Contains("achievementBubble/textTitle: 1万円を貯める", Screen());
        // Each bubble shows for about two seconds, and the second waits until the first is gone.
        Run("wait 2.1");
        Assert.Contains("achievementBubble/textTitle: 5万円を貯める", Screen());
        Run("wait 2.1");
        Assert.DoesNotContain("achievementBubble", Screen());

        // A repeat check awards nothing for achievements already unlocked.
        gc.CheckAchievement();
        Assert.Equal(30, gc.curXp);
        Run("call LifeUI OnAchievementButton");
        string screen = Screen();
        Assert.Contains("Achievement00/textValue: 解除済み", screen);
        Assert.Contains("Achievement07/textValue: 解除済み", screen);
        Assert.Contains("Achievement15/textValue: 60000/100000", screen);
    }

    [Fact]
    public void MilestonesFollowOneAnotherFromThePrologue()
    {
        NewGame();
        Assert.Equal(Milestone.TYPE.SPEND_24_HOURS, gc.curMilestone.type);
        // Moving the start back one day makes the 24-hour goal due without playing through a day.
        gc.milestoneManager.startTime -= GameController.TIMECELLS_IN_DAY;
        WaitFor("milestoneWindow/textTitle: 目標達成！");
        Assert.True(EffectShown(UIEffect.EX_TYPE.MILESTONECOMPLETE));
        Run("call MilestoneWindow OnClose\nwait 1");
        PlayScenario();
        Assert.Equal(Milestone.TYPE.EARN_10K_YEN, gc.curMilestone.type);
        Assert.Contains("milestoneWindow/textTitle: 新しい目標", Screen());
        Assert.True(EffectShown(UIEffect.EX_TYPE.MILESTONE));
        Run("call MilestoneWindow OnClose\nwait 1");

        // 10,000 yen meets the next goal, and its completion scenario opens achievements and
        // abilities along with their buttons.
        gc.curMoney = 10000;
        WaitFor("milestoneWindow/textTitle: 目標達成！");
        Run("call MilestoneWindow OnClose\nwait 1");
        Assert.True(gc.isAchievementOpened && gc.isAbilityOpened);
        PlayScenario();
        Assert.True(gc.variableManager.GetFlagValueByName("FirstAchievementFinished"));
        Assert.Equal(Milestone.TYPE.EARN_50K_YEN, gc.curMilestone.type);
        Assert.Contains("textMilestone: 所持金を50,000円以上にしよう", Screen());
        Assert.True(Inspector.Get<GameObject>(gc.uiManager.lifeUI, "abilityButton").activeSelf);
        Assert.True(Inspector.Get<GameObject>(gc.uiManager.lifeUI, "achievementButton").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // The last goal asks whether to end the game, and the scene waits for the answer.
    [Fact]
    public void LastMilestoneWaitsForTheAnswerToEndTheGame()
    {
        NewGame();
        gc.curMilestone = gc.milestoneManager.StartMilestone(Milestone.TYPE.EARN_300K_YEN);
        gc.curMoney = 300000;
        WaitFor("milestoneWindow/textTitle: 目標達成！");
        Run("call MilestoneWindow OnClose\nwait 1");
        string screen = Screen();
        Assert.Contains("YesNoWindow/textMessage: 所持金が目標額に達しました", screen);
        Assert.DoesNotContain("textRemain", screen);
        // timeSelProgress stays the same through 12 seconds while the question is open, which
        // shows the scene is paused; answering no lets it move and clears the milestone.
        int progress = gc.timeSelProgress;
        Run("wait 12");
        Assert.Equal(progress, gc.timeSelProgress);

        Run("call YesNoWindow OnNo\nwait 12");
        Assert.NotEqual(progress, gc.timeSelProgress);
        Assert.Null(gc.curMilestone);
    }

    // Reached at its goal until its completion is shown, then no more.
    [Fact]
    public void MilestoneIsReachedOnceAtItsGoal()
    {
        NewGame();
        // SPEND_24_HOURS counts hours, two cells each.
        gc.milestoneManager.startTime = gc.totalTime - 47;
        Assert.False(gc.milestoneManager.UpdateProgress());
        gc.milestoneManager.startTime = gc.totalTime - 48;
        Assert.True(gc.milestoneManager.UpdateProgress());
        // While the goal is reached, UpdateProgress keeps returning true until OnCompleteMilestone
        // records it; after that it returns false, even though the same milestone stays current.
        Assert.True(gc.milestoneManager.UpdateProgress());
        Assert.True(GameController.FindLifeScene().OnCompleteMilestone());
        Assert.False(gc.milestoneManager.UpdateProgress());
        Assert.Equal(Milestone.TYPE.SPEND_24_HOURS, gc.curMilestone.type);
    }
}
