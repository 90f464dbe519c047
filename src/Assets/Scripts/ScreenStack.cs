/*
 * Keeps an ordered stack of Screens and gives each pushed screen a lower z than the screen below
 * it. The top screen is frozen and told when it loses or regains top position. Screens that post a
 * ScreenStarted notification are pushed automatically, using their own freeze setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenStack
{
	private List<Screen> m_screens;

	public ScreenStack()
	{
		m_screens = new List<Screen>();
		// Every ScreenStack created subscribes to this notification, so a started screen is pushed
		// onto each of them.
		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
	}
	
	public void Push(Screen screen)
	{
		Push(screen, true);
	}

	public void Push(Screen screen, bool freezePrevious)
	{
		int depth = 0;

		Screen topScreen = Top();
		if (topScreen != null)
		{
			// Each new screen is placed 1000 units lower on z than the current top. The first
			// screen is at 0, the next at -1000, then -2000, and so on.
			depth = (int)topScreen.transform.position.z - 1000;
		}

		Vector3 pos = screen.transform.position;
		pos.z = depth;
		screen.transform.position = pos;

		if (topScreen != null)
		{
			if (freezePrevious)
			{
				topScreen.Freeze();
			}
			topScreen.OnResignTop();
		}

		m_screens.Add(screen);
		screen.screenStack = this;
		screen.FadeIn();
		screen.OnEnter();
	}

	public void Pop()
	{
		Screen screen = Top();
		// Nothing happens if the stack is empty.
		if (screen)
		{
			Pop(screen);
		}
	}

	public void Pop(Screen screen)
	{
		screen.OnLeave();
		// The screen is removed before Top is read, so the screen below it is the one that gets
		// unfrozen and told it became top.
		Remove(screen);
		screen.screenStack = null;
		screen.Destroy();

		Screen topScreen = Top();
		if (topScreen != null)
		{
			topScreen.UnFreeze();
			topScreen.OnBecameTop();
		}
	}

	public void Remove(Screen screen)
	{
		m_screens.Remove(screen);
	}

	public Screen Top()
	{
		if (m_screens.Count > 0)
		{
			return m_screens[m_screens.Count-1];
		}
		else
		{
			return null;
		}
	}

	public void Clear()
	{
		// All screens are destroyed from bottom to top. None of them is unfrozen or told it became
		// top.
		foreach (Screen screen in m_screens)
		{
			screen.OnLeave();
			screen.screenStack = null;
			screen.Destroy();
		}

		m_screens.Clear();
	}

	private void ScreenStarted(Notification notify)
	{
		Screen screen = notify.sender as Screen;

		Push(screen, screen.freezesStackOnPush);
	}
	
	public bool ScreenIsInStack(Screen screen)
	{
		return m_screens.Contains(screen);
	}
	
	public bool ScreenIsInStack(string screenName)
	{
		return m_screens.Exists(
			delegate(Screen screen) 
			{
				// Screens are matched by their GameObject name. Any screen in the stack with that
				// name counts.
				return screen.name == screenName;		
			});
		
	}
}
