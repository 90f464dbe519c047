using UnityEngine;

namespace Actions
{
	// Does nothing for its duration: a pause in a Sequence.
	public class Nop : ActionInterval
	{
	    public Nop() : base()
		{
		}

	    public static Nop Create(float duration)
		{
			Nop nop = new Nop();
			nop.InitWithDuration(duration);

			return nop;
		}
	}
}
