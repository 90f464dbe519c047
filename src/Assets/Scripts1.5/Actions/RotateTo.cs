/*
 * Turns the target's z angle to an absolute destination by the shorter way round. It works in
 * world space unless GetEulerAngles and SetEulerAngles are overridden.
 */
using UnityEngine;

namespace Actions
{
	public class RotateTo : ActionInterval
	{
		protected float m_dstAngle;
		protected float m_startAngle;
		protected float m_diffAngle; 
		
	    public RotateTo() : base()
		{
		}
		
		// Returns current angles in Euler notation.
		// Used by RotateTo and LocalRotateTo
		protected virtual Vector3 GetEulerAngles()
		{
			return m_target.transform.eulerAngles;
		}

		// Sets current euler angles.
		// Used by RotateTo and LocalRotateTo
		protected virtual void SetEulerAngles(Vector3 eulerAngles)
		{
			m_target.transform.eulerAngles = eulerAngles;
		}
		
		public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_startAngle = GetEulerAngles().z;
			
			// Reduces the start angle into the range -360 to 360, keeping its sign, so 720 becomes
			// 0 and 370 becomes 10.
			if (m_startAngle > 0)
			{
				m_startAngle = m_startAngle % 360.0f;
			}
			else
			{
				m_startAngle = m_startAngle % -360.0f;
			}
			
			// The difference is wrapped into -180 to 180 so the shorter turn is taken: from 350 to
			// 10, the raw difference of -340 becomes 20.
			m_diffAngle = m_dstAngle - m_startAngle;
			if (m_diffAngle > 180)
				m_diffAngle -= 360;
			if (m_diffAngle < -180)
				m_diffAngle += 360;
		}

	    /// <summary>
	    /// The value passed as deltaAngle is stored as the absolute destination angle.
	    /// </summary>
	    public bool InitWithDuration(float duration, float deltaAngle)
		{
			if (InitWithDuration(duration))
			{
				m_dstAngle = deltaAngle;
				return true;
			}
			
			return false;
		}

	    public override void Update(float time)
		{
			if (m_target != null)
			{
				Vector3 a = GetEulerAngles();
				// Only z changes; x and y are read fresh on each update.
				a.z = m_startAngle + m_diffAngle * time;
				SetEulerAngles(a);
			}
		}

	    protected void Copy(RotateTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_dstAngle);
		}
		
	    public static RotateTo Create(float duration, float deltaAngle)
		{
			RotateTo rotate = new RotateTo();
			rotate.InitWithDuration(duration, deltaAngle);
			
			return rotate;
		}
	}
}
