/*
 * Actions that act once and count as done immediately: a step applies full progress 1, and
 * reversing yields a clone.
 */
using UnityEngine;

namespace Actions
{
	public class ActionInstant : SingleAction
	{
	    public ActionInstant()		
		{
		}
		
		public override bool isDone { get { return true; } }

	    public override void Step(float dt)
		{
			Update(1);
		}

	    public override void Update(float time)
		{
		}

		public override SingleAction Reverse()
		{
			return Clone() as SingleAction;
		}
	}
}
