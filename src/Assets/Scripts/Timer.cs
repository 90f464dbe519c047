using UnityEngine;
using System;

// Calls onFire when timeToFire runs out: again every 'time' seconds when cyclic,
// else once, and then the timer goes away.
public class Timer : MonoBehaviour
{
	private float m_time;
	private float m_timeToFire;
	private bool m_cyclic;
	private Action<Timer> m_onFire;

	public void Init(float time, Action<Timer> callback, bool cyclic)
	{
		m_time = time;
		m_timeToFire = time;
		m_onFire = callback;
		m_cyclic = cyclic;
	}

	public float timeToFire
	{
		get { return m_timeToFire; }
		set { m_timeToFire = value; }
	}

	public Action<Timer> onFire
	{
		get { return m_onFire; }
		set { m_onFire = value; }
	}

	void Update()
	{
		m_timeToFire -= Time.deltaTime;
		if (m_timeToFire > 0)
		{
			return;
		}

		if (m_cyclic)
		{
			m_timeToFire += m_time;
		}
		else
		{
			Destroy(this);
		}

		if (m_onFire != null)
		{
			m_onFire(this);
		}
	}
}
