using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AiTests
{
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
        run.At(Root + "UIGameCamp(Clone)/ArchiveList/Viewport/Content").transform.GetChild(1).GetChild(0).GetComponent<Button>().Click();
        Engine.RunUntilIdle();
        run.Click(Root + "UIGameCamp(Clone)/CampConfirm/Image/Determine");
        run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        return run;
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
        PlayerUnit ai = Game.Instance.List[1];
        UnitInfo first = ai.Unit[0].UnitInfo;
        Vector3 start = first.Tile.Position;
        for (int turn = 0; turn < 3; turn++) EndTurn(run);

        Completefile game = GameManager.Instance.Completefile;
        Assert.Equal(4, game.GameSettings.Round);
        Assert.Equal(0, game.Player);
        Assert.True(ai.Unit.Count > 1);                      // 城市训练了兵种
        Assert.True(first == null || first.Tile.Position != start); // 初始兵种动过
        int[,] fog = game.Playeinfo[0].Fog;                  // 人类视野外的 AI 兵种不显示
        Assert.All(ai.Unit.Concat(Game.Instance.List[2].Unit), u => Assert.Equal(fog[(int)u.Position.x, (int)u.Position.y] == 1, u.Activation));
    }

    [Fact]
    public void AiUnitAttacksWoundedHumanUnitInReach()
    {
        using var run = SingleGame();
        GridMap grid = MapGenerator.Instance.GridMap;
        Tile human = Game.Instance.List[0].Unit[0], enemy = Game.Instance.List[1].Unit[0];
        int[,] water = GameManager.Instance.Completefile.GameSettings.MapWaterAndland;
        Vector3 next = Enumerable.Range(0, 9).Select(i => enemy.Position + new Vector3(i / 3 - 1, i % 3 - 1, 0))
            .First(p => p.x >= 0 && p.y >= 0 && p.x < MapGenerator.Instance.width && p.y < MapGenerator.Instance.height
                && water[(int)p.x, (int)p.y] == 0 && grid.UnitZ[grid.Get(p)] == null && grid.CityZ[grid.Get(p)] == null);
        grid.UnitZ[grid.Get(human.Position)] = null;         // 把人类兵种放到 AI 兵种旁边
        human.Position = next;
        grid.UnitZ[grid.Get(next)] = human;
        human.UnitInfo.Unit.HP = 4;                          // 受伤的兵种值得 AI 出手
        int reach = enemy.UnitInfo.Unit.Mobile;              // 2 点移动的 AI 兵种先去占领够得着的资源：清掉
        foreach (Tile t in grid.Resources.Where(t => Mathf.Abs(t.Position.x - enemy.Position.x) <= reach && Mathf.Abs(t.Position.y - enemy.Position.y) <= reach).ToList())
        {
            grid.Resources.Remove(t);
            t.MapInfo.Inte(GameData.ResourcePoint.DoesNotExist);
            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)t.Position.x, (int)t.Position.y] = 0;
        }

        EndTurn(run);

        Assert.True(human == null || human.UnitInfo.Unit.HP < 4);
    }

    [Fact]
    public void NightmareHeadStartIsGivenOnceNotAgainOnLoad()
    {
        using var run = SingleGame("Difficulty5");
        Assert.Equal(2, Game.Instance.List[1].City[0].CityInfo.info.Grade);
        int population = GameManager.Instance.Completefile.Playeinfo[1].Population;

        run.Start();
        GameManager.Instance.ReadTheArchive(GameData.GameTybe.Single, 0);
        Engine.RunUntilIdle();

        Assert.Equal(population, GameManager.Instance.Completefile.Playeinfo[1].Population);
        Assert.Equal(1, Game.Instance.List[1].City[0].CityInfo.info.Buildings.Count(b => b == 0));
    }
}
