/*
 * RotateBy on the y axis: the start angle comes from world y, and each update changes only y,
 * keeping x and z as they are.
 */
using UnityEngine;

namespace Actions
{
	public class RotateByY : RotateBy
	{
	    public RotateByY() : base()
		{
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_startAngle = m_target.transform.eulerAngles.y;
		}

	    public override void Update(float time)
		{
			if (m_target)
			{
				Vector3 angles = m_target.transform.eulerAngles;
				m_target.transform.eulerAngles = new Vector3(angles.x, m_startAngle + m_angle * time, angles.z);
			}
		}
	}
}
