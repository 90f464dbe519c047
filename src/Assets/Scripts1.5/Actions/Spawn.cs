/*
 * Runs all its actions on the same target at once, and its duration is the longest of theirs.
 * m_finished marks each action that has had its last update and stop, so neither Update nor Stop
 * ends an action twice.
 */
using UnityEngine;

namespace Actions
{
	public class Spawn : ActionInterval
	{
		protected SingleAction[] m_actions;
		protected bool[] m_finished;

	    public Spawn() : base()
		{
		}

	    public bool InitWithActions(SingleAction[] actions)
		{
			float d = 0;
			foreach (SingleAction action in actions)
			{
				d = Mathf.Max(d, action.duration);
			}

			if (InitWithDuration(d))
			{
				m_actions = actions;
				m_finished = new bool[actions.Length];
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			for (int i = 0; i < m_actions.Length && m_target != null; i++)
			{
				m_finished[i] = false;
				m_actions[i].StartWithTarget(m_target);
			}
		}

	    public override void Stop()
		{
			for (int i = 0; i < m_actions.Length; i++)
			{
				if (!m_finished[i])
				{
					m_finished[i] = true;
					m_actions[i].Stop();
				}
			}
			base.Stop();
		}

		// All the actions run together; each stops when its own time is over.
	    public override void Update(float time)
		{
			// Each action reads the shared seconds against its own length. With actions of 1 s and
			// 3 s, time 0.5 gives now 1.5, so the first ends and the second gets 0.5. A
			// zero-length action ends on the first update, before any division by its duration.
			float now = time * m_duration;

			for (int i = 0; i < m_actions.Length && m_target != null; i++)
			{
				if (m_finished[i])
				{
					continue;
				}

				SingleAction action = m_actions[i];
				float d = action.duration;
				if (time < 1 && now < d)
				{
					action.Update(now / d);
				}
				else
				{
					m_finished[i] = true;
					action.Update(1);
					action.Stop();
				}
			}
		}

	    protected void Copy(Spawn action)
		{
			base.Copy(action);

			SingleAction[] actions = new SingleAction[m_actions.Length];
			for (int i = 0; i < actions.Length; i++)
			{
				actions[i] = m_actions[i].Clone() as SingleAction;
			}
			action.InitWithActions(actions);
		}

	    public static Spawn Create(params SingleAction[] actions)
		{
			Spawn spawn = new Spawn();
			spawn.InitWithActions(actions);

			return spawn;
		}
	}
}
