/*
 * Covers a fresh start in a new save folder: the English main menu, sound-finish callbacks that
 * start another sound, and a restart in the same folder.
 */
using TinyTeam.UI;
using UnityEngine;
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

    // 声音放完时的回调播放一个还没读过的声音（下一首音乐），同一帧其它声音的回调照常执行
    [Fact]
    public void FinishCallbackCanStartANewSound()
    {
        using var run = new GameRun();
        AudioManager audio = AudioManager.Instance;
        bool done = false;
        // The first sound's callback starts a new music sound while finished sounds are still
        // being handled.
        Sound first = audio.PlayNewSound("cancel", false, false, s => audio.PlayNewSound("music_game", true, true, null, GameData.AudioTybe.Music));
        Sound second = audio.PlayNewSound("checked", false, false, s => done = true);
        // Both sources are stopped, so the next step treats both sounds as finished and runs their
        // callbacks.
        first.AudioSource.Stop();
        second.AudioSource.Stop();
        Engine.Step();
        // done shows that the second callback still ran after the first one started a new sound.
        Assert.True(done);
    }

    [Fact]
    public void SecondStartSkipsOpeningAnimation()
    {
        using var run = new GameRun();
        Assert.False(GameManager.Instance.SettingsDate.AnimOpening);
        run.Start();
        // The flag stays off after a restart, and the main menu still opens.
        Assert.False(GameManager.Instance.SettingsDate.AnimOpening);
        Assert.NotNull(run.Page<UIMainPage>());
    }
}
