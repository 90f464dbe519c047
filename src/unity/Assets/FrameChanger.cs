/*
 * Advances a frame index over time. Play sets the first interval and the starting direction from
 * the mode. The caller then passes the current frame and the elapsed time to DoUpdate each tick
 * and keeps the returned frame. One-shot modes stop and invoke onFinish at their boundary.
 */
using UnityEngine;

public class FrameChanger
{
	int m_startFrame;
	int m_endFrame;
	float m_frameTime;
	float m_fps;

	bool m_playing;

	ChangeType m_mode = ChangeType.None;
	int m_direction = 1;

	bool m_playingBackwards = false;

	public Action onFinish;

	public FrameChanger()
	{
	}

	public int DoUpdate(int curFrame, float timeDelta)
	{
		if(m_playing == false || m_fps == 0.0f || m_mode == ChangeType.None)
			return curFrame;

		// A negative delta plays in reverse: the direction flips once when the sign turns
		// negative, and flips back once it turns positive.
		if(timeDelta < 0.0f) {
			timeDelta = -timeDelta;
			if(m_playingBackwards == false) {
				m_playingBackwards = true;
				m_direction *= -1;
			}
		} else {
			if(m_playingBackwards == true) {
				m_playingBackwards = false;
				m_direction *= -1;
			}
		}

		// This is a countdown, and one call can take several steps. With fps 10 after Play, a
		// delta of 0.25 turns 0.1 into -0.15, then -0.05, then 0.05. That gives two steps and
		// carries 0.05.
		m_frameTime -= timeDelta;
		while(m_frameTime <= 0.0f) {
			m_frameTime += 1.0f / m_fps;

			// Past endFrame going forward, ping-pong modes reverse and step back in the same tick.
			// StartToEnd finishes, and other modes spend the tick wrapping to startFrame.
			if(m_direction == 1 && curFrame + m_direction > m_endFrame) {
				if(m_mode == ChangeType.PingPong || m_mode == ChangeType.PingPongCycled) {
						m_direction = -m_direction;
				} else {
					if(m_mode == ChangeType.StartToEnd) {
						Stop();
						OnFinish();
						break;
					} else {
						curFrame = m_startFrame;
					}
					continue;
				}
			} else if(m_direction == -1 && curFrame + m_direction < m_startFrame) {
				if(m_mode == ChangeType.PingPongCycled) {
						m_direction = -m_direction;
				} else {
					if(m_mode == ChangeType.PingPong || m_mode == ChangeType.EndToStart) {
						Stop();
						OnFinish();
						break;
					} else {
						curFrame = endFrame;
					}
					continue;
				}
			}
			curFrame += m_direction;
		}
		return curFrame;
	}

	public int startFrame
	{
		get { return m_startFrame; }
		set { m_startFrame = value; }
	}

	public int endFrame
	{
		get { return m_endFrame; }
		set { m_endFrame = value; }
	}

	public float fps
	{
		get { return m_fps; }
		set { m_fps = value; }
	}

	public ChangeType mode
	{
		get { return m_mode; }
		set { m_mode = value; }
	}

	public void Play()
	{
		m_playing = true;

		// fps must be set before Play.
		m_frameTime = 1.0f / m_fps;

		if(m_mode == ChangeType.EndToStart || m_mode == ChangeType.EndToStartCycled) {
			m_direction = -1;
		} else {
			m_direction = 1;
		}
	}
	
	public void Stop()
	{
		m_playing = false;
	}

	void OnFinish()
	{
		if(onFinish != null) {
			onFinish();
		}
	}

	public void RewindExtraTime(float extraTime)
	{		
		m_frameTime = 1.0f / fps;
	}
}
