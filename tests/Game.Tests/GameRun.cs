// Drives the game through the engine stand-in as stubs/Player does: one save folder per run, scene "MuenUI" first.
using System.IO;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Wraps one run of the game for a test. Each instance owns its own save folder, which it publishes
/// through the GAME_DATA_DIR environment variable, and disposing it resets the engine and removes
/// the folder. Both that variable and the engine state are process-wide, so test parallelization is
/// turned off for the whole assembly.
/// </summary>
public sealed class GameRun : IDisposable
{
    /// <summary>
    /// A fresh GUID in "N" form (32 hex digits, no hyphens) keeps each run's folder apart from
    /// every other run's in the temp directory.
    /// </summary>
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Directory.CreateDirectory(DataDir);
        // This is set before Start so that the first scene already reads and writes its saves in
        // this folder.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Start();
    }

    // 重新启动程序（同一存档目录）
    public void Start()
    {
        Engine.Reset();
        Engine.LoadFirstScene("MuenUI");
        Engine.RunUntilIdle();
    }

    // 不经菜单直接开一局（阵营 0..players-1），经加载场景进入 "Game"
    public static GameRun StartGame(int players, Func<int, Playeinfo> player, GameData.GameTybe tybe = GameData.GameTybe.Single)
    {
        // StartGame still builds a full GameRun, so the main menu scene is loaded before the match
        // is set up.
        var run = new GameRun();
        GameManager gm = GameManager.Instance;
        gm.SettingsDate.NoviceTeaching = false;
        gm.Completefile = new Completefile();
        GameSettings settings = gm.Completefile.GameSettings;
        settings.GameTybe = tybe;
        // NumberOfCamps counts the players beyond the first two. With players 3, NumberOfCamps is
        // 1 and Camps is {0, 1, 2}.
        settings.NumberOfCamps = players - 2;
        settings.Round = 1;
        settings.Camps = Enumerable.Range(0, players).ToArray();
        // Players are added in camp order, so Playeinfo[i] belongs to camp i.
        foreach (int camp in settings.Camps) gm.Completefile.Playeinfo.Add(player(camp));
        // Completefile must be filled before this call. The match is entered through the loading
        // scene, so the loop below steps one frame at a time until the Game object exists.
        gm.Mapinfo(new GameData.UIGameSettings { GameTybe = tybe, NumberOfCamps = players - 2, ArchiveName = "test" });
        while (Game.Instance == null) Engine.Step();
        Engine.RunUntilIdle();
        return run;
    }

    // 同 stubs/Player 的 tap：按下一帧、抬起一帧
    public static void Tap(Vector3 world)
    {
        // The point is converted through the main camera, so the tap lands where that world point
        // is drawn on screen.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        // Began and Ended are sent on separate steps, so the game sees a press followed by a
        // release.
        var touch = new Touch { fingerId = 0, position = new Vector2(screen.x, screen.y), phase = TouchPhase.Began };
        Input.SetTouches(touch);
        Engine.Step();
        touch.phase = TouchPhase.Ended;
        Input.SetTouches(touch);
        Engine.Step();
        // Touches are cleared so that later steps see no finger down.
        Input.ClearTouches();
        Engine.RunUntilIdle();
    }

    public GameObject At(string path)
    {
        // The path is split at the first '/' only. "UIRoot/NormalRoot/UIMain(Clone)/Settings"
        // gives the root name "UIRoot" and the relative path "NormalRoot/UIMain(Clone)/Settings"
        // for Transform.Find. Every parentless object with that name is tried, the first one
        // holding the path wins, and if none holds it the method throws.
        string[] parts = path.Split('/', 2);
        foreach (GameObject root in Engine.AllObjects().Where(o => o.transform.parent == null && o.name == parts[0]))
            if ((parts.Length == 1 ? root.transform : root.transform.Find(parts[1])) is Transform t && t != null) return t.gameObject;
        throw new InvalidOperationException("no object at " + path);
    }

    public void Click(string path)
    {
        GameObject go = At(path);
        // The Button is clicked if there is one; otherwise the object must carry a Toggle.
        if (go.GetComponent<Button>() is Button b) b.Click(); else go.GetComponent<Toggle>().Click();
        Engine.RunUntilIdle();
    }

    /// <summary>
    /// This returns null when no open page has type T, which is how tests assert that a page is
    /// closed.
    /// </summary>
    public T Page<T>() where T : TTUIPage => TTUIPage.OpenPages().OfType<T>().FirstOrDefault();

    // 打开的页面上所有激活的文字
    public string[] Texts() => TTUIPage.OpenPages()
        .SelectMany(p => p.gameObject.GetComponentsInChildren<Text>())
        .Where(t => t.gameObject.activeInHierarchy && t.enabled).Select(t => t.text).ToArray();

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        // An IOException from the delete is swallowed, so disposal never fails a test.
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
