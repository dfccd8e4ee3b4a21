// Drives the game through the engine stand-in as stubs/Player does: one save folder per run, scene "MuenUI" first.
using System.IO;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Directory.CreateDirectory(DataDir);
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

    public GameObject At(string path)
    {
        string[] parts = path.Split('/', 2);
        foreach (GameObject root in Engine.AllObjects().Where(o => o.transform.parent == null && o.name == parts[0]))
            if ((parts.Length == 1 ? root.transform : root.transform.Find(parts[1])) is Transform t && t != null) return t.gameObject;
        throw new InvalidOperationException("no object at " + path);
    }

    public void Click(string path)
    {
        GameObject go = At(path);
        if (go.GetComponent<Button>() is Button b) b.Click(); else go.GetComponent<Toggle>().Click();
        Engine.RunUntilIdle();
    }

    public T Page<T>() where T : TTUIPage => TTUIPage.OpenPages().OfType<T>().FirstOrDefault();

    // 打开的页面上所有激活的文字
    public string[] Texts() => TTUIPage.OpenPages()
        .SelectMany(p => p.gameObject.GetComponentsInChildren<Text>())
        .Where(t => t.gameObject.activeInHierarchy && t.enabled).Select(t => t.text).ToArray();

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
