/*
 * Wraps an interval action and runs it faster or slower by multiplying each step's time by speed;
 * the wrapper is done when the inner action is done.
 */
using UnityEngine;

namespace Actions
{
	public class Speed : Action
	{
		protected ActionInterval m_innerAction;
		
		public Speed()
		{
		}
		
		public float speed { get; set; }
		
		public override bool isDone { get { return m_innerAction.isDone; } }
	
		public bool InitWithAction(ActionInterval action, float rate)
		{
			m_innerAction = action;
			speed = rate;
			
			return true;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_innerAction.StartWithTarget(aTarget);
		}

	    public override void Stop()
		{
			m_innerAction.Stop();
			base.Stop();
		}

	    /// <summary>
	    /// With speed 2, a step of 0.1 advances the inner action by 0.2; starting and stopping pass
	    /// straight through to the inner action.
	    /// </summary>
	    public override void Step(float dt)
		{
			m_innerAction.Step(dt * speed);
		}

		/// <summary>
		/// Reverse wraps the reversed inner action at the same speed.
		/// </summary>
		public virtual Speed Reverse()
		{
			return Create(m_innerAction.Reverse() as ActionInterval, speed);
		}
			

	    /// <summary>
	    /// The copy wraps a clone of the inner action.
	    /// </summary>
	    protected void Copy(Speed action)
		{
			base.Copy(action);
			action.InitWithAction(m_innerAction.Clone() as ActionInterval, speed);
		}

	    public static Speed Create(ActionInterval action, float rate)
		{
			Speed speed = new Speed();
			speed.InitWithAction(action, rate);
			
			return speed;
		}
	}
}
