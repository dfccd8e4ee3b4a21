// Pages opened from the main menu: language switch and its reload, achievements count, ranking order, quit.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuPagesTests
{
    /// <summary>
    /// These are the path prefixes for the main menu and the settings page under the normal UI
    /// root.
    /// </summary>
    const string Main = "UIRoot/NormalRoot/UIMain(Clone)/", Settings = "UIRoot/NormalRoot/UISettings(Clone)/";

    [Fact]
    public void LanguageAndSettingsAreSavedAndReadBack()
    {
        using var run = new GameRun();
        run.Click(Main + "Settings");
        // Switching to Chinese relabels the open pages at once: the settings title becomes "设置".
        run.Click(Settings + "CN");
        Assert.Contains("设置", run.Texts());
        // Slider values are set directly, as a drag would leave them.
        run.At(Settings + "MusicSlider").GetComponent<Slider>().value = 0.3f;
        run.At(Settings + "SoundSlider").GetComponent<Slider>().value = 0.6f;
        run.Click(Settings + "GameTipClose");
        run.Click(Settings + "RoundEndCheckClose");
        run.Click(Settings + "Back");
        Assert.Contains("单人游戏", run.Texts());

        // The game restarts in the same folder, so everything checked below comes from the saved
        // settings.
        run.Start();
        SettingsDate s = GameManager.Instance.SettingsDate;
        Assert.Equal((GameData.languages.Chinese, 0.3f, 0.6f, false, false), (s.language, s.Music, s.Sound, s.GameTips, s.RoundEndCheck));
        Assert.Contains("单人游戏", run.Texts());
        // A newly played sound takes its volume from the saved Sound value, 0.6.
        Assert.Equal(0.6f, AudioManager.Instance.PlayNewSound("determine").AudioSource.volume);
        run.Click(Main + "Settings");
        Assert.Equal(0.3f, run.At(Settings + "MusicSlider").GetComponent<Slider>().value);
        // The CN button is not usable while Chinese is already the current language.
        Assert.False(run.At(Settings + "CN").GetComponent<Button>().IsUsable());
    }

    [Fact]
    public void AchievementsShowSavedCount()
    {
        using var run = new GameRun();
        // Two achievement flags are set and saved, so after the restart the page reports 2 of 11.
        GameManager.Instance.GameAchievements.achievementlist[0] = true;
        GameManager.Instance.GameAchievements.achievementlist[9] = true;
        GameManager.Instance.SaveAchievements();
        run.Start();
        run.Click(Main + "Achievement");
        Assert.Contains("Reached: 2/11", run.Texts());
        // All 11 achievement rows are shown, whether reached or not.
        Assert.Equal(11, run.Page<UIAchievementPage>().gameObject.GetComponentsInChildren<AchievementList>().Count(a => a.gameObject.activeInHierarchy));
    }

    [Fact]
    public void RankingShowsBestTenFirst()
    {
        using var run = new GameRun();
        for (int i = 0; i < 12; i++)
            GameManager.Instance.GameRanking.ConquerAndSingle.Add(new GameData.Rankings { Name = "P" + i, Score = i * 37 % 100, Defficulty = "Normal" });
        GameManager.Instance.SaveRankings();
        run.Start();
        run.Click(Main + "Ranking");
        int[] scores = Rows(run).Select(r => int.Parse(r.Rounds.text)).ToArray();
        Assert.Equal(new[] { 96, 85, 74, 70, 59, 48, 37, 33, 22, 11 }, scores);
        // This toggle switches to the other ranking list, which has no entries.
        run.Click("UIRoot/NormalRoot/UIRanking(Clone)/ConquerOrDominate");
        Assert.Empty(Rows(run));
    }

    static RankingItem[] Rows(GameRun run) =>
        run.Page<UIRankingPage>().gameObject.GetComponentsInChildren<RankingItem>().Where(r => r.gameObject.activeInHierarchy).ToArray();

    [Fact]
    public void QuitCancelsThenEndsProgram()
    {
        using var run = new GameRun();
        // The tutorial page is skipped before the main menu's Quit button is used.
        run.Click("UIRoot/NormalRoot/UINoviceTeaching(Clone)/Skip");
        run.Click(Main + "Quit");
        Assert.NotNull(run.Page<UIQuitPage>());
        run.Click("UIRoot/PopupRoot/UIQuit(Clone)/Image/Cancel");
        Assert.Null(run.Page<UIQuitPage>());
        // Cancel closes the prompt without requesting a quit.
        Assert.False(Engine.QuitRequested);
        run.Click(Main + "Quit");
        run.Click("UIRoot/PopupRoot/UIQuit(Clone)/Image/Determine");
        Assert.True(Engine.QuitRequested);
    }
}
