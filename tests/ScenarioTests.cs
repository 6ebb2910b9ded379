using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScenarioTests : GameTest
{
    private string Line()
    {
        return Screen().Split('\n').FirstOrDefault(l => l.Contains("dialogBox/textMessage: ")) ?? "";
    }

    private void ClickUntil(string text)
    {
        for (int i = 0; i < 40 && !Line().Contains(text); i++)
        {
            // The box is gone for a moment while the scene changes.
            Commands.Execute("call DialogBox OnClick");
            Run("wait 0.5");
        }
        Assert.Contains(text, Line());
    }

    [Fact]
    public void PrologueTypesLinesTakesTheChoiceAndBranchesToItsEnd()
    {
        Run("call TopScene OnNewGame\nwait 1.6");
        Assert.Equal(GameController.SCENE_TYPE.CONVERSATION, gc.curSceneType);
        ConversationChara chara = Object.FindAnyObjectByType<ConversationChara>();
        Assert.Equal(CharaParam.TYPE.CHIRORI, chara.charaParam.type);

        // A line types out over frames; a click shows all of it, the next click advances.
        string first = "六畳一間のアパート。今日からここで一人暮らしが始まる。";
        Assert.StartsWith(Line().Split(": ")[1], first);
        Assert.DoesNotContain(first, Line());
        Run("call DialogBox OnClick\nwait 0.1");
        Assert.Contains(first, Line());
        Run("call DialogBox OnClick\nwait 3");
        Assert.Contains("textName: ちろり", Screen());
        Assert.Contains("よし、今日から新生活！", Line());

        ClickUntil("……ちゃんとやっていけるかな？");
        Run("call DialogBox OnClick\nwait 1");
        Assert.Contains("/Option01: ちょっと不安…", Screen());
        Run("call ConversationScene OnOption 1\nwait 2");
        ClickUntil("不安だけど……一歩ずつやっていこう。");
        // The branch on the money function: 5,013 is at least 5,000.
        ClickUntil("仕送りの5千円で、しばらくはなんとかなりそう。");

        // In the life scene the tutorial highlights the behavior button and waits for its flag.
        ClickUntil("画面下の「行動」ボタンを押してみましょう。");
        Run("call DialogBox OnClick\nwait 0.5");
        Assert.Equal(20, gc.tutorialFlagIndex);
        Assert.Equal("BehaviorButton", gc.uiManager.uiMask.target.name);
        Run("call LifeUI OnBehaviorButton\nwait 1");
        Assert.NotEqual(20, gc.tutorialFlagIndex);

        PlayScenario();
        Assert.Equal(GameController.SCENE_TYPE.LIFE, gc.curSceneType);
        Assert.True(gc.variableManager.GetFlagValueByName("FirstDayFinished"));
        Assert.Empty(Engine.Errors);
    }

    // A scenario of one branch on variable X: the matching option's event sets the flag
    // FirstDayFinished; the branch's own link ends without it.
    [Theory]
    [InlineData(Variable.VALUE_TYPE.FLAG, "ON", Branch.CONDITION.EQUAL, "ON", true)]
    [InlineData(Variable.VALUE_TYPE.FLAG, "OFF", Branch.CONDITION.EQUAL, "ON", false)]
    [InlineData(Variable.VALUE_TYPE.FLAG, "OFF", Branch.CONDITION.NOT_EQUAL, "ON", true)]
    [InlineData(Variable.VALUE_TYPE.NUMBER, "5", Branch.CONDITION.GREATER_EQUAL, "5", true)]
    [InlineData(Variable.VALUE_TYPE.NUMBER, "5", Branch.CONDITION.GREATER, "5", false)]
    [InlineData(Variable.VALUE_TYPE.NUMBER, "4", Branch.CONDITION.LESS, "5", true)]
    [InlineData(Variable.VALUE_TYPE.NUMBER, "6", Branch.CONDITION.LESS_EQUAL, "5", false)]
    [InlineData(Variable.VALUE_TYPE.TEXT, "abc", Branch.CONDITION.EQUAL, "abc", true)]
    [InlineData(Variable.VALUE_TYPE.TEXT, "abc", Branch.CONDITION.NOT_EQUAL, "abc", false)]
    [InlineData(Variable.VALUE_TYPE.NUMBER, "1", Branch.CONDITION.OTHER, "0", true)]
    public void BranchFollowsTheVariableByItsType(Variable.VALUE_TYPE type, string value, Branch.CONDITION condition, string optionValue, bool taken)
    {
        gc.variableManager.variables.Add(new Variable { ID = "x", name = "X", type = type, value = value });
        string path = Path.Combine(Resources.RootPath, "Scenario", "test_branch.json");
        File.WriteAllText(path, "{ \"components\": [" +
            "{\"ID\":\"1\",\"type\":5,\"source\":0,\"variableID\":\"x\",\"arguments\":[],\"options\":[{\"ID\":\"1a\",\"condition\":" + (int)condition + ",\"value\":\"" + optionValue + "\",\"linkTo\":\"2\"}],\"linkTo\":\"3\"}," +
            "{\"ID\":\"2\",\"type\":6,\"variableID\":\"v01\",\"value\":\"ON\",\"linkTo\":\"3\"}," +
            "{\"ID\":\"3\",\"type\":3,\"functionID\":\"0002\",\"arguments\":[],\"linkTo\":\"\"}] }");
        try
        {
            Assert.True(gc.scenarioManager.StartScenario("test_branch"));
            Run("wait 0.5");
        }
        finally
        {
            File.Delete(path);
        }
        Assert.False(gc.IsScenarioOngoing());
        Assert.Equal(taken, gc.variableManager.GetFlagValueByName("FirstDayFinished"));
    }

    // The tutorial, skipped from the system menu, keeps the first goal and the first day's end; the
    // first wait for a command is then explained once, even when skipped.
    [Fact]
    public void SkippedTutorialKeepsTheFirstGoalAndTheFirstWaitIsExplainedOnce()
    {
        Run("call TopScene OnNewGame\nwait 1");
        for (int i = 0; i < 100 && gc.tutorialFlagIndex != 20; i++)
        {
            Commands.Execute(Screen().Contains("/Option00:") ? "call ConversationScene OnOption 0" : "call DialogBox OnClick");
            Run("wait 0.5");
        }
        Run("call MilestoneWindow OnClose\nwait 1\ncall LifeUI OnSystemButton\nwait 1\ncall SystemMenu OnSkipTutorial\nwait 2");
        Assert.False(gc.IsScenarioOngoing());
        Assert.True(gc.variableManager.GetFlagValueByName("FirstDayFinished"));
        Assert.Contains("textMilestone: とりあえず24時間を過ごしてみよう", Screen());
        Assert.False(Inspector.Get<GameObject>(gc.uiManager.conversationUI, "systemButtons").activeInHierarchy);

        gc.curTime = gc.totalTime = 28;
        string wait = "次の行動が決まっていないと、待機します。";
        Assert.True(Engine.RunUntil(() => Line().Contains(wait), 30));
        Run("call ConversationUI OnSkip\nwait 1");
        Assert.False(Engine.RunUntil(() => Line().Contains(wait), 30));
        Assert.True(gc.totalTime > 30);
        Assert.Empty(Engine.Errors);
    }

    // A skipped first-time scene keeps what it gives and is not played again.
    [Fact]
    public void SkippedFirstTimeSceneIsNotPlayedAgain()
    {
        NewGame();
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 13\nwait 2");
        Assert.Contains("内職なら家でできるね。", Line());
        Run("call ConversationUI OnSkip\nwait 1");
        Assert.False(gc.IsScenarioOngoing());
        Assert.True(gc.miniGameAvailable);
        Run("call LifeUI OnJobButton\nwait 1\ncall JobUI OnAccept 14\nwait 2");
        Assert.False(gc.IsScenarioOngoing());
    }

    // A skipped scene takes its portraits with it and still hands on to what follows it.
    [Fact]
    public void SkippedSceneLeavesNoPortrait()
    {
        NewGame();
        gc.milestoneManager.startTime -= 48;
        Assert.True(Engine.RunUntil(() => Screen().Contains("目標達成！"), 40));
        Run("call MilestoneWindow OnClose\nwait 2");
        Assert.Contains("やっほー！遊びに来たよ！", Line());
        Run("call ConversationUI OnSkip\nwait 1");
        Assert.All(Inspector.Get<ConversationChara[]>(gc.uiManager.conversationUI, "charas"), c => Assert.False(c.gameObject.activeSelf));
        Assert.Equal(Milestone.TYPE.EARN_10K_YEN, gc.curMilestone.type);
    }

    [Fact]
    public void MissingScenarioIsNotStartedAndTheGameGoesOn()
    {
        NewGame();
        Assert.False(gc.scenarioManager.StartScenario("no_such_scenario", true));
        Assert.False(gc.IsScenarioOngoing());
        int time = gc.totalTime;
        Run("wait 20");
        Assert.True(gc.totalTime > time);
    }
}
