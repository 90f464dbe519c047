/*
 * Runs a code lock built from figure buttons. Applying the metal stingray shows the missing button
 * and calls ShowPaperCodeIfNeeded before StartGame, so m_canPlay, which is set only once the
 * arbalest shot is done, is known when cursors are assigned. Each recorded press goes into
 * GameState and m_pressedFigure; at four presses CheckWinPos either opens the door through IfWin
 * or flashes the figures and clears the attempt. Frame 1 is set on hover, 2 on press and 3 during
 * the wrong-code flash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_28_zoom_code : ZoomSceneBig {
	[SerializeField] ActiveZone m_portalMgDrives;
	[SerializeField] ActiveZone m_zoneApplyMetalStingray;
	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] CompositionSequence m_animationPaperHide;
	[SerializeField] CompositionSequence m_animationPaperShow;
	[SerializeField] CompositionSequence m_animationResolve;
	
	[SerializeField] List<Sprite> m_btnFigure;
	[SerializeField] Sprite m_btnMissing;
	
	[SerializeField] List<Sprite> m_winFigure;
	
	/// <summary>
	/// Figure under the last mouse-down; only a release on that same figure acts on it.
	/// </summary>
	Sprite m_target;
	/// <summary>
	/// Figures pressed in the current attempt; cleared after a wrong code.
	/// </summary>
	List<Sprite> m_pressedFigure = new List<Sprite>();
	/// <summary>
	/// When false, presses still show frame 2 but are not recorded.
	/// </summary>
	bool m_canPlay;
	
	public override void Awake() {
		base.Awake();

		AddMiniQuest();
		CreateMGLink(m_portalMgDrives, "28_mg_drives_sw", Cursor.Type.Zoom);
		ShowTipOnClick(m_zoneApplyMetalStingray, new string[] {"28_no_metal_stingray_1", "28_no_metal_stingray_2"});

		m_portalMgDrives.Hide();
		m_animationDoorOpen.Stop();
		m_animationPaperHide.StopAndHide();
		m_animationPaperShow.StopAndHide();
		m_animationResolve.StopAndHide();
		m_btnMissing.Hide();
	}
	
	public override void Start() {
		base.Start();
		
		AddApplyToolTask(
			"28_metal_stingray", m_zoneApplyMetalStingray,
			task => {
				m_zoneApplyMetalStingray.Hide();
				m_btnMissing.Show();
				// Order matters: m_canPlay must be set before StartGame reads it.
				ShowPaperCodeIfNeeded();
				StartGame();
				if (!task.complete) {
					GameState.Set("28_metal_stingray_applied");
					
					PlaySound("28/28_apply_metal_stingray");
				}
			}, Cursor.Type.Apply, false
		);
	}
	
	public override Vector2? GlobalHintCandidate() {
		// Hints only while the code can be entered and the door is still shut, pointing at the
		// first winning figure not yet pressed.
		if (GameState.Has("28_metal_stingray_applied") && GameState.Has("27_arbalest_shot_done") && !GameState.Has("28_code_open_door")) {
			for (int i = 0; i < m_winFigure.Count; i++) {
				if (!m_pressedFigure.Contains(m_winFigure[i])) {
					return m_winFigure[i].transform.position;
				}
			}
		}
		return base.GlobalHintCandidate();
	}
	
	void ShowPaperCodeIfNeeded() {
		if (GameState.Has("27_arbalest_shot_done")) {

			isNeededVisit = true;
			m_canPlay = true;

			//Show paper
			if (!GameState.Has("28_show_paper_code")) {
				GameState.Set("28_show_paper_code");
				m_inputBlocker.Show();
				PlaySoundAt("28/28_show_paper", 1f);
				m_animationPaperShow.Show();
				// Sound and animation both start at 1 s so they stay aligned; input stays blocked
				// until the paper animation finishes.
				m_animationPaperShow.PlayAt(1f);
				m_animationPaperShow.onFinish = a => {
					m_animationPaperShow.Hide();
					m_animationPaperHide.Show();
					m_inputBlocker.Hide();
					ShowTip("28_show_paper_code");
				};
			} else {
				m_animationPaperHide.Show();
			}
		}
	}
	
	void StartGame() {
		for (var i = 0; i < m_btnFigure.Count; i++) {
			//Apply pushed state
			if (GameState.Has("28_push_figure_" + i)) {
				m_btnFigure[i].frame = 2;
				m_btnFigure[i].ignoreMouse = true;
				m_pressedFigure.Add(m_btnFigure[i]);
			}
			
			if (m_canPlay) {
				m_btnFigure[i].cursor = Cursor.Type.HandAnimated;
			}
			m_btnFigure[i].onMouseEnter = OnFigureEnter;
			m_btnFigure[i].onMouseLeave = OnFigureLeave;
			m_btnFigure[i].onMouseDown = OnFigureDown;
			m_btnFigure[i].onMouseUp = OnFigureUp;
		}
		// With four restored presses this completes the lock on replay or rejects the set.
		CheckWinPos();
	}
	
	void OnFigureEnter(MouseResponder m) {
		var sp = m as Sprite;
		
		// Hover frames are skipped for pressed figures so frame 2 stays visible.
		if (!GameState.Has("28_push_figure_" + m_btnFigure.IndexOf(sp))) {
			sp.frame = 1;
		}
	}
	
	void OnFigureLeave(MouseResponder m) {
		var sp = m as Sprite;
		
		if (!GameState.Has("28_push_figure_" + m_btnFigure.IndexOf(sp))) {
			sp.frame = 0;
		}
	}
	
	void OnFigureDown(MouseResponder m) {
		PlaySound("28/28_push_figure");
		
		m_target = m as Sprite;
		m_target.frame = 2;
		// Without m_canPlay the press is visual only; OnFigureUp then finds no saved state, drops
		// back to frame 1 and shows a hint tip.
		if (m_canPlay) {
			GameState.Set("28_push_figure_" + m_btnFigure.IndexOf(m_target));
			m_pressedFigure.Add(m_target);
		}
	}
	
	void OnFigureUp(MouseResponder m) {
		// Only a release on the pressed figure changes its frame or locks it; CheckWinPos runs
		// either way.
		if (m_target == m) {
			if (!GameState.Has("28_push_figure_" + m_btnFigure.IndexOf(m_target))) {
				m_target.frame = 1;
				ShowTip("28_need_code_" + Randomizer.Int(1, 2));
			} else {
				m_target.ignoreMouse = true;
			}
		}
		
		CheckWinPos();
	}
	
	void CheckWinPos() {
		// Checks only at exactly four presses; a win needs every entry of m_winFigure among them,
		// in any order.
		if (m_pressedFigure.Count == 4) {
			var win = true;
			for (var i = 0; i < m_winFigure.Count; i++) {
				if (!m_pressedFigure.Contains(m_winFigure[i])) {
					win = false;
					break;
				}
			}
			
			if (win) {
				foreach (var el in m_pressedFigure) {
					el.frame = 0;
				}
				IfWin();
			} else {
				// The 0.4 s block matches the flash below: two red-then-white rounds of 0.1 s per
				// tint.
				m_inputBlocker.Show();
				
				AddTimer(0.4f, t => {
					m_inputBlocker.Hide();
				});
				foreach (var el in m_pressedFigure) {
					var sp = el;
					// Each callback captures its own figure. When the flash ends, it erases that
					// figure's saved press, restores frame 1 or 0 according to current hover and
					// reopens it to clicks.
					OnWrongCheck(sp, () => {
						GameState.Remove("28_push_figure_" + m_btnFigure.IndexOf(sp));
						sp.frame = sp.mouseOver ? 1 : 0;
						sp.ignoreMouse = false;
					});
				}
				// Cleared at once, while the flashes still run, so the next attempt starts empty.
				m_pressedFigure.Clear();
				
				ShowTip("28_wrong_code");
			}
		}
	}
	
	void OnWrongCheck(Sprite sp, Action onFinish) {
		sp.frame = 3;
		
		var tines = 2;
		float tinTime = 0.1f;
		var tintFirst = Actions.TintTo.Create(tinTime, Color.red);
		var tintSecond = Actions.TintTo.Create(tinTime, Color.white);
		var tintSequence = Actions.Sequence.Create(tintFirst, tintSecond);
		var tintRepeat = Actions.Repeat.Create(tintSequence, tines);
		var finalSequence = Actions.Sequence.Create(tintRepeat, Actions.CallFunc.Create(() => {
			if (onFinish != null) {
				onFinish();
			}
		}));
		
		sp.RunAction(finalSequence);
	}

	void IfWin() {
		isNeededVisit = false;
		// Every button is locked after a win, pressed or not.
		foreach (var el in m_btnFigure) {
			el.ignoreMouse = true;
		}

		if (!GameState.Has("28_code_open_door")) {
			GameState.Set("28_code_open_door");
			
			//Hide paper
			PlaySound("28/28_show_paper");
			m_animationPaperHide.Play();
			m_animationPaperHide.onFinish = a => {
				m_animationPaperHide.Hide();
			};
			
			//Open lock
			PlaySound("28/28_door_open");
			m_animationResolve.ShowAndPlay();
			m_animationResolve.onFinish = a => {
				m_animationResolve.Hide();
				m_animationDoorOpen.Play();
				m_animationDoorOpen.onFinish = b => {
					m_portalMgDrives.Show();
					ShowTip("28_code_open_door");
				};
			};
		} else {
			m_animationPaperHide.Hide();
			// On replay the door animation is rewound instead of played, and the portal is shown
			// at once.
			m_animationDoorOpen.Rewind(false);
			m_animationDoorOpen.Rewind(true);
			m_portalMgDrives.Show();
		}
	}
	
	void AddMiniQuest() {
		GlobalHint.RegisterMiniQuestInfo(
			name,
			m_btnFigure[0].name,
			"28_mq_can_enter_code",
			true
			);
			
		// The mini-quest flag is reset to false whenever it is found set while the scene wakes.
		if ((bool)GameState.Get("28_mq_can_enter_code", false)) {
			GameState.Set("28_mq_can_enter_code", false);
		}
	}
}
