// Stand-in for the Unity engine: the player loop (Unity's order of messages), object lifetime and cloning.
// Not a Unity API: the Player example and the tests drive the game through Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public string method;
            public float at;
            public float repeat;
        }

        public const float FrameTime = 1f / 30f;

        internal static bool building;
        static readonly List<Transform> s_roots = new List<Transform>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_tracked = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> s_endOfFrame = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>Set when Application.Quit was called: the Player's run ends.</summary>
        public static bool quitRequested;
        static bool s_quitSent;
        /// <summary>Every exception a message threw, as Unity logs them; the tests read it.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static void AddRoot(Transform t) { if (!s_roots.Contains(t)) s_roots.Add(t); }
        internal static void RemoveRoot(Transform t) { s_roots.Remove(t); }
        public static IEnumerable<Transform> Roots() { return s_roots.ToArray(); }

        // ---- the frame ----
        public static void Frame()
        {
            // Game time moves a fixed 1/30 s each frame, whatever real time passes, while Unity's
            // frame time follows the real clock.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            if (Input.TakeFocusChange() is bool focus)
                SendToAll("OnApplicationFocus", focus);

            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in s_behaviours.ToArray())
                    if (!mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_started = true;
                        any = true;
                        Send(mb, "Start", null);
                    }
                if (!any)
                    break;
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as its
            // fixed timestep fits into the elapsed time, possibly not at all.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunInvokesAndCoroutines();
            Broadcast("LateUpdate");
            Camera.current = Camera.main;
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled && mb.GetComponent<Renderer>() is Renderer r && r.enabled)
                    Send(mb, "OnWillRenderObject", null);
            Broadcast("OnRenderObject");
            foreach (var cam in FindObjects(typeof(Camera), false))
                foreach (var c in ((Camera)cam).gameObject.GetComponents<MonoBehaviour>())
                    if (c.isActiveAndEnabled && c.m_started)
                        Send(c, "OnPostRender", null);
            Camera.current = null;
            GUI.RunFrame();
            EndOfFrame();
            Input.EndFrame();
            if (quitRequested && !s_quitSent)
            {
                s_quitSent = true; // the player quits after the frame that asked, telling every object first
                SendToAll("OnApplicationQuit", null);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    Send(mb, message, null);
        }

        /// <summary>Calls a message on every live behaviour, whatever its state (OnApplicationFocus, OnApplicationQuit...).</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, message, arg);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() { return s_behaviours.ToArray(); }

        static void EndOfFrame()
        {
            foreach (var co in s_endOfFrame.ToArray())
            {
                s_endOfFrame.Remove(co);
                StepCoroutine(co);
            }
            for (int i = 0; i < s_destroyQueue.Count; i++)
            {
                var e = s_destroyQueue[i];
                if (e.Value <= Time.time)
                {
                    s_destroyQueue.RemoveAt(i--);
                    if (e.Key)
                        DestroyNow(e.Key);
                }
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            SceneBuilder.LoadPending();
        }

        static void RunInvokesAndCoroutines()
        {
            foreach (var mb in s_tracked.ToArray())
            {
                if (mb.m_destroyed)
                {
                    s_tracked.Remove(mb);
                    continue;
                }
                foreach (var inv in mb.m_invokes.ToArray())
                {
                    if (inv.at > Time.time + 0.0001f || !mb.m_invokes.Contains(inv))
                        continue;
                    if (inv.repeat > 0f)
                        inv.at += inv.repeat;
                    else
                        mb.m_invokes.Remove(inv);
                    var mi = FindMethod(mb.GetType(), inv.method);
                    if (mi != null)
                        Call(mb, mi, null);
                    else
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                    if (mb.m_destroyed)
                        break;
                }
                foreach (var co in mb.m_coroutines.ToArray())
                    if (!co.m_done && co.m_resumeFrame <= Time.frameCount && co.m_waitUntil <= Time.time + 0.0001f
                        && (co.m_waitFor == null || co.m_waitFor.m_done) && !s_endOfFrame.Contains(co))
                        StepCoroutine(co);
                if (mb.m_invokes.Count == 0 && mb.m_coroutines.Count == 0)
                    s_tracked.Remove(mb);
            }
        }

        internal static void Track(MonoBehaviour mb)
        {
            if (!s_tracked.Contains(mb))
                s_tracked.Add(mb);
        }

        internal static void StepCoroutine(Coroutine co)
        {
            var owner = co.m_owner;
            if (!owner.m_coroutines.Contains(co))
                return;
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception ex)
            {
                LogException(ex);
                more = false;
            }
            if (!more)
            {
                co.m_done = true;
                owner.m_coroutines.Remove(co);
                return;
            }
            co.m_waitUntil = 0f;
            co.m_waitFor = null;
            co.m_resumeFrame = Time.frameCount + 1;
            object cur = co.m_routine.Current;
            if (cur is WaitForSeconds w)
                co.m_waitUntil = Time.time + w.m_seconds;
            else if (cur is Coroutine c)
                co.m_waitFor = c;
            else if (cur is IEnumerator nested)
                co.m_waitFor = owner.StartCoroutine(nested);
            else if (cur is WaitForEndOfFrame)
                s_endOfFrame.Add(co);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_methods.TryGetValue(key, out var mi))
                return mi;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    {
                        mi = m;
                        break;
                    }
                if (mi != null)
                    break;
            }
            s_methods[key] = mi;
            return mi;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            var mi = FindMethod(mb.GetType(), name);
            if (mi != null)
                Call(mb, mi, arg);
        }

        static void Call(MonoBehaviour mb, MethodInfo mi, object arg)
        {
            try
            {
                object result = mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mi.ReturnType == typeof(IEnumerator))
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex)
            {
                LogException(ex.InnerException);
            }
        }

        public static void LogException(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogException(ex);
        }

        // ---- lifetime ----
        internal static void AwakeComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_destroyed)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                Send(mb, "Awake", null);
                if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnEnable", null);
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (var t in go.transform.AllChildren(true))
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                foreach (var c in t.gameObject.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_awoken)
                    {
                        if (mb.enabled && !mb.m_destroyed)
                            Send(mb, "OnEnable", null);
                    }
                    else
                        AwakeComponent(c);
                }
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (var t in go.transform.AllChildren(true))
                foreach (var c in t.gameObject.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                    {
                        mb.m_coroutines.Clear();
                        if (mb.enabled)
                            Send(mb, "OnDisable", null);
                    }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.m_destroyQueued && t <= 0f)
                return;
            obj.m_destroyQueued |= t <= 0f;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (var t in go.transform.AllChildren(true))
                    foreach (var c in t.gameObject.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                        {
                            if (active && mb.enabled && t.gameObject.activeInHierarchy)
                                Send(mb, "OnDisable", null);
                            Send(mb, "OnDestroy", null);
                        }
                var parent = go.transform.parent;
                if (parent != null)
                    parent.m_children.Remove(go.transform);
                else
                    RemoveRoot(go.transform);
                foreach (var t in go.transform.AllChildren(true))
                    t.gameObject.OnEngineDestroy();
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                if (comp is MonoBehaviour mb && mb.m_awoken)
                {
                    if (mb.isActiveAndEnabled)
                        Send(mb, "OnDisable", null);
                    Send(mb, "OnDestroy", null);
                }
                comp.gameObject.m_components.Remove(comp);
                comp.OnEngineDestroy();
            }
            else
                obj.OnEngineDestroy();
        }

        // ---- queries ----
        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var root in s_roots.ToArray())
                foreach (var t in root.AllChildren(true))
                {
                    if (!includeInactive && !t.gameObject.activeInHierarchy)
                        continue;
                    if (type.IsInstanceOfType(t.gameObject))
                        result.Add(t.gameObject);
                    foreach (var c in t.gameObject.m_components)
                        if (!c.m_destroyed && type.IsInstanceOfType(c))
                            result.Add(c);
                }
            return result;
        }

        internal static List<Component> Collect(GameObject go, Type type, bool recursive, bool includeInactive, bool firstOnly)
        {
            var result = new List<Component>();
            foreach (var t in recursive ? go.transform.AllChildren(true) : new[] { go.transform })
            {
                if (recursive && !includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                foreach (var c in t.gameObject.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                        if (firstOnly)
                            return result;
                    }
            }
            return result;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject || original is Component)
            {
                var srcRoot = original is GameObject g ? g : ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                bool wasBuilding = building;
                building = true;
                GameObject copy;
                try
                {
                    copy = CloneHierarchy(srcRoot, null, map);
                    foreach (var pair in map)
                        if (pair.Key is Component sc && !(sc is Transform))
                            CopySerialized(sc, pair.Value, map);
                }
                finally
                {
                    building = wasBuilding;
                }
                copy.name = srcRoot.name + "(Clone)";
                if (position.HasValue)
                    copy.transform.position = position.Value;
                if (rotation.HasValue)
                    copy.transform.rotation = rotation.Value;
                Awaken(copy);
                return original is GameObject ? copy : map[original];
            }
            // Objects outside the scene get a shallow memberwise copy, so their lists, arrays and
            // other references are shared with the original, unlike Unity, which copies their
            // serialized data into the clone.
            var clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_components)
                if (!(c is Transform) && !c.m_destroyed)
                {
                    // Of this engine's own components, only the enabled flag is carried over
                    // below, because SerializedFields stops at types from this assembly; other
                    // settings, such as an audio source's clip or volume, start at their defaults
                    // in the clone, whereas Unity copies them.
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.Attach(go);
                    go.m_components.Add(cc);
                    if (c is Behaviour b)
                        ((Behaviour)cc).enabled = b.enabled;
                    map[c] = cc;
                }
            foreach (var child in src.transform.m_children.ToArray())
                CloneHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType)
                return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v)
                    list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Values Unity does not serialize, such as dictionaries or classes without the
            // Serializable attribute, are handed over by reference, so original and clone share
            // them; in Unity the clone keeps the value its own construction made.
            return v;
        }
    }
}
