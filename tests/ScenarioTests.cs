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

        // In the life scene the first goal shows and the tutorial highlights the go-out button.
        ClickUntil("外に出かけてみましょう。「外出」ボタンを押してください。");
        Run("call DialogBox OnClick\nwait 0.5");
        Assert.Equal(GameController.SCENE_TYPE.LIFE, gc.curSceneType);
        Assert.Contains("textMilestone: とりあえず24時間を過ごしてみよう", Screen());
        Assert.True(gc.variableManager.GetFlagValueByName("FirstDayFinished"));
        Assert.Equal(1, gc.tutorialFlagIndex);
        Assert.Equal("GoOutButton", gc.uiManager.uiMask.target.name);
        Assert.Empty(Engine.Errors);
    }

    // The tutorial played as a player would: each line's control pressed once its flag is awaited
    // (a line with no flag at once), a shop closed when it opens. Every step's flag is cleared in
    // turn, and the guide shows at 1, 6, 9 and 120.
    [Fact]
    public void TutorialWalksThroughEveryStep()
    {
        var actions = new (string line, string commands, bool waits)[]
        {
            ("「外出」ボタンを押してください", "call LifeUI OnGoOutButton", true),
            ("「散歩」を押して", "call GoOutUI SelectDestination 0", true),
            ("時間を決めて「OK」", "call TimeUI OnOk", true),
            ("「渇き」を押して", "call LifeUI SelectParameter 4", true),
            ("「飲む」を押し", "call BehaviorListButton OnClicked", true),
            ("飲み物を選び", "call ItemButton OnClick", true),
            ("「OK」で予定に", "call TimeUI OnOk", false),
            ("「ストレス」を押して", "call LifeUI SelectParameter 8", true),
            ("行動を選びましょう。", "call BehaviorListButton OnClicked", true),
            ("「行動」ボタンを押して", "call LifeUI OnBehaviorButton", true),
            ("「娯楽」を押", "call BehaviorUI SelectCategory 1", true),
            ("「戻る」", "call BehaviorUI OnUpperLevel", true),
            ("「アニメを見る」", "call BehaviorUI SelectBehaviour 1", true),
            ("もう一度「外出」ボタン", "call LifeUI OnGoOutButton", true),
            ("「コンビニに行く」を押す", "call GoOutUI SelectDestination 1", true),
            ("「閉じる」で画面を", "call BehaviorUI OnCancel", true),
            ("「日課」ボタン", "call LifeUI OnDailyButton", true),
            ("「追加」", "call TimeTableUI OnAdd", true),
            ("「身繕い」", "call BehaviorUI SelectCategory 3", true),
            ("「歯を磨く」", "call BehaviorUI SelectBehaviour 1", true),
            ("時間を選んで「OK」", "call TimeTableUI OnSelectStart 14\ncall TimeTableUI OnSelectEnd 15\ncall TimeTableUI OnOk", false),
            ("「曜日を指定」", "toggleWeekday", true),
            ("「OK」で日課に", "call DailyConfirmWindow OnButtonOk", true),
            ("「閉じる」で閉じましょう。", "close", false),
            ("「カレンダー」", "call LifeUI OnCalender", true),
            ("次の時間にコンビニ", "call LifeUI OnGoOutButton\nwait 1\ncall GoOutUI SelectDestination 1\nwait 1\nnext\ncall TimeUI OnOk", true),
            ("「バイト」ボタン", "call LifeUI OnJobButton\nwait 1\ncall JobUI OnCancel", true),
            ("カテゴリを選びましょう。", "call BehaviorUI SelectCategory 1", true),
        };
        var cleared = new System.Collections.Generic.List<int>();
        var guided = new System.Collections.Generic.List<int>();
        // A flag is cleared when the scenario goes on past the command that waits for it.
        int awaited = 0;
        void Track()
        {
            Procedue command = Inspector.Get(gc.scenarioManager, "curComponent") as Procedue;
            int now = command != null && command.functionID == "0042" ? int.Parse(command.GetArgumentArray()[0]) : 0;
            if (awaited > 0 && now != awaited) cleared.Add(awaited);
            awaited = now;
        }
        void Do(string commands)
        {
            int step = gc.tutorialFlagIndex;
            foreach (string command in commands.Split('\n'))
            {
                if (command == "toggleWeekday") Run(Screen().Split('\n').First(l => l.EndsWith("toggleWeekday off")).Split('.')[0].Insert(0, "call ") + " Click");
                else if (command == "close") Run(Screen().Contains("TimeTableUI#0.OnClose") ? "call TimeTableUI OnClose" : "call CalendarUI OnClose");
                else if (command == "next") Run("call TimeUI OnSelectStart " + (gc.curTime + 1));
                else Run(command);
                if (command.Contains("call LifeUI") && Screen().Contains("GuideUI/label: ガイド")) guided.Add(step);
            }
        }

        // A control a line asks for without a flag is pressed once it is on screen.
        bool Offered(string screen, string commands)
        {
            string[] words = commands.Split('\n')[0].Split(' ');
            return commands == "close" ? screen.Contains(".OnClose()") : screen.Contains(words[1] + "#0." + words[2] + "(");
        }

        NewGameIntoTutorial();
        Run("call MilestoneWindow OnClose");
        // The first step's line is behind; its flag is awaited.
        string shown = actions[0].line;
        var pending = actions[0];
        for (int i = 0; i < 1000 && gc.IsScenarioOngoing(); i++)
        {
            string line = Line(), screen = Screen();
            var asked = actions.FirstOrDefault(a => line.Contains(a.line));
            if (asked.line != null && asked.line != shown)
            {
                shown = asked.line;
                pending = asked;
            }
            if (line != "" && pending.line != null && !pending.waits)
            {
                // A control asked for with no flag is pressed before the line is clicked away.
                if (Offered(screen, pending.commands))
                {
                    Do(pending.commands);
                    pending = default;
                }
            }
            else if (line != "") Run("call DialogBox OnClick");
            else if (pending.line != null && gc.tutorialFlagIndex > 0)
            {
                // The mask is on the control the line asks for.
                Assert.NotNull(gc.uiManager.uiMask.target);
                Do(pending.commands);
                pending = default;
            }
            else if ((gc.tutorialFlagIndex == 35 || gc.tutorialFlagIndex == 103) && screen.Contains("ShopUI#0.OnClose")) Run("call ShopUI OnClose");
            Engine.RunUntil(() => { Track(); return false; }, 0.5f);
        }

        Assert.False(gc.IsScenarioOngoing());
        Assert.Equal(new[] { 1, 2, 5, 6, 7, 8, 9, 10, 13, 20, 21, 22, 23, 24, 30, 31, 35, 36, 37, 38, 51, 54, 55, 56, 57, 58, 60, 61, 100, 103, 120 }, cleared);
        Assert.Equal(new[] { 1, 6, 9, 120 }, guided);
        Assert.False(gc.isTutorial);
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
        NewGameIntoTutorial();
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
        gc.milestoneManager.startTime -= GameController.TIMECELLS_IN_DAY;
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

        // A running scenario goes on to its end.
        bool ended = false;
        gc.StartScenario("first_sns", true, () => ended = true);
        Assert.False(gc.scenarioManager.StartScenario("no_such_scenario", true));
        PlayScenario();
        Assert.True(ended);
    }
}
