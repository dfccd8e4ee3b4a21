/*
 * Plays two-player games through the menus and checks what ending a turn does: city income,
 * research, movement, riot countdown and unit upkeep. It also covers policy nodes, crediting
 * resources to a given camp, saving from the in-game menu, and handing over between humans in
 * pass-and-play. NewGame picks one tribe per human, so a single-player game gets one tribe and an
 * AI opponent, and it closes the opening speech if one is shown. EndTurn presses NEXT and confirms
 * the tips page that follows. Me is player 0 of the current Completefile.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurnTests
{
    const string Root = "UIRoot/NormalRoot/";
    const string Policy = Root + "UIPolicy(Clone)/";

    // 新游戏：2 个玩家，依次选部落（单人游戏时只选一次，第二位是 AI）
    static GameRun NewGame(string mainButton, params int[] tribes)
    {
        var run = new GameRun();
        run.Click(Root + "UINoviceTeaching(Clone)/Skip");
        run.Click(Root + "UIMain(Clone)/" + mainButton);
        run.Click(Root + "UINewGame(Clone)/NewGame");
        // The child named "2" sets two players.
        run.Click(Root + "UIGameSettings(Clone)/ArchiveList/Viewport/Content/Player/ArchiveList/Viewport/Content/2");
        run.Click(Root + "UIGameSettings(Clone)/StartGame");
        foreach (int tribe in tribes)
        {
            run.At(Root + "UIGameCamp(Clone)/ArchiveList/Viewport/Content").transform.GetChild(1 + tribe).GetChild(0).GetComponent<Button>().Click();
            Engine.RunUntilIdle();
            run.Click(Root + "UIGameCamp(Clone)/CampConfirm/Image/Determine");
        }
        // Only a game with a prologue shows the speech page, so hot-seat games skip this step.
        if (run.Page<UIOpeningSpeechPage>() != null) run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        return run;
    }

    static void EndTurn(GameRun run)
    {
        run.Click(Root + "UI_1_Down(Clone)/NEXT");
        run.Click(Root + "UIGameTips(Clone)/Image/Determine");
    }

    /// <summary>
    /// Me is read afresh on each use, so it follows a Completefile that has been replaced.
    /// </summary>
    static Playeinfo Me => GameManager.Instance.Completefile.Playeinfo[0];
    static string Shown(GameRun run, string path) => run.At(path).GetComponent<Text>().text;
    /// <summary>
    /// The button's IsUsable is checked, so a disabled action fails the check.
    /// </summary>
    static bool Usable(GameRun run, string path) => run.At(path).GetComponent<Button>().IsUsable();

    [Fact]
    public void EndOfTurnBringsCityIncomeMovesAndRiotCountdown()
    {
        using var run = NewGame("NewGame", 0);
        run.Click(Root + "UI_1_Down(Clone)/NEXT");
        // Cancel on the tips page does not end the turn, so the round stays 1.
        run.Click(Root + "UIGameTips(Clone)/Image/Cancel");
        Assert.Equal(1, GameManager.Instance.Completefile.GameSettings.Round);

        GameData.City city = Game.Instance.Players[0].City[0].CityInfo.info;
        UnitInfo unit = Game.Instance.Players[0].Unit[0].UnitInfo;
        // All movement is spent so the test can see it restored at the next turn.
        unit.Unit.MovingForc = 0;
        // Gold and research are recorded before the turn ends.
        int gold = Me.Gold, research = Me.SkillTree.ResearchNumber;
        // 城市等级 +1，图书馆(3)、剧院(14) 各 +2
        int income = city.Grade + 1 + (city.Buildings.Contains(3) ? 2 : 0) + (city.Buildings.Contains(14) ? 2 : 0);
        run.Click(Root + "UI_1_Down(Clone)/NEXT");
        run.Click(Root + "UIGameTips(Clone)/Image/Determine");

        // Round 2 with player 0 again means the AI's turn ran and play came back to the human.
        Assert.Equal(2, GameManager.Instance.Completefile.GameSettings.Round);
        Assert.Equal(0, GameManager.Instance.Completefile.Player);
        Assert.Equal(gold + income, Me.Gold);
        Assert.Equal((gold + income).ToString(), Shown(run, "UIRoot/FixedRoot/UI_1_Up(Clone)/GoldText"));
        // Research grows by one per turn here.
        Assert.Equal(research + 1, Me.SkillTree.ResearchNumber);
        // Movement is refilled to the unit's Mobile value.
        Assert.Equal(unit.Unit.Mobile, unit.Unit.MovingForc);

        // 暴动中的城市不产出，倒计时减一
        city.Riot = true;
        // The city is put in riot with 2 turns left.
        city.RtotTime = 2;
        EndTurn(run);
        // Gold is unchanged, so the rioting city paid nothing, and the countdown fell from 2 to 1.
        Assert.Equal(gold + income, Me.Gold);
        Assert.Equal(1, city.RtotTime);
    }

    // 金币、水晶、人口记到给出的阵营，而不是当前玩家
    [Fact]
    public void ResourcesAreCreditedToTheCampGiven()
    {
        using var run = NewGame("NewGame", 0);
        Playeinfo ai = GameManager.Instance.Completefile.Playeinfo[1];
        int gold = Me.Gold, crystal = Me.Crystal, population = Me.Population;
        // before holds the AI's gold, crystal and population.
        int[] before = { ai.Gold, ai.Crystal, ai.Population };
        // Each call names the AI's camp, so the human's values must not move.
        Game.Instance.AddGold(5, ai.Camp);
        Game.Instance.AddCrystal(2, ai.Camp);
        Game.Instance.AddPopulation(1, ai.Camp);
        Assert.Equal(new[] { gold, crystal, population }, new[] { Me.Gold, Me.Crystal, Me.Population });
        Assert.Equal(new[] { before[0] + 5, before[1] + 2, before[2] + 1 }, new[] { ai.Gold, ai.Crystal, ai.Population });
    }

    [Fact]
    public void PolicyNodesFollowTheirRulesAndResetRefundsAllButOne()
    {
        using var run = NewGame("NewGame", 0);
        Game.Instance.SetAddResearchNumber(21, Me.Camp); // 5 + 7 + 9：三个政策点
        // 21 research gives three unassigned points.
        Assert.Equal(3, Me.SkillTree.NotAssigned);
        run.Click(Root + "UI_1_Down(Clone)/Policy");
        // Opening the policy page closes the game menu page, which comes back on Back.
        Assert.Null(run.Page<UIGameMenuPage>());
        Assert.Equal("3", Shown(run, Policy + "Text"));
        // Text2 ends with 0/15 once the three points are reached; adding 15 research later gives a
        // new point.
        Assert.EndsWith("0/15", Shown(run, Policy + "Text2"));

        run.Click(Policy + "Content2/Economic/Point3");             // 需要第一个节点
        // Point3 cannot be unlocked before Point1.
        Assert.False(Usable(run, Policy + "PopupPage/Unlock/Unlock"));
        run.Click(Policy + "PopupPage/Unlock/Cancel");
        run.Click(Policy + "Content2/Economic/Point1");
        run.Click(Policy + "PopupPage/Unlock/Unlock");
        run.Click(Policy + "Content2/Economic/Point2");             // 与第一个节点互斥
        // Point2 cannot be unlocked once Point1 is taken.
        Assert.False(Usable(run, Policy + "PopupPage/Unlock/Unlock"));
        run.Click(Policy + "Content2/Economic/Point3");
        run.Click(Policy + "PopupPage/Unlock/Unlock");
        int population = Me.Population;
        run.Click(Policy + "Content2/Military/Point1");             // 人口 +3
        run.Click(Policy + "PopupPage/Unlock/Unlock");
        Assert.Equal(new[] { true, false, true }, Me.SkillTree.Skil_1.Take(3));
        Assert.Equal(population + 3, Me.Population);
        // All three points are now spent.
        Assert.Equal("0", Shown(run, Policy + "Text"));
        run.Click(Policy + "Content2/Economic/Point0");             // 没有政策点不能重置
        // Reset is refused when no point is left.
        Assert.False(Usable(run, Policy + "PopupPage/Reset/Unlock"));
        run.Click(Policy + "PopupPage/Reset/Cancel");

        // 15 research is the amount Text2 showed as needed, so reset becomes possible.
        Game.Instance.SetAddResearchNumber(15, Me.Camp);
        run.Click(Policy + "Content2/Economic/Point0");
        run.Click(Policy + "PopupPage/Reset/Unlock");
        // Resetting Economic clears every Skil_1 flag.
        Assert.All(Me.SkillTree.Skil_1, Assert.False);
        Assert.Equal(2, Me.SkillTree.NotAssigned);                   // 两个节点退回一个
        run.Click(Policy + "Content2/Military/Point0");
        run.Click(Policy + "PopupPage/Reset/Unlock");
        // Resetting Military removes its population bonus of 3.
        Assert.Equal(population, Me.Population);
        Assert.Equal("2", Shown(run, Policy + "Text"));

        // A swipe moves the view to the next content panel.
        SimpleGesture.SimulateSwipe(true);
        Engine.Wait(2);
        Assert.Equal(1, CameraController.Instance.Currentlocation);
        // The second panel slides to x -750, compared to one decimal place.
        Assert.Equal(-750, CameraController.Instance.Content[1].GetComponent<RectTransform>().anchoredPosition.x, 1);
        run.Click(Policy + "Back");
        Assert.NotNull(run.Page<UIGameMenuPage>());
        // The menu's PolicyRed flag is on after leaving with 2 points unassigned.
        Assert.True(Game.Instance.UiMenu.PolicyRed);
    }

    // AI 的政策已全部选完、仍有政策点：它的回合开始照常结算（暴动倒计时减一）
    [Fact]
    public void AiWithEveryPolicyTakenStillStartsItsTurn()
    {
        using var run = NewGame("NewGame", 0);
        SkillTree tree = GameManager.Instance.Completefile.Playeinfo[1].SkillTree;
        // All three node arrays are filled, so the AI has nothing left to choose yet still holds 2
        // points.
        foreach (bool[] node in new[] { tree.Skil_1, tree.Skil_2, tree.Skil_3 }) Array.Fill(node, true);
        tree.NotAssigned = 2;
        GameData.City city = Game.Instance.Players[1].City[0].CityInfo.info;
        city.Riot = true;
        city.RtotTime = 3;
        EndTurn(run);
        // The countdown fell from 3 to 2, so the AI's turn start still ran its riot step.
        Assert.Equal(2, city.RtotTime);
    }

    [Fact]
    public void UpkeepIsPaidInGoldElseUnitsAreDisbanded()
    {
        using var run = NewGame("NewGame", 0);
        // One turn is ended before population and gold are changed.
        EndTurn(run);
        Me.Population = 0;  // 1 个兵种超出人口：每人口 3 金币
        Me.Gold = 0;
        EndTurn(run);       // 收入 3，维持费 3
        // Income of 3 exactly covers upkeep of 3, which leaves 0 gold and keeps the unit.
        Assert.Equal(0, Me.Gold);
        Assert.Single(Game.Instance.Players[0].Unit);
        // No unit was disbanded, so the disband report stays closed.
        Assert.Null(run.Page<UIUnitDeletePage>());

        Me.Population = -1; // 超出 2 人口要 6 金币：遣散兵种，剩下的 1 人口照付
        EndTurn(run);
        // The only unit is disbanded and ActualPopulation drops to 0, and the remaining upkeep
        // uses up the income.
        Assert.Empty(Game.Instance.Players[0].Unit);
        Assert.Equal(0, Me.ActualPopulation);
        Assert.Equal(0, Me.Gold);
        // The report lists each disbanded unit type with its count.
        Assert.Equal("Militia X 1\n", Shown(run, "UIRoot/PopupRoot/UIUnitDelete(Clone)/Image/Text"));
        run.Click("UIRoot/PopupRoot/UIUnitDelete(Clone)/Image/Button");
        Assert.Null(run.Page<UIUnitDeletePage>());
    }

    [Fact]
    public void InGameMenuSavesGameAndSettingsOnQuitAndMainMenu()
    {
        using var run = NewGame("NewGame", 0);
        EndTurn(run);
        const string Menu = "UIRoot/PopupRoot/UIMenuSettings(Clone)/";
        run.Click(Root + "UI_1_Down(Clone)/Menu");
        // Settings changed in this menu are saved on leaving.
        run.Click(Menu + "RoundEndCheckClose");
        run.At(Menu + "MusicSlider").GetComponent<Slider>().value = 0.25f;
        run.Click(Menu + "Quit");
        Assert.NotNull(run.Page<UIQuitPage>());
        run.Click("UIRoot/PopupRoot/UIQuit(Clone)/Image/Cancel");
        // Cancel on the quit prompt keeps the game running.
        Assert.False(Engine.QuitRequested);
        run.Click(Menu + "BaceUI");

        Assert.NotNull(run.Page<UIMainPage>());
        // The check uses == rather than Assert.Null, so the type's own equality operator decides.
        Assert.True(Game.Instance == null);
        JObject save = JObject.Parse(File.ReadAllText(Path.Combine(run.DataDir, "Archive_Single_0.json")));
        // One ended turn took the saved round to 2.
        Assert.Equal(2, (int)save["GameSettings"]["Round"]);
        JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(run.DataDir, "Settings.json")));
        // Both changed settings are in Settings.json on disk.
        Assert.False((bool)settings["RoundEndCheck"]);
        Assert.Equal(0.25f, (float)settings["Music"]);
    }

    [Fact]
    public void PassAndPlayHandsTheMapToTheNextHuman()
    {
        // The two humans pick tribes 3 and 0 in turn.
        using var run = NewGame("MultiplayerGames", 3, 0);
        Completefile game = GameManager.Instance.Completefile;
        Assert.All(game.Playeinfo, p => Assert.False(p.AI));
        EndTurn(run);

        // 第二位玩家：他的视野、镜头和金币，第一回合没有“轮到你了”
        Assert.Equal(1, game.Player);
        Playeinfo bob = game.Playeinfo[1];
        GridMap map = MapGenerator.Instance.GridMap;
        // A tile is clear of fog exactly where bob's Fog grid holds 1.
        Assert.All(map.Map, t => Assert.Equal(bob.Fog[(int)t.Position.x, (int)t.Position.y] == 1, t.MapInfo.Fog == GameData.Fog.NO));
        Assert.True(Game.Instance.Players[1].City[0].Activation);
        // Only the current player's capital is activated.
        Assert.False(Game.Instance.Players[0].City[0].Activation);
        // The camera moves to bob's stored position.
        Assert.Equal(bob.CameraPos, CameraController.Instance.Camerapos);
        Assert.Equal(bob.Gold.ToString(), Shown(run, "UIRoot/FixedRoot/UI_1_Up(Clone)/GoldText"));
        Assert.Null(run.Page<UIDominatePromptPage>());
        // NEXT is usable for the second player.
        Assert.True(run.At(Root + "UI_1_Down(Clone)/NEXT").GetComponent<Button>().IsUsable());

        int gold = Me.Gold;
        EndTurn(run);
        Assert.Equal(0, game.Player);
        // Player 1's end closes round 1, so player 0 starts round 2 with city income added.
        Assert.Equal(2, game.GameSettings.Round);
        Assert.True(Me.Gold > gold);
        Assert.True(Game.Instance.Players[0].City[0].Activation);
        // The "Your turn" prompt appears from the second round on.
        Assert.Equal("Your turn", Shown(run, "UIRoot/PopupRoot/UIDominatePrompt(Clone)/DominatePrompt"));
    }
}
