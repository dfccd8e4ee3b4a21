/*
 * Xunit tests for the end of a game: conquest by taking capitals, defeat on losing the last city,
 * domination at the round limit, plus the ranking rows and achievements that are saved and shown
 * afterwards. StartGame builds a single-player game with named players "P0", "P1"… and sets the
 * mode. TakeCapital hands the turn to a camp and makes it occupy another camp's first city
 * directly through Game.Occupy, skipping the UI. Each test then clicks through the end dialogs to
 * the main menu and calls run.Start to check what persisted after the restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// 对局结束：征服（失去最后一座城）、支配（回合到限按胜利点数）、排行榜与成就
public class GameEndTests
{
    const string End = "UIRoot/PopupRoot/UIGameEnd(Clone)/";
    const string Menu = "UIRoot/NormalRoot/UIMain(Clone)/";

    // 单人游戏：人类阵营 0，其余阵营为 AI
    static GameRun StartGame(GameData.GameMode mode, int players)
    {
        // The "P" + camp names appear in the ranking rows and the score lines asserted below.
        var run = GameRun.StartGame(players, camp => new Playeinfo { Name = "P" + camp, Camp = camp, AI = camp > 0, Gold = 10, Crystal = 6 });
        GameManager.Instance.Completefile.GameSettings.GameMode = mode;
        if (run.Page<UIOpeningSpeechPage>() != null) run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        return run;
    }

    // 轮到阵营 camp：它的兵种站上 owner 的主城（原有兵种离开）并占领
    static void TakeCapital(int camp, int owner)
    {
        GridMap map = MapGenerator.Instance.GridMap;
        // Players is indexed by player, not by camp. Once camp 1 is removed, camps are {0,2} and
        // camp 2 becomes player 1, hence the mapping.
        int p = GameManager.Instance.GetPlayerOfCamp(owner);
        CityInfo city = Game.Instance.Players[p].City[0].CityInfo;
        // Any unit already on the capital is removed, so the taker's unit can stand there.
        if (map.UnitZ[map.Get(city.Tile.Position)] is Tile old) Game.Instance.Recycling(old.UnitInfo);
        map.initTestUnit(false, city.Tile.Position, camp, 0, 0, new List<int>(), true);
        // The taker's turn is set before Occupy, so the capture happens as that player's own move.
        GameManager.Instance.Completefile.Player = GameManager.Instance.GetPlayerOfCamp(camp);
        Game.Instance.Occupy(camp, city);
        Engine.RunUntilIdle();
    }

    static void EndTurn(GameRun run)
    {
        run.Click("UIRoot/NormalRoot/UI_1_Down(Clone)/NEXT");
        run.Click("UIRoot/NormalRoot/UIGameTips(Clone)/Image/Determine");
    }

    /// <summary>
    /// Text of the achievement popup anywhere under UIRoot.
    /// </summary>
    static string Popup => GameObject.Find("UIRoot").GetComponentInChildren<AchievementDisplay>().text.text;

    [Fact]
    public void BeatingEveryAiWinsWithScoresAndARankingRow()
    {
        using var run = StartGame(GameData.GameMode.Conquer, 3);
        TakeCapital(0, 1);
        run.Click("UIRoot/NormalRoot/UIisRiot(Clone)/Image/Peace");
        Assert.Contains(LocalizationManager.Get("camp_1") + LocalizationManager.Get("failure5"), run.Texts());
        // With two AI camps, defeating one lets play continue and drops camp 1 from Camps and
        // Players.
        run.Click(End + "Defeated/Continue");                     // 还剩一个 AI：移除阵营 1，继续
        Assert.Null(run.Page<UIGameEndPage>());
        Assert.Equal(new[] { 0, 2 }, GameManager.Instance.Completefile.GameSettings.Camps);
        Assert.Equal(2, Game.Instance.Players.Count);

        TakeCapital(0, 2);
        run.Click("UIRoot/NormalRoot/UIisRiot(Clone)/Image/Peace");
        run.Click(End + "Defeated/Continue");
        GameData.Rankings row = Assert.Single(GameManager.Instance.GameRanking.ConquerAndSingle);
        Assert.Equal(("P0", 1, 155), (row.Name, row.Rounds, row.Score));    // 回合 90 + 战斗 60 + 简单 5
        Assert.Contains(LocalizationManager.Get("win1"), run.Texts());
        Assert.Contains(LocalizationManager.Get("total_score") + 155, run.Texts());
        Assert.Contains(LocalizationManager.Get("achievement_10"), Popup);  // 没有 2、3 号兵种

        run.Click(End + "Result/MainMenu");
        Assert.Equal("MuenUI", SceneManager.GetActiveScene().name);
        // Winning deletes the single-player save in slot 0.
        Assert.Empty(GameManager.Instance.GameData.Archive1);
        Assert.False(GameManager.Instance.IsArchive(GameData.GameTybe.Single, 0));
        run.Start();                                               // 胜利时保存了设置：不再询问教学
        run.Click(Menu + "Ranking");
        // The last six texts on the ranking page are the new row: rank, difficulty, name, rounds,
        // score, tribe.
        Assert.Equal(new[] { "1", "Easy", "P0", "1", "155", "Humans" }, run.Texts()[^6..]);
    }

    [Fact]
    public void LosingTheLastCityIsADefeat()
    {
        using var run = StartGame(GameData.GameMode.Conquer, 3);
        TakeCapital(1, 0);
        Assert.Contains(LocalizationManager.Get("failure4").Replace("\\n", "\n"), run.Texts());
        Assert.Contains(LocalizationManager.Get("achievement_3"), Popup);
        run.Click(End + "Failure/Continue");
        Assert.Equal("MuenUI", SceneManager.GetActiveScene().name);
        Assert.Empty(GameManager.Instance.GameData.Archive1);
        Assert.Empty(GameManager.Instance.GameRanking.ConquerAndSingle);
    }

    [Theory]
    [InlineData(40, true)]
    [InlineData(0, false)]
    public void DominateEndsAtTheRoundLimitOnVictoryPoints(int points, bool win)
    {
        using var run = StartGame(GameData.GameMode.Dominate, 2);
        // Starting at Roundlimit, a single EndTurn reaches the end of a Dominate game.
        GameManager.Instance.Completefile.GameSettings.Round = Game.Instance.Roundlimit;
        GameManager.Instance.Completefile.Playeinfo[0].VictoryPoints = points;
        GameManager.Instance.Completefile.Playeinfo[1].VictoryPoints = 10;
        EndTurn(run);
        Assert.Equal(16, GameManager.Instance.Completefile.GameSettings.Round);
        Assert.Contains(LocalizationManager.Get(win ? "win1" : "failure1"), run.Texts());
        // Read after the turn, because the AI may have earned points during it.
        int aiPoints = GameManager.Instance.Completefile.Playeinfo[1].VictoryPoints; // 10，AI 兵种这回合可能先占领够得着的资源或城市
        string ai = "P1(" + LocalizationManager.Get("computer") + ")-----------" + aiPoints, me = "P0-----------" + points;
        // Score lines are ordered by points: the winner at 40 is listed first, and at 0 the AI's
        // line comes first.
        Assert.Equal(win ? new[] { me, ai } : new[] { ai, me }, new[] { 1, 2 }.Select(i => run.At(End + "Result/Scores/Player" + i).GetComponent<Text>().text));
        Assert.Equal(win, GameManager.Instance.GameRanking.DominateAndSingle.Any(r => r.Name == "P0" && r.Rounds == 16));
        run.Click(End + "Result/MainMenu");
        // After a restart the counts come from saved data, proving the ranking row and the win
        // count were stored.
        run.Start();
        Assert.Equal(win ? 1 : 0, GameManager.Instance.GameRanking.DominateAndSingle.Count);
        Assert.Equal(win ? 1 : 0, GameManager.Instance.SettingsDate.Wins);       // 胜利次数计入并保存
    }

    [Fact]
    public void AchievementIsShownSavedAndCounted()
    {
        using var run = StartGame(GameData.GameMode.Conquer, 2);
        // One EndTurn from round 70 reaches round 71, which unlocks achievement 9.
        GameManager.Instance.Completefile.GameSettings.Round = 70;
        EndTurn(run);                                              // 第 71 回合：持久战
        Assert.Equal(LocalizationManager.Get("achievementreached") + ":" + LocalizationManager.Get("achievement_9"), Popup);
        run.Start();
        run.Click("UIRoot/NormalRoot/UINoviceTeaching(Clone)/Skip");
        run.Click(Menu + "Achievement");
        // "1/11" counts one achievement reached out of eleven.
        Assert.Contains(LocalizationManager.Get("havereached") + "1/11", run.Texts());
    }
}
