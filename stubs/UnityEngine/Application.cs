// Stand-in for the Unity engine: application, log, player prefs, screen and device settings, resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback s_logCallback;

        /// <summary>The game's data folder; the Player takes it as a setting (not settable in Unity).</summary>
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        /// <summary>
        /// Fixed values: the stub always acts as a playing Windows player, unlike Unity, which
        /// reports the editor and the real platform it runs on.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        /// <summary>Whether the game's window has the focus (Input.QueueFocus changes it; a click on the window gives it back).</summary>
        public static bool isFocused { get; internal set; } = true;
        public static string loadedLevelName { get; private set; } = "";
        /// <summary>Every URL the game asked to open; the stand-in only records them.</summary>
        public static readonly List<string> openedUrls = new List<string>();

        public static void LoadLevel(string name) { SceneBuilder.Queue(name, false); }
        public static void LoadLevelAdditive(string name) { SceneBuilder.Queue(name, true); }
        /// <summary>
        /// The load is only queued, and the operation returned already reads as done; in Unity an
        /// async load runs over later frames, and isDone stays false until it finishes.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { SceneBuilder.Queue(name, true); return new AsyncOperation(); }
        internal static void LevelLoaded(string name) { loadedLevelName = name; }

        public static void Quit() { Engine.quitRequested = true; }
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        public static void CaptureScreenshot(string filename)
        {
            // The stand-in renders nothing: the screenshot is a blank picture file.
            var tex = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height);
            File.WriteAllBytes(filename, tex.EncodeToPNG());
        }
        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

        // shown: the line printed on standard output; condition and stackTrace: what Unity hands the log callback
        // (the message alone, or an exception's type and message, and its stack trace)
        internal static void Log(string shown, string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(shown);
            var cb = s_logCallback;
            if (cb != null)
            {
                s_logCallback = null;
                try { cb(condition, stackTrace, type); }
                finally { s_logCallback = cb; }
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Application.Log(Str(message), Str(message), "", LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Application.Log("Warning: " + Str(message), Str(message), "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Application.Log("Error: " + Str(message), Str(message), "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception ex) { Application.Log("Exception: " + ex, ex.GetType().Name + ": " + ex.Message, ex.StackTrace ?? "", LogType.Exception); }
        /// <summary>
        /// Draws nothing here; in Unity the line shows in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        /// <summary>
        /// Does nothing, unlike Unity, where it pauses the editor.
        /// </summary>
        public static void Break() { }
        static string Str(object o) { return o == null ? "Null" : o.ToString(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static string FilePath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d_prefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                                s_values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        /// <summary>
        /// Every change is written to the text file at once, whereas Unity writes its prefs on Save
        /// or when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (var kv in Values)
                lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        // A 16:9 display; the window starts at the display's size.
        static readonly Resolution s_display = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get; private set; } = s_display.width;
        public static int height { get; private set; } = s_display.height;
        public static bool fullScreen { get; set; } = true;
        public static bool showCursor { get; set; } = true;
        public static float dpi { get { return 96f; } }
        public static Resolution currentResolution { get { return s_display; } }
        public static Resolution[] GetResolution { get { return resolutions; } }
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1366, height = 768, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    s_display
                };
            }
        }
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
        /// <summary>
        /// The preferred refresh rate is ignored, unlike Unity, which tries to use it.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceVersion { get { return "Stand-in renderer (draws nothing)"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static string deviceUniqueIdentifier { get { return "stand-in"; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
