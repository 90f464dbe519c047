/*
 * Abstract movie component built on MonoBehaviourEx, so DoUpdate and with it subtitle timing run
 * only while the movie is neither frozen nor in manual update. The static Play picks the
 * WebM-based or plain standalone implementation by App.is_video_compressed, attaches the callbacks
 * and starts it; the subtitle overload always uses the plain one.
 */
using UnityEngine;
using System;
using System.IO;


public abstract class Movie : MonoBehaviourEx
{
	public static string	moviePath { get; set; }
	static Movie()
	{
        moviePath = @"movie";
    }

	private bool			m_skipped;
	protected System.Action		m_onStart;
	protected System.Action		m_onFinish;

	public System.Action			onFinish
	{
		get { return m_onFinish; }
		set { m_onFinish = value; }
	}

	public System.Action			onStart
	{
		get { return m_onStart; }
		set { m_onStart = value; }
	}

	protected MovieSubtitles	m_subtitles;

	public abstract bool		LoadSubtitles(string fileName);

	public abstract void	Stop();

	public abstract void	Play();

	protected bool m_isPlaying;

	public bool	isPlaying
	{
		get { return m_isPlaying; }
	}

	protected void Skipped()
	{
		m_skipped = true;
	}

	public static Movie Play(string movieName, float duration, System.Action onstart)
	{
		Movie movie = null;

		if (App.is_video_compressed)
		{
			movie = StandaloneWebMMovie.Create(movieName, duration);
		}
		else
		{
			movie = StandaloneMovie.Create(movieName, duration);
		}
		// Callbacks are combined through the properties, which works when none is set yet.
		movie.onStart += onstart;

		movie.onFinish += () => {movie.ReportComplete(); };

		movie.Play();

		return movie;
	}

	public static Movie Play(string movieName, float duration, string subtitles, System.Action onstart)
	{
		Movie movie = null;

		movie = StandaloneMovie.Create(movieName, duration);
		movie.LoadSubtitles(subtitles);
		movie.Play();

		return movie;
	}

	public void	InitSubtitles()
	{
		if (m_subtitles == null)
		{
			m_subtitles = new MovieSubtitles();
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Subtitle time accumulates only while isPlaying is true, so paused time is not counted.
		if (isPlaying)
		{
			if (m_subtitles != null)
			{
				m_subtitles.Update(timeDelta);
			}
		}
	}

	private void	ReportComplete()
	{
	}

	public abstract void SetSubtitles(string text);

	public abstract void ClearSubtitles();
}
