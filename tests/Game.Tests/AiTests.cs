/*
 * Xunit tests that play AI turns through the GameRun harness and then read the shared game
 * singletons (Game.Instance, GameManager.Instance, MapGenerator.Instance) to check what the AI
 * did. SingleGame clicks through the menus into a three-player game. TwoTribes starts a two-camp
 * game, trying new random maps until a free land tile passes the test's own condition. Put drops a
 * unit onto the map and, for the AI camp, clears fog and resources around it. Each test prepares
 * the board by writing straight into these objects, ends the turn by clicking NEXT, and asserts on
 * positions, HP, AI tasks or on exceptions logged during the AI turn.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AiTests
{
    /// <summary>
    /// Path prefix of the normal UI layer; every page path below adds its "(Clone)" object name to
    /// it.
    /// </summary>
    const string Root = "UIRoot/NormalRoot/";

    // 单人游戏：3 个玩家，人类选第一个部落，另两个是 AI
    static GameRun SingleGame(string difficulty = "Difficulty1")
    {
        var run = new GameRun();
        run.Click(Root + "UINoviceTeaching(Clone)/Skip");
        run.Click(Root + "UIMain(Clone)/NewGame");
        run.Click(Root + "UINewGame(Clone)/NewGame");
        run.Click(Root + "UIGameSettings(Clone)/ArchiveList/Viewport/Content/Player/ArchiveList/Viewport/Content/3");
        run.Click(Root + "UIGameSettings(Clone)/ArchiveList/Viewport/Content/Defficulty/ArchiveList/Viewport/Content/" + difficulty);
        run.Click(Root + "UIGameSettings(Clone)/StartGame");
        // Takes the button under the second child of the tribe list. RunUntilIdle lets the click's
        // effects settle before the camp confirmation is clicked.
        run.At(Root + "UIGameCamp(Clone)/ArchiveList/Viewport/Content").transform.GetChild(1).GetChild(0).GetComponent<Button>().Click();
        Engine.RunUntilIdle();
        run.Click(Root + "UIGameCamp(Clone)/CampConfirm/Image/Determine");
        run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        return run;
    }

    static GridMap Map => MapGenerator.Instance.GridMap;
    static Vector3 HumanCity => Game.Instance.Players[0].City[0].Position;
    static Vector3 AiCity => Game.Instance.Players[1].City[0].Position;
    /// <summary>
    /// Chebyshev distance on x and y, so diagonals count as one step: (2,5) to (4,6) gives max(2,1)
    /// = 2, and "within 2" is a 5×5 square.
    /// </summary>
    static int Far(Vector3 a, Vector3 b) => (int)System.Math.Max(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));

    // 两个部落（人类 0，AI 1，12×12）；地图随机，直到有一块合适的空地（陆地、无兵种、2 格内无城市）
    static GameRun TwoTribes(Func<Vector3, bool> fits, out Vector3 at)
    {
        // At most ten maps are tried. At i == 9 the run is returned even if nothing fit, and `at`
        // then holds the (-1,0,0) default. Each failed run is disposed before the next StartGame.
        for (int i = 0; ; i++)
        {
            var run = GameRun.StartGame(2, camp => new Playeinfo { Camp = camp, AI = camp > 0, Gold = 10, Crystal = 6 });
            int[,] water = GameManager.Instance.Completefile.GameSettings.MapWaterAndland;
            // A tile fits when it is land (water value 0), has no unit, is more than 2 steps from
            // every city and passes the caller's check. An x of -1 in the default marks "none
            // found", which the loop tests with at.x >= 0.
            at = Map.Map.Select(t => t.Position).FirstOrDefault(p => water[(int)p.x, (int)p.y] == 0 && Map.UnitZ[Map.Get(p)] == null
                && Map.City.All(c => Far(c.Position, p) > 2) && fits(p), new Vector3(-1, 0, 0));
            if (at.x >= 0 || i == 9) return run;
            run.Dispose();
        }
    }

    // 放一个兵种；AI 兵种周围 2 格 AI 看得见、没有资源
    static UnitInfo Put(int camp, Vector3 pos)
    {
        Completefile game = GameManager.Instance.Completefile;
        // The camp == 1 condition sits inside the filter, so for the human camp the loop runs zero
        // times. For the AI it covers the 5×5 square around pos and clears each resource in all
        // three places it is kept (the Resources list, the tile's MapInfo and the MapResourcePoint
        // array), so they stay in step.
        foreach (Tile t in Map.Map.Where(t => camp == 1 && Far(t.Position, pos) <= 2))
        {
            game.Playeinfo[1].Fog[(int)t.Position.x, (int)t.Position.y] = 1;
            Map.Resources.Remove(t);
            t.MapInfo.Init(GameData.ResourcePoint.DoesNotExist);
            game.GameSettings.MapResourcePoint[(int)t.Position.x, (int)t.Position.y] = 0;
        }
        UnitInfo unit = Map.initTestUnit(false, pos, camp, 0, 0, new List<int>(), true);
        // Lets queued engine work for the new unit finish before the test uses it.
        Engine.RunUntilIdle();
        return unit;
    }

    // 结束回合；返回 AI 回合里记下的异常
    static string EndTurnLog(GameRun run)
    {
        // Console.Error is swapped for a StringWriter for the whole turn. The finally block
        // restores it even if a click throws.
        TextWriter error = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            run.Click(Root + "UI_1_Down(Clone)/NEXT");
            // The tips dialog is confirmed only when it is open, unlike EndTurn below, which
            // always clicks it.
            if (run.Page<UIGameTipsPage>() != null) run.Click(Root + "UIGameTips(Clone)/Image/Determine");
        }
        finally { Console.SetError(error); }
        // Keeps only lines containing "Exception". With nothing logged the result is "", which the
        // tests compare against.
        return string.Join("\n", log.ToString().Split('\n').Where(l => l.Contains("Exception")));
    }

    // 旁边一格空的陆地
    static Tile Beside(Vector3 at) => Map.Map.First(t => Far(t.Position, at) == 1 && Map.UnitZ[Map.Get(t.Position)] == null
        && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[(int)t.Position.x, (int)t.Position.y] == 0);

    // 离人类主城 3 格的空地
    static bool NearHumanCity(Vector3 p) => Far(p, HumanCity) == 3 && Far(p, AiCity) >= 3;

    // 人类主城的兵种被解散，AI 看得见这座空城；离它 3 格放一个 AI 兵种
    static UnitInfo MarchOnEmptyCity(Vector3 at)
    {
        // Removing the human's first unit leaves the capital unguarded. Fog value 1 on the
        // capital's tile makes it visible to player 1.
        Game.Instance.Recycling(Game.Instance.Players[0].Unit[0].UnitInfo);
        GameManager.Instance.Completefile.Playeinfo[1].Fog[(int)HumanCity.x, (int)HumanCity.y] = 1;
        return Put(1, at);
    }

    static void EndTurn(GameRun run)
    {
        run.Click(Root + "UI_1_Down(Clone)/NEXT");
        run.Click(Root + "UIGameTips(Clone)/Image/Determine");
    }

    [Fact]
    public void AiPlayersTrainMoveAndHandTheTurnBack()
    {
        using var run = SingleGame();
        PlayerUnit ai = Game.Instance.Players[1];
        UnitInfo first = ai.Unit[0].UnitInfo;
        Vector3 start = first.Tile.Position;
        // Each call passes one full round, so three calls take Round from 1 to 4 and give control
        // back to player 0.
        for (int turn = 0; turn < 3; turn++) EndTurn(run);

        Completefile game = GameManager.Instance.Completefile;
        Assert.Equal(4, game.GameSettings.Round);
        Assert.Equal(0, game.Player);
        Assert.True(ai.Unit.Count > 1);                      // 城市训练了兵种
        // `first` may compare equal to null once that unit is gone, and the test accepts that too.
        Assert.True(first == null || first.Tile.Position != start); // 初始兵种动过
        int[,] fog = game.Playeinfo[0].Fog;                  // 人类视野外的 AI 兵种不显示
        // Every AI unit, of both AI players, must be active exactly when its tile is visible (fog
        // 1) to the human.
        Assert.All(ai.Unit.Concat(Game.Instance.Players[2].Unit), u => Assert.Equal(fog[(int)u.Position.x, (int)u.Position.y] == 1, u.Activation));
    }

    [Fact]
    public void AiUnitAttacksWoundedHumanUnitInReach()
    {
        using var run = SingleGame();
        GridMap grid = MapGenerator.Instance.GridMap;
        Tile human = Game.Instance.Players[0].Unit[0], enemy = Game.Instance.Players[1].Unit[0];
        int[,] water = GameManager.Instance.Completefile.GameSettings.MapWaterAndland;
        // The offsets run i/3-1 and i%3-1 over i = 0..8: i = 0 gives (-1,-1), i = 4 gives the AI
        // unit's own tile (rejected because a unit stands there), and i = 8 gives (1,1).
        Vector3 next = Enumerable.Range(0, 9).Select(i => enemy.Position + new Vector3(i / 3 - 1, i % 3 - 1, 0))
            .First(p => p.x >= 0 && p.y >= 0 && p.x < MapGenerator.Instance.width && p.y < MapGenerator.Instance.height
                && water[(int)p.x, (int)p.y] == 0 && grid.UnitZ[grid.Get(p)] == null && grid.CityZ[grid.Get(p)] == null);
        // Moving a unit by hand means clearing the old UnitZ cell, then setting Position and the
        // new cell. Skipping either step would leave the grid and the unit disagreeing.
        grid.UnitZ[grid.Get(human.Position)] = null;         // 把人类兵种放到 AI 兵种旁边
        human.Position = next;
        grid.UnitZ[grid.Get(next)] = human;
        human.UnitInfo.Unit.HP = 4;                          // 受伤的兵种值得 AI 出手
        int reach = enemy.UnitInfo.Unit.Mobile;              // 2 点移动的 AI 兵种先去占领够得着的资源：清掉
        // ToList copies the matches first, because Resources is changed inside the loop. The
        // square reaches Mobile tiles in each direction.
        foreach (Tile t in grid.Resources.Where(t => Mathf.Abs(t.Position.x - enemy.Position.x) <= reach && Mathf.Abs(t.Position.y - enemy.Position.y) <= reach).ToList())
        {
            grid.Resources.Remove(t);
            t.MapInfo.Init(GameData.ResourcePoint.DoesNotExist);
            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)t.Position.x, (int)t.Position.y] = 0;
        }

        EndTurn(run);

        // The unit may have died (compares to null); otherwise it must have lost HP.
        Assert.True(human == null || human.UnitInfo.Unit.HP < 4);
    }

    [Fact]
    public void NightmareHeadStartIsGivenOnceNotAgainOnLoad()
    {
        using var run = SingleGame("Difficulty5");
        Assert.Equal(2, Game.Instance.Players[1].City[0].CityInfo.info.Grade);
        int population = GameManager.Instance.Completefile.Playeinfo[1].Population;

        // Restarting and reading single-player slot 0 loads the saved game. An unchanged
        // population and a single building 0 show that the head start was not applied a second
        // time.
        run.Start();
        GameManager.Instance.ReadTheArchive(GameData.GameTybe.Single, 0);
        Engine.RunUntilIdle();

        Assert.Equal(population, GameManager.Instance.Completefile.Playeinfo[1].Population);
        Assert.Equal(1, Game.Instance.Players[1].City[0].CityInfo.info.Buildings.Count(b => b == 0));
    }

    // 探索中的 AI 兵种够得着一个满血的敌方兵种（分数不高）：也去打（两座主城不在它眼前，左下角留在 AI 的迷雾里）
    [Fact]
    public void ExploringAiUnitAttacksEnemyUnitInReach()
    {
        // Besides the distances in the comment above, the AI city stays at least 5 steps away and
        // the human city at least 3 steps away.
        using var run = TwoTribes(p => Far(p, AiCity) >= 5 && Far(p, HumanCity) >= 3 && Far(p, new Vector3(0, 0, 0)) >= 4, out Vector3 at);
        Put(1, at);
        // Put with camp 0 changes no fog, so only the placement beside the AI unit matters.
        UnitInfo human = Put(0, Beside(at).Position);

        EndTurn(run);

        Assert.True(human == null || human.Unit.HP < 10);
    }

    // AI 看得见一座没人守的人类城市：就近的兵种组成进攻，朝它走去
    [Fact]
    public void AiGathersUnitsAgainstEmptyHumanCityAndMarchesOnIt()
    {
        using var run = TwoTribes(NearHumanCity, out Vector3 at);
        UnitInfo unit = MarchOnEmptyCity(at);

        // An empty string means no exception line was written during the AI turn.
        Assert.Equal("", EndTurnLog(run));

        Assert.Equal(GameData.Ai_Unit_Task.Attack, unit.UnitInfoAI.ai_Unit_Task);
        Assert.Equal(HumanCity, unit.UnitInfoAI.GoPos);
        Assert.True(Far(unit.Tile.Position, HumanCity) < 3);
    }

    // 城里的守军受了伤：进攻的兵种朝守军走去
    [Fact]
    public void AiAttackersMarchOnTheCitysWoundedGuard()
    {
        using var run = TwoTribes(NearHumanCity, out Vector3 at);
        // The guard stays in the city with 4 HP, and the fog write lets the AI see the city.
        Game.Instance.Players[0].Unit[0].UnitInfo.Unit.HP = 4;
        GameManager.Instance.Completefile.Playeinfo[1].Fog[(int)HumanCity.x, (int)HumanCity.y] = 1;
        UnitInfo unit = Put(1, at);

        Assert.Equal("", EndTurnLog(run));

        Assert.True(Far(unit.Tile.Position, HumanCity) < 3);
    }

    // 进攻途中先占了身边的农田、没有移动力的兵种：AI 回合不出错
    [Fact]
    public void AiAttackerOutOfMovesAfterOccupyingEndsTurnWithoutError()
    {
        using var run = TwoTribes(NearHumanCity, out Vector3 at);
        UnitInfo unit = MarchOnEmptyCity(at);
        // The farm is made on a free neighbour of the AI unit. Ending up on it shows the unit
        // occupied it instead of marching on.
        Tile farm = Beside(at);
        farm.MapInfo.Init(GameData.ResourcePoint.Farm);

        Assert.Equal("", EndTurnLog(run));

        Assert.Equal(farm.Position, unit.Tile.Position);
    }
}
