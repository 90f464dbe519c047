/*
 * Controls an orthographic or perspective camera whose zoom divides the size recorded in Awake.
 * Its pan bounds widen by the part of the view that zooming in has hidden. Mouse points are mapped
 * back into the scene with the same zoom factor.
 */
using UnityEngine;

/**
* Scene camera that scrolls within its scroll bounds and zooms between minZoom and maxZoom;
* zoomed in, it may go as much further as the view has shrunk.
*/

public class PanZoomCameraController : CameraController
{
	[SerializeField] private float m_scrollBoundsLeft;
	[SerializeField] private float m_scrollBoundsRight;
	[SerializeField] private float m_scrollBoundsTop;
	[SerializeField] private float m_scrollBoundsBottom;
	[SerializeField] private float m_minZoom = 1f;
	[SerializeField] private float m_maxZoom = 1f;

	private float m_zoom = 1f;
	private float m_baseSize;

	public override void Awake()
	{
		base.Awake();
		m_baseSize = camera.orthographic ? camera.orthographicSize : camera.fieldOfView;
	}

	public float scrollBoundsLeft { get { return m_scrollBoundsLeft; } set { m_scrollBoundsLeft = value; } }
	public float scrollBoundsRight { get { return m_scrollBoundsRight; } set { m_scrollBoundsRight = value; } }
	public float scrollBoundsTop { get { return m_scrollBoundsTop; } set { m_scrollBoundsTop = value; } }
	public float scrollBoundsBottom { get { return m_scrollBoundsBottom; } set { m_scrollBoundsBottom = value; } }
	public float minZoom { get { return m_minZoom; } set { m_minZoom = value; } }
	public float maxZoom { get { return m_maxZoom; } set { m_maxZoom = value; } }

	public float zoom
	{
		get { return m_zoom; }
		set
		{
			// The floor keeps the size below from dividing by zero or going negative; minZoom and
			// maxZoom are not applied here. With a base size of 384, zoom 2 gives 192.
			m_zoom = Mathf.Max(value, 0.0001f);
			if (camera.orthographic)
			{
				camera.orthographicSize = m_baseSize / m_zoom;
			}
			else
			{
				camera.fieldOfView = m_baseSize / m_zoom;
			}
		}
	}

	/// <summary>
	/// This is half of the view that zooming removes. A view 1024 wide at zoom 2 gives 512 * 0.5 =
	/// 256, zoom 1 gives 0, and zoom below 1 goes negative and narrows the bounds.
	/// </summary>
	float zoomSlackX { get { return UI.viewSize.x / 2f * (1f - 1f / m_zoom); } }
	float zoomSlackY { get { return UI.viewSize.y / 2f * (1f - 1f / m_zoom); } }

	public float leftBound { get { return m_scrollBoundsLeft + zoomSlackX; } }
	public float rightBound { get { return m_scrollBoundsRight + zoomSlackX; } }
	public float upperBound { get { return m_scrollBoundsTop + zoomSlackY; } }
	public float lowerBound { get { return m_scrollBoundsBottom + zoomSlackY; } }

	protected override Rect bounds
	{
		// CorrectDestination reads xMin and yMin as distances below the start position, and xMax
		// and yMax as distances above it.
		get { return Rect.MinMaxRect(leftBound, lowerBound, rightBound, upperBound); }
	}

	// the part of the move from 'from' to 'to' that stays within the bounds
	public Vector3 CorrectOffset(Vector3 from, Vector3 to)
	{
		return CorrectDestination(to) - from;
	}

	public override Vector2 RecastMousePos(Vector2 v)
	{
		// At zoom 2, a point 100 pixels from the screen middle lands 50 scene units from the
		// camera.
		return (Vector2)transform.position + (v - UI.middle) / m_zoom;
	}
}
