// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; a focused text field takes the typed
// characters, and label text that changes is printed on standard output, standing in for the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public void Use() { type = EventType.Used; }
        public static Event current { get; internal set; }
    }

    public class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static string s_nextControlName;
        static string s_focused;
        static string s_focusedAtFrameStart;
        static bool s_focusSeen;
        static int s_labelIndex;
        static MonoBehaviour s_labelOwner;
        static readonly Dictionary<(MonoBehaviour, int), string> s_labels = new Dictionary<(MonoBehaviour, int), string>();

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;

        public static void SetNextControlName(string name) { s_nextControlName = name; }
        public static void FocusControl(string name) { s_focused = name; }
        public static string GetNameOfFocusedControl() { return s_focused ?? ""; }
        /// <summary>
        /// Does nothing in this stub. In Unity it brings the given window to the front and gives it
        /// the focus.
        /// </summary>
        public static void FocusWindow(int windowID) { }

        internal static void RunFrame()
        {
            s_focusedAtFrameStart = s_focused;
            s_focusSeen = false;
            var events = new List<Event> { new Event { type = EventType.Layout } };
            events.AddRange(Input.s_events);
            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                Event.current = e;
                foreach (var mb in Engine.Behaviours())
                    if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        s_labelOwner = mb;
                        s_labelIndex = 0;
                        Engine.Send(mb, "OnGUI", null);
                    }
            }
            Event.current = null;
            if (!s_focusSeen)
                s_focused = null; // a control not drawn this frame loses the keyboard focus, as in Unity
        }

        internal static string TextField(string text)
        {
            string name = s_nextControlName;
            s_nextControlName = null;
            s_focusSeen |= name != null && name == s_focused;
            var e = Event.current;
            if (e == null || e.type != EventType.KeyDown || name == null || name != s_focusedAtFrameStart)
                return text;
            if (e.character == '\b' || e.keyCode == KeyCode.Backspace)
                return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            if (e.character >= ' ')
                return text + e.character;
            return text;
        }

        internal static void Label(string text)
        {
            var key = (s_labelOwner, s_labelIndex++);
            if (Event.current == null || Event.current.type != EventType.Repaint)
                return;
            s_labels.TryGetValue(key, out string old);
            if (text == old)
                return;
            s_labels[key] = text;
            // the new lines only: the old text's tail (from a line start) that the new text begins with was seen
            int from = 0;
            while (old != null && from >= 0 && !text.StartsWith(old.Substring(from), StringComparison.Ordinal))
                from = old.IndexOf('\n', from) < 0 ? -1 : old.IndexOf('\n', from) + 1;
            string shown = old != null && from >= 0 ? text.Substring(old.Length - from) : text;
            if (shown.Length > 0)
                Console.Write(shown.EndsWith("\n") ? shown : shown + "\n");
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The size is ignored here, and so is the size of the next three methods. Each returns an
        /// option with no effect, while in Unity each option sets the control's width or height, or
        /// a limit on it.
        /// </summary>
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }
        /// <summary>
        /// Returns the position it is given, unchanged. Unity returns the position as moved by the
        /// user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(text); }
    }

    public static class GUIUtility
    {
        public static int keyboardControl { get; set; }
        /// <summary>
        /// Makes a new instance at each call in this stub. Unity keeps the object and returns the
        /// same one for the same control ID.
        /// </summary>
        public static object GetStateObject(Type t, int controlID) { return Activator.CreateInstance(t); }
    }

    public class TextEditor
    {
        /// <summary>
        /// Empty here. Unity moves the cursor to the end of the line.
        /// </summary>
        public void MoveLineEnd() { }
    }
}
