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

    // Plays the running scenario to its end as a player would: the first option of a choice, the
    // control the tutorial waits on, otherwise a click on the dialog box.
    protected void PlayScenario()
    {
        for (int i = 0; i < 400 && gc.IsScenarioOngoing(); i++)
        {
            if (Screen().Contains("/Option00:")) Commands.Execute("call ConversationScene OnOption 0");
            else if (gc.tutorialFlagIndex == 20) Commands.Execute("call LifeUI OnBehaviorButton");
            else if (gc.tutorialFlagIndex == 38) Commands.Execute("call BehaviorUI OnCancel");
            else Commands.Execute("call DialogBox OnClick");
            Engine.Run(0.5f);
        }
        Assert.False(gc.IsScenarioOngoing());
    }

    // A new game from the title, through the prologue into the life scene.
    protected LifeScene NewGame()
    {
        Run("call TopScene OnNewGame\nwait 1");
        PlayScenario();
        // The prologue ends by starting the first milestone; its window waits for a click.
        Run("call MilestoneWindow OnClose");
        Engine.Run(1f);
        LifeScene lifeScene = GameController.FindLifeScene();
        Assert.NotNull(lifeScene);
        return lifeScene;
    }
}
