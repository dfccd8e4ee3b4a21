/*
 * Checks units on the map through simulated taps and page clicks: selecting, moving by marks,
 * attacking and counterattacks, occupying farms, tribes and relics, healing, resting, and the
 * Units button skipping resting units. StartGame builds the two-camp game. Direction clears two
 * plain tiles in a row beside the capital's unit, giving a known path. Spawn places extra units
 * there, so it runs after Direction, which only picks cells still free of units and cities.
 * TapMark taps a highlighted mark of one kind on one tile. The expected HP and move values are
 * worked out from the unit stats in the comments.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 地图上的兵种：选中、移动、攻击、占领、恢复、休息（点击经 Input 触摸 → CameraController.Update → Physics2D.Raycast）
public class UnitTests
{
    const string Menu = "UIRoot/NormalRoot/UI_1_Down(Clone)/";

    // 单人游戏：人类阵营 0（10 金 6 水晶），AI 阵营 1，12×12 地图
    static GameRun StartGame() => GameRun.StartGame(2, camp => new Playeinfo { Camp = camp, AI = camp > 0, Gold = 10, Crystal = 6 });

    static void Tap(Vector3 world) => GameRun.Tap(world);

    /// <summary>
    /// Shorthand for the map grid that holds the tile, unit, city, vision and bubble lists.
    /// </summary>
    static GridMap Map => MapGenerator.Instance.GridMap;
    /// <summary>
    /// The human camp's first unit, standing in its capital.
    /// </summary>
    static Tile Capital => Game.Instance.Players[0].Unit[0];

    /// <summary>
    /// Marks exist in Map.Vision only while a unit is selected; First throws when the action isn't
    /// offered, so a missing mark fails the test.
    /// </summary>
    static void TapMark(GameData.AttackInfoTyle type, Vector3 pos) =>
        Tap(Map.Vision.First(t => t.AttackInfo != null && t.AttackInfo.AttackInfoTyle == type && t.Position == pos).transform.position);

    // 主城兵种旁边一个方向 d：p+d 与 p+2d 都在图内、无城无兵种，改成没有资源的平地
    static Vector3 Direction()
    {
        Vector3 p = Capital.Position;
        GameSettings settings = GameManager.Instance.Completefile.GameSettings;
        bool Free(Vector3 v) => v.x >= 0 && v.y >= 0 && v.x < MapGenerator.Instance.width && v.y < MapGenerator.Instance.height
            && Map.UnitZ[Map.Get(v)] == null && Map.CityZ[Map.Get(v)] == null;
        // i/3-1 gives dx and i%3-1 gives dy, so i runs from (-1,-1) to (1,1) and i=4, the unit's
        // own cell, is skipped. With the capital at (5,5), (4,4) is tried first and is taken only
        // if (4,4) and (3,3) are both in bounds and empty.
        Vector3 d = Enumerable.Range(0, 9).Select(i => new Vector3(i / 3 - 1, i % 3 - 1, 0)).First(d => (d.x != 0 || d.y != 0) && Free(p + d) && Free(p + d + d));
        foreach (Vector3 v in new[] { p + d, p + d + d })
        {
            // Zeroes the saved settings arrays so they agree with the tile reset below.
            settings.MapWaterAndland[(int)v.x, (int)v.y] = settings.MapMountainsAndWoodlands[(int)v.x, (int)v.y] = settings.MapResourcePoint[(int)v.x, (int)v.y] = 0;
            Map.Map[Map.Get(v)].MapInfo.Init(GameData.WaterAndland.land);
            // Also dropped from the resource list, so the cell carries no resource at all.
            Map.Resources.Remove(Map.Map[Map.Get(v)]);
        }
        // If no direction fits, First has already thrown and the test stops here.
        return d;
    }

    // 按地图生成的做法放一个兵种，并让它所在阵营看到它周围
    static UnitInfo Spawn(int camp, int id, Vector3 pos, bool sight = true)
    {
        UnitInfo unit = Map.initTestUnit(false, pos, camp, id, 0, new List<int>(), true);
        // With sight false the camp's fog stays as it was; the counterattack tests use this to
        // hide the attacker from the defender.
        if (sight) MapGenerator.Instance.ResetFog(pos, camp);
        unit.Activation(true);
        // Lets queued work finish, so the unit is fully placed when it is returned.
        Engine.RunUntilIdle();
        return unit;
    }

    static void PutResource(Vector3 pos, GameData.ResourcePoint resource)
    {
        Map.Map[Map.Get(pos)].MapInfo.Init(resource);
        // Keeps the settings array in step with the tile.
        GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)pos.x, (int)pos.y] = (int)resource;
    }

    [Fact]
    public void TapUnitThenMoveMarkMovesItAndUsesItsMove()
    {
        using var run = StartGame();
        run.Click(Menu + "Unit");                                 // 底栏 Unit 按钮选中自己的兵种
        Assert.Same(Capital.UnitInfo, run.Page<UIGameUnitPage>().UnitInfo);
        Tile unit = Capital;
        Vector3 d = Direction(), to = unit.Position + d;
        Tap(unit.transform.position);                              // 再点选中的兵种：看脚下的城市
        Assert.NotNull(run.Page<UIGameCityPage>());
        // Tapping again brings back the unit panel, showing 2 move points and full HP.
        Tap(unit.transform.position);
        Assert.Contains("Move:2/2\nHP:10/10\nEXP:0/3(Lv.1)", run.Texts());
        TapMark(GameData.AttackInfoTyle.Action, to);

        Assert.Equal(to, unit.Position);
        // The drawn position is the isometric projection of the grid cell.
        Assert.Equal(Isometric.isoProjection(to), (Vector2)unit.transform.position);
        Assert.Same(unit, Map.UnitZ[Map.Get(to)]);
        Assert.Equal(1, unit.UnitInfo.Unit.MovingForc);            // 平地每格一点移动
        Assert.Contains("Move:1/2\nHP:10/10\nEXP:0/3(Lv.1)", run.Texts()); // 还有移动：面板留着，标记从新位置算
        // Second step onto p+2d, the other tile Direction cleared.
        to += d;
        TapMark(GameData.AttackInfoTyle.Action, to);

        Assert.Equal(to, unit.Position);
        Assert.Equal(0, unit.UnitInfo.Unit.MovingForc);
        Assert.Null(run.Page<UIGameUnitPage>());
        Assert.NotNull(run.Page<UIGameMenuPage>());
        // With no moves left the panel closes and the marks are cleared.
        Assert.Empty(Map.Vision);
        int[,] fog = GameManager.Instance.Completefile.Playeinfo[0].Fog;
        // Checks the 3×3 block around the destination is revealed, clamped to 0..11 for the 12×12
        // map; for example, at x=11 the cell x+1=12 clamps back to 11.
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(1, fog[Math.Clamp((int)to.x + i / 3 - 1, 0, 11), Math.Clamp((int)to.y + i % 3 - 1, 0, 11)]));
    }

    [Fact]
    public void AttackIsAnsweredByCounterattackAndSecondAttackKills()
    {
        using var run = StartGame();
        Vector3 d = Direction(), at = Capital.Position + d;
        UnitInfo enemy = Spawn(1, 1, at);                         // 弓兵 9 血，射程 2
        UnitInfo second = Spawn(0, 2, at + d);                    // 5 攻击、3 移动
        Tile first = Capital;

        // The capital's unit attacks the archer on the next tile.
        Tap(first.transform.position);
        TapMark(GameData.AttackInfoTyle.Attack, at);
        Assert.Equal(9 - 4, enemy.Unit.HP);                        // 3 攻击，城中 ×1.5
        Assert.Equal(10 - 2, first.UnitInfo.Unit.HP);              // 反击 4 ×0.6
        Assert.False(enemy.Unit.Counterattack);
        Assert.Equal("5", enemy.HP.text);

        Tap(second.transform.position);
        TapMark(GameData.AttackInfoTyle.Attack, at);
        Assert.DoesNotContain(enemy.Tile, Map.Unit);
        Assert.False(enemy.gameObject.activeSelf);                 // 回到对象池
        Assert.DoesNotContain(enemy.Tile, Game.Instance.Players[1].Unit);
        Assert.Equal(at, second.Tile.Position);                    // 近战兵种进入空出的格子
        Assert.Same(second.Tile, Map.UnitZ[Map.Get(at)]);
        Assert.Equal(1, GameManager.Instance.Completefile.Playeinfo[0].AnnihilatedUnit);
        // The killed archer got no counter, so the first unit keeps the 8 HP left from the earlier
        // one.
        Assert.Equal(8, first.UnitInfo.Unit.HP);
    }

    [Fact]
    public void MovingOntoFarmAndTappingTheBubbleOccupiesIt()
    {
        using var run = StartGame();
        Vector3 d = Direction(), farm = Capital.Position + d + d;
        PutResource(farm, GameData.ResourcePoint.Farm);
        UnitInfo unit = Spawn(0, 2, Capital.Position + d);
        // Read before occupying, to check the +1 afterwards.
        int population = GameManager.Instance.Completefile.Playeinfo[0].Population;

        Tap(unit.transform.position);
        TapMark(GameData.AttackInfoTyle.Occupied, farm);
        // Single throws unless there is exactly one bubble; its collider must be on for the tap's
        // raycast to hit it.
        Tile bubble = Map.Bubble.Single();
        Assert.True(bubble.BubbleInfo.CircleCollider2D.enabled);
        Assert.Contains("Occupy", run.Texts());
        Tap(bubble.transform.position);

        Tile tile = Map.Map[Map.Get(farm)];
        Assert.Equal(0, tile.MapInfo.Camp);
        Assert.Contains(tile, Game.Instance.Players[0].Farmland);
        Assert.Equal(population + 1, GameManager.Instance.Completefile.Playeinfo[0].Population);
        Assert.Empty(Map.Bubble);
        Assert.Equal(3 - 1 - 1, unit.Unit.MovingForc);              // 走一格、占领各用一点
        Assert.Same(unit, run.Page<UIGameUnitPage>().UnitInfo);    // 还有移动：兵种面板留着
    }

    [Theory]
    [InlineData(GameData.ResourcePoint.Tribe)]
    [InlineData(GameData.ResourcePoint.MagicalRelics)]
    public void TribeAndRelicOfferTwoRewards(GameData.ResourcePoint resource)
    {
        using var run = StartGame();
        Vector3 d = Direction(), at = Capital.Position + d + d;
        PutResource(at, resource);
        UnitInfo unit = Spawn(0, 2, Capital.Position + d);
        Playeinfo player = GameManager.Instance.Completefile.Playeinfo[0];
        // Read beforehand, so only this reward is measured.
        int gold = player.Gold, research = player.SkillTree.ResearchNumber;

        Tap(unit.transform.position);
        TapMark(GameData.AttackInfoTyle.Occupied, at);
        run.Page<UIGameUnitPage>().Occupation.Click();             // 兵种面板的占领按钮
        Engine.RunUntilIdle();
        var page = run.Page<UIOccupationRwsource>();
        // The popup text is the localized string chosen by resource kind.
        Assert.Equal(LocalizationManager.Get(resource == GameData.ResourcePoint.Tribe ? "Village_Paper" : "Relics_Paper"), page.text.text);
        page.Button1.Click();
        Engine.RunUntilIdle();

        // A relic adds 3 to 5 research. With research at 3 and a gain of 4, ResearchNumber becomes
        // 2 and NotAssigned 1, so 2+5-3 = 4.
        if (resource == GameData.ResourcePoint.Tribe) Assert.Contains(player.Gold - gold, new[] { 5, 8, 10, 12 });
        else Assert.InRange(player.SkillTree.ResearchNumber + 5 * player.SkillTree.NotAssigned - research, 3, 5); // 满 5 点得一个政策点
        Assert.Null(run.Page<UIOccupationRwsource>());
        // The resource is gone from both the tile and the saved settings.
        Assert.Equal(GameData.ResourcePoint.DoesNotExist, Map.Map[Map.Get(at)].MapInfo.ResourcePoint);
        Assert.Equal(0, GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)at.x, (int)at.y]);
        Assert.Equal(3 - 1 - 1, unit.Unit.MovingForc);
        Assert.Same(unit, run.Page<UIGameUnitPage>().UnitInfo);
    }

    [Fact]
    public void HealInOwnCityRestoresFortyPercentAndRestToggles()
    {
        using var run = StartGame();
        UnitInfo unit = Capital.UnitInfo;
        // Leaves 3 of 10 HP, so restoring is allowed.
        unit.SubHp(7);
        Tap(unit.transform.position);
        var page = run.Page<UIGameUnitPage>();
        Assert.True(page.Restorebutton.IsUsable());
        // Child 1 of Rest is its button; pressing it sets rest and relabels the button with the
        // localized activation text.
        page.Rest.transform.GetChild(1).GetComponent<Button>().Click();
        Assert.True(unit.Unit.rest);
        Assert.Equal(LocalizationManager.Get("activation"), page.Rest.transform.Find("Text").GetComponent<Text>().text);
        page.Restorebutton.Click();
        Engine.RunUntilIdle();

        Assert.Equal(3 + 5, unit.Unit.HP);                          // 40% 为 4，AddHp 至少恢复 5
        Assert.Equal("8", unit.HP.text);
        // Restoring uses up all moves and returns to the menu page.
        Assert.Equal(0, unit.Unit.MovingForc);
        Assert.NotNull(run.Page<UIGameMenuPage>());
    }

    // 恢复、占领按钮复制自休息按钮：复制前已去掉它的费用显示
    [Fact]
    public void RestoreAndOccupyButtonsShowNoCosts()
    {
        using var run = StartGame();
        Tap(Capital.transform.position);
        var page = run.Page<UIGameUnitPage>();
        // Each button keeps just two children, so no cost element was copied in.
        Assert.All(new[] { page.Rest, page.Restore, page.Occupied }, o => Assert.Equal(2, o.transform.childCount));
    }

    [Fact]
    public async Task UnitsButtonPassesOverRestingUnits()
    {
        using var run = StartGame();
        UnitInfo resting = Capital.UnitInfo, other = Spawn(0, 1, Capital.Position + Direction());
        Tap(resting.transform.position);
        run.Page<UIGameUnitPage>().Rest.transform.GetChild(1).GetComponent<Button>().Click(); // 休息，再返回
        Assert.True(resting.Unit.rest);
        // Three rounds in a row must land on the other unit, so the resting unit is never chosen.
        for (int i = 0; i < 3; i++)
        {
            // ?. because the unit page may already be closed.
            run.Page<UIGameUnitPage>()?.Back.Click();
            run.Click(Menu + "Unit");
            Assert.Same(other, run.Page<UIGameUnitPage>().UnitInfo);
        }
        other.Unit.rest = true;                                     // 没有可选的兵种：什么也不做，立即返回
        run.Page<UIGameUnitPage>().Back.Click();
        // Runs the click on another task with a 10 second limit, so a click that never returns
        // fails the test instead of hanging it.
        Task click = Task.Run(() => run.Click(Menu + "Unit"));
        Assert.Same(click, await Task.WhenAny(click, Task.Delay(10000)));
        Assert.Null(run.Page<UIGameUnitPage>());
    }

    // 伤害：攻击力 × 血量比例惩罚（≤50% ×0.6，≤20% ×0.3），反击 ×0.6（无 0 号技能），至少 1
    [Theory]
    [InlineData(8, true, 4)]
    [InlineData(4, true, 2)]
    [InlineData(1, true, 1)]
    [InlineData(8, false, 2)]
    public void DamageFollowsAttackerHealthAndCounterattackPenalty(int hp, bool primary, int loss)
    {
        using var run = StartGame();
        Vector3 d = Direction(), from = Capital.Position + d, to = from + d;
        UnitInfo archer = Spawn(0, 1, from), enemy = Spawn(1, 1, to);  // 两个弓兵：4 攻击、8 与 9 血、无技能
        archer.Unit.HP = hp;
        // Sets the positions and calls AttackDamage directly, without taps.
        MobileAttack.instance.Unit_Pos_Go = from;
        MobileAttack.instance.Unit_Attack_Pos = to;
        // Full HP, primary: 4 damage. At 4/8 (50%): 4×0.6=2.4 → 2. At 1/8 (≤20%): 4×0.3=1.2, at
        // least 1. Counter at full: 4×0.6=2.4 → 2.
        MobileAttack.instance.AttackDamage(archer, enemy, primary);
        Assert.Equal(9 - loss, enemy.Unit.HP);
        Assert.Equal(primary ? 1 : 2, archer.Unit.MovingForc);         // 主动攻击用掉一点移动（弓兵 2 点）
    }

    [Theory]
    [InlineData(true, false, true, true)]
    [InlineData(false, false, true, false)]                          // 防守方看不见攻击者
    [InlineData(true, true, true, false)]                            // 4 号技能不反击
    [InlineData(true, false, false, false)]                          // 本回合已反击过
    public void CounterattackNeedsSightNoSkill4AndUnusedCounter(bool sight, bool skill4, bool ready, bool counter)
    {
        using var run = StartGame();
        Vector3 at = Capital.Position + Direction();
        UnitInfo enemy = Spawn(1, 1, at, sight);
        if (skill4) enemy.Unit.SKill.Add(4);
        enemy.Unit.Counterattack = ready;
        Tap(Capital.transform.position);
        TapMark(GameData.AttackInfoTyle.Attack, at);
        // The archer's 9 HP takes 4 every time.
        Assert.Equal(5, enemy.Unit.HP);
        // Any counter shows as the capital's unit dropping below 10 HP.
        Assert.Equal(counter, Capital.UnitInfo.Unit.HP < 10);
    }
}
