/*
 * Instant action that makes its target visible through the target's GameElement when started, and
 * logs instead if the target has none; its reverse is Hide.
 */
using UnityEngine;

namespace Actions
{
	public class Show : ActionInstant
	{
	    public Show()
		{
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			GameElement ge = aTarget.GetComponent<GameElement>();
			if (ge != null)
				ge.visible = true;
			else
				DebugUtils.Log("for Show action, target \"" + m_target.name + "\" must have GameElement component.");				
		}

	    public override SingleAction Reverse()
		{
			return Hide.Create();
		}
		
		public static Show Create()
		{
			return new Show();
		}
	}
}
