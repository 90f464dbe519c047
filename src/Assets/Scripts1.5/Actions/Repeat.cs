/*
 * Plays an inner interval action a given number of times in a row, for a total duration of the
 * inner duration times that count. With a negative count it repeats forever through Cyclic's
 * restart path. With zero it waits one inner duration without ever starting the inner action.
 */
using UnityEngine;

namespace Actions
{
	public class Repeat : ActionInterval
	{
		protected ActionInterval m_innerAction;
		protected int m_times;
		protected int m_count;

	    public Repeat() : base()
		{
		}

		// times < 0: repeats until it is removed
		public override bool isDone { get { return m_times >= 0 && base.isDone; } }

	    public bool InitWithAction(ActionInterval action, int times)
		{
			if (InitWithDuration(times > 0 ? action.duration * times : action.duration))
			{
				m_innerAction = action;
				m_times = times;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);
			m_count = 0;
			if (m_times != 0)
			{
				m_innerAction.StartWithTarget(aTarget);
			}
		}

	    public override void Stop()
		{
			// Finished runs were already stopped in Update, so only a run still in progress is
			// stopped here.
			if (m_times < 0 || m_count < m_times)
			{
				m_innerAction.Stop();
			}
			base.Stop();
		}

	    public override void Step(float dt)
		{
			if (m_times < 0)
			{
				Cyclic.StepAndRestart(m_innerAction, dt);
			}
			else
			{
				base.Step(dt);
			}
		}

	    public override void Update(float time)
		{
			float d = m_innerAction.duration;
			float now = time * m_duration;

			// Example: inner 2 s, 3 times, total 6 s. At time 0.75, now is 4.5, so runs one and
			// two are finished and restarted, and the third gets (4.5 - 4) / 2 = 0.25.
			while (m_count < m_times && m_target != null)
			{
				// The time < 1 test makes every remaining run finish at the end, even if rounding
				// leaves now just below the last boundary.
				if (time < 1 && now < (m_count + 1) * d)
				{
					m_innerAction.Update((now - m_count * d) / d);
					return;
				}

				m_innerAction.Update(1);
				m_innerAction.Stop();
				m_count++;

				if (m_count < m_times && m_target != null)
				{
					m_innerAction.StartWithTarget(m_target);
				}
			}
		}

	    protected void Copy(Repeat action)
		{
			base.Copy(action);
			action.InitWithAction(m_innerAction.Clone() as ActionInterval, m_times);
		}

	    public static Repeat Create(ActionInterval action, int times)
		{
			Repeat repeat = new Repeat();
			repeat.InitWithAction(action, times);

			return repeat;
		}
	}
}
