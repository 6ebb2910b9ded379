/*
 * Pushes parameters to their limits and checks what the life scene does in each case: a limit
 * scenario followed by relief, hospital or game over when mental and physical run out, the stomach
 * ache's end, and the demo's end. RunUntil steps the engine in half-second frames, clicks through
 * any scenario line on the way, and returns the screen once the expected text shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Parameter limits, the stomach ache, the hospital, game over and the demo's end.
public class LimitTests : GameTest
{
    // Runs frames until the screen shows the text (at most `seconds`), clicking through any other
    // scenario's lines on the way.
    private string RunUntil(string text, float seconds)
    {
        // Each round is half a second, so 15 seconds means at most 30 frames; the screen is
        // checked again after the loop, so a timeout fails the assertion.
        for (float t = 0; t < seconds && !Screen().Contains(text); t += 0.5f)
        {
            if (gc.IsScenarioOngoing()) Commands.Execute("call DialogBox OnClick");
            Engine.Run(0.5f);
        }
        string screen = Screen();
        Assert.Contains(text, screen);
        return screen;
    }

    [Fact]
    public void LimitStopsBehaviorWithChibiAndRunsRelief()
    {
        NewGame();
        // The player's schedule: cleaning for two hours.
        gc.scheduleManager.AddSchedule(gc.totalDay, gc.curTime, gc.totalDay, gc.curTime + 3, gc.behaviorManager.GetBehavior(Behavior.TYPE.CLEANROOM), out _);
        // The life scene is told that the schedule was set, and after 6 seconds the cleaning is
        // running.
        Run("call LifeScene OnScheduleSet\nwait 6");
        Assert.Equal(Behavior.TYPE.CLEANROOM, gc.curBehavior.type);
        gc.parameterManager.SetValue(Parameter.TYPE.DEFECATE, 100);

        RunUntil("chibiChara/text: トイレ行きたい…", 15);
        RunUntil("パラメータが限界に達しました。", 3);
        // Reads the sound manager's voiceSource field; the last clip played, taken by its name
        // after the final '/', must be the DEFECATE voice.
        AudioSource voice = Inspector.Get<AudioSource>(gc.soundManager, "voiceSource");
        Assert.Equal("DEFECATE", voice.playedClips.Last().name.Split('/').Last());
        PlayScenario();
        Assert.True(gc.variableManager.GetFlagValueByName("FirstParameterLimitFinished"));
        Engine.Run(1f);
        Assert.Equal(Behavior.TYPE.TOILET, gc.curBehavior.type);
        // Relief runs as a toilet behavior, and by then the clock has reached cell 16.
        Assert.Equal(16, gc.totalTime);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(25000, "倒れて病院に")]
    [InlineData(24999, "体力も気力も尽きて")]
    public void EmptyMentalAndPhysicalGoToHospitalOnlyWithMedicalPrice(int money, string scenarioText)
    {
        NewGame();
        gc.curMoney = money;
        // Every parameter MENTAL and PHYSICAL are derived from at its worst, until the hour ends.
        for (int i = 0; i < 40 && !gc.IsScenarioOngoing(); i++)
        {
            foreach (Parameter p in gc.parameterManager.parameters.Where(p => p.basicType <= Parameter.TYPE.PHYSICAL))
                gc.parameterManager.SetValue(p.type, p.isNegative ? p.maxValue : p.minValue);
            Engine.Run(0.5f);
        }
        RunUntil(scenarioText, 2);
        PlayScenario();
        Engine.Run(1f);
        // A money of 25000 goes to hospital while 24999 ends the game, so MEDICAL_PRICE is 25000.
        // On game over the scene returns to the title with the wallet and day untouched.
        if (money < GameController.MEDICAL_PRICE)
        {
            Assert.Equal(GameController.SCENE_TYPE.TOP, gc.curSceneType);
            Assert.Equal(money, gc.curMoney);
            Assert.Equal(0, gc.totalDay);
            return;
        }
        Assert.Contains("-￥25,000", RunUntil("MoneyWindow/textTitle: 医療費", 1));
        Run("call MoneyWindow OnOk\nwait 1");
        RunUntil("受注した仕事、予定・日課はすべてリセットされました", 1);
        Run("call MessageWindow OnOk\nwait 1");
        // The ￥25,000 fee empties the wallet. totalDay jumps to 3, which the day text shows as day
        // 4.
        Assert.Equal(0, gc.curMoney);
        Assert.Equal(3, gc.totalDay);
        Assert.Empty(gc.scheduleManager.items);
        Assert.True(gc.variableManager.GetFlagValueByName("FirstHospitalFinished"));
        string screen = Screen();
        Assert.Contains("textDay: 4", screen);
        Assert.Contains("textWallet: ￥0", screen);
        Assert.Contains("精神 65/100", screen);
    }

    [Fact]
    public void StomachacheAddsItsEffectsEachCellAndEndsAfterItsDuration()
    {
        NewGame();
        Run("wait 6");
        Abnormal ache = gc.parameterManager.GetAbnormal(Abnormal.TYPE.STOMACHACHE);
        // Started duration - 1 cells ago: the hour now playing is its last.
        gc.curAbnormalType = Abnormal.TYPE.STOMACHACHE;
        gc.abnormalStartTime = gc.totalTime - ache.duration + 1;
        int defecate = gc.parameterManager.GetCurValue(Parameter.TYPE.DEFECATE);
        // Runs at most 20 seconds, until the clock leaves cell 15.
        for (int i = 0; i < 40 && gc.totalTime == 15; i++) Engine.Run(0.5f);
        Assert.Equal(16, gc.totalTime);
        Assert.Equal(Abnormal.TYPE.NONE, gc.curAbnormalType);
        // The natural drift plus the ache's own +3 in that cell.
        Assert.True(gc.parameterManager.GetCurValue(Parameter.TYPE.DEFECATE) - defecate >= 3);
    }

    [Fact]
    public void DemoEndsWhenDay30Begins()
    {
        NewGame();
        gc.totalDay = gc.curDayInMonth = 29;
        gc.curTime = GameController.TIMECELLS_IN_DAY - 1;
        // 30 days of cells minus one is the last cell of day 29, so the next increment begins day
        // 30.
        gc.totalTime = 30 * GameController.TIMECELLS_IN_DAY - 1;
        Assert.False(gc.CheckDemoEnding());
        RunUntil("30日が過ぎました。", 20);
        PlayScenario();
        Engine.Run(2f);
        Assert.Equal(GameController.SCENE_TYPE.TOP, gc.curSceneType);
    }
}
