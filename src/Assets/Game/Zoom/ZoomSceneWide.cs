/*
 * A wide zoom window 800 wide and 600 high, with zero offset, an animated border and a close
 * button at a fixed local position.
 */
using UnityEngine;

public class ZoomSceneWide : ZoomSceneSquare
{
    public override void Awake()
    {
        // Set before base.Awake, which reads offset.
        offset = new Vector2(0, 0);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1374.889f, 814.6374f, -975f);
    }

    protected override Point zoomSize
    {
        get
        {
            return new Point(800, 600);
        }
    }
}
