/*
 * Eases in by raising progress to the power of rate; with rate 2, progress 0.5 becomes 0.25, so
 * the motion starts slowly.
 */
using UnityEngine;

namespace Actions
{
	public class EaseIn : EaseRateAction
	{
	    public EaseIn() : base()
		{
		}

	    public override void Update(float time)
		{
			m_other.Update(Mathf.Pow(time, rate));
		}

	    public new static EaseIn Create(ActionInterval action, float aRate)
		{		
			EaseIn easeIn = new EaseIn();
			if (!easeIn.InitWithAction(action, aRate))
			{
				return null;
			}
		
			return easeIn;
		}
	}
}
