// Stand-in for the Unity engine: cameras, colliders and raycasts against the colliders' bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's camera, layer names, colliders and raycasts. A collider's local bounds are
    /// turned into a world-space axis-aligned box, and rays are tested against that box with a slab
    /// test. A single Raycast keeps the nearest of the hits from RaycastAll, which checks every
    /// collider the engine finds whose layer bit is in the mask.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float m_aspect = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
        public float far { get { return farClipPlane; } set { farClipPlane = value; } }
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : pixelWidth / (float)pixelHeight; }
            set { m_aspect = value; }
        }
        public void ResetAspect() { m_aspect = -1f; }
        public int pixelWidth { get { return (int)(TargetWidth * rect.width); } }
        public int pixelHeight { get { return (int)(TargetHeight * rect.height); } }
        public Rect pixelRect { get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, pixelWidth, pixelHeight); } }
        int TargetWidth { get { return targetTexture != null ? targetTexture.width : UnityEngine.Screen.width; } }
        int TargetHeight { get { return targetTexture != null ? targetTexture.height : UnityEngine.Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindObjects(typeof(Camera), false))
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }
        public static Camera current { get; internal set; }
        public static Camera[] allCameras
        {
            get { return Engine.FindObjects(typeof(Camera), false).ConvertAll(o => (Camera)o).FindAll(c => c.enabled).ToArray(); }
        }

        /// <summary>
        /// Empty in this stub, while Unity renders the camera's view on the spot.
        /// </summary>
        public void Render() { }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            cullingMask = other.cullingMask;
            rect = other.rect;
            targetTexture = other.targetTexture;
            m_aspect = other.m_aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // viewport (0..1, 0..1, distance) <-> world
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            var local = new Vector3((v.x * 2f - 1f) * halfW, (v.y * 2f - 1f) * halfH, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float halfH = orthographic ? orthographicSize : local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            if (halfH == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            var r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic)
            {
                var origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }

    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        /// <summary>Built-in layers by their Unity numbers; a project layer gets the next free number from 8 when first named.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = s_names.IndexOf(layerName);
            if (i >= 0)
                return i;
            // Unity gives -1 for any name not set up as a layer, whereas this stub registers it.
            if (string.IsNullOrEmpty(layerName) || s_names.Count >= 32)
                return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Count ? s_names[layer] : ""; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return Physics.WorldBounds(transform, LocalBounds()); } }
        internal virtual Bounds? LocalBounds() { return null; }

        /// <summary>
        /// Tests only the world-space box around the collider, so a sphere or mesh is hit as its
        /// bounding box, while Unity tests the collider's real shape.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var local = LocalBounds();
            if (!local.HasValue || !enabled)
                return false;
            var b = bounds;
            if (!Physics.Intersect(b, ray, out float dist) || dist > maxDistance)
                return false;
            var p = ray.GetPoint(dist);
            var size = b.size;
            // normal is the reversed ray direction, and textureCoord is the hit's place across the
            // box in x and y. Unity gives the surface normal, and a zero textureCoord for any
            // collider that is not a MeshCollider.
            hitInfo = new RaycastHit
            {
                point = p,
                distance = dist,
                normal = -ray.direction,
                collider = this,
                textureCoord = new Vector2(size.x > 0f ? (p.x - b.min.x) / size.x : 0.5f, size.y > 0f ? (p.y - b.min.y) / size.y : 0.5f)
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            var mf = go.GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0)
            {
                center = mf.sharedMesh.bounds.center;
                size = mf.sharedMesh.bounds.size;
            }
        }
        internal override Bounds? LocalBounds() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds? LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            var mf = go.GetComponent<MeshFilter>();
            if (mf != null)
                sharedMesh = mf.sharedMesh;
        }
        internal override Bounds? LocalBounds() { return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds : (Bounds?)null; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        internal static Bounds WorldBounds(Transform t, Bounds? local)
        {
            if (!local.HasValue)
                return new Bounds(t.position, Vector3.zero);
            var m = t.localToWorldMatrix;
            var l = local.Value;
            var b = new Bounds(m.MultiplyPoint3x4(l.min), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? l.min.x : l.max.x, (i & 2) == 0 ? l.min.y : l.max.y, (i & 4) == 0 ? l.min.z : l.max.z)));
            return b;
        }

        // Slab test; a box thin along the ray still counts when the ray passes within it.
        internal static bool Intersect(Bounds b, Ray ray, out float distance)
        {
            distance = 0f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float o = ray.origin[a], d = ray.direction[a], lo = b.min[a], hi = b.max[a];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax)
                    return false;
            }
            if (tmax < 0f)
                return false;
            distance = Mathf.Max(tmin, 0f);
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray.origin, ray.direction, distance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Engine.FindObjects(typeof(Collider), false))
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out var hit, distance))
                    hits.Add(hit);
            return hits.ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (var h in RaycastAll(origin, direction, distance, layerMask))
                if (!any || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    any = true;
                }
            return any;
        }
        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out RaycastHit _, distance, layerMask);
        }
    }
}
