using UnityEngine;

public class MessageDialog : Dialog {
	private static System.Action<MessageDialog> m_onFinish = null;
	
	public Button m_btnOk;
	public float m_textWidth = 350;
	
	static float m_fontSize;
	static bool m_useFontSizeForNextScreen;
	
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback, float fontSize)
	{
		m_fontSize = fontSize;
		m_useFontSizeForNextScreen = true;
		s_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message, System.Action<MessageDialog> onFinishCallback)
	{
		m_useFontSizeForNextScreen = false;
		s_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message)
	{
		DoShow(screenID, message, null);
	}
		
	public override void Start()
	{
		base.Start();
		
		m_btnOk.onMouseClick += delegate(MouseResponder btnOk) {
			if (m_onFinish != null)
			{
				m_onFinish(this);
			}
			Close();
		};
		
		if (m_textMesh != null)
		{
			m_textMesh.text = s_message;
			if (m_useFontSizeForNextScreen)
			{
				m_textMesh.characterSize = m_fontSize;
			}
			m_textMesh.AlignWords(m_textWidth);
		}
		
		m_useFontSizeForNextScreen = false;
	}
	
	protected override void Close()
	{
		base.Close();
		m_btnOk.Disable();
	}
}
