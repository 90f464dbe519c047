/*
 * Eases in over the first half and out over the second half, reshaping progress with powers of
 * rate.
 */
using UnityEngine;

namespace Actions
{
	public class EaseInOut : EaseRateAction
	{
	    public EaseInOut() : base()
		{
		}

	    public override void Update(float time)
		{
			int sign = 1;
			// Only the integer part of rate decides the sign. For rate 2 the sign is -1, so at
			// time 0.75 the doubled time 1.5 gives -0.5 × (0.25 − 2) = 0.875; for rate 3 the same
			// time gives 0.9375.
			int r = (int) rate;

            if (r % 2 == 0)
			{
				sign = -1;
			}
			time *= 2;
        	
			if (time < 1)
			{
				m_other.Update(0.5f * Mathf.Pow(time, rate));
			}
 			else
			{
				m_other.Update(sign * 0.5f * (Mathf.Pow(time - 2, rate) + sign * 2));
			}
		}

	    /// <summary>
	    /// Reversal keeps the rate rather than inverting it.
	    /// </summary>
	    public override SingleAction Reverse()
		{
			return Create(m_other.Reverse() as ActionInterval, rate);
		}

	    public new static EaseInOut Create(ActionInterval action, float aRate)
		{		
			EaseInOut easeInOut = new EaseInOut();
			if (!easeInOut.InitWithAction(action, aRate))
			{
				return null;
			}
		
			return easeInOut;
		}
	}
}
