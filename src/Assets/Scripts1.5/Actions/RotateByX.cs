/*
 * RotateBy on the x axis: the start angle comes from world x, and each update changes only x,
 * keeping y and z as they are.
 */
using UnityEngine;

namespace Actions
{
	public class RotateByX : RotateBy
	{
	    public RotateByX() : base()
		{
		}
		
	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_startAngle = m_target.transform.eulerAngles.x;
		}

	    public override void Update(float time)
		{
			if (m_target)
			{
				Vector3 angles = m_target.transform.eulerAngles;
				m_target.transform.eulerAngles = new Vector3(m_startAngle + m_angle * time, angles.y, angles.z);
			}
		}
	}
}
