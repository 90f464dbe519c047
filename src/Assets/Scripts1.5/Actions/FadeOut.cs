/*
 * FadeTo that ends at opacity 0, starting from the element's opacity when the action starts.
 */
using UnityEngine;

namespace Actions
{
	public class FadeOut : FadeTo
	{
	    public FadeOut() : base()
		{
		}

	    public static FadeOut Create(float duration)
		{
			FadeOut fadeOut = new FadeOut();
			fadeOut.InitWithDuration(duration, 0.0f);

			return fadeOut;
		}
	}
}
