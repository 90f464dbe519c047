/*
 * TouchEventArgs carries how many touches ended; MobileMovie raises touchesEnded with it, after
 * first marking the movie skipped when exactly two touches ended, and leaves playback and tips to
 * subclasses.
 */
using UnityEngine;
using System;

public class TouchEventArgs : EventArgs
{
	private int m_touchCount;

	public TouchEventArgs(int aTouchCount)
	{
		m_touchCount = aTouchCount;
	}

	public int touchCount
	{
		get { return m_touchCount; }
	}
}


public abstract class MobileMovie : Movie
{
	public static MobileMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame)
	{
        return null;
    }

	public event MovieEventHandler<TouchEventArgs> touchesEnded;

	protected virtual void OnTouchEnded(TouchEventArgs e)
	{
		if (e.touchCount == 2)
		{
			Skipped();
		}

		if (touchesEnded != null)
		{
			touchesEnded(this, e);
		}
	}

	public abstract void PlayWithOutStartEndExtension();

	public abstract void ShowDialogGUI();

	public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);
}
