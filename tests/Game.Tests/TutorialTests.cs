/*
 * Drives the game through its UI by hierarchy path to check the tutorial. One test plays the
 * guided first game from New Game through occupying, training, attacking, policy and city
 * building, returns to the main menu and restarts to check the tutorial stays finished. The other
 * skips it on the first page and checks it stays off after a restart and on New Game. Each test
 * owns a fresh GameRun that the using statement disposes. NextTurn ends a turn even while a unit
 * page hides the bottom menu.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Path prefixes for popups, the bottom menu and the unit page; each step below is appended to
    /// one of them.
    /// </summary>
    const string Popup = "UIRoot/PopupRoot/", Menu = "UIRoot/NormalRoot/UI_1_Down(Clone)/", UnitPage = "UIRoot/NormalRoot/UI_2_3(Clone)/";

    /// <summary>
    /// Taps at the object's world position, so the tap goes through the same touch and raycast path
    /// as a player's.
    /// </summary>
    static void Tap(GameObject go) => GameRun.Tap(go.transform.position);

    static void NextTurn(GameRun run, Tile unit)
    {
        // While the unit page is open, NEXT is inactive; tapping the unit and then Back closes the
        // page first.
        if (!run.At(Menu + "NEXT").activeInHierarchy)
        {
            Tap(unit.gameObject);
            run.Click(UnitPage + "Info/Back");
        }
        run.Click(Menu + "NEXT");
        // Presses Determine on the tips dialog shown after NEXT.
        run.Click("UIRoot/NormalRoot/UIGameTips(Clone)/Image/Determine");
    }

    // 首次启动：新游戏里的教学 → 占领、训练、进攻、政策、占城建造 → 菜单回到主菜单，重启后教学已完成
    [Fact]
    public void TutorialRunsToItsEndAndIsSaved()
    {
        using var run = new GameRun();
        run.Click("UIRoot/NormalRoot/UIMain(Clone)/NewGame");
        run.Click("UIRoot/NormalRoot/UINoviceTeaching2(Clone)/Tutorial");
        Assert.Contains("Tap your warrior to select it.", run.Texts());
        // Kept before the guided steps so its position and HP can be checked after the scripted
        // move and attack.
        Tile warrior = Game.Instance.Players[0].Unit[0];
        // One entry per tutorial tap, in order; repeated entries are pages that need several taps,
        // so the order and count must match the tutorial script.
        foreach (string step in new[] { "NoviceClickPage(Clone)/Click", "NoviceClickPage(Clone)/Click", "NoviceClickPage(Clone)/Click",
                     "IntroducePage(Clone)/Click2", "IntroducePage(Clone)/Mask", "IntroducePage(Clone)/Click", "IntroducePage(Clone)/Click",
                     "IntroducePage(Clone)/Click", "IntroducePage(Clone)/Click", "IntroducePage(Clone)/Click",
                     "UnoiActionPage(Clone)/Click", "UnoiActionPage(Clone)/Click", "UnoiActionPage(Clone)/Click", "UnoiActionPage(Clone)/Text/Button",
                     "UnoiActionPage(Clone)/Click", "NovicePolicyPage(Clone)/Click", "NovicePolicyPage(Clone)/Click", "NovicePolicyPage(Clone)/Click",
                     "NovicePolicyPage(Clone)/Text/Button" })
            run.Click(Popup + step);
        GridMap map = MapGenerator.Instance.GridMap;               // 同一回合走到 (3,6) 再攻击 (4,6)：8 血挨 3、反击 1
        Assert.Equal(new Vector3(3, 6, 0), warrior.Position);
        Assert.Equal(8 - 3, map.UnitZ[map.Get(new Vector3(4, 6, 0))].UnitInfo.Unit.HP);
        Assert.Equal(10 - 1, warrior.UnitInfo.Unit.HP);
        // The training step adds a second unit.
        Assert.Equal(2, Game.Instance.Players[0].Unit.Count);
        Assert.True(GameManager.Instance.Completefile.Playeinfo[0].SkillTree.Skil_1[0]);
        // 自己把战士带到 (5,6) 的中立城市
        Vector3 city = new Vector3(5, 6, 0);
        // Each pass ends a turn, reselects the warrior and taps move marks until it runs out of
        // moves or reaches the city; the mark named Attack5 6 is taken when present, otherwise
        // Attack4 7.
        while (warrior.Position != city)
        {
            NextTurn(run, warrior);
            Tap(warrior.gameObject);
            while (warrior.UnitInfo.Unit.MovingForc > 0 && warrior.Position != city)
                Tap(GameObject.Find("Attack5 6") ?? GameObject.Find("Attack4 7"));
        }
        NextTurn(run, warrior);
        Tap(warrior.gameObject);
        run.Click(UnitPage + "List/Viewport/Content/Unit(Clone)/Button");
        for (int i = 0; i < 2; i++) run.Click(Popup + "NoviceputupPage(Clone)/Click");
        // Taken before the third tap; Unity's overloaded comparison makes a destroyed object equal
        // null, so the check catches the city page's items being torn down.
        GameObject item = run.Page<UIGameCityPage>()._UnitItem[0];
        run.Click(Popup + "NoviceputupPage(Clone)/Click");
        Assert.True(item != null);                                 // 第三下只打开建筑页面，不再重开城市页面
        run.Click(Popup + "NoviceputupPage(Clone)/Click");
        // The fourth tap builds in the captured city.
        Assert.Contains(Game.Instance.Players[0].City, t => t.Position == city && t.CityInfo.info.Buildings.Count > 0);
        run.Click(Popup + "NoviceputupPage(Clone)/Text/Button");
        run.Click(Menu + "Menu");
        run.Click(Popup + "UIMenuSettings(Clone)/BaceUI");
        Assert.NotNull(run.Page<UIMainPage>());
        // Restarts the run, so the checks below see the state after a relaunch.
        run.Start();
        Assert.True(GameManager.Instance.SettingsDate.CompleteNewbieGuide);
        Assert.False(GameManager.Instance.SettingsDate.NoviceTeaching);
        Assert.Null(run.Page<UINoviceTeachingPage>());
    }

    [Fact]
    public void SkipTurnsTutorialOffForGood()
    {
        using var run = new GameRun();
        // The teaching page opens on first start; after Skip, neither it nor the New Game tutorial
        // prompt (UINoviceTeaching2) may appear again, even after a restart.
        Assert.NotNull(run.Page<UINoviceTeachingPage>());
        run.Click("UIRoot/NormalRoot/UINoviceTeaching(Clone)/Skip");
        Assert.Null(run.Page<UINoviceTeachingPage>());
        run.Start();
        Assert.False(GameManager.Instance.SettingsDate.NoviceTeaching);
        Assert.Null(run.Page<UINoviceTeachingPage>());
        run.Click("UIRoot/NormalRoot/UIMain(Clone)/NewGame");
        Assert.Null(run.Page<UINoviceTeaching2Page>());
    }
}
