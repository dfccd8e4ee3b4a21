/*
 * Xunit tests that drive city actions through the UI of a two-camp game: training, building,
 * upgrading, details, disbanding, capture and riots. The helpers tap world positions through
 * GameRun.Tap and click buttons, letting the engine run until idle after each click, so the next
 * Page<T> lookup sees the page that click opened. City page items are found by the component on
 * each item: UIUnitInfo for units, BuildingInfo for buildings, or a localized label. EnemyCity
 * turns a neutral city into a camp 1 city. Arrive puts a unit beside a city and opens its fog, and
 * Occupy walks that unit in and presses Occupation. Results are read back from Playeinfo and
 * CityInfo: gold, crystal, population, camp and riot state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 城市：训练、建造、升级、详情、遣散、占领与暴乱（点城市经 Input 触摸 → CameraController → UIGameCityPage）
public class CityTests
{
    // 单人游戏：人类阵营 0（10 金 6 水晶），AI 阵营 1，12×12 地图
    static GameRun StartGame() => GameRun.StartGame(2, camp => new Playeinfo { Camp = camp, AI = camp > 0, Gold = 10, Crystal = 6 });

    static void Tap(Vector3 world) => GameRun.Tap(world);

    static void Click(Button button)
    {
        button.Click();
        // Without this the page opened by the click would not exist yet for the next Page<T>
        // lookup.
        Engine.RunUntilIdle();
    }

    static GridMap Map => MapGenerator.Instance.GridMap;
    static CityInfo Capital => Game.Instance.Players[0].City[0].CityInfo;
    static Playeinfo Human => GameManager.Instance.Completefile.Playeinfo[0];

    // 点城市（先关掉开着的城市页面）；城上有兵种时先选中兵种，再点一下看脚下的城市
    static UIGameCityPage OpenCity(GameRun run, CityInfo city)
    {
        // Closes an open city page first, so the taps below cannot land on an already open page.
        if (run.Page<UIGameCityPage>() is UIGameCityPage open) Click(open.Back);
        // Up to three taps: when a unit stands on the city, the first tap selects the unit and a
        // later one shows the city. Returns null if the page still has not opened.
        for (int i = 0; i < 3 && run.Page<UIGameCityPage>() == null; i++) Tap(city.transform.position);
        return run.Page<UIGameCityPage>();
    }

    // 城市页面的列表项按钮：训练的兵种 / 建筑 / 升级 / 遣散
    static Button Train(UIGameCityPage page, int id) => Items(page).First(b => b.GetComponent<UIUnitInfo>()?.InitUnit.ID == id);
    static Button Build(UIGameCityPage page, int id) => Items(page).First(b => b.GetComponent<BuildingInfo>()?.IniuBuilding.ID == id);
    /// <summary>
    /// Matches the label text (first child of the button's parent) against the localized key.
    /// Unlike Train and Build it returns null when nothing matches, which the disband test checks.
    /// </summary>
    static Button Labelled(UIGameCityPage page, string key) => Items(page).FirstOrDefault(b => b.transform.parent.GetChild(0).GetComponent<Text>().text == LocalizationManager.Get(key));
    /// <summary>
    /// Empty slots in _UnitItem are skipped, and each item's button is its child at index 1.
    /// </summary>
    static IEnumerable<Button> Items(UIGameCityPage page) => page._UnitItem.Where(i => i != null).Select(i => i.transform.GetChild(1).GetComponent<Button>());

    // 底栏 Unit 选中主城上的兵种，点一个移动标记让它离开主城
    static void MoveCapitalUnitAway()
    {
        Tile unit = Game.Instance.Players[0].Unit[0];
        Click(GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)/Unit").GetComponent<Button>());
        // 走最远的标记，用完移动力，兵种面板随之关闭
        Tap(Map.Vision.Where(t => t.AttackInfo != null && t.AttackInfo.AttackInfoTyle == GameData.AttackInfoTyle.Action && t.Position != unit.Position)
            .OrderByDescending(t => Math.Max(Math.Abs(t.Position.x - unit.Position.x), Math.Abs(t.Position.y - unit.Position.y))).First().transform.position);
        Assert.Null(Map.UnitZ[Map.Get(Capital.Tile.Position)]);
    }

    [Fact]
    public void TrainingPaysAndPutsTheNewUnitOnTheCity()
    {
        using var run = StartGame();
        MoveCapitalUnitAway();
        Click(Train(OpenCity(run, Capital), 0));
        UIUnitPage unitPage = run.Page<UIUnitPage>();
        Assert.Contains(LocalizationManager.Get("unit_0_0_False"), run.Texts());
        Click(unitPage.Training);

        // 10 → 7 gold, so unit 0 costs 3. A population of 2 counts the unit that moved away plus
        // the new one.
        Assert.Equal(7, Human.Gold);
        Assert.Equal(2, Human.ActualPopulation);
        Tile trained = Map.UnitZ[Map.Get(Capital.Tile.Position)];
        Assert.Equal(0, trained.UnitInfo.Unit.Camp);
        Assert.Contains(trained, Game.Instance.Players[0].Unit);
        // use marks that the city has acted this turn.
        Assert.True(Capital.info.use);
        Assert.Null(run.Page<UIGameCityPage>());
        Assert.NotNull(run.Page<UIGameMenuPage>());
    }

    [Theory]
    [InlineData("unit on the city")]
    [InlineData("acted")]
    [InlineData("riot")]
    [InlineData("gold")]
    public void CannotTrainWhenActedRiotingOccupiedOrTooPoor(string why)
    {
        using var run = StartGame();
        // Each case sets up exactly one blocker. In "unit on the city" the capital's own unit is
        // left in place.
        if (why != "unit on the city") MoveCapitalUnitAway();
        if (why == "acted") Capital.info.use = true;
        if (why == "riot") Capital.info.Riot = true;
        if (why == "gold") Human.Gold = 2;
        UIGameCityPage page = OpenCity(run, Capital);
        // The riot marker on the page shows only in the riot case.
        Assert.Equal(why == "riot", page.Riot.gameObject.activeSelf);
        Button militia = Train(page, 0);
        // The price text at index 5 of the item turns red only when gold is short: 2 is below the
        // 3 that unit 0 costs (see the gold check in the first test).
        Assert.Equal(why == "gold", militia.transform.parent.GetChild(5).GetComponent<Text>().color == new Color(1f, 0.075f, 0.075f, 1)); // 金币不够标红
        Click(militia);
        // The unit page still opens; only its Training button is disabled.
        Assert.False(run.Page<UIUnitPage>().Training.IsUsable());
    }

    [Fact]
    public void BuildingPaysAndAddsTheBuildingShownInTheDetails()
    {
        using var run = StartGame();
        Click(Build(OpenCity(run, Capital), 11));
        Click(run.Page<UIBuildingPage>().Button);

        // 10 → 4 gold: building 11 costs 6.
        Assert.Equal(4, Human.Gold);
        Assert.Contains(11, Capital.info.Buildings);
        Assert.True(Capital.info.use);
        UIGameCityPage page = OpenCity(run, Capital);
        // A building that is already built is no longer offered.
        Assert.DoesNotContain(Items(page), b => b.GetComponent<BuildingInfo>()?.IniuBuilding.ID == 11);
        Click(page.City);                                          // 城市详情：建筑与产出
        UICityPage details = run.Page<UICityPage>();
        // The details list has one item per building. Building 11 was added last, so its item is
        // last.
        Assert.Equal(Capital.info.Buildings.Count, details._UnitItem.Count);
        Click(details._UnitItem.Last().GetComponent<Button>());
        Assert.Equal(LocalizationManager.Get("building_11"), run.Page<UIBuilding1Page>().Name.text);
    }

    // 建筑详情同时显示金币和水晶花费，先看过只花金币的兵营也一样
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BuildingDetailsShowTheCrystalCostToo(bool afterBarracks)
    {
        using var run = StartGame();
        // The two ids land at the end of the list in this order, so [^2] is the barracks item and
        // Last is building 9.
        Capital.info.Buildings.AddRange(new[] { 11, 9 });          // 兵营 6 金；9 为 8 金 2 水晶
        Click(OpenCity(run, Capital).City);
        UICityPage details = run.Page<UICityPage>();
        if (afterBarracks)
        {
            Click(details._UnitItem[^2].GetComponent<Button>());
            Click(run.Page<UIBuilding1Page>().Back);
        }
        Click(details._UnitItem.Last().GetComponent<Button>());
        UIBuilding1Page page = run.Page<UIBuilding1Page>();
        Assert.Equal("8", page.GoldText.text);
        // The crystal line must stay visible even after the barracks page, which has no crystal
        // cost, was shown first.
        Assert.True(page.CrystalText.gameObject.activeInHierarchy);
        Assert.Equal("2", page.CrystalText.text);
    }

    [Fact]
    public void BuildingNeedsTheCostAndAnUnusedCity()
    {
        using var run = StartGame();
        // 5 gold is one short of 6. The second check has enough gold but a city that has already
        // acted, so each blocker alone disables the button.
        Human.Gold = 5;
        Click(Build(OpenCity(run, Capital), 11));                  // 兵营 6 金
        Assert.False(run.Page<UIBuildingPage>().Button.IsUsable());
        Human.Gold = 6;
        Capital.info.use = true;
        Click(Build(OpenCity(run, Capital), 11));
        Assert.False(run.Page<UIBuildingPage>().Button.IsUsable());
    }

    [Fact]
    public void UpgradePaysAndRaisesTheLevel()
    {
        using var run = StartGame();
        // Counts the trainable unit items before the upgrade, to compare after it.
        int trainable = OpenCity(run, Capital)._UnitItem.Count(i => i.GetComponentInChildren<UIUnitInfo>() != null);
        Click(Labelled(run.Page<UIGameCityPage>(), "upgrade"));
        Click(run.Page<UIcityUpPage>().Button);                    // 8 金 2 水晶

        // 10 − 8 = 2 gold and 6 − 2 = 4 crystal. Grade goes 0 → 1, which the page later shows as
        // "Lv.2".
        Assert.Equal(2, Human.Gold);
        Assert.Equal(4, Human.Crystal);
        Assert.Equal(1, Capital.info.Grade);
        // After the upgrade, the city's sprite is the entry at index [1][1] of the city sprite
        // table.
        Assert.Same(GameHelper.Instance.GameSprites.Map.City[1].Sprite[1], Capital.CitySprite.sprite);
        // Clearing use stands in for the next turn, so the page offers actions again.
        Capital.info.use = false;                                  // 下一回合
        UIGameCityPage page = OpenCity(run, Capital);
        Assert.Contains("Lv.2", page.Info.text);
        Assert.Equal(trainable + 1, page._UnitItem.Count(i => i.GetComponentInChildren<UIUnitInfo>() != null));
    }

    // 2 级的 3、4 只能建其一：建了 3，同级的 8、9 仍可建
    [Fact]
    public void BuildingOneOfThePairHidesOnlyTheOther()
    {
        using var run = StartGame();
        Human.Gold = 50;
        Capital.info.Grade = 1;
        Click(Build(OpenCity(run, Capital), 3));
        Click(run.Page<UIBuildingPage>().Button);
        Capital.info.use = false;
        // Unit items give null here; only building ids count.
        var offered = Items(OpenCity(run, Capital)).Select(b => b.GetComponent<BuildingInfo>()?.IniuBuilding.ID).ToList();
        Assert.Contains(8, offered);
        Assert.Contains(9, offered);
        Assert.DoesNotContain(4, offered);
    }

    // AI 模拟城市：已有图书馆（3）时，其他建筑照样列入可建
    [Fact]
    public void AiStillWeighsOtherBuildingsOnceTheCityHasALibrary()
    {
        using var run = StartGame();
        Human.Gold = 50;
        Capital.info.Grade = 2;
        Capital.info.Buildings.Add(3);
        Game.Instance.InitVirtualResources();
        Assert.Contains(8, Game.Instance.SimulateCity(Capital).PutUp);
    }

    // 城市详情的金币产出就是下一回合的收入（剧院 14 为 +2）
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DetailsShowTheGoldTheNextTurnBrings(bool theater)
    {
        using var run = StartGame();
        // Removing 14 first makes the theater's presence depend only on the parameter.
        Capital.info.Buildings.Remove(14);
        if (theater) Capital.info.Buildings.Add(14);
        UIGameCityPage page = OpenCity(run, Capital);
        Click(page.City);
        // Takes the digits after "+" that follow the coin icon tag: "…coin_icon>+5" gives "5".
        // With no match the group is "", and the final assert then fails.
        string shown = System.Text.RegularExpressions.Regex.Match(run.Page<UICityPage>().Info.text, @"coin_icon[^>]*>\+(\d+)").Groups[1].Value;
        Click(run.Page<UICityPage>().Back);
        Click(page.Back);
        int gold = Human.Gold;
        run.Click("UIRoot/NormalRoot/UI_1_Down(Clone)/NEXT");
        run.Click("UIRoot/NormalRoot/UIGameTips(Clone)/Image/Determine");
        // Round 2 confirms that exactly one turn passed, so the gold change is one turn's income.
        Assert.Equal(2, GameManager.Instance.Completefile.GameSettings.Round);
        Assert.Equal(shown, (Human.Gold - gold).ToString());
    }

    [Fact]
    public void DisbandingInABarracksCityRemovesTheUnitForACrystal()
    {
        using var run = StartGame();
        // Building 11 (the barracks) is what offers the "recycling" item.
        Capital.info.Buildings.Add(11);
        Click(Labelled(OpenCity(run, Capital), "recycling"));

        Assert.Null(Map.UnitZ[Map.Get(Capital.Tile.Position)]);
        Assert.Empty(Game.Instance.Players[0].Unit);
        // Crystal 6 → 7: the disbanded capital unit returns one crystal, and the population drops
        // to 0.
        Assert.Equal(7, Human.Crystal);
        Assert.Equal(0, Human.ActualPopulation);
        Assert.True(Capital.info.use);
        // Once the city has acted, the item is no longer listed, so Labelled returns null.
        Assert.Null(Labelled(run.Page<UIGameCityPage>(), "recycling"));
    }

    // 建满十座建筑（不再列出可建的）时兵营仍可遣散
    [Fact]
    public void ACityWithTenBuildingsCanStillDisband()
    {
        using var run = StartGame();
        // Building 11 plus nine others makes ten buildings, the case in the comment above.
        Capital.info.Buildings.AddRange(new[] { 11, 1, 6, 3, 8, 9, 0, 5, 10 });
        Assert.True(Labelled(OpenCity(run, Capital), "recycling").IsUsable());
    }

    [Fact]
    public void NoDisbandOnceTheCityHasActed()
    {
        using var run = StartGame();
        Capital.info.Buildings.Add(11);
        Capital.info.use = true;
        Assert.False(Labelled(OpenCity(run, Capital), "recycling").IsUsable());
    }

    // 阵营 1 的第二座城（按 Game.Occupy 的做法从中立城改过来）
    static CityInfo EnemyCity()
    {
        // Picks the first neutral city (camp -1) with a free neighbour, so Arrive's .Value cannot
        // fail on it.
        CityInfo city = Map.City.Select(t => t.CityInfo).First(c => c.info.Camp == -1 && Beside(c) != null);
        GameData.City tybe = GameHelper.Instance.CityTybe.CityList[1];
        // Fresh lists copy the template's contents, so later changes to this city do not alter
        // GameHelper's shared city type.
        city.info.Unlocklevel = new List<int>(tybe.Unlocklevel);
        city.info.Buildinglist = new List<GameData.Buildinglist>(tybe.Buildinglist);
        city.info.Buildings = new List<int>(tybe.Buildings);
        city.info.Camp = 1;
        city.Init(true);
        return city;
    }

    // 城市旁边一格空地（无城、无资源、无兵种的陆地）
    static Vector3? Beside(CityInfo city)
    {
        // Same 3×3 offsets as in AiTests. The centre is the city's own tile, and the CityZ check
        // rejects it.
        foreach (Vector3 v in Enumerable.Range(0, 9).Select(i => city.Tile.Position + new Vector3(i / 3 - 1, i % 3 - 1, 0)))
            if (v.x >= 0 && v.y >= 0 && v.x < MapGenerator.Instance.width && v.y < MapGenerator.Instance.height
                && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[(int)v.x, (int)v.y] == 0 && Map.UnitZ[Map.Get(v)] == null
                && Map.CityZ[Map.Get(v)] == null && Map.Map[Map.Get(v)].MapInfo.ResourcePoint == GameData.ResourcePoint.DoesNotExist)
                return v;
        return null;
    }

    // 城市旁放一个该阵营的两步兵种（它看得见城市）
    static UnitInfo Arrive(CityInfo city, int camp)
    {
        Vector3 at = Beside(city).Value;
        // The unit is placed directly without a move. ResetFog and Activation(true) then make it
        // see the city and show on the map, as a unit that had walked there would.
        UnitInfo unit = Map.initTestUnit(false, at, camp, 2, 0, new List<int>(), true);
        MapGenerator.Instance.ResetFog(at, camp);
        unit.Activation(true);
        Engine.RunUntilIdle();
        return unit;
    }

    // 点兵种、点城市上的占领标记走进去，再点兵种面板的占领
    static void Occupy(GameRun run, UnitInfo unit, CityInfo city)
    {
        Tap(unit.transform.position);
        // The Occupied marker must sit on the city's own tile. First throws if the unit cannot
        // reach it.
        Tap(Map.Vision.First(t => t.AttackInfo != null && t.AttackInfo.AttackInfoTyle == GameData.AttackInfoTyle.Occupied && t.Position == city.Tile.Position).transform.position);
        Click(run.Page<UIGameUnitPage>().Occupation);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CapturingAnEnemyCityAsksPlacateOrRavageAndRiots(bool ravage)
    {
        using var run = StartGame();
        CityInfo city = EnemyCity();
        UnitInfo unit = Arrive(city, 0);
        // An enemy city opens the page with its action list hidden.
        Tap(city.transform.position);                              // 敌方城市：没有可做的事
        Assert.False(run.Page<UIGameCityPage>().List.activeSelf);
        Occupy(run, unit, city);
        UIIsRiotPage riot = run.Page<UIIsRiotPage>();
        Assert.Contains(city.info.Name + " " + LocalizationManager.Get("isriot"), run.Texts());
        int gold = Human.Gold;
        Click(ravage ? riot.Violence : riot.Peace);

        Assert.Null(run.Page<UIIsRiotPage>());
        Assert.Equal(0, city.info.Camp);
        Assert.Equal(1, city.info.Havecity);
        Assert.True(city.info.Riot);
        // Placating gives 1 riot turn and ravaging gives 3. The +2 gold fits the comment's formula
        // only for a level-0 city: 2 + 0×3 = 2.
        Assert.Equal(ravage ? 3 : 1, city.info.RtotTime);
        Assert.Equal(ravage ? 2 : 0, Human.Gold - gold);           // 掠夺：2 + 等级×3 金
        Assert.Contains(city.Tile, Game.Instance.Players[0].City);
        Assert.DoesNotContain(city.Tile, Game.Instance.Players[1].City);
        UIGameCityPage page = OpenCity(run, city);
        Assert.True(page.Riot.gameObject.activeSelf);
        Click(page.Riot);
        // The riot page shows the remaining riot turns after a colon.
        Assert.Contains(":" + (ravage ? 3 : 1), run.Page<UIRiotPage>().Info.text);
    }

    // 噬元魔暴乱：城市斜角都是水时，叛军出在上下左右的空地上
    [Fact]
    public void RiotRebelsAppearOnFreeLandBesideTheCity()
    {
        using var run = StartGame();
        Vector3 c = Capital.Tile.Position;
        int[,] water = GameManager.Instance.Completefile.GameSettings.MapWaterAndland;
        // Over the 3×3 block around the capital, clipped to the map, diagonal tiles become water
        // (1) and the centre and four sides become land (0). For a capital at (5,5), (4,4) is
        // water and (4,5) is land.
        for (int x = (int)c.x - 1; x <= c.x + 1; x++)
            for (int y = (int)c.y - 1; y <= c.y + 1; y++)
                if (x >= 0 && y >= 0 && x < MapGenerator.Instance.width && y < MapGenerator.Instance.height)
                    water[x, y] = x != c.x && y != c.y ? 1 : 0;
        Map.SpawnRiotGhosts(c);
        List<Tile> rebels = Map.Unit.Where(t => t.UnitInfo.Unit.Camp == 4).ToList();
        Assert.NotEmpty(rebels);
        // A Manhattan distance of exactly 1 means only the four side tiles. Camp 4 is the rebels'
        // camp.
        Assert.All(rebels, t => Assert.Equal(1, Math.Abs(t.Position.x - c.x) + Math.Abs(t.Position.y - c.y)));
    }

    // 政策：占领得金（Skil_2[0]）、安抚后不暴乱（Skil_2[4]）
    [Fact]
    public void WithThePoliciesAPlacatedCityObeysAtOnce()
    {
        using var run = StartGame();
        Human.SkillTree.Skil_2[0] = Human.SkillTree.Skil_2[4] = true;
        CityInfo city = EnemyCity();
        Occupy(run, Arrive(city, 0), city);
        int gold = Human.Gold, population = Human.Population;
        Click(run.Page<UIIsRiotPage>().Peace);

        Assert.False(city.info.Riot);
        // With both policies, placating pays 3 gold and adds 2 population.
        Assert.Equal(3, Human.Gold - gold);
        Assert.Equal(population + 2, Human.Population);
        Assert.False(OpenCity(run, city).Riot.gameObject.activeSelf);
    }

    // 热座：阵营 1 是人类，轮到它时夺回自己叛乱中的城市
    [Fact]
    public void RetakingYourOwnRiotingCityRecoversIt()
    {
        using var run = StartGame();
        Playeinfo other = GameManager.Instance.Completefile.Playeinfo[1];
        // Making camp 1 non-AI lets the test play its turn, as in hot seat.
        other.AI = false;
        CityInfo city = EnemyCity();
        int population = other.Population;
        UnitInfo unit = Arrive(city, 0);
        Occupy(run, unit, city);
        Click(run.Page<UIIsRiotPage>().Peace);
        // The former owner loses 2 population when the city is placated, and the recovery below
        // must give them back.
        Assert.Equal(population - 2, other.Population);
        Game.Instance.Recycling(unit);                             // 占领者的兵种离开
        // The turn is handed to player 1 directly instead of ending the turn.
        GameManager.Instance.Completefile.Player = 1;
        // The second Arrive finds the tile beside the city free again, since the first unit moved
        // into the city and was then removed.
        Occupy(run, Arrive(city, 1), city);

        UIRecoveryPage recovery = run.Page<UIRecoveryPage>();
        Assert.Equal(city.info.Name + " " + LocalizationManager.Get("recovery"), recovery.Info.text);
        Assert.Equal(1, city.info.Camp);
        Assert.False(city.info.Riot);
        Assert.Contains(city.Tile, Game.Instance.Players[1].City);
        Assert.Equal(population, other.Population);
        // Read before Back, since which page Back opens depends on whether the unit can still
        // move.
        bool moves = Map.UnitZ[Map.Get(city.Tile.Position)].UnitInfo.Unit.MovingForc > 0;
        Click(recovery.Back);
        Assert.Null(run.Page<UIRecoveryPage>());
        Assert.Equal(moves, run.Page<UIGameUnitPage>() != null);  // 还能行动的兵种回到兵种面板
        Assert.Equal(!moves, run.Page<UIGameMenuPage>() != null);
    }
}
