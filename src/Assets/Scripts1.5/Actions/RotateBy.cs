/*
 * Rotates the target's world z angle by a fixed amount, relative to the angle it had at start.
 */
using UnityEngine;

namespace Actions
{
	public class RotateBy : ActionInterval
	{
	    protected float m_angle;
	    protected float m_startAngle;
		
	    public RotateBy() : base()
		{
		}

	    /// <summary>
	    /// The lower-case initWithDuration stores the angle; Create uses it.
	    /// </summary>
	    public bool initWithDuration(float duration, float deltaAngle)
		{
			if (InitWithDuration(duration))
			{
				m_angle = deltaAngle;
				return true;
			}
			
			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_startAngle = m_target.transform.eulerAngles.z;
		}

	    /// <summary>
	    /// z becomes start plus angle times progress: starting at 30 with an angle of 90, progress
	    /// 0.5 gives 75. x and y are read fresh on each update.
	    /// </summary>
	    public override void Update(float time)
		{
			if (m_target)
			{
				Vector3 angles = m_target.transform.eulerAngles;
				m_target.transform.eulerAngles = new Vector3(angles.x, angles.y, m_startAngle + m_angle * time);
			}
		}

		/// <summary>
		/// Reverse turns by the negated angle over the same duration.
		/// </summary>
		public override SingleAction Reverse()
		{
			return RotateBy.Create(m_duration, -m_angle);
		}
	
		public new static RotateBy Create(float duration, float deltaAngle)
		{
			RotateBy rotate = new RotateBy();
			rotate.initWithDuration(duration, deltaAngle);
			
			return rotate;
		}		
	}
}
