/*
 * A tall zoom window 600 wide and 800 high, with zero offset, an animated border and a close
 * button at a fixed local position.
 */
using UnityEngine;

public class ZoomSceneTall : ZoomSceneSquare
{
    public override void Awake()
    {
        // Set before base.Awake, which reads offset.
        offset = new Vector2(0, 0);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1277.378f, 914.1345f, -975f);
    }

    protected override Point zoomSize
    {
        get
        {
            return new Point(600, 800);
        }
    }
}
