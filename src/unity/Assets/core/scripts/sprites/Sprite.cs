/*
 * A textured quad that can play frame animations from a grid of cells in one texture, hit-test
 * against an optional precomputed map, and play a movie texture. Init picks a shader, installs the
 * texture and calls Resize, which sizes the mesh from the texture when no size is set and maps the
 * UVs to one cell. The frame property then moves the texture offset to the chosen cell. A
 * FrameChanger created by PlayAnimation or RewindAnimation supplies the next frame on each
 * DoUpdate. A texture can also be loaded lazily from a WebP path on Awake and Start.
 */
using System;


using UnityEngine;



public class Sprite : SpriteBase {

    private FrameChanger m_frameChanger;

    private bool m_hitTestBoundsOnly;



    [SerializeField] private string m_hdTexturePath;

    /// <summary>
    /// Path below "out/textures/" used by loadWebPTexture when the material has no texture yet.
    /// </summary>
    [SerializeField] private string m_webpTexturePath;



    // animation support

    [SerializeField] protected int m_colsCount = 1;

    /// <summary>
    /// Grid dimensions of the texture in cells; the setters keep both at 1 or more.
    /// </summary>
    [SerializeField] protected int m_rowsCount = 1;

    [SerializeField] protected int m_framesCount = 1;

    /// <summary>
    /// Cell index counted row by row from the top-left cell, kept in 0..rows*cols-1 by the frame
    /// setter.
    /// </summary>
    [SerializeField] protected int m_frame;

    /// <summary>
    /// Zero makes PlayAnimation refuse to start.
    /// </summary>
    [SerializeField] protected float m_FPS;

    /// <summary>
    /// Mode Start plays over all frames, and the direction RewindAnimation uses; None turns both
    /// off.
    /// </summary>
    [SerializeField] protected ChangeType m_autoPlayType = ChangeType.None;



    [SerializeField] protected TextAsset m_hitTestMapData;

    /// <summary>
    /// Built from m_hitTestMapData by _CheckTextureReadable; while null, AlphaTest accepts every
    /// hit.
    /// </summary>
    HitTestMap m_hitTestMap;



    public string hdTexturePath {

        get {

            return m_hdTexturePath;

        }

        set {

            m_hdTexturePath = value;

        }

    }



    public string webpTexturePath {

        get {

            return m_webpTexturePath;

        }

        set {

            m_webpTexturePath = value;

        }

    }



    public TextAsset hitTestMap { set { m_hitTestMapData = value; } }



    public void TEMP_RESAVE_FRAME_SIZE_INFO() {

        m_colsCount = colsCount;

        m_rowsCount = rowsCount;

    }



