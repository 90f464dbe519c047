/*
 * Shows a logo screen that finishes when the logo is clicked or, if a positive duration is set,
 * when a timer runs out. Finishing runs the optional callback and loads the next level if one is
 * named.
 */
using UnityEngine;

public class LogoScreen : Screen
{
	[SerializeField] protected Sprite m_logo;
	[SerializeField] protected float m_duration = -1;
	[SerializeField] private string m_nextLevel = string.Empty;

	protected bool m_finishing;
	protected Action m_onFinish;
	protected Timer m_endTimer;
	
	public override void Awake()
	{
		base.Awake();
		InitTimer();
		m_logo.onMouseClick += Finish;
	}
	
	protected void InitTimer()
	{
		// With a duration of zero or less, no timer is created, and only a click on the logo
		// finishes the screen.
		if (m_duration > 0)
		{
			m_endTimer = AddTimer(m_duration, delegate(Timer timer) 
			{
				m_endTimer = null;

				Finish(null);
			});
		}
	}

	protected virtual void Finish(MouseResponder mrsp = null)
	{
		// This guard makes finishing happen once, even if both the timer and a click fire.
		if (m_finishing)
			return;
		
		m_finishing = true;

		if (m_onFinish != null)
		{
			m_onFinish.Invoke();
		}

		if (m_nextLevel.Length > 0)
		{
			App.LoadLevelWithoutAnim(m_nextLevel);
		}
	}
}
