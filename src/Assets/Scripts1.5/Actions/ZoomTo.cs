/*
 * Interpolates the zoom of the target's PanZoomCameraController from its value at start to a given
 * one.
 */
using UnityEngine;

namespace Actions
{
	// Zooms the target's PanZoomCameraController, keeping the camera inside its bounds.
	public class ZoomTo : ActionInterval
	{
		protected float m_toZoom;
		protected float m_fromZoom;

	    public ZoomTo() : base()
		{
		}

	    public bool InitWithDuration(float duration, float zoom)
		{
			if (InitWithDuration(duration))
			{
				m_toZoom = zoom;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			PanZoomCameraController controller = aTarget.GetComponent<PanZoomCameraController>();
			if (controller != null)
			{
				// Without a controller, m_fromZoom keeps its earlier value; Update then finds no
				// controller either and does nothing.
				m_fromZoom = controller.zoom;
			}
		}

	    public override void Update(float time)
		{
			PanZoomCameraController controller = (m_target != null ? m_target.GetComponent<PanZoomCameraController>() : null);
			if (controller != null)
			{
				controller.zoom = m_fromZoom + (m_toZoom - m_fromZoom) * time;
				// The allowed bounds grow with zoom, so the position is clamped again after every
				// zoom change. Going from 1 to 2, time 0.5 sets zoom 1.5.
				controller.CorrectPos();
			}
		}

	    protected void Copy(ZoomTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_toZoom);
		}

	    public static ZoomTo Create(float duration, float zoom)
		{
			ZoomTo zoomTo = new ZoomTo();
			zoomTo.InitWithDuration(duration, zoom);

			return zoomTo;
		}
	}
}
