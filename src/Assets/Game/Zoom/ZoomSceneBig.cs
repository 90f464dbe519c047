/*
 * A zoom window 896 wide and 672 high, with zero offset, an animated border and a close button at
 * a fixed local position.
 */
using UnityEngine;

public class ZoomSceneBig : ZoomSceneSquare
{
    public override void Awake()
    {
        // Set before base.Awake, because ZoomSceneSquare.Awake reads offset.
        offset = new Vector2(0, 0);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1424.02f, 850.129f, -975f);
    }

    protected override Point zoomSize
    {
        get
        {
            return new Point(896, 672);
        }
    }
}
