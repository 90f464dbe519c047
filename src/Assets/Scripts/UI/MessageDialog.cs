/*
 * A one-button message box. The static DoShow stores the message, the callback and an optional
 * font size in statics, then loads the screen. The new instance reads those statics in Start.
 */
using UnityEngine;

public class MessageDialog : Dialog {
	private static System.Action<MessageDialog> s_onFinish = null;
	
	public Button m_btnOk;
	public float m_textWidth = 350;
	
	static float s_fontSize;
	static bool s_useFontSizeForNextScreen;
	
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback, float fontSize)
	{
		// These statics are read by the next dialog screen to start, not by any instance that
		// already exists.
		s_fontSize = fontSize;
		s_useFontSizeForNextScreen = true;
		s_message = message;
		s_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback)
	{
		s_useFontSizeForNextScreen = false;
		s_message = message;
		s_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message)
	{
		DoShow(screenID, message, null);
	}
		
	public override void Start()
	{
		base.Start();
		
		// The callback runs before Close, so it sees the dialog while it is still on the stack.
		m_btnOk.onMouseClick += delegate(MouseResponder btnOk) {
			if (s_onFinish != null)
			{
				s_onFinish(this);
			}
			Close();
		};
		
		if (m_textMesh != null)
		{
			m_textMesh.text = s_message;
			if (s_useFontSizeForNextScreen)
			{
				m_textMesh.characterSize = s_fontSize;
			}
			m_textMesh.AlignWords(m_textWidth);
		}
		
		// Reset so that a later dialog shown without a font size keeps its default size.
		s_useFontSizeForNextScreen = false;
	}
	
	protected override void Close()
	{
		base.Close();
		m_btnOk.Disable();
	}
}
