/*
 * The in-game pause menu. DoShow loads "ingame_menu" at most once until that instance is destroyed
 * and Destroy resets s_showed. Start saves and clears the cursor override and freezes the in-game
 * and inventory panels; OnLeave unfreezes them and Close restores the cursor. Continue closes the
 * menu, options and help push their screens, and main menu asks yes or no and on yes hides the
 * panels and loads "main_menu".
 */
using System;
using UnityEngine;

public class IngameMenuScreen : Screen {
	[SerializeField]
	private ColorPlane m_fade;
	[SerializeField]
	private TextButton m_btnContinue;
	[SerializeField]
	private TextButton m_btnOptions;
	[SerializeField]
	private TextButton m_btnHelp;
	[SerializeField]
	private TextButton m_btnMainMenu;
	private Cursor.Type? m_prevCursorOverride;
	
	private static bool s_showed = false;

	public override void Awake() {
		base.Awake();
		m_btnContinue.onMouseClick += Close;
		m_btnMainMenu.onMouseClick += OnExitToMainMenu;
		m_btnOptions.onMouseClick += OnOptionsButton;
		m_btnHelp.onMouseClick += OnHelpButton;
	}

	public override void Start() {
		base.Start();
		z = -7000;
		// The override is saved before clearing so that Close can restore it.
		m_prevCursorOverride = App.overridenCursor;
		App.OverrideCursor( null );
		if ( IngamePanel.instance != null ) {
			IngamePanel.instance.Freeze();
		}
		if ( InventoryPanel.instance != null ) {
			InventoryPanel.instance.Freeze();
		}
	}


	public void Close( MouseResponder closeZone ) {
		if ( m_screenStack != null ) {
			// Disabling all input before the pop prevents a second close or another button action
			// during the transition.
			DisableAll();
			m_screenStack.Pop( this );
			App.OverrideCursor( m_prevCursorOverride );
		}
	}

	public override void Destroy()
	{
		base.Destroy();
		s_showed = false;
	}


	public override void OnLeave() {
		if ( IngamePanel.instance != null ) {
			IngamePanel.instance.UnFreeze();
		}
		if ( InventoryPanel.instance != null ) {
			InventoryPanel.instance.UnFreeze();
		}
		base.OnLeave();
	}
	
	public override void OnResignTop() {
		FadeOut();
		base.OnResignTop();
	}
	
	public override void OnBecameTop() {
		FadeIn();
		base.OnBecameTop();
	}

	private void DisableAll() {
		m_btnContinue.Disable();
		m_btnOptions.Disable();
		m_btnHelp.Disable();
		m_btnMainMenu.Disable();
		m_fade.ignoreMouse = true;
	}
	
	
	private void OnExitToMainMenu( MouseResponder button ) {
		// Phones use a different dialog layout.
		string dialogName = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
		RequestDialog<bool>.DoShow(
			dialogName,
			delegate( RequestDialog<bool> dialog ) {
				if( dialog.result ) {
					IngamePanel.Hide();
					MinigamePanel.Hide();
					App.LoadLevel("main_menu");
				}
			},
			Localization.GetString("want_to_exit_to_mainmenu")
		);
	}

	private void OnOptionsButton( MouseResponder button ) {
		App.LoadScreen( "options" );
	}

	private void OnHelpButton( MouseResponder button ) {
		App.LoadScreen( "main_menu_help" );
	}
	
	public override void DoUpdate( float timeDelta ) {
		base.DoUpdate( timeDelta );
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			ScreenStack s = m_screenStack;
			if ( s != null && s.Top() == this ) {
				Close( null );
			}
		}
	}

	/// <summary>
	/// The s_showed guard stops repeated requests from stacking several menus.
	/// </summary>
	public static void DoShow() {
		if ( s_showed == false ) {
			App.LoadScreen( "ingame_menu" );
			s_showed = true;
		}
	}
}
