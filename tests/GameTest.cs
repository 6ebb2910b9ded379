using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the game as the host does, with its saves in a fresh folder, and drives it with the
/// host's typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameController gc;
    private readonly string dataPath;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        gc = GameBuilder.Build(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }

    // Runs command lines (one per line) and returns what they print.
    protected string Run(string commands)
    {
        string output = "";
        foreach (string line in commands.Split('\n'))
        {
            string result = Commands.Execute(line);
            Assert.False(result != null && result.StartsWith("no "), line + ": " + result);
            output += result;
        }
        return output;
    }

    protected string Screen()
    {
        return Commands.Execute("screen");
    }

    // Plays the running scenario to its end as a player would: the first option of a choice,
    // otherwise a click on the dialog box.
    protected void PlayScenario()
    {
        for (int i = 0; i < 400 && gc.IsScenarioOngoing(); i++)
        {
            Commands.Execute(Screen().Contains("/Option00:") ? "call ConversationScene OnOption 0" : "call DialogBox OnClick");
            Engine.Run(0.5f);
        }
        Assert.False(gc.IsScenarioOngoing());
    }

    // A new game from the title, through the prologue's talk up to its tutorial's first step.
    protected void NewGameIntoTutorial()
    {
        Run("call TopScene OnNewGame\nwait 1");
        for (int i = 0; i < 100 && gc.tutorialFlagIndex != 1; i++)
        {
            Commands.Execute(Screen().Contains("/Option00:") ? "call ConversationScene OnOption 0" : "call DialogBox OnClick");
            Engine.Run(0.5f);
        }
        Assert.Equal(1, gc.tutorialFlagIndex);
    }

    // A new game into the life scene: the first goal's window closed and the tutorial skipped from
    // the system menu.
    protected LifeScene NewGame()
    {
        NewGameIntoTutorial();
        Run("call MilestoneWindow OnClose\nwait 1\ncall LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnSkipTutorial\nwait 1");
        Assert.False(gc.IsScenarioOngoing());
        LifeScene lifeScene = GameController.FindLifeScene();
        Assert.NotNull(lifeScene);
        return lifeScene;
    }
}
