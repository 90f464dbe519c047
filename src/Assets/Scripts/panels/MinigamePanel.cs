/*
 * Runs the minigame overlay: a skip button held behind a cooldown, and a help button. While the
 * panel is visible, each update drains the cooldown at a rate set by the profile's game type,
 * reports fill progress to IngamePanel and enables skip once the cooldown reaches zero. A
 * confirmed skip marks the top scene complete and skipped. Help opens an info window whose text is
 * keyed by the top screen's name.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MinigamePanel : GenericPanel<MinigamePanel>{

	public const float c_skipCooldownTime = 60;


	public Button m_skipButton;
	public Button m_helpButton;

    public Button btnHelp { get { return m_helpButton; } }
    public Button btnSkip { get { return m_skipButton; } }

	/// <summary>
	/// With no instance, reads return the full cooldown and writes are dropped.
	/// </summary>
	public static float skipCooldown {
		get {
			if (s_instance!=null) {
				return s_instance.m_skipCooldown;
			} else {
				return c_skipCooldownTime;
			}
		}
		set {
			if (s_instance!=null) {
				s_instance.m_skipCooldown=value;
			} 
		}
	}

	float m_skipCooldown = c_skipCooldownTime;

    public void Awake() {
        // The instance is set before OnAwake so the static skipCooldown accessor reaches this
        // panel.
        s_instance = this;
        OnAwake();
    }

    private void Start() {
        m_skipButton.onMouseClick += (MouseResponder mr) => {
            OnSkipButton(mr);
        };
    }

    public override void HideThis() {
        base.HideThis();
        m_skipButton.enabled = false;
        m_skipButton.Hide();
        OnHideThis();
    }

    public override void ShowThis() {
        base.ShowThis();
        m_skipButton.enabled = true;
        m_skipButton.Show();
        m_helpButton.Enable();
        OnShowThis();
    }

    private void OnAwake() {
        if (App.isPhone) {
            m_helpButton.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            m_helpButton.transform.localPosition = new Vector3(512, 36, -200);
        }

        m_skipButton.onDisabledClick += (MouseResponder a) => {
        	AudioSystem.PlaySound("common/no_hint", false);
            IngamePanel.ShowTip(Localization.GetString("skip_being_cooldowned", "tips"));
        };
        m_helpButton.onMouseClick += OnHelpButton;
        Hide();
    }

	private void OnHideThis(){
		// When hidden, the panel moves half the screen width up on the y axis rather than being
		// deactivated.
		transform.localPosition = new Vector3(0, App.ScreenWidth/2,-500);
	}
	
	private void OnShowThis(){
		transform.localPosition = new Vector3(0,0,-500);
	}
	
	public override void DoUpdate (float timeDelta){
		if (visible) {
            UpdateSkipFill(timeDelta);
		}
	}

    private void UpdateSkipFill(float timeDelta) {
        // This is read before the decrement so that BlinkHintReady fires only on the frame the
        // cooldown reaches zero, not on every later frame.
        bool skipChanged = m_skipCooldown > 0;

        if(m_skipCooldown > 0) {
            // Regular drains in real time, Expert at half speed and any other type at 0.33, so the
            // 60-second cooldown lasts about 60, 120 or 182 seconds.
            if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Regular) {
                m_skipCooldown -= timeDelta;
            } else if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Expert) {
                m_skipCooldown -= timeDelta * 0.5f;
            } else {
                m_skipCooldown -= timeDelta * 0.33f;
            }
        }

        if(m_skipCooldown <= 0) {
            m_skipCooldown = 0;
            m_skipButton.Enable();
            IngamePanel.UpdateHintFillProgress(1.0f);
            if(skipChanged) IngamePanel.BlinkHintReady();
        } else {
            m_skipButton.Disable();
            // Fill fraction, for example 45 seconds left gives (60-45)/60 = 0.25.
            IngamePanel.UpdateHintFillProgress((c_skipCooldownTime-m_skipCooldown)/c_skipCooldownTime);
        }
    }

	private void OnHelpButton(MouseResponder button){
		Screen scr= App.screenStack.Top();
		if (scr != null) {
            InfoWindowScreen.Show(Localization.GetString(scr.name, "help"), OnHelpClose);
			// Help stays disabled until OnHelpClose runs when the window closes.
			m_helpButton.Disable();
		}
	}
	
	void OnHelpClose(InfoWindowScreen scr) {
		m_helpButton.Enable();
	}

	private void OnSkipButton(MouseResponder btn) {
        // Help is re-enabled in the dialog callback, whatever the answer.
        m_helpButton.Disable();

        Screen scr = App.screenStack.Top();
        if (scr != null) {
            Scene sceneScr = scr as Scene;
            if (sceneScr != null && !sceneScr.complete) {
                string dlgSys = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";

                RequestDialog<bool>.DoShow(dlgSys, (RequestDialog<bool> dialog) => {
                    if(dialog.result) {
                        sceneScr.OnSkip();
                        sceneScr.complete = true;
                        sceneScr.skipped = true;
                        m_skipButton.Disable();
                    }

                    m_helpButton.Enable();
                }, Localization.GetString("want_skip_mg", "common"));
            }
        }
    }
}
