// Stand-in for the Unity engine: time and input, fed by the Player's input script (or a test's own calls).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Both properties give the scaled deltaTime here. In Unity, unscaledDeltaTime ignores
        /// timeScale and smoothDeltaTime is smoothed over several frames.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Both properties give the scaled game time here. In Unity, timeSinceLevelLoad restarts
        /// when a scene loads, and realtimeSinceStartup counts real seconds regardless of
        /// timeScale.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get { return time; } }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> s_queued = new List<KeyValuePair<KeyCode, bool>>();
        static string s_queuedText = "";
        static Vector3 s_queuedMouse = new Vector3(-1f, -1f, 0f);
        static bool? s_queuedFocus;
        internal static readonly List<Event> s_events = new List<Event>();

        public static Vector3 mousePosition { get; private set; } = new Vector3(-1f, -1f, 0f);
        public static string inputString { get; private set; } = "";
        public static bool eatKeyPressOnTextFieldFocus { get; set; }
        /// <summary>
        /// No touches are ever reported here: the count is always 0 and the array is always empty.
        /// Unity reports the touches on the screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }
        public static bool anyKey { get { return s_held.Count > 0; } }
        public static bool multiTouchEnabled { get; set; }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Gives 0 for any name in this stub. Unity reads the axis from the input devices and
        /// throws an ArgumentException for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        // ---- fed by the Player and the tests (not Unity API): takes effect at the next frame ----
        public static void QueueMouseMove(float x, float y) { s_queuedMouse = new Vector3(x, y, 0f); }
        public static void QueueMouseButton(int button, bool down) { s_queued.Add(new KeyValuePair<KeyCode, bool>(KeyCode.Mouse0 + button, down)); }
        public static void QueueKey(KeyCode key, bool down) { s_queued.Add(new KeyValuePair<KeyCode, bool>(key, down)); }
        public static void QueueText(string text) { s_queuedText += text; }
        /// <summary>The window loses or gets the focus (the user switches to another window and back).</summary>
        public static void QueueFocus(bool focus) { s_queuedFocus = focus; }

        // The window's focus as it changes at this frame, if it does: a mouse press on the window while another
        // window has the focus gives it back, as the desktop does.
        internal static bool? TakeFocusChange()
        {
            bool? focus = s_queuedFocus;
            s_queuedFocus = null;
            if (focus == null && !Application.isFocused && s_down.Overlaps(new[] { KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2 }))
                focus = true;
            if (focus == null || focus == Application.isFocused)
                return null;
            Application.isFocused = focus.Value;
            return focus;
        }

        internal static void BeginFrame()
        {
            mousePosition = s_queuedMouse;
            s_down.Clear();
            s_up.Clear();
            s_events.Clear();
            foreach (var e in s_queued)
            {
                if (e.Value)
                {
                    s_down.Add(e.Key);
                    s_held.Add(e.Key);
                    if (e.Key < KeyCode.Mouse0)
                        s_events.Add(new Event { type = EventType.KeyDown, keyCode = e.Key, character = e.Key == KeyCode.Backspace ? '\b' : '\0' });
                }
                else
                {
                    s_up.Add(e.Key);
                    s_held.Remove(e.Key);
                }
            }
            s_queued.Clear();
            inputString = s_queuedText;
            foreach (char c in s_queuedText)
                s_events.Add(new Event { type = EventType.KeyDown, keyCode = KeyFor(c), character = c });
            s_queuedText = "";
        }

        internal static void EndFrame() { }

        public static KeyCode KeyFor(char c)
        {
            if (c >= 'A' && c <= 'Z')
                return (KeyCode)(c - 'A' + 'a');
            if (c >= ' ' && c <= '~')
                return (KeyCode)c;
            return KeyCode.None;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
