// Stand-in for the Unity engine: renderers, meshes, materials, textures, text and the other assets.
// Nothing is drawn: these hold the values the game sets and reads, and blank pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name. Unity instead returns null when no
        /// shader of that name exists, so a misspelt name fails here only later, if at all.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        /// <summary>
        /// Takes the id from string.GetHashCode, so two different names can share an id. Unity
        /// gives each property name its own id.
        /// </summary>
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            foreach (var kv in source.m_props)
                m_props[kv.Key] = kv.Value;
        }
        /// <summary>
        /// Treats the whole string as a shader name and leaves the material's name unset. Unity's
        /// constructor instead compiles the string as shader source.
        /// </summary>
        public Material(string contents) { shader = Shader.Find(contents); }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public int passCount { get { return 1; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string key, T def) { return m_props.TryGetValue(key, out var v) && v is T t ? t : def; }
        /// <summary>
        /// Always true. Unity returns false when the material's shader lacks the property.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_props[name] = (float)value; }
        public void SetVector(string name, Vector4 value) { m_props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }
        public void SetTexture(string name, Texture value) { m_props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void CopyPropertiesFromMaterial(Material m)
        {
            foreach (var kv in m.m_props)
                m_props[kv.Key] = kv.Value;
        }
        public bool SetPass(int pass) { return true; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        /// <summary>
        /// Always IntPtr.Zero. Unity returns the texture's native graphics handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
        public int GetNativeTextureID() { return GetInstanceID(); }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_pixels = new Color[Math.Max(0, width * height)];
        }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels.Length > 0 ? m_pixels[y * width + x] : Color.clear;
        }
        /// <summary>
        /// Truncates u and v to a single pixel and does not blend its neighbours, as Unity does.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                m_pixels[y * width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        public Color32[] GetPixels32()
        {
            var r = new Color32[m_pixels.Length];
            for (int i = 0; i < r.Length; i++)
                r[i] = m_pixels[i];
            return r;
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            m_pixels = new Color[w * h];
            return true;
        }
        public bool Resize(int w, int h, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(w, h); }
        /// <summary>
        /// Does nothing, so the pixels stay as they were. Unity copies them from the active render
        /// target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public bool LoadImage(byte[] data)
        {
            // Reads the size from a PNG header; the pixels stay blank (nothing is decoded or drawn here).
            if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19],
                       (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new byte[13];
                WriteBE(ihdr, 0, width);
                WriteBE(ihdr, 4, height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                Chunk(ms, "IHDR", ihdr);
                var raw = new MemoryStream();
                for (int y = height - 1; y >= 0; y--)
                {
                    raw.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = m_pixels[y * width + x];
                        raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                    }
                }
                var z = new MemoryStream();
                using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
                    raw.WriteTo(zs);
                Chunk(ms, "IDAT", z.ToArray());
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        static void WriteBE(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            WriteBE(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool useMipMap { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public void DiscardContents() { }
        /// <summary>
        /// Makes a new texture on every call, and ReleaseTemporary ignores it. Unity reuses
        /// textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    /// <summary>A movie: on the stand-in it plays for its length and draws nothing.</summary>
    public class MovieTexture : Texture
    {
        float m_startedAt = -1f;
        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return m_startedAt >= 0f && (loop || Time.time - m_startedAt < duration); } }
        public void Play() { m_startedAt = Time.time; }
        public void Stop() { m_startedAt = -1f; }
        /// <summary>
        /// Clears the start time just as Stop does, so a later Play starts over from the beginning.
        /// Unity resumes from the paused point.
        /// </summary>
        public void Pause() { m_startedAt = -1f; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { text = ""; bytes = new byte[0]; }
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
        public override string ToString() { return text; }
    }

    public class Font : Object
    {
        public Material material { get; set; } = new Material(Shader.Find("GUI/Text Shader"));
        public bool dynamic { get { return true; } }
        public bool HasCharacter(char c) { return true; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        // Unity's built-in font, which a new text mesh starts with.
        static Font s_builtinFont;

        public string text { get; set; } = "";
        public Font font { get; set; } = s_builtinFont ?? (s_builtinFont = new Font { name = "Arial" });
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return m_vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (var v in m_vertices)
                b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Fills the normals with zero vectors. Unity works them out from the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[m_vertices.Length]; }
        public void Optimize() { }
        public void MarkDynamic() { }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Leaves normals, uv2 and colors32 as they were, and does not reset subMeshCount. Unity's
        /// Clear empties all vertex data.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            bounds = new Bounds();
        }
        /// <summary>
        /// Ignores submesh and replaces the one triangle list. Unity keeps a separate list for each
        /// submesh.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
        public int[] GetTriangles(int submesh) { return triangles; }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
        public Mesh mesh
        {
            get { return m_mesh ?? (m_mesh = new Mesh()); }
            set { m_mesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { m_materials = new[] { value }; m_instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value ?? new Material[0]; m_instanced = false; } }
        public Material material
        {
            get
            {
                if (m_materials.Length == 0 || m_materials[0] == null)
                    m_materials = new[] { new Material(Shader.Find("Diffuse")) }; // Unity's default material
                else if (!m_instanced)
                    m_materials[0] = new Material(m_materials[0]);
                m_instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_instanced = true; }
        }
        /// <summary>
        /// Hands back copies of the shared materials without instancing them. Unity's materials
        /// property gives each renderer its own material copies, as the material getter above does
        /// for the first slot.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public virtual Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                return Physics.WorldBounds(transform, local);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace { get; set; } = true;
        public void SetVertexCount(int count) { }
        public void SetPosition(int index, Vector3 position) { }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public int cullingMask { get; set; } = -1;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
    }

    /// <summary>Unity's state-machine animator: holds the parameters the game sets.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetBool(string name, bool value) { m_params[name] = value; }
        public bool GetBool(string name) { return m_params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_params[name] = value; }
        public float GetFloat(string name) { return m_params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { return m_params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { m_params[name] = true; }
        public void ResetTrigger(string name) { m_params.Remove(name); }
        /// <summary>
        /// Only records the state name under the parameter key "state". No state runs, and a
        /// parameter the game itself names "state" would be overwritten.
        /// </summary>
        public void Play(string stateName) { m_params["state"] = stateName; }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        public const int QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void IssuePluginEvent(int eventID) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing into dest. Unity draws source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }
}
