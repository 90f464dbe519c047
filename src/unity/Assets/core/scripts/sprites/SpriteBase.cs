/*
 * Holds the geometry of a sprite quad: its size, its hot spot (the point of the quad placed at the
 * transform origin) and its material. Init makes sure a MeshRenderer and a material exist. Resize
 * then builds a four-vertex mesh from the size and hot spot and, unless told not to, attaches it
 * to a MeshCollider for hit tests. The size and hot-spot setters only store values, so Resize must
 * run afterwards for the mesh to change.
 */
using UnityEngine;



public class SpriteBase : GameElement {

    public float m_width;

    public float m_height;

    public Vector2 m_hotSpot;

    public bool m_omitColliderAutoCreation = false;



    [SerializeField] bool m_disableFrustrumCulling;

    [SerializeField] private bool m_useOriginalTextureInCompressedMode;



    /// <summary>
    /// A material is created only when the renderer has none, starting white; otherwise the shader
    /// is swapped on the existing shared material, which affects every renderer sharing it.
    /// </summary>
    public virtual void Init(Shader shader) {

        Renderer renderer_ = this.gameObject.GetComponent<MeshRenderer>();

        if (renderer_ == null) {

            renderer_ = gameObject.AddComponent<MeshRenderer>();

            renderer_.castShadows = false;

            renderer_.receiveShadows = false;

        }



        if (shader != null) {

            if (renderer_.sharedMaterial == null) {

                renderer_.sharedMaterial = new Material(shader);

                renderer_.sharedMaterial.color = Color.white;

            }

            else {

                renderer_.sharedMaterial.shader = shader;

            }

        }

    }



    public Material material {

        get {

            return renderer != null ? renderer.sharedMaterial : null;

        }

    }



    public Shader shader {

        get {

            return material.shader;

        }

        set {

            // Null and unchanged shaders are ignored.
            if (material.shader == value || value == null) {

                return;

            }

            material.shader = value;

        }

    }



    public Color color {

        get {

            return material.color;

        }

        set {

            material.color = value;

        }

    }



    public float width {

        get {

            return m_width;

        }

        set {

            m_width = value;

        }

    }



    public float height {

        get {

            return m_height;

        }

        set {

            m_height = value;

        }

    }



    public Vector2 size {

        get {

            return new Vector2(m_width, m_height);

        }

        set {

            m_width = value.x;

            m_height = value.y;

        }

    }



    public Vector2 hotSpot {

        get {

            return m_hotSpot;

        }

        set {

            m_hotSpot = value;

        }

    }



    public bool omitColliderAutoCreation {

        set {

            m_omitColliderAutoCreation = value;

        }

    }



    public bool disableFrustrumCulling {

        set {

            m_disableFrustrumCulling = value;

        }

     }



    public virtual void Resize() {

        MeshFilter meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;

        if (meshFilter == null) {

            meshFilter = this.gameObject.AddComponent<MeshFilter>();

        }

        if (meshFilter.sharedMesh == null) {

            meshFilter.sharedMesh = new Mesh();

            meshFilter.sharedMesh.name = name + "Mesh";

        }

        meshFilter.sharedMesh.Clear();

        meshFilter.sharedMesh.subMeshCount = 1;



        float halfW = m_width * 0.5f;

        float halfH = m_height * 0.5f;



        // Corners run bottom-left, top-left, top-right, bottom-right relative to the hot spot.
        // Width 100, height 50 and hot spot (50,25) give (-50,-25), (-50,25), (50,25) and
        // (50,-25).
        meshFilter.sharedMesh.vertices = new Vector3[] {

            new Vector3(-m_hotSpot.x,  -m_hotSpot.y, 0.0f),

            new Vector3(-m_hotSpot.x,  halfH * 2 - m_hotSpot.y, 0.0f),

            new Vector3(halfW * 2 - m_hotSpot.x,  halfH * 2 - m_hotSpot.y, 0.0f),

            new Vector3(halfW * 2 - m_hotSpot.x,  - m_hotSpot.y, 0.0f),

        };



        // Two triangles, 0-1-2 and 2-3-0, cover the quad.
        meshFilter.sharedMesh.triangles = new int[] {

        0, 1, 2, 2, 3, 0

    };

        meshFilter.sharedMesh.RecalculateBounds();

        Bounds newBounds = meshFilter.sharedMesh.bounds;

        // The bounds keep the mesh's size but are centred on the origin; with culling disabled
        // they grow to 10000 on each axis so the quad stays inside the view frustum test.
        newBounds.center = Vector3.zero;

        if (m_disableFrustrumCulling) {

            newBounds.size = new Vector3(10000, 10000, 10000);

        }

        meshFilter.sharedMesh.bounds = newBounds;



        if (!m_omitColliderAutoCreation) {

            Collider collider_ = this.gameObject.GetComponent<Collider>();

            if (collider_ == null) {

                MeshCollider meshCollider = this.gameObject.AddComponent<MeshCollider>();

                meshCollider.sharedMesh = meshFilter.sharedMesh;

            }

            else {

                // Assign mesh to collider for "hit test"

                MeshCollider meshCollider = collider_ as MeshCollider;

                // Clearing before reassigning makes the collider take the rebuilt vertices of the
                // same Mesh object; colliders other than MeshCollider are left unchanged.
                if (meshCollider) {

                    meshCollider.sharedMesh = null;

                    meshCollider.sharedMesh = meshFilter.sharedMesh;

                }

            }

        }

    }



    public void ChangeHotSpot(Vector3 newHotSpot) {

        Vector2 oldHotSpot = hotSpot;

        hotSpot = newHotSpot;

        // Moves the transform by the world-space distance between the new and old hot spot, so the
        // image stays where it was while the origin moves to the new point; the z of the argument
        // is dropped.
        transform.position += transform.TransformPoint(hotSpot) - transform.TransformPoint(oldHotSpot);

        Resize();

    }



    public void HotSpotToCenter() {

        ChangeHotSpot(new Vector2(width / 2, height / 2));

    }



    /// <summary>
    /// When set, loadWebPTexture skips loading the WebP texture.
    /// </summary>
    public bool UseOriginalTexture

    {

        get

        {

            return m_useOriginalTextureInCompressedMode;

        }

    }

}
