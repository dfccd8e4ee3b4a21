/*
 * Checks a match entered straight through GameRun.StartGame, without the menus. It covers map size
 * and capitals, the starting fog, the prologue pages of a single-player game and their absence in
 * hot-seat play, and camera panning. Each test owns its GameRun, so every match starts in a new
 * save folder.
 */
using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    // 按阵营选择界面的做法准备对局（玩家 0 为人类），经加载场景进入 "Game"
    static GameRun StartGame(int numberOfCamps, GameData.GameTybe tybe) =>
        GameRun.StartGame(numberOfCamps + 2, camp => new Playeinfo { Camp = camp, AI = camp > 0, Gold = camp > 0 ? 15 : 20, Crystal = 10 }, tybe);

    /// <summary>
    /// The size is 12 with no extra camps and 25 with four, so the map grows with the number of
    /// players.
    /// </summary>
    [Theory]
    [InlineData(0, 12)]
    [InlineData(4, 25)]
    public void MapSizeFollowsPlayersAndEachGetsACapitalWithAUnit(int numberOfCamps, int size)
    {
        using var run = StartGame(numberOfCamps, GameData.GameTybe.Single);
        GridMap map = MapGenerator.Instance.GridMap;
        // The map is stored flat as size × size tiles, for example 144 tiles for size 12.
        Assert.Equal(size * size, map.Map.Length);
        Assert.All(Game.Instance.Players, p => { Assert.Single(p.City); Assert.Single(p.Unit); });
        // Equal counts mean that no two capitals share a name.
        Assert.Equal(map.City.Count, map.City.Select(c => c.CityInfo.info.Name).Distinct().Count());
        // 只有人类玩家的主城周围没有迷雾
        Tile own = Game.Instance.Players[0].City[0];
        // Fog is read at the tile index that map.Get returns for the capital's position.
        Assert.Equal(GameData.Fog.NO, map.Map[map.Get(own.Position)].MapInfo.Fog);
        Assert.True(own.Activation);
        Assert.False(Game.Instance.Players[1].City[0].Activation);
        // 20 is the human's starting gold from the helper above; AI players start with 15.
        Assert.Contains("20", run.Texts());
        Assert.Contains("1/3", run.Texts());
    }

    [Fact]
    public void PrologueLeadsToPromptAndCurtainFades()
    {
        using var run = StartGame(1, GameData.GameTybe.Single);
        Assert.NotNull(run.Page<UIGameMenuPage>());
        // Right after entry the game-over page is open next to the menu. It closes only after the
        // prompt and the wait below.
        Assert.NotNull(run.Page<UIGameoverPage>());
        run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        Assert.Null(run.Page<UIOpeningSpeechPage>());
        Assert.NotNull(run.Page<UIDominatePromptPage>());
        Engine.Wait(3);
        Assert.Null(run.Page<UIGameoverPage>());
    }

    [Fact]
    public void PassAndPlayHasNoPrologue()
    {
        using var run = StartGame(0, GameData.GameTybe.HotSeat);
        Assert.NotNull(run.Page<UIGameMenuInfoPage>());
        Assert.Null(run.Page<UIOpeningSpeechPage>());
    }

    // 单指拖动经 CameraController 移动镜头，停在它的边界
    [Fact]
    public void PanMovesTheCameraUpToItsBound()
    {
        using var run = StartGame(0, GameData.GameTybe.Single);
        Transform camera = Camera.main.transform;
        float x = camera.position.x;
        SimpleGesture.SimulatePan(new Vector2(200, 0));
        Engine.RunUntilIdle();
        // A drag of +200 in x moves the camera toward smaller x.
        Assert.True(camera.position.x < x);
        for (int i = 0; i < 30; i++)
        {
            SimpleGesture.SimulatePan(new Vector2(200, 0));
            Engine.RunUntilIdle();
        }
        // Thirty more drags go past the bound, so exact equality shows the position is clamped at
        // minx.
        Assert.Equal(CameraController.Instance.minx, camera.position.x);
    }
}
