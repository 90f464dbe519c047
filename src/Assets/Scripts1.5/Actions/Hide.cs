/*
 * Instant action that makes its target invisible through the target's GameElement when started,
 * and logs instead if the target has none; its reverse is Show.
 */
using UnityEngine;

namespace Actions
{
	public class Hide : ActionInstant
	{
	    public Hide()
		{
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			GameElement ge = aTarget.GetComponent<GameElement>();
			if (ge != null)
				ge.visible = false;
			else
				DebugUtils.Log("for Hide action, target \"" + m_target.name + "\" must have GameElement component.");
		}

	    public override SingleAction Reverse()
		{
			return Show.Create();
		}
		
		public static Hide Create()
		{
			return new Hide();
		}
	}
}
