/*
 * Runs its actions one after another on one target, over a duration equal to the sum of theirs.
 * Update turns the normalized time into seconds and walks forward from the current action. It
 * finishes each action it passes before starting the next, so a large time step never skips an
 * action's start, last update or stop.
 */
using UnityEngine;

namespace Actions
{
	public class Sequence : ActionInterval
	{
		protected SingleAction[] m_actions;
		protected int m_current;
		protected bool m_currentStarted;
		protected float m_currentBegin;

	    public Sequence() : base()
		{
		}

	    public bool InitWithActions(SingleAction[] actions)
		{
			float d = 0;
			foreach (SingleAction action in actions)
			{
				d += action.duration;
			}

			if (InitWithDuration(d))
			{
				m_actions = actions;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_current = 0;
			m_currentStarted = false;
			m_currentBegin = 0;
		}

	    public override void Stop()
		{
			// Only an action that was started and is not yet finished still needs its Stop.
			if (m_currentStarted && m_current < m_actions.Length)
			{
				m_actions[m_current].Stop();
			}
			m_currentStarted = false;
			base.Stop();
		}

		// Each action starts when the sequence reaches it and stops when its time is over;
		// an action (a CallFunc) that stops the sequence ends the run at once.
	    public override void Update(float time)
		{
			// With actions of 1 s and 2 s (3 s in all), time 0.5 gives now 1.5. That finishes the
			// first action with Update(1) and Stop, then runs the second at (1.5 - 1) / 2 = 0.25.
			float now = time * m_duration;

			while (m_current < m_actions.Length && m_target != null)
			{
				SingleAction action = m_actions[m_current];
				if (!m_currentStarted)
				{
					m_currentStarted = true;
					action.StartWithTarget(m_target);
					continue;
				}

				float d = action.duration;
				if (time < 1 && now < m_currentBegin + d)
				{
					action.Update((now - m_currentBegin) / d);
					return;
				}

				action.Update(1);
				action.Stop();
				m_currentBegin += d;
				m_current++;
				m_currentStarted = false;
			}
		}

	    protected void Copy(Sequence action)
		{
			base.Copy(action);

			SingleAction[] actions = new SingleAction[m_actions.Length];
			for (int i = 0; i < actions.Length; i++)
			{
				actions[i] = m_actions[i].Clone() as SingleAction;
			}
			action.InitWithActions(actions);
		}

	    public static Sequence Create(params SingleAction[] actions)
		{
			Sequence sequence = new Sequence();
			sequence.InitWithActions(actions);

			return sequence;
		}
	}
}
