/*
 * RotateTo variant that uses local Euler angles, so the z rotation is measured relative to the
 * parent; the shorter-turn logic in RotateTo is unchanged.
 */
using UnityEngine;

namespace Actions
{
	public class LocalRotateTo : RotateTo
	{
		public LocalRotateTo() : base()
		{
		}
		
		// Overrides methods of base class
		protected override Vector3 GetEulerAngles()
		{
			return m_target.transform.localEulerAngles;
		}
		
		protected override void SetEulerAngles(Vector3 eulerAngles)
		{
			m_target.transform.localEulerAngles = eulerAngles;
		}
		
	    public new static LocalRotateTo Create(float duration, float deltaAngle)
		{
			LocalRotateTo localRotate = new LocalRotateTo();
			localRotate.InitWithDuration(duration, deltaAngle);
			
			return localRotate;
		}
	}
}
