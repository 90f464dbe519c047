/*
 * Instant action that flips its target's GameElement visibility when started, and logs if the
 * target has none. Its inherited reverse is a clone, since a second toggle undoes the first.
 */
using UnityEngine;

namespace Actions
{
	public class ToggleVisible : ActionInstant
	{
	    public ToggleVisible()
		{
		}
		
	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			GameElement ge = aTarget.GetComponent<GameElement>();
			if (ge != null)
				ge.visible = !ge.visible;
			else
				DebugUtils.Log("for ToggleVisible action, target \"" + m_target.name + "\" must have GameElement component.");				
		}
		
		public static ToggleVisible Create()
		{
			return new ToggleVisible();
		}
	}
}
