// Stand-in for the Unity engine: WWW (only file:// addresses are read; there is no network here) and Profiler.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path != null && File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = path == null ? "no network here" : "Couldn't open file " + path;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : ""; } }
        public MovieTexture movie { get { return bytes != null ? new MovieTexture { name = Path.GetFileNameWithoutExtension(url) } : null; } }
    }

    public static class Profiler
    {
        /// <summary>Bytes the object's data takes: a texture's pixels at four bytes each, else nothing counted.</summary>
        public static int GetRuntimeMemorySize(Object o)
        {
            var tex = o as Texture;
            return tex != null ? tex.width * tex.height * 4 : 0;
        }
    }
}