    public static Sprite Create(string name, Shader shader, Texture texture) {

        GameObject obj = new GameObject(name);

        Sprite spr = obj.AddComponent<Sprite>();

        spr.Init(shader, texture);

        return spr;

    }



    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 iSize) {

        // Hot spot defaults to the centre: a 64x32 size gives a hot spot of (32,16).
        return Create(name, shader, texture, iSize / 2, iSize);

    }



    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 iHotSpot, Vector2 iSize) {

        GameObject obj = new GameObject(name);

        Sprite spr = obj.AddComponent<Sprite>();

        // Size and hot spot are set before Init, so the Resize inside Init builds the mesh at this
        // size instead of the texture's.
        spr.hotSpot = iHotSpot;

        spr.width = iSize.x;

        spr.height = iSize.y;

        spr.Init(shader, texture);

        return spr;

    }



    public void Init(Shader shader, Texture texture) {

        // Falls back to the project sprite shader, then to the built-in unlit one, if either
        // lookup fails.
        if (shader == null) {

            shader = Shader.Find("vexillum/Sprites/Normal");

        }



        if (shader == null) {

            shader = Shader.Find("Unlit/Texture");

        }



        base.Init(shader);

        Renderer renderer_ = gameObject.GetComponent<MeshRenderer>();

        // Without a texture, only the renderer and material are set up; the mesh waits for a later
        // Resize.
        if (renderer_.sharedMaterial != null && texture != null) {

            renderer_.sharedMaterial.mainTexture = texture;

            _CheckTextureReadable();

            Resize();

        }

    }



    public override GameElement CloneElement() {

        return Clone();

    }



    public Sprite Clone() {

        // The clone sits beside this object with the same local transform. Init gives it its own
        // material from this shader and texture, so the colour is copied separately. The Resize
        // inside Init sizes from the texture; the last Resize rebuilds the mesh with the copied
        // size, hot spot and grid.
        GameObject go = new GameObject(name + "(clone)");

        go.transform.parent = transform.parent;

        go.transform.localPosition = transform.localPosition;

        go.transform.localScale = transform.localScale;

        go.transform.localRotation = transform.localRotation;



        Sprite spr = go.AddComponent<Sprite>();

        spr.Init(material.shader, texture);

        spr.material.color = material.color;

        spr.width = width;

        spr.height = height;

        spr.hotSpot = hotSpot;

        spr.framesCount = framesCount;

        spr.frame = frame;

        spr.FPS = FPS;

        spr.gameObject.layer = gameObject.layer;

        spr.autoPlayType = autoPlayType;

        spr.opacity = opacity;

        spr.rowsCount = rowsCount;

        spr.colsCount = colsCount;

        spr.m_webpTexturePath = m_webpTexturePath;

        spr.Resize();

        return spr;

    }



    public virtual void Start() {

        loadWebPTexture();

        _CheckTextureReadable();



        // Autoplay covers the full frame range; autostart true keeps the current frame when a
        // FrameChanger already exists.
        if (m_autoPlayType != ChangeType.None) {

            PlayAnimation(m_autoPlayType, 0, framesCount - 1, true);

        }

    }



    public virtual void Awake()

    {

        base.Awake();

        loadWebPTexture();

    }



    /// <summary>
    /// Rebuilds m_hitTestMap from the serialized bytes when any are assigned; with none, the
    /// previous map stays.
    /// </summary>
    protected void _CheckTextureReadable () {

        if (m_hitTestMapData != null) {

            m_hitTestMap = new HitTestMap(m_hitTestMapData.bytes);

        }

    }



    public Texture texture {

        get {

            return material != null ? material.mainTexture : null;

        }

        set {

            // Null and unchanged values are ignored. A new texture re-runs Resize, which keeps a
            // non-zero width and height and only fills zero ones from the texture, then reloads
            // the hit-test map.
            if (material.mainTexture != value) {

                if (value != null) {

                    material.mainTexture = value;

                    Resize();

                    _CheckTextureReadable();

                }

            }

        }

    }



    protected void loadWebPTexture()

    {

        // Loads only when original textures aren't forced, a material exists, it has no texture
        // yet and a path is set.
        if (!UseOriginalTexture && material != null && material.mainTexture == null && (m_webpTexturePath != null) && m_webpTexturePath.Length > 0) {

            changeTexture(WebPTexturesCache.GetTexture("out/textures/" + m_webpTexturePath));

        }

    }



    /// <summary>
    /// Unlike the texture setter, accepts null and swaps the texture without Resize or reloading
    /// the hit-test map.
    /// </summary>
    public void changeTexture(Texture texture) {

        if (material != null) {

            material.mainTexture = texture;

        }

    }



    public void resetTexture() {

        if (material != null) {

            material.mainTexture = null;

        }

    }



    public int rowsCount {

        get {

            return m_rowsCount;

        }

        set {

            int oldValueRows = rowsCount;

            // Values below 1 become 1, e.g. 0 gives 1; the UVs are recomputed only when the stored
            // value really changes.
            int newValueRows = value < 1 ? 1 : value;

            if (m_rowsCount != newValueRows) {

                m_rowsCount = newValueRows;

            }



            if (m_rowsCount != oldValueRows)

            {

                ResizeUV();

            }

        }

    }



    public int colsCount {

        get {

            return m_colsCount;

        }

        set {

            int oldValueCols = m_colsCount;

            int newValueCols = value < 1 ? 1 : value;



            if (m_colsCount != newValueCols)

            {

                m_colsCount = newValueCols;

            }



            if (m_colsCount != oldValueCols)

            {

                ResizeUV();

            }

        }

    }



    public void FitToFrame() {

        if (texture != null) {

            // Integer division: a 256-pixel-wide texture with 3 columns gives a width of 85.
            width = texture.width / colsCount;

            height = texture.height / rowsCount;

        }

    }



    public int framesCount {

        get {

            return m_framesCount;

        }

        set {

            int maxFrames = rowsCount * colsCount;

            m_framesCount = m_framesCount > maxFrames ? maxFrames : value;

            // Any result below 1 is raised to 1.
            if (m_framesCount < 1) {

                m_framesCount = 1;

            }

        }

    }



    public float FPS {

        get {

            return m_FPS;

        }

        set {

            m_FPS = value;

        }

    }



    public ChangeType autoPlayType {

        get {

            return m_autoPlayType;

        }

        set {

            m_autoPlayType = value;

        }

    }



    public FrameChanger PlayAnimation(ChangeType type)  {

        return PlayAnimation(type, 0, framesCount - 1);

    }



    public FrameChanger PlayAnimation(ChangeType type, int startFrame, int endFrame, bool autostart = false) {

        // Returns null for single-frame sprites or zero FPS, leaving any existing changer
        // untouched.
        if (framesCount < 2 || FPS == 0) {

            return null;

        }



        // EndToStart modes begin on endFrame, others on startFrame; an autostart with a changer
        // already present keeps the current frame.
        if (!autostart || m_frameChanger == null) {

            frame = type == ChangeType.EndToStart || type == ChangeType.EndToStartCycled ?

                endFrame : startFrame;

        }



        if (m_frameChanger == null) {

            m_frameChanger = new FrameChanger();

        }



        // onFinish is cleared on every call, so a callback must be attached to the returned
        // changer afterwards.
        m_frameChanger.onFinish = null;

        m_frameChanger.fps = FPS;

        m_frameChanger.mode = type;

        m_frameChanger.startFrame = startFrame;

        m_frameChanger.endFrame = endFrame;

        m_frameChanger.Play();



        return m_frameChanger;

    }



    public void StopAnimation() {

        if (m_frameChanger != null) {

            m_frameChanger.Stop();

        }

    }



    public void RewindAnimation(float time) {

        if (framesCount > 1 && autoPlayType != ChangeType.None) {

            if (m_frameChanger == null) {

                m_frameChanger = new FrameChanger();

            }



            // Example at 10 FPS: time 0.37 gives 3 whole frames and 0.07 s carried into the
            // changer. With 8 frames, an EndToStart mode lands on frame 8-3-1=4. Counts beyond the
            // grid wrap in the frame setter.
            int intFrames = (int)(time * FPS);

            float extraTime = time - intFrames / FPS;



            frame = autoPlayType == ChangeType.EndToStart || autoPlayType == ChangeType.EndToStartCycled ?

        framesCount - intFrames - 1 : intFrames;



            m_frameChanger.RewindExtraTime(extraTime);

        }

    }



    public int frame {

        get {

            return m_frame;

        }

        set {

            // Ignored when unchanged, when there is no mesh yet, or when the grid has one cell.
            if (value == m_frame) {

                return;

            }

            MeshFilter meshFilter = this.GetComponent(typeof(MeshFilter)) as MeshFilter;

            if (meshFilter == null || meshFilter.sharedMesh == null) {

                return;

            }



            int rows = rowsCount;

            int cols = colsCount;

            int totalCells = rows * cols;



            if (rows <= 1 && cols <= 1) {

                return;

            }



            // Wraps into range both ways: on a 2x3 grid, 7 becomes 1 and -1 becomes 5.
            m_frame = value;

            m_frame = m_frame % totalCells;

            if (m_frame < 0) {

                m_frame += totalCells;

            }



            ScrollUV();

        }

    }



    public override void Resize() {

        if (texture == null) {

            return;

        }



        if (m_width == 0) {

            m_width = texture.width;

        }



        if (m_height == 0) {

            m_height = texture.height;

        }



        base.Resize();

        ResizeUV();

    }



    public void ResizeUV() {

        MeshFilter meshFilter = this.GetComponent(typeof(MeshFilter)) as MeshFilter;

        if (meshFilter == null) {

            return;

        }



        // Maps the quad to the top-left cell, with corners in the order of the vertices built by
        // SpriteBase.Resize. With 4 columns and 2 rows the UVs span x 0..0.25 and y 0.5..1. Other
        // cells are reached through ScrollUV's texture offset, not by changing these UVs.
        float w = 1.0f / colsCount;

        float h = 1.0f / rowsCount;

        meshFilter.sharedMesh.uv = new Vector2[] {

            new Vector2(0, 1 - h),

            new Vector2(0, 1),

            new Vector2(w, 1),

            new Vector2(w, 1 - h)

        };



    }



    public void ScrollUV() {

        int cols = colsCount;

        int rows = rowsCount;

        // Example with 4 columns, 2 rows and frame 5: column 1 gives x 0.25, row 1 gives y 0.5,
        // and the offset (0.25,-0.5) shifts the UVs onto the bottom row.
        float offsetX = cols > 1 ? (float)(m_frame % cols) / cols : 0;

        float offsetY = rows > 1 && cols > 0 ? (float)(m_frame / cols) / rows : 0;

        material.SetTextureOffset("_MainTex", new Vector2(offsetX, -offsetY));

    }



    public bool hitTestBoundsOnly {

        get {

            return m_hitTestBoundsOnly;

        }

        set {

            m_hitTestBoundsOnly = value;

        }

    }



    public override bool HitTest(RaycastHit hit) {

        // Invisible sprites never hit; bounds-only sprites accept any hit on the collider;
        // otherwise the hit map decides.
        if (!visible) {

            return false;

        }



        if (m_hitTestBoundsOnly) {

            return true;

        }



        return AlphaTest(hit.textureCoord, 0);

    }



    public bool AlphaTest(Vector2 textureCoord, float alphaThreshold) {

        if (m_hitTestMap != null)

        {

            return m_hitTestMap.hitTest(textureCoord);

        }



        return true;

    }



    public void DrawAlphaTestRegion() {

        if (m_hitTestMap == null) return;



        MeshFilter meshFilter = this.GetComponent(typeof(MeshFilter)) as MeshFilter;

        if (meshFilter == null || meshFilter.sharedMesh == null) {

            return;

        }



        // Pixel rectangle of the hit map covered by the mesh UVs.
        int w = (int)(meshFilter.sharedMesh.uv [0].x * m_hitTestMap.width);

        int w2 = (int)(meshFilter.sharedMesh.uv [2].x * m_hitTestMap.width);

        int h = (int)(meshFilter.sharedMesh.uv [0].y * m_hitTestMap.height);

        int h2 = (int)(meshFilter.sharedMesh.uv [1].y * m_hitTestMap.height);

        float x = transform.position.x;

        float y = transform.position.y;

        float reg_left = m_hotSpot.x;

        float reg_right = m_width - m_hotSpot.x;

        float reg_top = m_hotSpot.y;

        float reg_bottom = m_height - m_hotSpot.y;

        DrawingUtilities.colorMaterial.SetPass(0);



        GL.Begin(GL.LINES);



        GL.Color(Color.green);



        // Outlines the quad around the transform position, using the hot spot as the offset to its
        // edges.
        GL.Vertex3(x - reg_left, y - reg_top, -9999);

        GL.Vertex3(x - reg_left, y + reg_bottom, -9999);



        GL.Vertex3(x + reg_right, y - reg_top, -9999);

        GL.Vertex3(x + reg_right, y + reg_bottom, -9999);



        GL.Vertex3(x - reg_left, y - reg_top, -9999);

        GL.Vertex3(x + reg_right, y - reg_top, -9999);



        GL.Vertex3(x - reg_left, y + reg_bottom, -9999);

        GL.Vertex3(x + reg_right, y + reg_bottom, -9999);



        GL.End();



        GL.Begin(GL.LINES);

        // Samples every second pixel in each direction and draws a one-unit vertical tick at each
        // hit, placed from the quad corner at (x - hotSpot.x, y - hotSpot.y).
        for (int curW = w; curW < w2; curW += 2) {

            for (int curH = h; curH < h2; curH += 2) {

                if (m_hitTestMap.hitTest(curW, curH)) {

                    float x1 = x - reg_left + curW - w;

                    float y1 = y - reg_top + curH - h;

                    GL.Vertex3(x1, y1, -9999);

                    GL.Vertex3(x1, y1 + 1, -9999);



                }



            }

        }



        GL.End();

    }



    public void OnRenderObject() {

        bool DRAW_ALPHA_TEST_REGION = false;

        // With the local flag on, the region is drawn only while the mouse is over and pressed on
        // a sprite under a HiddenObjectScene root, skipping layer and background objects.
        if (DRAW_ALPHA_TEST_REGION) {

            if (name.Contains("layer") || name == "background") return;

            if (m_mouseOver && m_mouseDown) {

                if (transform.root.gameObject.GetComponent<HiddenObjectScene>() != null) {

                    DrawAlphaTestRegion();

                }

            }

        }

    }



    public override void DoUpdate(float timeDelta) {

        base.DoUpdate(timeDelta);



        // Frame animation advances only while the sprite is visible, so hidden sprites hold their
        // frame.
        if (m_frameChanger != null && visible) {

            frame = m_frameChanger.DoUpdate(frame, timeDelta);

        }

    }



    protected virtual void OnDestroy() {

    }



    private void OnDrawGizmos() {

    }



    protected MovieTexture m_movie;

    protected bool m_videoWasPlayingOnFreeze;



    public MovieTexture movie

    {

        get

        {

            // Caches the material texture once it is a MovieTexture; any other texture leaves the
            // cache empty and is checked again on the next read.
            if (m_movie != null)

            {

                return m_movie;

            }

            if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null)

            {

                m_movie = renderer.sharedMaterial.mainTexture as MovieTexture;

            }



            return m_movie;

        }

    }



    public void PlayVideo(bool cyclic)

    {

        // The movie getter fills m_movie, so the field is set whenever this check passes.
        if (movie != null)

        {

            m_movie.loop = cyclic;

            m_movie.Play();

        }

    }



    public void PauseVideo()

    {

        if (movie != null)

        {

            m_movie.Pause();

        }

    }



    public void StopVideo()

    {

        if (movie != null)

        {

            m_movie.Stop();

        }

    }



    public override void OnFreeze()

    {

        base.OnFreeze();

        if (movie != null)

        {

            // Remembers whether the movie was playing, so OnUnFreeze resumes only videos that the
            // freeze paused.
            m_videoWasPlayingOnFreeze = m_movie.isPlaying;

            if (m_videoWasPlayingOnFreeze)

            {

                m_movie.Pause();

            }

        }

    }



    public override void OnUnFreeze()

    {

        base.OnUnFreeze();

        if (movie != null && m_videoWasPlayingOnFreeze)

        {

            m_movie.Play();

        }

    }

}
