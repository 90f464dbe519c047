/*
 * Moves the target by an offset in local space, reusing LocalMoveTo's update.
 */
using UnityEngine;

namespace Actions
{
	public class MoveBy : LocalMoveTo
	{
	    public MoveBy() : base()
		{
		}
	
		/// <summary>
		/// Stores the offset in m_delta rather than as an end position.
		/// </summary>
		public bool InitWithDuration(float duration, Vector3 position)
		{
			if (InitWithDuration(duration))
			{
				m_delta = position;
				return true;
			}
			
			return false;
		}

	    /// <summary>
	    /// The base start recomputes m_delta as end minus start, so the offset is saved first and
	    /// then restored; the move then runs from wherever the target is at start.
	    /// </summary>
	    public override void StartWithTarget(GameObject aTarget)
		{
			Vector3 delta = m_delta;
			base.StartWithTarget(aTarget);
						
			m_delta = delta;
		}

	    /// <summary>
	    /// Reverse moves back by the negated offset over the same duration.
	    /// </summary>
	    public override SingleAction Reverse()
		{
			return Create(m_duration, -m_delta);
		}
		
		public new static MoveBy Create(float duration, Vector3 position)
		{
			MoveBy moveBy = new MoveBy();
            moveBy.InitWithDuration(duration, position);

			return moveBy;
		}
		
		protected void Copy(MoveBy action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_delta);
		}
	}
}
