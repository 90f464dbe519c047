/*
 * Adds a rate to the easing wrapper for subclasses that shape progress with a power.
 */
using UnityEngine;

namespace Actions
{
	public class EaseRateAction : ActionEase
	{
	    public EaseRateAction() : base()
		{
		}
		
		public float rate { get; set; }

	    public bool InitWithAction(ActionInterval action, float aRate)
		{
			if (InitWithAction(action))
			{
				rate = aRate;
				return true;
			}
			
			return false;
		}

	    /// <summary>
	    /// The reverse wraps the reversed inner action in a plain EaseRateAction with the inverse
	    /// rate, so a rate of 2 becomes 0.5.
	    /// </summary>
	    public override SingleAction Reverse()
		{
		    return Create(m_other.Reverse() as ActionInterval, 1.0f / rate);
		}
		
	    public static EaseRateAction Create(ActionInterval action, float aRate)
		{	
			EaseRateAction easeRate = new EaseRateAction();
			easeRate.InitWithAction(action, aRate);
			
			return easeRate;
		}
		
		/// <summary>
		/// The copy clones the inner action and keeps the rate.
		/// </summary>
		protected void Copy(EaseRateAction action)
		{
			base.Copy(action);
			action.InitWithAction(m_other.Clone() as ActionInterval, rate);
		}
	}
}
