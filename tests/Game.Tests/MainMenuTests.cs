using TinyTeam.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartShowsMainMenuInEnglish()
    {
        using var run = new GameRun();
        Assert.NotNull(run.Page<UIMainPage>());
        string[] texts = run.Texts();
        foreach (string label in new[] { "Single player", "Pass and play", "Settings", "About", "High scores", "Achievements", "Exit" })
            Assert.Contains(label, texts);
    }

    [Fact]
    public void SecondStartSkipsOpeningAnimation()
    {
        using var run = new GameRun();
        Assert.False(GameManager.Instance.SettingsDate.AnimOpening);
        run.Start();
        Assert.False(GameManager.Instance.SettingsDate.AnimOpening);
        Assert.NotNull(run.Page<UIMainPage>());
    }
}
