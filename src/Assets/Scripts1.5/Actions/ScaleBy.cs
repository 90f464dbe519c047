/*
 * ScaleTo variant whose m_deltaScale is the given amount itself, kept through start, and whose
 * Reverse undoes it.
 */
using UnityEngine;

namespace Actions
{
	// Adds the given amount to the target's local scale.
	public class ScaleBy : ScaleTo
	{
	    public ScaleBy() : base()
		{
		}

	    public bool InitWithDuration(float d, Vector3 s)
		{
			if (InitWithDuration(d))
			{
				m_deltaScale = s;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			// Saved and written back after the base start, so the given amount is used whatever
			// the base call leaves in m_deltaScale.
			Vector3 delta = m_deltaScale;
			base.StartWithTarget(aTarget);

			m_deltaScale = delta;
		}

	    public override SingleAction Reverse()
		{
			// Same duration, negated amount: a ScaleBy of (0.5, 0.5, 0.5) reverses to (-0.5, -0.5,
			// -0.5).
			return Create(m_duration, -m_deltaScale);
		}

	    protected void Copy(ScaleBy action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_deltaScale);
		}

	    public new static ScaleBy Create(float d, float s)
		{
			return Create(d, new Vector3(s, s, s));
		}

	    public new static ScaleBy Create(float d, Vector3 s)
		{
			ScaleBy scaleBy = new ScaleBy();
			scaleBy.InitWithDuration(d, s);

			return scaleBy;
		}
	}
}
