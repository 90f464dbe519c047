/*
 * Wraps another interval action and forwards its progress, using the inner action's duration, so
 * subclasses can reshape the 0 to 1 progress before passing it on.
 */
using UnityEngine;

namespace Actions
{
	public class ActionEase : ActionInterval
	{
		protected ActionInterval m_other;
		
	    public ActionEase() : base()
		{
		}

	    public bool InitWithAction(ActionInterval action)
		{
			if (InitWithDuration(action.duration))
			{
				m_other = action;
				return true;
			}
			
			return false;
		}

	    /// <summary>
	    /// The inner action starts on the same target; Stop stops the inner action before the
	    /// wrapper drops its own target.
	    /// </summary>
	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_other.StartWithTarget(m_target);
		}

	    public override void Stop()
		{
			m_other.Stop();
			base.Stop();
		}

	    public override void Update(float time)
		{
			m_other.Update(time);
		}

	    /// <summary>
	    /// Reversal wraps the reversed inner action in a plain ActionEase.
	    /// </summary>
	    public override SingleAction Reverse()
		{	
			return Create(m_other.Reverse() as ActionInterval);
		}

	    public static ActionEase Create(ActionInterval action)
		{
			ActionEase ease = new ActionEase();
			ease.InitWithAction(action);
			
			return ease;
		}
		
		/// <summary>
		/// The copy wraps a clone of the inner action, not the same object.
		/// </summary>
		protected void Copy(ActionEase action)
		{
			base.Copy(action);
			action.InitWithAction(m_other.Clone() as ActionInterval);
		}
	}
}
