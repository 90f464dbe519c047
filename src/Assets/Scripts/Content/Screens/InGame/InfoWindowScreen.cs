/*
 * A modal text window. Show stores the text and callback in static fields and loads "info_window";
 * Start on the new instance takes them and clears them, so a second Show before that Start
 * overwrites the first request. Clicking the fade or the close button, or pressing Escape while
 * the window is on top, pops it and calls the callback.
 */
using System;
using UnityEngine;

public class InfoWindowScreen : Screen {
	public ColorPlane m_fade;
	public Button m_closeButton;
	public TextMesh m_content;

	private Action<InfoWindowScreen> onFinish;

	public override void Start() {
		PlaySound( "common/show_window", false );
		base.Start();
		m_fade.onMouseClick += Close;
		m_closeButton.onMouseClick += Close;

		if (s_pendingText != null) {
			m_content.text = s_pendingText;
            m_content.AlignWords(530);
			s_pendingText = null;
		}

		if (s_pendingCallback != null) {
			onFinish += s_pendingCallback;
			s_pendingCallback = null;
		}
	}

	public void Close( MouseResponder closeZone ) {
		// Blocking further clicks first stops a second click from popping the window or calling
		// the callback again.
		m_fade.ignoreMouse = true;
		m_closeButton.Disable();
		if ( m_screenStack != null ) {
			m_screenStack.Pop( this );
		}
		if (onFinish != null) {
			onFinish(this);
		}
	}

	public override void OnResignTop() {
		FadeOut();
		base.OnResignTop();
	}

	public override void OnBecameTop() {
		FadeIn();
		base.OnBecameTop();
	}
	
	public override void DoUpdate( float timeDelta ) {
		base.DoUpdate( timeDelta );
		// Only the top screen reacts, so Escape does not close a window that lies under another
		// screen.
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			ScreenStack s = m_screenStack;
			if ( s != null && s.Top() == this ) {
				Close( null );
			}
		}
	}

	private static string s_pendingText = null;
	private static Action<InfoWindowScreen> s_pendingCallback = null;
	public static void Show(string text, Action<InfoWindowScreen> onFinishCallback = null) {
		s_pendingText = text;
		s_pendingCallback = onFinishCallback;
		App.LoadScreen( "info_window" );
	}
}
