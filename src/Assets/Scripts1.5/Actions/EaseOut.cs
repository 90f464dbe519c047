/*
 * Eases out by raising progress to the power of 1/rate; with rate 2, progress 0.25 becomes 0.5, so
 * the motion starts fast.
 */
using UnityEngine;

namespace Actions
{
	public class EaseOut : EaseRateAction
	{
	    public EaseOut() : base()
		{
		}

	    public override void Update(float time)
		{
			m_other.Update(Mathf.Pow(time, 1.0f / rate));
		}

	    public new static EaseOut Create(ActionInterval action, float aRate)
		{		
			EaseOut easeOut = new EaseOut();
			if (!easeOut.InitWithAction(action, aRate))
			{
				return null;
			}
		
			return easeOut;
		}
	}
}
