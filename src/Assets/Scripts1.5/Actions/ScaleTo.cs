/*
 * Scales the target's localScale from its value at start to an end scale, given either as one
 * uniform factor or as a vector.
 */
using UnityEngine;

namespace Actions
{
	public class ScaleTo : ActionInterval
	{
	    protected Vector3 m_scale = Vector3.one;
	    protected Vector3 m_startScale = Vector3.one;
	    protected Vector3 m_endScale = Vector3.one;
		protected Vector3 m_deltaScale = Vector3.one;

	    public ScaleTo() : base()
		{
		}

	    /// <summary>
	    /// A single factor s becomes (s, s, s).
	    /// </summary>
	    public bool InitWithDuration(float d, float s)
		{
			if (InitWithDuration(d))
			{
				m_endScale = new Vector3(s, s, s);
				return true;
			}
			
			return false;
		}

	    public bool InitWithDuration(float d, Vector3 s)
		{
			if (InitWithDuration(d))
			{
				m_endScale = s;
				return true;
			}
			
			return false;
		}

	    /// <summary>
	    /// Start scale and delta are fixed at start, from the scale the target has at that moment.
	    /// </summary>
	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_startScale = aTarget.transform.localScale;
			m_deltaScale = m_endScale - m_startScale;
		}

	    /// <summary>
	    /// Scale is start plus delta times progress: from 1 to 2, progress 0.5 gives 1.5 on each
	    /// axis.
	    /// </summary>
	    public override void Update(float time)
		{
			m_target.transform.localScale = m_startScale + m_deltaScale * time;
		}

	   /// <summary>
	   /// The copy receives the end scale as a vector, which covers both uniform and per-axis
	   /// creation.
	   /// </summary>
	   protected void Copy(ScaleTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_endScale);
		}

	    public static ScaleTo Create(float d, float s)
		{
			ScaleTo scale = new ScaleTo();
			scale.InitWithDuration(d, s);
			return scale;
		}

	    public static ScaleTo Create(float d, Vector3 s)
		{	    
			ScaleTo scale = new ScaleTo();
			scale.InitWithDuration(d, s);
	        return scale;
		}
	}
}
