/*
 * Opacity is interpolated linearly from the value read at start to the target opacity.
 */
using UnityEngine;

namespace Actions
{
	// Fades the opacity of the target's GameElement.
	public class FadeTo : ActionInterval
	{
		protected float m_toOpacity;
		protected float m_fromOpacity;
		protected GameElement m_element;

	    public FadeTo() : base()
		{
		}

	    public bool InitWithDuration(float duration, float opacity)
		{
			if (InitWithDuration(duration))
			{
				m_toOpacity = opacity;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			// Without a GameElement on the target, Update changes nothing and the action just
			// waits out its duration.
			m_element = aTarget.GetComponent<GameElement>();
			if (m_element != null)
			{
				m_fromOpacity = m_element.opacity;
			}
		}

	    public override void Update(float time)
		{
			if (m_element != null)
			{
				// Example: from 0.2 to 1.0 at time 0.5 gives 0.6.
				m_element.opacity = m_fromOpacity + (m_toOpacity - m_fromOpacity) * time;
			}
		}

	    protected void Copy(FadeTo action)
		{
			base.Copy(action);
			// Copies get the same duration and target opacity; the start opacity is read again
			// when the copy starts.
			action.InitWithDuration(duration, m_toOpacity);
		}

	    public static FadeTo Create(float duration, float opacity)
		{
			FadeTo fadeTo = new FadeTo();
			fadeTo.InitWithDuration(duration, opacity);

			return fadeTo;
		}
	}
}
