/*
 * Interval action whose curve starts at the target's local position when the action starts, read
 * again on each start; Util.PointOnCubicCurve gives the point for each normalized time.
 */
using UnityEngine;

namespace Actions
{
	// Moves the target (its local position) along a cubic Bezier curve to the end position.
	public class BezierTo : ActionInterval
	{
		protected Vector3 m_startPosition;
		protected Vector3 m_endPosition;
		protected Vector3 m_controlPoint1;
		protected Vector3 m_controlPoint2;

	    public BezierTo() : base()
		{
		}

	    public bool InitWithDuration(float duration, Vector3 position, Vector3 controlPoint1, Vector3 controlPoint2)
		{
			if (InitWithDuration(duration))
			{
				m_endPosition = position;
				m_controlPoint1 = controlPoint1;
				m_controlPoint2 = controlPoint2;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			if (m_target != null)
			{
				// Read at start, not at init, so a copied or restarted action curves from the
				// target's current spot.
				m_startPosition = m_target.transform.localPosition;
			}
		}

	    public override void Update(float time)
		{
			if (m_target != null)
			{
				// At time 0 this is exactly the start position and at 1 exactly the end position;
				// the control points are only approached.
				m_target.transform.localPosition = Util.PointOnCubicCurve(m_startPosition, m_endPosition, m_controlPoint1, m_controlPoint2, time);
			}
		}

	    protected void Copy(BezierTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_endPosition, m_controlPoint1, m_controlPoint2);
		}

	    public static BezierTo Create(float duration, Vector3 position, Vector3 controlPoint1, Vector3 controlPoint2)
		{
			BezierTo bezierTo = new BezierTo();
			bezierTo.InitWithDuration(duration, position, controlPoint1, controlPoint2);

			return bezierTo;
		}
	}
}
