// The short example that does the Unity player's part (a stand-in for the host, not the game's code): it makes
// scene 0's root app_root with the components that Screen.InitApp lists, then runs the stand-in's frame loop on
// an input script. Usage: Player [--data DIR] [SCRIPT]   (the script from stdin when no file is given)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Player
{
    /// <summary>Scene 0: app_root with its components as Screen.InitApp sets them up; App.Awake takes it from there.</summary>
    public static GameObject Start(string dataPath)
    {
        Application.dataPath = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(Application.dataPath);
        // the user's folders that a desktop has (.NET names none that is missing)
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
        Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create);

        var go = new GameObject("app_root");
        go.SetActive(false);
        go.tag = "MainCamera";
        go.AddComponent<global::Console>();
        go.AddComponent<DebugInformer>();
        go.AddComponent<AudioSystem>();
        go.AddComponent<App>();
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = App.ScreenHeight / 2;
        cam.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -10000);
        cam.far = 11000;
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = Color.black;
        cam.cullingMask = 267354111;
        go.AddComponent<AudioListener>();
        go.AddComponent<PostEffectsSystem>();
        go.SetActive(true);
        return go;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++)
            Engine.Frame();
    }

    public static void Click(float x, float y)
    {
        UnityEngine.Input.QueueMouseMove(x, y);
        Frames(1);
        UnityEngine.Input.QueueMouseButton(0, true);
        Frames(1);
        UnityEngine.Input.QueueMouseButton(0, false);
        Frames(1);
    }

    /// <summary>Presses the left button at one screen point, moves the mouse with it held over several frames to
    /// another, and releases it there.</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        const int steps = 10;
        UnityEngine.Input.QueueMouseMove(x1, y1);
        Frames(1);
        UnityEngine.Input.QueueMouseButton(0, true);
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            UnityEngine.Input.QueueMouseMove(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
            Frames(1);
        }
        UnityEngine.Input.QueueMouseButton(0, false);
        Frames(1);
    }

    /// <summary>Drags from the active object of that name to a screen point, or to the active object named to.</summary>
    public static bool Drag(string name, string to)
    {
        var go = Find(name);
        var xy = to.Split(' ');
        var point = xy.Length == 2 ? Numbers(xy) : null;
        var target = point != null ? null : Find(to);
        if (go == null || (point == null && target == null))
        {
            System.Console.WriteLine("no active object named " + (go == null ? name : to));
            return false;
        }
        var p = ScreenPoint(go);
        var q = target != null ? ScreenPoint(target) : new Vector3(point[0], point[1], 0f);
        Drag(p.x, p.y, q.x, q.y);
        return true;
    }

    // The numbers of a line's words, or null when a word is not one.
    static float[] Numbers(string[] words)
    {
        var numbers = new float[words.Length];
        for (int i = 0; i < words.Length; i++)
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                return null;
        return numbers;
    }

    /// <summary>The active object of that name (the first one, looking at the nearest first), or null.</summary>
    public static GameObject Find(string name)
    {
        GameObject best = null;
        foreach (var root in Engine.Roots())
            foreach (var t in root.GetComponentsInChildren<Transform>())
                if (t.name == name && (best == null || t.position.z < best.transform.position.z))
                    best = t.gameObject;
        return best;
    }

    /// <summary>The screen point of the object's collider centre (its position when it has none).</summary>
    public static Vector3 ScreenPoint(GameObject go)
    {
        var col = go.GetComponent<Collider>();
        var world = col != null ? col.bounds.center : go.transform.position;
        return App.instance.camera.WorldToScreenPoint(world);
    }

    public static bool Click(string name)
    {
        var go = Find(name);
        if (go == null)
        {
            System.Console.WriteLine("no active object named " + name);
            return false;
        }
        var p = ScreenPoint(go);
        Click(p.x, p.y);
        return true;
    }

    public static void Key(KeyCode key)
    {
        UnityEngine.Input.QueueKey(key, true);
        Frames(1);
        UnityEngine.Input.QueueKey(key, false);
        Frames(1);
    }

    /// <summary>The game's window loses the focus (another window is chosen) or gets it back.</summary>
    public static void Focus(bool focus)
    {
        UnityEngine.Input.QueueFocus(focus);
        Frames(1);
    }

    public static void Type(string text)
    {
        foreach (char c in text)
        {
            UnityEngine.Input.QueueText(c.ToString());
            Frames(1);
        }
    }

    /// <summary>The active objects as a tree, with their positions and visible text: what a person would see.</summary>
    public static void PrintScreen(TextWriter w)
    {
        w.WriteLine("--- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s ---");
        foreach (var root in Engine.Roots())
            PrintTree(w, root, 0);
    }

    static void PrintTree(TextWriter w, Transform t, int indent)
    {
        if (!t.gameObject.activeSelf)
            return;
        var p = t.position;
        var text = t.GetComponent<TextMesh>();
        if (text != null && t.GetComponent<Renderer>() != null && !t.GetComponent<Renderer>().enabled)
            text = null; // a text whose renderer is off is not seen
        var r = t.localEulerAngles; // a turned object shows its turn
        w.WriteLine(new string(' ', indent * 2) + t.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z)
            + (t.localRotation != Quaternion.identity ? string.Format(CultureInfo.InvariantCulture, " turned ({0:0.#}, {1:0.#}, {2:0.#})", r.x, r.y, r.z) : "")
            + (text != null && text.text.Length > 0 ? " \"" + text.text.Replace("\n", "\\n") + "\"" : ""));
        for (int i = 0; i < t.childCount; i++)
            PrintTree(w, t.GetChild(i), indent + 1);
    }

    /// <summary>Runs one input-script line: frames N, click X Y, click NAME, drag X1 Y1 X2 Y2, drag NAME X Y, drag NAME NAME2, key KEYCODE, type TEXT, focus off|on, screen.</summary>
    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        string cmd = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
        if (cmd.Length == 0)
            return;
        string word = cmd.Split(' ')[0];
        string rest = cmd.Substring(word.Length).Trim();
        switch (word)
        {
            case "frames":
                if (int.TryParse(rest, out int n))
                    Frames(n);
                else
                    System.Console.WriteLine("not a number of frames: " + rest);
                break;
            case "click":
                var xy = rest.Split(' ');
                if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    Click(x, y);
                else
                    Click(rest);
                break;
            case "drag":
                var p = rest.Split(' ');
                if (p.Length == 4 && Numbers(p) is float[] points)
                    Drag(points[0], points[1], points[2], points[3]);
                else
                    Drag(p[0], rest.Substring(p[0].Length).Trim());
                break;
            case "key":
                if (Enum.TryParse(rest, true, out KeyCode key))
                    Key(key);
                else
                    System.Console.WriteLine("no key named " + rest);
                break;
            case "type":
                Type(rest);
                break;
            case "focus":
                Focus(rest == "on");
                break;
            case "screen":
                PrintScreen(System.Console.Out);
                break;
            default:
                System.Console.WriteLine("unknown input word: " + word);
                break;
        }
    }

    public static int Main(string[] args)
    {
        string data = "Data";
        string script = null;
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--data" && i + 1 < args.Length)
                data = args[++i];
            else
                script = args[i];
        var lines = script != null ? File.ReadAllLines(script) : Lines(System.Console.In);
        Start(data);
        foreach (var line in lines)
        {
            if (Engine.quitRequested)
                break;
            Run(line);
        }
        if (Engine.quitRequested)
            System.Console.WriteLine("[player] the game quit");
        return 0;
    }

    // The lines of standard input as they come, so that a person can look at the screen before typing the next.
    static IEnumerable<string> Lines(TextReader r)
    {
        for (string l; (l = r.ReadLine()) != null;)
            yield return l;
    }
}
