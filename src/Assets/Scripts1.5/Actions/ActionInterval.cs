/*
 * Time-based action: Step accumulates elapsed seconds and turns them into progress from 0 to 1 for
 * Update.
 */
using UnityEngine;

namespace Actions
{
	public class ActionInterval : SingleAction
	{
		float m_elapsed;
		bool m_isFirstTick = true;
		
	    public ActionInterval()
	    {
	    }
		
		virtual public float elapsed { get { return m_elapsed; } }

		/// <summary>
		/// Done once elapsed reaches duration; InitWithDuration stores a zero duration as 0.05.
		/// </summary>
		public override bool isDone { get { return m_elapsed >= m_duration; } }

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_elapsed = 0.0f;
			m_isFirstTick = true;
		}

	    /// <summary>
	    /// The first step after a start reports progress 0 and ignores dt, and later steps add dt
	    /// and clamp. With duration 2 and steps of 0.5, progress goes 0, 0.25, 0.5 and so on,
	    /// capped at 1.
	    /// </summary>
	    public override void Step(float dt)
		{
			if (m_isFirstTick)
			{
				m_isFirstTick = false;
				m_elapsed = 0;
			}
			else
			{
				m_elapsed += dt;
			}
 			
			Update(Mathf.Min(1, m_elapsed / m_duration));
		}
		
	    public bool InitWithDuration(float d)
		{
			m_duration = d;
	
			// prevent division by 0
			if (m_duration == 0)
			{
				m_duration = 0.05f;
			}
			m_elapsed = 0;
			m_isFirstTick = true;
	
			return true;
		}

	    protected void Copy(ActionInterval action)
		{
			base.Copy(action);
			action.InitWithDuration(duration);
		}
	}
}
