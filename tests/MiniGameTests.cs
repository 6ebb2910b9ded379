/*
 * Accepts the job that brings the mini-game, plays the scenario that makes mini-games available,
 * then accepts the job again with a time slot. It checks that the mini-game shows, can be hidden
 * and reopened with the life UI's button, and is gone once the pay screen appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
    private static MiniGame ShownMiniGame()
    {
        // Returns null when no object carries a MiniGame component.
        return Engine.AllObjects(true).Select(o => o.GetComponent<MiniGame>()).FirstOrDefault(m => m != null);
    }

    [Fact]
    public void JobMiniGameShowsClosesReopensAndGoesAtShiftEnd()
    {
        NewGame();
        // データ入力 (the homework job whose data gives it the mini-game); first_homework makes
        // mini-games available and shown.
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 14\nwait 1");
        PlayScenario();
        Assert.True(gc.miniGameAvailable);
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 14\nwait 1\ncall TimeUI OnOk\nwait 6");

        Assert.NotNull(ShownMiniGame());
        Assert.Contains("タイピング", Screen());
        Run("call MinigameHelp OnClose\nwait 1\ncall LifeUI OnMiniGameButton\nwait 1");
        Assert.Null(ShownMiniGame());
        Assert.False(gc.isMinigameShown);
        Run("call LifeUI OnMiniGameButton\nwait 1");
        Assert.NotNull(ShownMiniGame());

        Assert.True(Engine.RunUntil(() => Screen().Contains("給料"), 30f));
        Assert.Null(ShownMiniGame());
        Assert.Empty(Engine.Errors);
    }
}
