using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class UnitTests
{
    readonly ITestOutputHelper o;
    public UnitTests(ITestOutputHelper o) { this.o = o; }

    static GameRun StartGame()
    {
        var run = new GameRun();
        GameManager gm = GameManager.Instance;
        gm.SettingsDate.NoviceTeaching = false;
        gm.Completefile = new Completefile();
        GameSettings settings = gm.Completefile.GameSettings;
        settings.GameTybe = GameData.GameTybe.Single;
        settings.Round = 1;
        settings.Camps = new[] { 0, 1 };
        foreach (int camp in settings.Camps)
            gm.Completefile.Playeinfo.Add(new Playeinfo { Camp = camp, AI = camp > 0, Gold = 10, Crystal = 6 });
        gm.Mapinfo(new GameData.UIGameSettings { GameTybe = GameData.GameTybe.Single, NumberOfCamps = 0, ArchiveName = "test" });
        while (Game.Instance == null) Engine.Step();
        Engine.RunUntilIdle();
        return run;
    }

    static void Tap(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        var touch = new Touch { fingerId = 0, position = new Vector2(screen.x, screen.y), phase = TouchPhase.Began };
        Input.SetTouches(touch);
        Engine.Step();
        touch.phase = TouchPhase.Ended;
        Input.SetTouches(touch);
        Engine.Step();
        Input.ClearTouches();
        Engine.RunUntilIdle();
    }

    [Fact]
    public void Scratch()
    {
        using var run = StartGame();
        GridMap map = MapGenerator.Instance.GridMap;
        Tile u = Game.Instance.List[0].Unit[0];
        Vector3 p = u.Position;
        Vector3 e = p + new Vector3(p.x > 5 ? -1 : 1, 0, 0);
        o.WriteLine($"own {p} enemy at {e} water {GameManager.Instance.Completefile.GameSettings.MapWaterAndland[(int)e.x,(int)e.y]} mw {GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[(int)e.x,(int)e.y]}");
        UnitInfo enemy = map.initTestUnit(false, e, 1, 0, 0, new System.Collections.Generic.List<int>(), true);
        Engine.RunUntilIdle();
        Tap(u.transform.position);
        o.WriteLine("page " + (run.Page<UIGameUnitPage>() != null));
        foreach (Tile t in map.Vision) o.WriteLine($"  {t.name} {t.TileYybe} {t.AttackInfo?.AttackInfoTyle} col {t.GetComponent<PolygonCollider2D>()?.enabled}");
        Tile mark = map.Vision.First(t => t.AttackInfo != null && t.AttackInfo.AttackInfoTyle == GameData.AttackInfoTyle.Attack);
        Tap(mark.transform.position);
        o.WriteLine($"own hp {u.UnitInfo.Unit.HP} mf {u.UnitInfo.Unit.MovingForc} enemy hp {enemy.Unit.HP} {enemy.Unit.Counterattack}");
        o.WriteLine(string.Join("|", run.Texts()));
    }
}
