/*
 * Plays a single-player game through the menus, then restarts in the same save folder to check
 * that the game continues where it was left and that deleting saves works. NewSingleGame seeds the
 * random generator before the menus, so every run gets the same map. Units and Cities flatten the
 * map into strings, so a whole state before and after a restart can be compared with one equality.
 * Rows opens the single-player page when needed and gathers the active save rows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    const string NewGamePage = "UIRoot/NormalRoot/UINewGame(Clone)/";

    // 单人游戏：两个部落，选第一个部落开始（存档 Archive_Single_0.json）
    static GameRun NewSingleGame()
    {
        var run = new GameRun();
        UnityEngine.Random.InitState(10);
        run.Click("UIRoot/NormalRoot/UINoviceTeaching(Clone)/Skip");
        run.Click("UIRoot/NormalRoot/UIMain(Clone)/NewGame");
        run.Click(NewGamePage + "NewGame");
        // No player count is clicked, so the settings page's default count is used.
        run.Click("UIRoot/NormalRoot/UIGameSettings(Clone)/StartGame");
        // Child 1 is the first tribe in the list.
        run.At("UIRoot/NormalRoot/UIGameCamp(Clone)/ArchiveList/Viewport/Content").transform.GetChild(1).GetChild(0).GetComponent<Button>().Click();
        Engine.RunUntilIdle();
        run.Click("UIRoot/NormalRoot/UIGameCamp(Clone)/CampConfirm/Image/Determine");
        // Closing the opening speech leaves the game ready for the first turn.
        run.Click("UIRoot/PopupRoot/OpeningSpeechPage(Clone)/Panel/Button");
        return run;
    }

    // 主菜单 → 单人游戏页上的存档行（不含新手教学行）
    static Archivelltem[] Rows(GameRun run)
    {
        if (run.Page<UINewGamePage>() == null) run.Click("UIRoot/NormalRoot/UIMain(Clone)/NewGame");
        // Rows are found by their Archivelltem component on any active object, not by path.
        return Engine.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Archivelltem>()).Where(a => a != null).ToArray();
    }

    /// <summary>
    /// Each unit is written as camp:ID:HP text@position, and each city as camp:grade
    /// text:name:buildings@position.
    /// </summary>
    static string Units() => string.Join(" ", MapGenerator.Instance.GridMap.Unit.Select(t => $"{t.UnitInfo.Unit.Camp}:{t.UnitInfo.Unit.ID}:{t.UnitInfo.HP.text}@{t.Position}"));
    static string Cities() => string.Join(" ", MapGenerator.Instance.GridMap.City.Select(t => $"{t.CityInfo.info.Camp}:{t.CityInfo.Grade.text}:{t.CityInfo.info.Name}:{string.Join(",", t.CityInfo.info.Buildings)}@{t.Position}"));

    [Fact]
    public void TwoTurnsPlayedAreContinuedAfterRestart()
    {
        using var run = NewSingleGame();
        for (int i = 0; i < 2; i++)
        {
            run.Click("UIRoot/NormalRoot/UI_1_Down(Clone)/NEXT");
            run.Click("UIRoot/NormalRoot/UIGameTips(Clone)/Image/Determine");
        }
        // HP and the city grade are changed so that the save must carry values the game would not
        // produce by itself.
        Tile own = Game.Instance.Players[0].Unit[0];
        own.UnitInfo.Unit.HP = 3;
        // Both the stored HP and its display are set, because Units reads the displayed text.
        own.UnitInfo.SetHp(3, own.UnitInfo.Unit.life);
        Game.Instance.Players[0].City[0].CityInfo.setGrade(1);
        Playeinfo me = GameManager.Instance.Completefile.Playeinfo[0];
        var before = (me.Gold, me.Crystal, GameManager.Instance.Completefile.GameSettings.Round, Units(), Cities());
        // Two ended turns take the round from 1 to 3.
        Assert.Equal(3, before.Round);
        Assert.Contains(":3@", before.Item4);

        run.Click("UIRoot/NormalRoot/UI_1_Down(Clone)/Menu");
        // Going back to the main menu from the in-game menu saves the game.
        run.Click("UIRoot/PopupRoot/UIMenuSettings(Clone)/BaceUI");
        run.Start();
        Archivelltem row = Assert.Single(Rows(run));
        // The row shows the saved round.
        Assert.Equal("3 turns", row.NumberOfRounds.text);
        row.transform.Find("Info/Start").GetComponent<Button>().Click();
        Engine.RunUntilIdle();

        Assert.NotNull(Game.Instance);
        me = GameManager.Instance.Completefile.Playeinfo[0];
        // Gold, crystal, round, units and cities all match the state from before leaving.
        Assert.Equal(before, (me.Gold, me.Crystal, GameManager.Instance.Completefile.GameSettings.Round, Units(), Cities()));
        // The top bar is refreshed from the loaded gold.
        Assert.Equal(me.Gold.ToString(), run.At("UIRoot/FixedRoot/UI_1_Up(Clone)/GoldText").GetComponent<Text>().text);
    }

    [Fact]
    public void DeletingAsksFirstAndRemovesTheSave()
    {
        using var run = NewSingleGame();
        string file = Path.Combine(run.DataDir, "Archive_Single_0.json");
        // After the restart the saved game appears in the list on the single-player page.
        run.Start();
        Archivelltem row = Assert.Single(Rows(run));

        row.transform.Find("Info/Delete").GetComponent<Button>().Click();
        // The confirm text names the game that is about to be deleted.
        Assert.Contains("Game 0", run.At(NewGamePage + "DeletPage/Image/Text").GetComponent<Text>().text);
        run.Click(NewGamePage + "DeletPage/Image/Cancel");
        Assert.False(run.At(NewGamePage + "DeletPage").activeSelf);
        // Cancel hides the dialog and keeps the file.
        Assert.True(File.Exists(file));
        row = Assert.Single(Rows(run));

        row.transform.Find("Info/Delete").GetComponent<Button>().Click();
        run.Click(NewGamePage + "DeletPage/Image/Determine");
        Assert.False(File.Exists(file));
        // After confirming, the file, the row and the Archive1 entry are all gone.
        Assert.Empty(Rows(run));
        Assert.Empty(GameManager.Instance.GameData.Archive1);

        // 新手教学行：自己的确认框，删除后不再显示
        Assert.Contains("Tutorial", run.Texts());
        // Here the tutorial row is child 1 of the list.
        run.At(NewGamePage + "ArchiveList/Viewport/Content").transform.GetChild(1).Find("Info/Delete").GetComponent<Button>().Click();
        Assert.Equal("Delete the tutorial?", run.At(NewGamePage + "NoviceDeletPage/Image/Text").GetComponent<Text>().text);
        run.Click(NewGamePage + "NoviceDeletPage/Image/Determine");
        run.Start();
        // This opens the single-player page so its texts can be checked.
        Rows(run);
        // The tutorial's deletion is stored in the settings as Delet, and its row stays hidden
        // after the restart.
        Assert.True(GameManager.Instance.SettingsDate.Delet);
        Assert.DoesNotContain("Tutorial", run.Texts());
    }
}
