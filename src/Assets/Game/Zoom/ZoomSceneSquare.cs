/*
 * Draws the zoom content through its own orthographic camera into a render texture, which a root
 * sprite of the same pixel size then shows on screen. Awake moves the child Sprites and TextMeshes
 * to layer 20, and the camera culls only that layer. The window size comes from zoomSize, which
 * subclasses override; they also set offset before calling this Awake. isPointInside tests the
 * same rectangle, so clicks inside the window do not close it.
 */
using UnityEngine;
using Actions;

public class ZoomSceneSquare : ZoomScene
{
    RenderTexture m_renderTexture;

    protected Point m_zoomSize = new Point(640, 480);

    public override void Awake()
    {
        base.Awake();

        // Read after base.Awake, so the subclass's override decides the size.
        m_zoomSize = zoomSize;

        // Only children that exist at this point are moved to layer 20; objects added later are
        // not drawn by the zoom camera.
        Sprite[] sprites = GetComponentsInChildren<Sprite>();
        foreach (Sprite sprite in sprites)
        {
            sprite.gameObject.layer = 20;
        }

        TextMesh[] textes = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh text in textes)
        {
            text.gameObject.layer = 20;
        }

        GameObject zoom_cam = new GameObject("zoom_cam");
        zoom_cam.transform.parent = transform;

        Camera cam = zoom_cam.AddComponent<Camera>();
        cam.orthographic = true;

        // Half the height, so one world unit maps to one texture pixel: 480 gives a size of 240,
        // and with aspect 640/480 the view is 640 units wide.
        cam.orthographicSize = m_zoomSize.y / 2;

        cam.transform.position = new Vector3(App.ScreenWidth / 2 + offset.x, App.ScreenHeight / 2, -999);
        cam.far = 11000;

        // Only depth is cleared, and depth -10 makes this camera render before cameras with a
        // higher depth.
        cam.clearFlags = CameraClearFlags.Depth;
        cam.cullingMask = 1 << 20;
        cam.depth = -10;

        m_renderTexture = new RenderTexture(m_zoomSize.x, m_zoomSize.y, 24);

        cam.aspect = (float)m_zoomSize.x / m_zoomSize.y;

        cam.targetTexture = m_renderTexture;
        zoom_cam.AddComponent<AlphaFill>();

        GameObject rootSpriteObj = new GameObject("root_sprite");
        rootSpriteObj.transform.parent = transform;
        rootSpriteObj.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -900);
        m_rootSprite = rootSpriteObj.AddComponent<Sprite>();
        m_rootSprite.hotSpot = new Vector2(m_zoomSize.x / 2, m_zoomSize.y / 2);
        m_rootSprite.omitColliderAutoCreation = true;
        m_rootSprite.width = m_zoomSize.x;
        m_rootSprite.height = m_zoomSize.y;
        m_rootSprite.Init(Shader.Find(@"evnodor/Sprites/Normal"), m_renderTexture);

        // On Direct3D devices the texture is shifted by half a texel, for example 0.5/640, so
        // texels line up with screen pixels.
        if (SystemInfo.graphicsDeviceVersion.ToLower().StartsWith(@"direct"))
        {
            m_rootSprite.material.SetTextureOffset("_MainTex", new Vector2(0.5f/m_zoomSize.x, 0.5f/m_zoomSize.y));
        }

        cam.rect = new Rect(0, 0, 1, 1);

        // The scene moves by offset while the fade, input blocker and close zone move back by the
        // same amount, so those planes stay in place on screen.
        x += offset.x;
        y += offset.y;
        m_fade.x -= offset.x;
        m_fade.y -= offset.y;
		m_inputBlocker.x -= offset.x;
        m_inputBlocker.y -= offset.y;
		m_closeZone.x -= offset.x;
		m_closeZone.y -= offset.y;
    }

    /// <summary>
    /// Strict bounds on all four sides: if ScreenWidth were 1024 with a zoom width of 640 and
    /// offset 0, x would have to lie strictly between 192 and 832.
    /// </summary>
    protected override bool isPointInside(Vector2 point)
    {
        return
            point.x < (App.ScreenWidth + m_zoomSize.x) / 2 + offset.x &&
            point.x > (App.ScreenWidth - m_zoomSize.x) / 2 + offset.x &&
            point.y < (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y &&
            point.y > (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y;
    }

    protected virtual Point zoomSize
    {
        get
        {
            return new Point(640, 480);
        }
    }

    /// <summary>
    /// Shows the window outline in the editor, using the same rectangle as isPointInside.
    /// </summary>
    void OnDrawGizmos()
    {
        m_zoomSize = zoomSize;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine
            (
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y),
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y)
            );
        Gizmos.DrawLine
            (
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y),
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y)
            );
        Gizmos.DrawLine
            (
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y),
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y)
            );
        Gizmos.DrawLine
            (
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y),
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y)
            );
    }
}
