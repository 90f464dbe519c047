/*
 * Runs a part-swapping puzzle and the item chain that follows it. Applying the iron-fish part
 * reveals the fish parts and calls StartGame, which builds m_parts and m_startPos and wires click
 * handlers. ChangeParts swaps two clicked parts, and after each swap CheckWinPos locks the slots
 * that now match m_winFishPart; once every slot matches, IfWin opens the bag. The apple then
 * unlocks the paper, the paper unlocks the clockwork key, and taking the key disables the scene.
 * OnLeave saves the arrangement that SetStartPos restores on the next StartGame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_28_zoom_bag_dwarf : ZoomSceneWide {
	/// <summary>
	/// Length in seconds of each fade in ChangeParts; a swap takes two of them, 0.5 s, with input
	/// blocked the whole time.
	/// </summary>
	const float FADE_TIME = 0.25f;
	
	[SerializeField] ActiveZone m_zoneApplyPartOfIronFish;
	[SerializeField] ActiveZone m_zoneTakeClockworkKey;
	[SerializeField] ActiveZone m_zoneTakeGemstoneApple;
	[SerializeField] ActiveZone m_zoneTakePaper;
	[SerializeField] Sprite m_layerClockworkKey;
	[SerializeField] Sprite m_layerGemstoneApple;
	[SerializeField] Sprite m_layerPaper;
	[SerializeField] Sprite m_layerPaperBig;

	[SerializeField] CompositionSequence m_animationApplyPartOfIronFish;
	[SerializeField] CompositionSequence m_animationBagOpen;
	
	[SerializeField] List<CompositionSequence> m_animationFishOpen;
	[SerializeField] List<Sprite> m_layerFishPart;
	[SerializeField] List<Sprite> m_winFishPart;
	[SerializeField] Sprite m_layerPartLight;

	/// <summary>
	/// Part picked by the first click of a pair; null while nothing is picked. It also decides
	/// which highlight sprite the hover handlers move.
	/// </summary>
	Sprite m_target;
	/// <summary>
	/// Second highlight, so the picked part keeps m_layerPartLight while the hovered candidate gets
	/// this copy.
	/// </summary>
	Sprite m_layerPartLightClone;
	/// <summary>
	/// Slot order: m_parts[i] is the sprite now in slot i, and m_startPos[i] is that slot's
	/// position, taken from m_layerFishPart's order. Both stay empty until StartGame runs.
	/// </summary>
	List<Sprite> m_parts = new List<Sprite>();
	List<Vector2> m_startPos = new List<Vector2>();

	public override void Awake() {
		base.Awake();
		
		ShowTipOnClick(m_zoneApplyPartOfIronFish, new string[] {"28_no_part_of_iron_fish"});
		m_zoneTakeClockworkKey.Hide();
		m_zoneTakeGemstoneApple.Hide();
		m_zoneTakePaper.Hide();
		m_layerPaperBig.Hide();

		m_animationApplyPartOfIronFish.Stop();
		m_animationBagOpen.Stop();

		foreach (var anim in m_animationFishOpen) {
			anim.StopAndHide();
		}

		foreach (var part in m_layerFishPart) {
			part.Hide();
		}

		m_layerPartLight.Hide();
		m_layerPartLightClone = m_layerPartLight.Clone();
		m_layerPartLightClone.Hide();
	}

	public override void Start() {
		base.Start();

		AddApplyToolTask(
			"27_part_of_iron_fish", 
			m_zoneApplyPartOfIronFish,
			task => {
				m_zoneApplyPartOfIronFish.Hide();
				// isNeededVisit stays true until IfWin clears it when the puzzle is solved.
				isNeededVisit  = true;

				// task.complete is true when the tool was applied on an earlier visit; that branch
				// rebuilds the end state without sound, animation or tip.
				if (!task.complete) {
					GameState.Set("28_part_of_iron_fish_applied");
					PlaySound("28/28_apply_part_of_iron_fish");
					
					//Play animation
					m_animationApplyPartOfIronFish.Play();
					m_animationApplyPartOfIronFish.onFinish = anim => {
						m_animationApplyPartOfIronFish.Hide();
						
						//Show fish
						foreach (var fishAnim in m_animationFishOpen) {
							fishAnim.Show();
						}
						
						//Show parts
						foreach (var part in m_layerFishPart) {
							part.Show();
						}

						// StartGame runs only after the apply animation, so the parts get no
						// handlers while it plays.
						StartGame();
						ShowTip("28_after_apply_part_of_iron_fish");
					};
				} else {
					m_animationApplyPartOfIronFish.Hide();
					
					//Show fish
					foreach (var fishAnim in m_animationFishOpen) {
						fishAnim.Show();
					}
					
					//Show parts
					foreach (var part in m_layerFishPart) {
						part.Show();
					}
					StartGame();
				}
			}, Cursor.Type.Apply, false
		);

		AddFindToolTask(
			"20_gemstone_apple#4", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple,
			task => {
				// The paper zone appears only once the apple is found, which links the chain from
				// apple to paper to key.
				m_zoneTakePaper.Show();
			}
		);

		AddTriggerTask(m_zoneTakePaper,
			task => {
				m_zoneTakePaper.Hide();

				if (!task.complete) {
					// On first take the big card is shown; only after it closes does the small
					// paper fly to the diary and the key zone appear.
					ShowPostCard(m_layerPaperBig, () => {
						FlyToDiary(m_layerPaper, "page_14");
						m_zoneTakeClockworkKey.Show();
					});
					ShowTip("28_tip_paper");
				} else {
					// On replay the paper object is destroyed and the page is added directly,
					// without the flight.
					UnityEngine.Object.Destroy(m_layerPaper.gameObject);
					m_layerPaper = null;
					Profiles.current.journal.AddPage("page_14");
					m_zoneTakeClockworkKey.Show();
				}
			}, Cursor.Type.HandAnimated
		);

		AddFindToolTask(
			"28_clockwork_key", m_layerClockworkKey.gameObject, m_zoneTakeClockworkKey,
			task => {
				if (!task.complete) {
					// Disable is called only when the key is taken now, not when the task is
					// restored as complete.
					Disable();
				}
			}
		);
	}
	
	public override void OnLeave() {
		// Saved before base.OnLeave; if the puzzle never started, m_parts is empty and nothing is
		// written.
		SavePartPos();
		base.OnLeave();
	}

	public override Vector2? GlobalHintCandidate() {
		if (GameState.Has("28_part_of_iron_fish_applied") && !GameState.Has("28_bag_open")) {
			// Scans slots in order and stops at the first wrong one. Example: slot 0 holds part 2
			// while m_winFishPart[0] is part 0 sitting in slot 3; fishIndex is 3, so part 0 gets
			// the hint circle and the returned point is part 2 in slot 0.
			for (int i = 0; i < m_parts.Count; i++) {
				if (m_parts[i] != m_winFishPart[i]) {
					int fishIndex = m_parts.IndexOf(m_winFishPart[i]);
					IngamePanel.ShowHintCircleOnObject(m_parts[fishIndex].gameObject, Vector3.zero);
					return m_parts[i].transform.position;
				}
			}
		}
		return base.GlobalHintCandidate();
	}
	
	void StartGame() {
		SetStartPos();
		// CheckWinPos runs before the handlers are wired, so a restored arrangement already locks
		// its correct parts and a fully solved one goes straight to IfWin.
		if (!CheckWinPos()) {
			foreach (var part in m_parts) {
				part.cursor = Cursor.Type.HandAnimated;
				// While nothing is picked, hover moves m_layerPartLight; once a part is picked,
				// that light stays on it and hovering any other part uses the clone. Hovering the
				// picked part itself changes nothing.
				part.onMouseEnter = m => {
					if (m_target == null) {
						ShowPartLight(m_layerPartLight, m as Sprite);
					} else if (m_target != (m as Sprite)) {
						ShowPartLight(m_layerPartLightClone, m as Sprite);
					}
				};
				part.onMouseLeave = m => {
					if (m_target == null) {
						m_layerPartLight.Hide();
					} else if (m_target != (m as Sprite)) {
						m_layerPartLightClone.Hide();
					}
				};
				part.onMouseClick = m => {
					//Save first click
					if (!GameState.Has("28_fish_first_click")) {
						GameState.Set("28_fish_first_click", true);
						ShowTip("28_fish_first_click");
					}
					// The first click picks a part. The second click swaps it with a different
					// part, or on the same part just drops the pick; m_target is reset in both
					// cases.
					if (m_target == null) {
						m_target = m as Sprite;
					} else {
						var cur = m as Sprite;
						if (cur != m_target) {
							m_layerPartLightClone.Hide();
							// The win check runs in the callback, after both fades, when m_parts
							// already holds the new order.
							ChangeParts(m_target, cur, () => {
								if (CheckWinPos()) {
									IfWin();
								}
							});
						}
						m_target = null;
					}
				};
			}
		} else {
			IfWin();
		}
	}
	
	bool CheckWinPos() {
		var count = 0;
		for (int i = 0; i < m_parts.Count; i++) {
			if (m_parts[i] == m_winFishPart[i]) {
				// Correct parts stop taking input, so a solved slot can't be swapped out again.
				m_parts[i].ignoreMouse = true;
				// The per-slot done flag makes the sound and open animation play once; on later
				// checks or visits the animation is only rewound.
				if (!GameState.Has("28_bag_fish_done_" + i)) {
					GameState.Set("28_bag_fish_done_" + i, true);
					PlaySound("28/28_fish_right").onFinish = a => {
						PlaySound("28/28_fish_open");
					};
					m_animationFishOpen[i].Play();
					// The first-open tip is attached only to the first slot ever solved.
					if (!GameState.Has("28_fish_first_open")) {
						GameState.Set("28_fish_first_open", true);
						m_animationFishOpen[i].onFinish = a => {
							ShowTip("28_fish_first_open");
						};
					}
				} else {
					m_animationFishOpen[i].Rewind(true);
				}
				count++;
			}
		}

		// A win needs every slot to match; m_animationFishOpen is indexed by the same slot
		// numbers.
		return count == m_winFishPart.Count;
	}

	void IfWin() {
		isNeededVisit = false;
		if (!GameState.Has("28_bag_open")) {
			GameState.Set("28_bag_open");
			
			//Open bag
			PlaySound("28/28_bag_open");
			// Playback starts 1.333 s into the bag animation, and the apple zone waits for it to
			// finish.
			m_animationBagOpen.PlayAt(1.333f);
			
			m_animationBagOpen.onFinish = a => {
				m_zoneTakeGemstoneApple.Show();
				ShowTip("28_bag_open");
			};
		} else {
			m_animationBagOpen.Rewind(true);
			m_zoneTakeGemstoneApple.Show();
		}
	}
	
	void ChangeParts(Sprite first, Sprite second, Action onFinish) {
		m_inputBlocker.Show();
		// Each sprite gets its own action instance through Clone.
		var fadeOut = Actions.FadeOut.Create(FADE_TIME);
		var fadeIn = Actions.FadeIn.Create(FADE_TIME);
		first.RunAction(fadeOut);
		second.RunAction(fadeOut.Clone());
		PlaySound("28/28_fish_change");
		// The swap happens at the midpoint, while both parts are faded out. Example: first in slot
		// 1, second in slot 3; first moves to m_startPos[3], second to m_startPos[1], and
		// m_parts[1] and m_parts[3] are exchanged.
		AddTimer(FADE_TIME, t => {
			//Change pos
			int i1 = m_parts.IndexOf(first);
			int i2 = m_parts.IndexOf(second);

			first.pos = m_startPos[i2];
			second.pos = m_startPos[i1];
			m_parts[i1] = second;
			m_parts[i2] = first;

			first.RunAction(fadeIn);
			second.RunAction(fadeIn.Clone());
			AddTimer(FADE_TIME, tt => {
				// Input returns only after the fade-in, so no click can start a second swap
				// midway.
				m_inputBlocker.Hide();

				if (onFinish != null) {
					onFinish();
				}
			});
		});
	}

	void ShowPartLight(Sprite layerLight, Sprite current) {
		// Fixed offset from the part; ignoreMouse keeps the light from catching hover meant for
		// the parts.
		layerLight.transform.localPosition = current.transform.localPosition + new Vector3(-2.5f, -6f, 0.5f);
		layerLight.Show();
		layerLight.ignoreMouse = true;
	}

	void SetStartPos() {
		foreach (var part in m_layerFishPart) {
			// Slot positions come from the parts' scene positions and are read before any restore
			// moves them.
			m_startPos.Add(part.pos);
		}

		// Only slot 0's key is checked to tell whether an arrangement was saved.
		if (!GameState.Has("28_bag_fish_pos_0")) {
			foreach (var part in m_layerFishPart) {
				m_parts.Add(part);
			}
		} else {
			for (int i = 0; i < m_layerFishPart.Count; i++) {
				// Values are stored as boxed floats, so they are unboxed to float before the int
				// cast; unboxing straight to int would throw. Example: a saved 2.0 for slot 0 puts
				// part 2 into m_parts[0] at m_startPos[0].
				int pos = (int)(float)GameState.Get("28_bag_fish_pos_" + i);
				m_parts.Add(m_layerFishPart[pos]);
				m_layerFishPart[pos].pos = m_startPos[i];
			}
		}
	}

	void SavePartPos() {
		for (int i = 0; i < m_parts.Count; i++) {
			// Stores, for each slot, the index in m_layerFishPart of the part it holds, as a
			// float.
			GameState.Set("28_bag_fish_pos_" + i, (float)m_layerFishPart.IndexOf(m_parts[i]));
		}
	}
}
