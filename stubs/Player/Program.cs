// Stand-in for the Unity player: starts the engine stand-in on the first scene ("MuenUI") and takes one command a line
// from standard input (show, click, type, slide, world, tap, swipe, pinch, pan, wait, quit; "#" lines are comments).
// After each command it runs frames until the game is idle, then prints what a person would see when it has changed. In
// paths a name that repeats among siblings (list rows made by Instantiate) is written name#n, the n-th of that name
// counting from 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static string lastView;

    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Engine.LoadFirstScene("MuenUI");
        Engine.RunUntilIdle();
        Print(true);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            bool show = false;
            try
            {
                show = Run(line);
                Engine.RunUntilIdle();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
                Engine.RunUntilIdle();
            }
            Print(show);
        }
        if (Engine.QuitRequested) Console.WriteLine("(quit)");
    }

    // 执行一条命令；返回 true 表示无论有无变化都要打印画面
    static bool Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = a.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (a[0])
        {
            case "show":
                return true;
            case "click":
                GameObject go = At(rest);
                if (go == null) return false;
                if (go.GetComponent<Button>() is Button b && b != null) { if (!b.IsUsable()) Console.WriteLine("disabled: " + rest); b.Click(); }
                else if (go.GetComponent<Toggle>() is Toggle t && t != null) { if (!t.IsUsable()) Console.WriteLine("disabled: " + rest); t.Click(); }
                else Console.WriteLine("no button or toggle at " + rest);
                return false;
            case "type":
                string path = a.Length > 1 ? a[1] : "";
                InputField input = At(path)?.GetComponent<InputField>();
                if (input != null) input.text = a.Length > 2 ? rest.Substring(path.Length).Trim() : "";
                else Console.WriteLine("no input field at " + path);
                return false;
            case "slide":
                Slider slider = a.Length > 2 ? At(a[1])?.GetComponent<Slider>() : null;
                if (slider != null) slider.value = float.Parse(a[2], CultureInfo.InvariantCulture);
                else Console.WriteLine("usage: slide PATH VALUE (a slider)");
                return false;
            case "world":
                foreach (GameObject w in Engine.AllObjects())
                    if (w.activeInHierarchy && w.GetComponent<Collider2D>() is Collider2D c && c.enabled && (rest == "" || w.name.Contains(rest)))
                        Console.WriteLine("  " + w.name + " " + Xy(w.transform.position));
                return false;
            case "tap":
                Vector3 point;
                if (a.Length == 3 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    point = new Vector3(x, y, 0);
                else if (GameObject.Find(rest) is GameObject target && target != null) point = target.transform.position;
                else { Console.WriteLine("no active object " + rest); return false; }
                Tap(point);
                return false;
            case "swipe" when rest == "left" || rest == "right":
                SimpleGesture.SimulateSwipe(rest == "left");
                return false;
            case "pinch" when rest == "in" || rest == "out":
                SimpleGesture.SimulatePinch(rest == "out"); // pinch in：两指捏合；pinch out：两指张开
                return false;
            case "pan" when a.Length == 3 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) && float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
                SimpleGesture.SimulatePan(new Vector2(dx, dy));
                return false;
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Wait(seconds);
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                return false;
        }
    }

    // 按路径找物体（含未激活的）：第一段是根物体的名字
    static GameObject At(string path)
    {
        string[] parts = path.Split('/', 2);
        foreach (GameObject root in Engine.AllObjects().Where(o => o.transform.parent == null && o.name == parts[0]))
            if ((parts.Length == 1 ? root.transform : Find(root.transform, parts[1])) is Transform t && t != null) return t.gameObject;
        Console.WriteLine("no object at " + path);
        return null;
    }

    // 同 Transform.Find，另认 name#n（同名兄弟中的第 n 个）
    static Transform Find(Transform t, string path)
    {
        foreach (string part in path.Split('/'))
        {
            int hash = part.LastIndexOf('#'), n = 1;
            string name = part;
            // A part ending in # and a number is always read as the n-th sibling with that name,
            // so a child literally named Row#2 cannot be reached this way, whereas Transform.Find
            // would find it by that name.
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out int k)) { name = part.Substring(0, hash); n = k; }
            Transform next = null;
            foreach (Transform c in t)
                if (c.name == name && --n == 0) { next = c; break; }
            if ((t = next) == null) return null;
        }
        return t;
    }

    // 世界坐标 -> 屏幕坐标，按下一帧、抬起一帧
    static void Tap(Vector3 world)
    {
        Camera cam = Camera.main;
        if (cam == null) { Console.WriteLine("no main camera"); return; }
        Vector3 screen = cam.WorldToScreenPoint(world);
        var touch = new Touch { fingerId = 0, position = new Vector2(screen.x, screen.y), phase = TouchPhase.Began };
        Input.SetTouches(touch);
        Engine.Step();
        touch.phase = TouchPhase.Ended;
        Input.SetTouches(touch);
        Engine.Step();
        Input.ClearTouches();
    }

    static void Print(bool always)
    {
        var sb = new StringBuilder();
        var pages = TTUIPage.OpenPages().ToList();
        var pageObjects = new HashSet<GameObject>(pages.Select(p => p.gameObject));
        foreach (TTUIPage page in pages)
        {
            sb.AppendLine("page " + page.name);
            Describe(page.gameObject, pageObjects, sb, true);
        }
        foreach (GameObject root in Engine.AllObjects().Where(o => o.transform.parent == null && o.activeInHierarchy))
        {
            var part = new StringBuilder();
            Describe(root, pageObjects, part, false);
            if (part.Length > 0) sb.Append("scene " + root.name + "\n" + part);
        }
        if (Camera.main is Camera cam && cam != null)
            sb.AppendLine("camera " + Xy(cam.transform.position) + " size " + cam.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture));
        string view = sb.ToString();
        if (!always && view == lastView) return;
        lastView = view;
        Console.Write(view.Length > 0 ? view : "(nothing on screen)\n");
    }

    // 激活的 Text 与可操作控件，带从根开始的路径
    static void Describe(GameObject go, HashSet<GameObject> pages, StringBuilder sb, bool top)
    {
        if (!go.activeInHierarchy || !top && pages.Contains(go)) return;
        string path = PathOf(go.transform);
        if (go.GetComponent<Text>() is Text text && text.enabled) sb.AppendLine("  text " + path + ": " + text.text.Replace("\n", "\\n"));
        if (go.GetComponent<Selectable>() is Selectable s)
        {
            string state = s.IsUsable() ? "ok" : "disabled";
            sb.AppendLine(s switch
            {
                Button _ => "  button " + path + " [" + state + "]",
                Toggle t => "  toggle " + path + " [" + (t.isOn ? "on" : "off") + "] [" + state + "]",
                Slider sl => "  slider " + path + " = " + sl.value.ToString(CultureInfo.InvariantCulture) + " [" + state + "]",
                InputField f => "  input " + path + " = \"" + f.text + "\" [" + state + "]",
                _ => "  " + s.GetType().Name + " " + path + " [" + state + "]",
            });
        }
        foreach (Transform child in go.transform) Describe(child.gameObject, pages, sb, false);
    }

    static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        int same = 0, mine = 0;
        foreach (Transform c in t.parent)
            if (c.name == t.name) { same++; if (c == t) mine = same; }
        return PathOf(t.parent) + "/" + t.name + (same > 1 ? "#" + mine : "");
    }
    static string Xy(Vector3 p) => "(" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
}
