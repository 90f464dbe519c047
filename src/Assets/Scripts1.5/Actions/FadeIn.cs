/*
 * FadeTo that ends at opacity 1, from whatever opacity the element has at start.
 */
using UnityEngine;

namespace Actions
{
	public class FadeIn : FadeTo
	{
	    public FadeIn() : base()
		{
		}

	    public static FadeIn Create(float duration)
		{
			FadeIn fadeIn = new FadeIn();
			fadeIn.InitWithDuration(duration, 1.0f);

			return fadeIn;
		}
	}
}
