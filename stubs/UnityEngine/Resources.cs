// Stand-in for the Unity engine: Resources. A file of that path under the game's Resources folder (copied beside
// the build as Resources/) is loaded; missing art, sounds and movies are blank placeholders named after the path,
// and a missing prefab that the scene values name by its path is a blank object carrying the script they give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            string full = Path.Combine(root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".cs") && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (path == null)
                return null;
            string key = path + "|" + (type != null ? type.Name : "");
            if (s_loaded.TryGetValue(key, out var cached) && cached)
                return cached;
            string file = FindFile(path);
            // A path with no file gives a prefab that the scene values name, or else a blank
            // placeholder of the asked or guessed type, unlike Unity, which returns null for a
            // missing asset. This stub still gives null for a TextAsset or for a type it cannot
            // make.
            Object result = file != null ? FromFile(file, type)
                : (type == null || type.IsAssignableFrom(typeof(GameObject))) && SceneBuilder.Prefab(path) is GameObject prefab ? prefab
                : Placeholder(path, type ?? GuessType(path));
            if (result != null)
            {
                result.name = Path.GetFileName(path);
                s_loaded[key] = result;
            }
            return result;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(root, path);
            var result = new List<Object>();
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    if (!f.EndsWith(".cs") && !f.EndsWith(".meta"))
                    {
                        var o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type);
                        if (o != null && type.IsInstanceOfType(o))
                            result.Add(o);
                    }
            return result.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var result = s_loaded.Values.Where(o => o && type.IsInstanceOfType(o)).Distinct().ToList();
            result.AddRange(Engine.FindObjects(type, true));
            return result.ToArray();
        }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the asset's memory. The asset stays
        /// in the cache here and is still returned by later loads.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Unloads nothing in this stub, unlike Unity, which unloads the assets that nothing
        /// references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static readonly string[] s_textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".ini", ".html", ".htm", ".yaml" };

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (s_textExtensions.Contains(ext) || type == typeof(TextAsset))
            {
                var bytes = File.ReadAllBytes(file);
                var asset = new TextAsset { bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') };
                return type == null || type.IsInstanceOfType(asset) ? asset : null;
            }
            var placeholder = Placeholder(file, type ?? GuessType(file));
            if (placeholder is Texture2D tex)
                tex.LoadImage(File.ReadAllBytes(file));
            return placeholder;
        }

        /// <summary>What an untyped Load of a missing file stands for, told by the folders its path names.</summary>
        static Type GuessType(string path)
        {
            string p = path.ToLowerInvariant();
            if (p.Contains("page_"))
                return typeof(GameObject); // the pages of the book and of the diary are prefabs
            if (p.Contains("font"))
                return typeof(Font);
            if (p.Contains("sound") || p.Contains("music") || p.Contains("voice") || p.Contains("audio") || p.Contains("sfx") || p.Contains("internoise"))
                return typeof(AudioClip);
            if (p.Contains("particle") || p.Contains("prefab") || p.Contains("diary/"))
                return typeof(GameObject);
            if (p.Contains("movie") || p.Contains("video"))
                return typeof(MovieTexture);
            return typeof(Texture2D);
        }

        /// <summary>A blank asset of that type, as the scene builder also makes for a serialised field.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            Object o;
            if (type == typeof(TextAsset))
                return null;
            if (type == typeof(GameObject))
            {
                bool was = Engine.building;
                Engine.building = true;
                var go = new GameObject(name);
                Engine.building = was;
                Engine.RemoveRoot(go.transform);
                return go;
            }
            if (type == typeof(Material))
                o = new Material(Shader.Find("Diffuse"));
            else if (type == typeof(Shader))
                o = Shader.Find(name);
            else if (type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Object))
                o = new Texture2D(64, 64);
            else if (type == typeof(RenderTexture))
                o = new RenderTexture(64, 64, 0);
            else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                o = (Object)Activator.CreateInstance(type);
            else
                return null;
            o.name = Path.GetFileName(name);
            return o;
        }
    }
}
