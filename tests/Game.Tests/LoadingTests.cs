// The loading screen: map data generated for the players chosen, object pools filled, hand-on to scene "Game".
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests
{
    /// <summary>
    /// Sizes grow by 3 for each extra camp up to 21, then jump to 25 for four extra camps.
    /// </summary>
    [Theory]
    [InlineData(0, 12)]
    [InlineData(1, 15)]
    [InlineData(2, 18)]
    [InlineData(3, 21)]
    [InlineData(4, 25)]
    public void NewMapFollowsPlayersWithOneCapitalOnLandEach(int numberOfCamps, int size)
    {
        using var run = new GameRun();
        Completefile file = NewMap(numberOfCamps);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        GameSettings map = GameManager.Instance.Completefile.GameSettings;
        Assert.Equal(new[] { size, size }, new[] { map.MapWaterAndland.GetLength(0), map.MapWaterAndland.GetLength(1) });
        var capitals = new List<int>();
        for (int x = 0; x < size; x++)
            for (int y = 0; y < size; y++)
                if (map.MapCity[x, y] != 0)
                {
                    // A nonzero MapCity cell holds a capital, marked with its camp number plus
                    // one. The same cell must be 0 in MapWaterAndland.
                    capitals.Add(map.MapCity[x, y]);
                    Assert.Equal(0, map.MapWaterAndland[x, y]);
                }
        // 每个阵营（阵营号+1）恰好一座主城
        Assert.Equal(file.GameSettings.Camps.Select(c => c + 1).OrderBy(c => c), capitals.OrderBy(c => c));
        // Order holds the same camp markers as the capitals, in any order.
        Assert.Equal(capitals.OrderBy(c => c), map.Order.OrderBy(c => c));
    }

    // 加载场景为 2 + numberOfCamps 个玩家生成新地图
    static Completefile NewMap(int numberOfCamps)
    {
        GameManager.Instance.SettingsDate.NoviceTeaching = false;
        var file = new Completefile();
        file.GameSettings.NumberOfCamps = numberOfCamps;
        file.GameSettings.Round = 1;
        // There are numberOfCamps + 2 players.
        file.GameSettings.Camps = new int[numberOfCamps + 2];
        for (int i = 0; i < numberOfCamps + 2; i++)
        {
            // Camps count down from 5, so player i holds camp 5 - i and the capital markers differ
            // from the player indices. With numberOfCamps 1 the camps are 5, 4, 3 and the markers
            // are 6, 5, 4. Only player 0 is human.
            file.Playeinfo.Add(new Playeinfo { Camp = 5 - i, AI = i > 0, Gold = 15, Crystal = 8, Population = 10 });
            file.GameSettings.Camps[i] = 5 - i;
        }
        GameManager.Instance.Completefile = file;
        GameManager.Instance.Mapinfo(new GameData.UIGameSettings { NumberOfCamps = numberOfCamps, ArchiveName = "map" });
        // The loading scene runs through to "Game" before the test reads the map data.
        UnityEngine.Engine.RunUntilIdle();
        return file;
    }

    // 三个阵营：主城布局随地形而变（第一种布局右上角 x、y ≥ 9 没有主城）
    [Fact]
    public void ThreeCampMapsDoNotAlwaysTakeTheSameLayout()
    {
        using var run = new GameRun();
        bool other = false;
        // Seeds 1 to 40 are tried, and the loop stops at the first map with a capital in that
        // corner.
        for (int seed = 1; seed <= 40 && !other; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // One extra camp means three players and, by the theory above, a 15 × 15 map, so x and
            // y from 9 to 14 reach the edge.
            int[,] city = NewMap(1).GameSettings.MapCity;
            for (int x = 9; x < 15; x++)
                for (int y = 9; y < 15; y++)
                    other |= city[x, y] != 0;
        }
        Assert.True(other);
    }

    [Fact]
    public void TutorialLoadingFillsPoolsAndHandsOn()
    {
        using var run = new GameRun();
        // With the tutorial flag set, the loading scene is started directly instead of through
        // Mapinfo.
        GameManager.Instance.SettingsDate.NoviceTeaching = true;
        SceneManager.LoadScene("Loading");
        UnityEngine.Engine.RunUntilIdle();

        // A schedule of 11 shows that the loading steps ran to their end.
        Assert.Equal(11, Loading.instance.schedule);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotNull(Util_PoolManagerDatabase.GetObject("Prefab/Attack", false));
    }
}
