/*
 * A square zoom window of 600 by 600, with zero offset, an animated border and a close button at a
 * fixed local position.
 */
using UnityEngine;

public class ZoomSceneQuadrateBig : ZoomSceneSquare
{
    public override void Awake()
    {
        // Set before base.Awake, which reads offset.
        offset = new Vector2(0, 0);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1275.168f, 813.2646f, -975f);
    }

    protected override Point zoomSize
    {
        get
        {
            return new Point(600, 600);
        }
    }
}
