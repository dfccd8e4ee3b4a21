/*
 * Walks the real menus from the main page through the game settings to tribe selection, then
 * checks the players, camps, saved archive and scene that result. ToCamps chooses the player count
 * by clicking the list entry named after it. Tribe clicks a tribe and confirms it unless told not
 * to. The last test covers a locked tribe and its purchase through the store.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewGameTests
{
    const string Camp = "UIRoot/NormalRoot/UIGameCamp(Clone)/";

    // 主菜单 → 新游戏 → 设置（玩家数）→ 阵营选择
    static GameRun ToCamps(string mainButton, int players)
    {
        var run = new GameRun();
        run.Click("UIRoot/NormalRoot/UINoviceTeaching(Clone)/Skip");
        run.Click("UIRoot/NormalRoot/UIMain(Clone)/" + mainButton);
        run.Click("UIRoot/NormalRoot/UINewGame(Clone)/NewGame");
        // The player-count entry is found by its object name, which is the number itself.
        run.Click("UIRoot/NormalRoot/UIGameSettings(Clone)/ArchiveList/Viewport/Content/Player/ArchiveList/Viewport/Content/" + players);
        run.Click("UIRoot/NormalRoot/UIGameSettings(Clone)/StartGame");
        return run;
    }

    // 点阵营列表中的第 camp 个部落（第 0 个子物体是模板）
    static void Tribe(GameRun run, int camp, bool determine = true)
    {
        // Child 1 + camp skips the template row, and the row's first child holds the tribe button.
        run.At(Camp + "ArchiveList/Viewport/Content").transform.GetChild(1 + camp).GetChild(0).GetComponent<Button>().Click();
        Engine.RunUntilIdle();
        // Passing determine false leaves the confirm dialog or the unlock popup open for the
        // caller.
        if (determine) run.Click(Camp + "CampConfirm/Image/Determine");
    }

    [Fact]
    public void SinglePlayerGameGetsAiOpponentsOnOtherTribes()
    {
        using var run = ToCamps("NewGame", 3);
        Tribe(run, 4);
        Completefile game = GameManager.Instance.Completefile;
        // Only player 0, who made the choice, is human; the other two players are AI.
        Assert.Equal(new[] { false, true, true }, game.Playeinfo.Select(p => p.AI));
        // Camps lists the players' camps in player order.
        Assert.Equal(game.GameSettings.Camps, game.Playeinfo.Select(p => p.Camp));
        Assert.Equal(4, game.Playeinfo[0].Camp);
        Assert.Equal(3, game.GameSettings.Camps.Distinct().Count());
        // 10 is the human's starting gold when the game is set up through these menus.
        Assert.Equal(10, game.Playeinfo[0].Gold);
        // A single-player game is saved in Archive1 under the name "Game 0".
        Assert.Equal("Game 0", Assert.Single(GameManager.Instance.GameData.Archive1).GameName);
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("1 turns", run.Texts());
    }

    // 返回后再进阵营选择：输入框仍显示保存的名字，玩家用的也是它
    [Fact]
    public void ReopenedTribePageUsesTheShownName()
    {
        using var run = ToCamps("NewGame", 2);
        // The text is set directly, and the name must survive leaving the page and opening it
        // again.
        run.At(Camp + "NameInput").GetComponent<InputField>().text = "Bob";
        run.Click(Camp + "Back");
        run.Click("UIRoot/NormalRoot/UIGameSettings(Clone)/StartGame");
        Tribe(run, 0);
        Assert.Equal("Bob", GameManager.Instance.Completefile.Playeinfo[0].Name);
    }

    [Fact]
    public void PassAndPlayGameWithTwoHumans()
    {
        using var run = ToCamps("MultiplayerGames", 2);
        run.At(Camp + "NameInput").GetComponent<InputField>().text = "Ann";
        Tribe(run, 3);
        Tribe(run, 0);
        Completefile game = GameManager.Instance.Completefile;
        // The second human was given no name, so the default "Player 2" is used.
        Assert.Equal(new[] { "Ann", "Player 2" }, game.Playeinfo.Select(p => p.Name));
        Assert.All(game.Playeinfo, p => Assert.False(p.AI));
        // Camps follow the order in which the tribes were picked: 3, then 0.
        Assert.Equal(new[] { 3, 0 }, game.GameSettings.Camps);
        // A pass-and-play game is saved in Archive2.
        Assert.Single(GameManager.Instance.GameData.Archive2);
        Assert.NotNull(run.Page<UIGameMenuInfoPage>());
    }

    [Fact]
    public void RefusedPurchaseKeepsTribeLockedAndPaidOneStaysUnlocked()
    {
        using var run = ToCamps("NewGame", 3);
        Tribe(run, 2, false);
        // The store has not answered with a payment, so the purchase fails and cmap1 stays false.
        run.Click("UIRoot/Unlock(Clone)/Image/cmap1");
        Assert.NotNull(run.Page<UIFailedPurchasePage>());
        Assert.False(GameManager.Instance.SettingsDate.cmap1);

        // From here on the store reports purchases as paid.
        Store.AnswerPaidForTest();
        Tribe(run, 2, false);
        run.Click("UIRoot/Unlock(Clone)/Image/cmap1");
        // Clicking the tribe again now opens its confirm dialog, which shows it is unlocked.
        Tribe(run, 2, false);
        Assert.True(run.At(Camp + "CampConfirm").activeSelf);
        run.Start();
        Assert.True(GameManager.Instance.SettingsDate.cmap1);
        // After the restart only the bought item is stored as unlocked; cmap2 stays false.
        Assert.False(GameManager.Instance.SettingsDate.cmap2);
    }
}
