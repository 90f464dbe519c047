/*
 * A square zoom window of 400 by 400, with zero offset, an animated border and a close button at a
 * fixed local position.
 */
using UnityEngine;

public class ZoomSceneQuadrate : ZoomSceneSquare
{
    public override void Awake()
    {
        // Set before base.Awake, which reads offset.
        offset = new Vector2(0, 0);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1175.259f, 708.4166f, -975f);
    }

    protected override Point zoomSize
    {
        get
        {
            return new Point(400, 400);
        }
    }
}
