using UnityEngine;

namespace Actions
{
	public class Cyclic : Action
	{
		protected ActionInterval m_innerAction;

		public Cyclic()
		{
		}

		// runs until it is removed
		public override bool isDone { get { return false; } }

		public bool InitWithAction(ActionInterval action)
		{
			m_innerAction = action;
			return true;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_innerAction.StartWithTarget(aTarget);
		}

	    public override void Stop()
		{
			m_innerAction.Stop();
			base.Stop();
		}

	    public override void Step(float dt)
		{
			StepAndRestart(m_innerAction, dt);
		}

		// Steps the action and, when it is over, starts it again with the time left over
		// (unless the step stopped it).
		internal static void StepAndRestart(ActionInterval action, float dt)
		{
			action.Step(dt);

			GameObject target = action.target;
			if (action.isDone && target != null)
			{
				float rest = action.elapsed - action.duration;
				action.Stop();
				action.StartWithTarget(target);
				action.Step(0);
				action.Step(rest);
			}
		}

	    protected void Copy(Cyclic action)
		{
			base.Copy(action);
			action.InitWithAction(m_innerAction.Clone() as ActionInterval);
		}

	    public static Cyclic Create(ActionInterval action)
		{
			Cyclic cyclic = new Cyclic();
			cyclic.InitWithAction(action);

			return cyclic;
		}
	}
}
