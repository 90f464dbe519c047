using UnityEngine;

/// <summary>
/// A dialog that hands back a value of type T. DoShow stores the callback and message in statics
/// and loads the screen. Awake copies the callback into the instance, so a later DoShow cannot
/// redirect it. Close runs that callback before the base pop.
/// </summary>
public class RequestDialog<T> : Dialog {
	protected static System.Action<RequestDialog<T>> s_onFinish;
	protected System.Action<RequestDialog<T>> m_onFinish;
	
	/// <summary>
	/// Subclasses set this before calling Close, so the callback can read it.
	/// </summary>
	public T result = default(T);

	protected static object s_userInfo = null;
	
	public override void Awake()
	{
		m_onFinish = s_onFinish;

		base.Awake();
	}

	protected override void Close()
	{
		if (m_onFinish != null)
		{
			m_onFinish(this);
		}

		base.Close();
	}
	
	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback)
	{
		DoShow(screenID, onFinishCallback, null);
	}
	
	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback, string message)
	{
		s_message = message;
		s_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}

	public static void DoShow(string screenID, System.Action<RequestDialog<T>> onFinishCallback, string message, object userInfo)
	{
		// Stays set for later DoShow calls that pass no userInfo, because only this overload
		// assigns it.
		s_userInfo = userInfo;
		DoShow(screenID, onFinishCallback, message);
	}	
}
