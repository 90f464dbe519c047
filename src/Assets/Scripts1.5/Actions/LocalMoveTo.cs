/*
 * MoveTo variant that reads and writes the target's localPosition, so movement is relative to the
 * parent; MoveTo's start, delta and update logic are reused unchanged.
 */
using UnityEngine;

namespace Actions
{
	public class LocalMoveTo : MoveTo
	{
		public LocalMoveTo() : base()
		{
		}
		
		// Overrides methods of base class
		protected override Vector3 GetPosition()
		{
			return m_target.transform.localPosition;
		}

		protected override void SetPosition(Vector3 position)
		{
			m_target.transform.localPosition = position;
		}
		
	    public new static LocalMoveTo Create(float duration, Vector3 position)
		{
			LocalMoveTo localMoveTo = new LocalMoveTo();
			localMoveTo.InitWithDuration(duration, position);

			return localMoveTo;
		}
	}
}
