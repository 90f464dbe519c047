/*
 * Base for modal screens: a dialog fades in and out as it gains and loses the top of the screen
 * stack. Closing pops it at most once.
 */
using UnityEngine;

public abstract class Dialog : Screen {
	public ColorPlane m_fade;
	public TextMesh m_textMesh;
	protected static string s_message;
	
	private bool m_closing = false;
	
	protected virtual void Close()
	{
		// Guard so that repeated Close calls pop the stack only once.
		if (m_closing)
		{
			return;
		}
		
		m_closing = true;
		
		if (m_screenStack != null)
		{
			m_screenStack.Pop(this);
		}
		
		if (m_fade != null)
		{
			m_fade.ignoreMouse = true;
		}
	}
	
	public override void OnBecameTop()
	{
		FadeIn();
		
		base.OnBecameTop();
	}
	
	public override void OnResignTop()
	{
		FadeOut();
		
		base.OnResignTop();
	}
}
