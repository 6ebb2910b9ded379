/*
 * Checks that a new game lands in the LIFE scene with its starting day, time, money and screen
 * text, and that waiting advances the clock and changes parameters without engine errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGamePlaysPrologueIntoLifeSceneAndTimeRuns()
    {
        NewGame();
        Assert.Equal(GameController.SCENE_TYPE.LIFE, gc.curSceneType);
        Assert.Equal(0, gc.totalDay);
        Assert.Equal(15, gc.curTime);
        Assert.Equal(5013, gc.curMoney);
        string screen = Screen();
        Assert.Contains("textTime: 07:30 AM", screen);
        Assert.Contains("textDay: 1", screen);
        Assert.Contains("textWallet: ￥5,013", screen);

        // Clone takes a snapshot, so the later NotEqual compares against the old values and not
        // the same live array.
        int[] before = (int[])gc.parameterManager.curValues.Clone();
        Run("wait 20");
        Assert.True(gc.totalTime > 15);
        Assert.DoesNotContain("textTime: 07:30 AM", Screen());
        Assert.NotEqual(before, gc.parameterManager.curValues);
        Assert.Empty(Engine.Errors);
    }
}
