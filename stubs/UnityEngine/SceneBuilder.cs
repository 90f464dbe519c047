// Stand-in for the Unity engine: loading a level. The scenes' files are not here, so a level is built from its
// name by one rule: a root named the level id carrying the script the scene holds (Scene_<id>, or the class whose
// name is the id without underscores, case aside, with or without "Screen"). What Unity's deserialisation would
// fill is filled with blank placeholders, but a camera: an extra camera renders a scene into a picture, which only
// the scrolling scenes had, and the few values that only a scene held (such a camera among them) come from
// scene_values.txt, a small data file shipped with the game's sources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class SceneBuilder
    {
        public const int ListLength = 16;
        const int MaxDepth = 3;
        const float Cell = 16f;
        const float Middle = 600f;

        static readonly List<KeyValuePair<string, bool>> s_pending = new List<KeyValuePair<string, bool>>();
        static Dictionary<string, Type> s_types;
        static Dictionary<string, string[]> s_values;
        static Camera s_camera; // the main camera while a level is built (looked up once: a lookup walks every object)
        static readonly List<GameObject> s_cells = new List<GameObject>(); // the placeholder in each cell of the grid:
        // a cell is free again once its placeholder is gone, so that the placeholders of levels open together do not
        // overlap and a level built later still finds room in the middle
        static readonly List<Vector3> s_points = new List<Vector3>();
        static Vector3 s_view;
        static int s_band; // the first cell of the top band, the panels' (see Place)
        static bool s_panel; // the level being built is a panel

        /// <summary>The levels built so far, in order (level id); the Player and tests read it.</summary>
        public static readonly List<string> built = new List<string>();

        internal static void Queue(string name, bool additive) { s_pending.Add(new KeyValuePair<string, bool>(name, additive)); }

        internal static void LoadPending()
        {
            while (s_pending.Count > 0)
            {
                var next = s_pending[0];
                s_pending.RemoveAt(0);
                if (!next.Value)
                    foreach (var root in Engine.Roots())
                        Engine.DestroyNow(root.gameObject);
                Build(next.Key);
            }
        }

        public static string LevelId(string levelName) { return Regex.Replace(levelName, "_(shdd|shd|ssdd|ssd)_webp$", ""); }

        static Dictionary<string, Type> Types()
        {
            if (s_types != null)
                return s_types;
            s_types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            var alc = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly) ?? AssemblyLoadContext.Default;
            foreach (var asm in alc.Assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !t.IsNested)
                        s_types[t.Name] = t;
            }
            return s_types;
        }

        static Dictionary<string, string[]> Values()
        {
            if (s_values != null)
                return s_values;
            s_values = new Dictionary<string, string[]>();
            string file = Path.Combine(AppContext.BaseDirectory, "scene_values.txt");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                    if (line.Trim().Length > 0 && !line.StartsWith("#"))
                    {
                        var cols = line.Split('\t');
                        s_values[cols[0]] = s_values.TryGetValue(cols[0], out var before) ? before.Concat(cols.Skip(2)).ToArray() : cols;
                    }
            return s_values;
        }

        public static Type ScriptFor(string id)
        {
            var types = Types();
            if (Values().TryGetValue(id, out var cols) && cols.Length > 1 && cols[1].Length > 0)
                return types.TryGetValue(cols[1], out var named) ? named : null;
            string plain = id.Replace("_", "");
            foreach (var name in new[] { "Scene_" + id, plain, plain + "Screen" })
                if (types.TryGetValue(name, out var t))
                    return t;
            return null;
        }

        static void Build(string levelName)
        {
            string id = LevelId(levelName);
            var type = ScriptFor(id);
            if (type == null)
            {
                Debug.LogError("Level '" + levelName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            GameObject root;
            Engine.building = true;
            try
            {
                root = new GameObject(id);
                Script(root, type, id);
            }
            finally
            {
                Engine.building = false;
            }
            built.Add(id);
            Application.LevelLoaded(levelName);
            System.Console.WriteLine("[level] " + id + " (" + type.Name + ") at " + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s");
            Engine.Awaken(root);
        }

        // A prefab that the art left out and the scene values name by its resource path (then the script at its
        // root, none for a bare object, then values, as for a level): a blank object outside the scene, its script
        // filled as a level's is; null when no line names the path.
        internal static GameObject Prefab(string path)
        {
            if (!Values().TryGetValue(path, out var cols))
                return null;
            bool was = Engine.building;
            Engine.building = true;
            try
            {
                var root = new GameObject(Path.GetFileName(path));
                Engine.RemoveRoot(root.transform);
                if (cols.Length < 2 || cols[1].Length == 0)
                    return root;
                var type = ScriptFor(path);
                if (type == null)
                {
                    Debug.LogError("scene_values: no script " + cols[1] + " for " + path);
                    return root;
                }
                Script(root, type, path);
                return root;
            }
            finally
            {
                Engine.building = was;
            }
        }

        // The script at the root of a level or a prefab, filled as Unity's deserialisation fills it, then given the
        // values of its scene values' line (key: the level id or the prefab's path).
        static void Script(GameObject root, Type type, string key)
        {
            s_camera = Camera.main;
            s_panel = type.Name.EndsWith("Panel");
            var script = root.AddComponent(type);
            Fill(script, root, 0);
            if (Values().TryGetValue(key, out var cols))
                for (int i = 2; i < cols.Length; i++)
                    Apply(script, cols[i]);
        }

        // One value the scene held, a dotted path of fields from the level's script to a value:
        // - "field=value" sets a serialised field; "field[i]=value" the i-th element of a list or array; for a list,
        //   "field=a,b" gives its items (the level's own object of that name where it has one, else assets or
        //   objects named so, or plain values; the builder's placeholders it replaces go) and "field=N" keeps the first
        //   N of its objects (as many as the scene gave it, made when more than the builder's); "field=" is a
        //   reference the scene left empty; "field.localPosition=x,y,z" places the object the field holds; a
        //   writable property of that name where no field has it ("z=-300"); vectors as "x y";
        // - a path goes through the object a field holds ("m_camera.PanZoomCameraController.m_maxZoom=2"), adding a
        //   component named on the way as the scene had it ("m_camera.PanZoomCameraController", "SphereCollider"), and through each
        //   element of a list it meets ("m_circles.Sprite") or only through its i-th ("m_zones[3].localPosition=...");
        // - "name:Type" (at the end of a path or alone) is a child object of that name carrying Type, which a script
        //   finds by its name, or which the field of that name holds (a subclass of its type); "name:Type/a/b" also
        //   holds the objects a and b (the placeholders of the script's fields a and b) as its children, on it.
        static void Apply(Component script, string assignment) { Apply(script, script, assignment, assignment, 0); }

        // The rest of a path from an object (the script, or an element of a list on the way) at a depth of fields.
        static void Apply(Component script, object target, string rest, string assignment, int depth)
        {
            int eq = rest.IndexOf('=');
            string[] path = (eq > 0 ? rest.Substring(0, eq) : rest).Split('.');
            int colon = path[path.Length - 1].IndexOf(':');
            int steps = path.Length - (eq > 0 || colon > 0 ? 1 : 0);
            for (int i = 0; i <= steps; i++)
            {
                if (target is IList list)
                {
                    foreach (var element in list)
                        if (element != null)
                            Apply(script, element, string.Join(".", path.Skip(i)) + (eq > 0 ? rest.Substring(eq) : ""), assignment, depth);
                    return;
                }
                if (i == steps)
                    break;
                string step = path[i];
                int item = Index(ref step);
                var field = Engine.SerializedFields(target.GetType()).FirstOrDefault(x => x.Name == step);
                var go = target is Component c ? c.gameObject : target as GameObject;
                if (field != null)
                {
                    target = field.GetValue(target) ?? (go != null && typeof(Component).IsAssignableFrom(field.FieldType) ? MadeFor(field, target, go) : null);
                    if (item >= 0 && target is IList one)
                        target = one[item]; // "field[i].rest": on that element only
                    depth++;
                }
                else if (go != null && ComponentType(path[i]) is Type type)
                {
                    target = go.GetComponent(type) ?? go.AddComponent(type);
                    if (IsMouseResponder(type) && go.GetComponent<Collider>() == null)
                        go.AddComponent<BoxCollider>();
                    Fill(target, go, depth); // filled as its object's own component was
                }
                else
                    target = null;
                if (target == null)
                {
                    Debug.LogError("scene_values: nothing at " + path[i] + " in " + assignment);
                    return;
                }
            }
            if (colon > 0)
            {
                Child(script, target, path[path.Length - 1], colon, assignment);
                return;
            }
            if (eq < 0)
                return;
            string name = path[path.Length - 1], value = rest.Substring(eq + 1);
            int at = Index(ref name);
            var f = Engine.SerializedFields(target.GetType()).FirstOrDefault(x => x.Name == name);
            var placed = (target as Component)?.transform ?? (target as GameObject)?.transform;
            if (f == null && name == "localPosition" && placed != null)
            {
                var xyz = value.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                placed.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
                return;
            }
            var property = f == null ? target.GetType().GetProperty(name) : null;
            if (property != null && property.CanWrite)
            {
                property.SetValue(target, Parse(property.PropertyType, value)); // what the scene's object held ("z=-300")
                return;
            }
            if (f == null)
            {
                Debug.LogError("scene_values: no field " + name + " in " + target.GetType().Name);
                return;
            }
            var ft = f.FieldType;
            if (value.Length == 0 && typeof(Object).IsAssignableFrom(ft))
            {
                // a reference the scene left empty: its placeholder goes
                Remove(f.GetValue(target));
                f.SetValue(target, null);
                return;
            }
            var elem = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (elem == null)
            {
                f.SetValue(target, Parse(ft, value));
                return;
            }
            if (at >= 0)
            {
                ((IList)f.GetValue(target))[at] = Parse(elem, value);
                return;
            }
            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
            if (typeof(Object).IsAssignableFrom(elem) && int.TryParse(value, out int n))
            {
                // a list of as many objects as the scene gave it: the placeholders past them go
                var old = (IList)f.GetValue(target);
                for (int i = 0; i < old.Count; i++)
                    if (i < n)
                        items.Add(old[i]);
                    else
                        Remove(old[i]);
                while (items.Count < n) // more than the builder made: the rest are made too
                    items.Add(Placeholder(elem, f.Name + "[" + items.Count + "]", (target as Component ?? script).gameObject, depth));
            }
            else
            {
                foreach (var item in value.Split(','))
                    items.Add(typeof(Object).IsAssignableFrom(elem) ? Named(script, elem, item) ?? Placeholder(elem, item, (target as Component ?? script).gameObject, 1) : Parse(elem, item));
                if (f.GetValue(target) is IList old) // the builder's placeholders that the scene's list does not hold go
                    foreach (var o in old)
                        if (o is Object made && !items.Contains(o) && made.name.StartsWith(f.Name + "["))
                            Remove(o);
            }
            if (ft.IsArray)
            {
                var arr = Array.CreateInstance(elem, items.Count);
                items.CopyTo(arr, 0);
                f.SetValue(target, arr);
            }
            else
                f.SetValue(target, items);
        }

        // "name:Type/a/b" on the object a path reached: see Apply.
        static void Child(Component script, object target, string last, int colon, string assignment)
        {
            var parts = last.Substring(colon + 1).Split('/');
            var type = Types().TryGetValue(parts[0], out var t) ? t : null;
            var parent = target is Component pc ? pc.gameObject : target as GameObject;
            if (type == null || parent == null)
            {
                Debug.LogError("scene_values: no script " + parts[0] + " or no object for it in " + assignment);
                return;
            }
            string name = last.Substring(0, colon);
            var held = Engine.SerializedFields(target.GetType()).FirstOrDefault(x => x.Name == name && x.FieldType.IsAssignableFrom(type));
            if (held != null)
                Remove(held.GetValue(target));
            var made = (Component)Placeholder(type, name, parent, held != null ? 0 : 1);
            if (held != null)
                held.SetValue(target, made);
            for (int i = 1; i < parts.Length; i++)
            {
                var inner = script.transform.Find(parts[i]);
                if (inner == null)
                    Debug.LogError("scene_values: no object " + parts[i] + " in " + assignment);
                else
                {
                    inner.SetParent(made.transform, false);
                    inner.localPosition = new Vector3(0f, 0f, -1f); // on its holder, just in front of it
                }
            }
        }

        // The object of the level of that name (a scene's reference to one of its own objects), or null.
        static object Named(Component script, Type t, string name)
        {
            var found = script.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);
            return found == null ? null : t == typeof(GameObject) ? found.gameObject : (object)found.GetComponent(t);
        }

        // The object a field left empty by the builder (a scene's camera) holds when the scene values name it.
        static object MadeFor(System.Reflection.FieldInfo field, object owner, GameObject go)
        {
            var made = Placeholder(field.FieldType, field.Name, go, 1);
            field.SetValue(owner, made);
            return made;
        }

        static void Remove(object placeholder)
        {
            var gone = placeholder is Component c ? c.gameObject : placeholder as GameObject;
            if (gone != null)
                Object.DestroyImmediate(gone);
        }

        // A value as the scene file writes it: a number, a name of an enum, a vector as "x y" or "x y z".
        static object Parse(Type t, string value)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                var v = value.Split(' ').Select(x => float.Parse(x, inv)).ToArray();
                return t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
            }
            return t.IsEnum ? Enum.Parse(t, value) : Convert.ChangeType(value, t, inv);
        }

        // A component a scene object carried: a script of the game's or an engine component (SphereCollider).
        static Type ComponentType(string name)
        {
            if (Types().TryGetValue(name, out var t))
                return t;
            t = typeof(Engine).Assembly.GetType("UnityEngine." + name);
            return t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
        }

        // "name[i]": the index (name keeps the field's name), or -1.
        static int Index(ref string name)
        {
            int open = name.IndexOf('[');
            if (open < 0 || !name.EndsWith("]"))
                return -1;
            int index = int.Parse(name.Substring(open + 1, name.Length - open - 2));
            name = name.Substring(0, open);
            return index;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsSerializable && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Engine).Assembly && !t.IsGenericType && !t.IsAbstract;
        }

        static void Fill(object owner, GameObject ownerGo, int depth)
        {
            foreach (var f in Engine.SerializedFields(owner.GetType()).ToArray())
            {
                var ft = f.FieldType;
                object cur = f.GetValue(owner);
                object v = cur;
                if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    if (cur == null || ((Array)cur).Length == 0)
                    {
                        var elem = ft.GetElementType();
                        var arr = Array.CreateInstance(elem, Count(elem, depth));
                        for (int i = 0; i < arr.Length; i++)
                            arr.SetValue(Element(elem, f.Name + "[" + i + "]", ownerGo, depth), i);
                        v = arr;
                    }
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)(cur ?? Activator.CreateInstance(ft));
                    if (list.Count == 0)
                    {
                        var elem = ft.GetGenericArguments()[0];
                        for (int i = 0; i < Count(elem, depth); i++)
                            list.Add(Element(elem, f.Name + "[" + i + "]", ownerGo, depth));
                    }
                    v = list;
                }
                else if (ft == typeof(string) || (typeof(Object).IsAssignableFrom(ft) && depth < MaxDepth && !typeof(Camera).IsAssignableFrom(ft)))
                {
                    if (cur == null || (cur is Object o && !o))
                        v = Element(ft, f.Name, ownerGo, depth);
                }
                else if (IsSerializableClass(ft) && depth < MaxDepth)
                {
                    v = cur ?? Activator.CreateInstance(ft, true);
                    Fill(v, ownerGo, depth + 1);
                }
                else if (cur == null && ft.IsClass && ft.Assembly == typeof(Engine).Assembly && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    v = Activator.CreateInstance(ft); // an engine value type such as AnimationCurve: empty, as Unity reads it
                if (!ReferenceEquals(v, cur))
                    f.SetValue(owner, v);
            }
        }

        // Past the depth bound a list of objects stays empty rather than holding nulls.
        static int Count(Type elem, int depth) { return typeof(Object).IsAssignableFrom(elem) && depth >= MaxDepth ? 0 : ListLength; }

        static object Element(Type t, string name, GameObject parent, int depth)
        {
            if (t == typeof(string))
                return "";
            if (typeof(Object).IsAssignableFrom(t))
                return Placeholder(t, name, parent, depth);
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                var v = Activator.CreateInstance(t, true);
                Fill(v, parent, depth + 1);
                return v;
            }
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract)
                return t;
            return Types().Values.Where(x => t.IsAssignableFrom(x)).OrderBy(x => x.Name, StringComparer.Ordinal).FirstOrDefault();
        }

        static object Placeholder(Type t, string name, GameObject parent, int depth)
        {
            bool isScene = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (!isScene)
                return Resources.Placeholder(name, t);
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                return null;
            Type concrete = t == typeof(GameObject) || t == typeof(Transform) ? t : Concrete(t);
            if (concrete == null)
                return null;
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.position = Place(go, parent.transform.position.z - 1f);
            if (t == typeof(GameObject))
                return go;
            if (t == typeof(Transform))
                return go.transform;
            if (!typeof(Renderer).IsAssignableFrom(concrete) && !typeof(MeshFilter).IsAssignableFrom(concrete))
            {
                // a blank quad with blank art of its size, as the editor leaves on a scene object that shows something
                go.AddComponent<MeshFilter>().sharedMesh = Quad(Cell - 2f);
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D((int)Cell - 2, (int)Cell - 2) };
            }
            var comp = go.GetComponent(concrete) ?? go.AddComponent(concrete);
            if (comp is Camera sceneCamera && Camera.main != null)
                sceneCamera.CopyFrom(Camera.main); // a scene's render camera views the same screen
            if (comp is TextMesh text)
                go.GetComponent<Renderer>().sharedMaterial = text.font.material; // as Unity's 3D Text object comes
            if (IsMouseResponder(concrete) && go.GetComponent<Collider>() == null)
                go.AddComponent<BoxCollider>();
            Fill(comp, go, depth + 1);
            return comp;
        }

        static Mesh Quad(float size)
        {
            float h = size / 2f;
            return new Mesh
            {
                name = "quad",
                vertices = new[] { new Vector3(-h, -h, 0f), new Vector3(h, -h, 0f), new Vector3(-h, h, 0f), new Vector3(h, h, 0f) },
                uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) },
                triangles = new[] { 0, 2, 1, 2, 3, 1 }
            };
        }

        // The first free cell of a grid over what the main camera sees (the 4:3 middle of it when there is no camera),
        // between the bottom band where the game puts its own return portals (a minigame's covers 150 pixels) and a
        // top band as high, the panels' (the in-game panel, the inventory: what the game keeps over its levels and
        // moves on its own, the in-game panel's buttons rising 100 pixels over its tip bar), so that no level's
        // placeholder comes under one of theirs; the cells of the middle square of Middle pixels come first: inside a
        // zoom's frame (the game's zooms are 600 pixels or more across, all but one), where a zoom keeps what it drags.
        static Vector3 Place(GameObject go, float z)
        {
            var cam = s_camera;
            Vector3 min = cam != null ? cam.ViewportToWorldPoint(Vector3.zero) : Vector3.zero;
            Vector3 max = cam != null ? cam.ViewportToWorldPoint(Vector3.one) : new Vector3(1024f, 768f, 0f);
            if (s_points.Count == 0 || s_view != max - min)
            {
                s_view = max - min;
                s_points.Clear();
                Vector3 middle = (min + max) / 2f, half = new Vector3(Mathf.Min(Middle, s_view.x), Mathf.Min(Middle, s_view.y), 0f) / 2f;
                Grid(middle - half, middle + half, Vector3.zero, Vector3.zero);
                Grid(min + new Vector3(0f, 150f, 0f), max - new Vector3(0f, 150f, 0f), middle - half, middle + half);
                s_band = s_points.Count;
                Grid(new Vector3(min.x, max.y - 150f, 0f), max, Vector3.zero, Vector3.zero);
            }
            int k = s_panel ? s_band : 0;
            while (k < s_cells.Count && s_cells[k] && k < s_points.Count - 1)
                k++;
            while (k >= s_cells.Count)
                s_cells.Add(null);
            s_cells[k] = go;
            return new Vector3(s_points[k].x, s_points[k].y, z);
        }

        // The cells of a grid over the rectangle min..max, less those inside skipMin..skipMax.
        static void Grid(Vector3 min, Vector3 max, Vector3 skipMin, Vector3 skipMax)
        {
            for (float y = min.y + Cell * 1.5f; y <= max.y - Cell * 1.5f; y += Cell)
                for (float x = min.x + Cell * 1.5f; x <= max.x - Cell * 1.5f; x += Cell)
                    if (!(x > skipMin.x && x < skipMax.x && y > skipMin.y && y < skipMax.y))
                        s_points.Add(new Vector3(x, y, 0f));
        }

        static bool IsMouseResponder(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == "MouseResponder")
                    return true;
            return false;
        }
    }
}
