/*
 * Moves a target from its position at start to a fixed end position over the duration. It works in
 * world space unless a subclass overrides GetPosition and SetPosition.
 */
using UnityEngine;

namespace Actions
{
	public class MoveTo : ActionInterval
	{
		protected Vector3 m_endPosition;
	    protected Vector3 m_startPosition;
	    protected Vector3 m_delta;

	    public MoveTo() : base()
		{
		}

		// Returns current position.
		// Used by both MoveTo and LocalMoveTo
		protected virtual Vector3 GetPosition()
		{
			return m_target.transform.position;
		}

		// Sets current position.
		// Used by both MoveTo and LocalMoveTo
		protected virtual void SetPosition(Vector3 position)
		{
			m_target.transform.position = position;
		}

	    public bool InitWithDuration(float duration, Vector3 position)
		{
			if (InitWithDuration(duration))
			{
				m_endPosition = position;
				return true;
			}
			
			return false;
		}

	    /// <summary>
	    /// Start and delta are taken once, at start; each update then sets an absolute position,
	    /// replacing any movement made by other code in between.
	    /// </summary>
	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

		    if (m_target != null)
	        {
				m_startPosition = GetPosition();
				m_delta = m_endPosition - m_startPosition;
	        }
        }

		/// <summary>
		/// Position is start plus delta times progress: from (0,0,0) to (10,0,0), progress 0.3
		/// gives (3,0,0).
		/// </summary>
		public override void Update (float time)
		{
			if (m_target != null)
			{
				SetPosition(m_startPosition + m_delta * time);
			}
		}

	    /// <summary>
	    /// The copy keeps the end position; start and delta are recomputed when the copy starts.
	    /// </summary>
	    protected void Copy(MoveTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_endPosition);
		}
	   
	    public static MoveTo Create(float duration, Vector3 position)
		{
			MoveTo moveTo = new MoveTo();
			moveTo.InitWithDuration(duration, position);

			return moveTo;
		}	
	}
}
