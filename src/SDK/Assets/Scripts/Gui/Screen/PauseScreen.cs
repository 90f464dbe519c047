/*
 * Pause overlay that shows the localized APP_PAUSE text, fades that text along with the screen,
 * and exposes the live screen through the static instance field from Awake until OnLeave.
 */
using UnityEngine;

public class PauseScreen : Screen
{
	public static PauseScreen instance = null;
	
	[SerializeField]
	TextMesh	m_text;
	
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override void Start()
	{	
		base.Start();
		
		m_text.text = Localization.GetString("APP_PAUSE", "common");
		z -= 500f; // move behind everything
	}

	public override void OnLeave ()
	{
		base.OnLeave ();
		instance = null;
	}
	
	public override void FadeIn (float to)
	{
		base.FadeIn (to);
		m_text.FadeInOldWay (to, 0.25f);
	}

	public override void FadeOut ()
	{
		base.FadeOut ();
		m_text.FadeOutOldWay (0.25f);
	}
}
