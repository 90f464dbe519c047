/*
 * Runs the prison location. Awake wires portals, zoom links and tips, then hides every layer, zone
 * and animation that belongs to later progress. Start calls ValidateLayers, which reads GameState
 * flags to show or hide those pieces and to fire one-time gate, door and frog events, each guarded
 * by a flag it sets itself. Start then registers the collar tasks. ValidateLayers runs again on
 * every zoom close, so flags set inside zoom scenes (such as 01_push_dog from the dog zoom) show
 * up here when the zoom closes. AddTutorial and the top, resign and leave hooks register tutorial
 * steps 0, 2 and 10 and move the current tutorial step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_01_prison_wh : QuestScene {
	[SerializeField] ActiveZone m_portalForwardFirstFloor;
	[SerializeField] ActiveZone m_portalForwardMg;
	[SerializeField] ActiveZone m_portalForwardSkeleton;
	[SerializeField] ActiveZone m_portalForwardStatue;
	[SerializeField] ActiveZone m_zoneApplyCollar;
	[SerializeField] ActiveZone m_zonePushCollar;
	[SerializeField] ActiveZone m_zoneTakeSpoon;
	[SerializeField] ActiveZone m_zoneTipDog;
	[SerializeField] ActiveZone m_zoneTipFlowers;
	[SerializeField] ActiveZone m_zoneTipSkeleton;
	[SerializeField] ActiveZone m_zoneZoomDog;
	[SerializeField] ActiveZone m_zoneZoomFloor;
	[SerializeField] ActiveZone m_zoneZoomHandbrake;
	[SerializeField] Sprite m_layerAquariumGlass;
	[SerializeField] Sprite m_layerAquariumGlassBroken;
	[SerializeField] Sprite m_layerDiamond;
	[SerializeField] Sprite m_layerDogCollar;
	[SerializeField] Sprite m_layerDogEnd;
	[SerializeField] Sprite m_layerDogStart;
	[SerializeField] Sprite m_layerDoorStart;
	[SerializeField] Sprite m_layerFork;
	[SerializeField] Sprite m_layerFrog;
	[SerializeField] Sprite m_layerHandleLeft;
	[SerializeField] Sprite m_layerHandleRightEnd;
	[SerializeField] Sprite m_layerHandleRightStart;
	[SerializeField] Sprite m_layerLevelCentralEnd;
	[SerializeField] Sprite m_layerLevelCentralStart;
	[SerializeField] Sprite m_layerLevelRightEnd;
	[SerializeField] Sprite m_layerLevelRightStart;
	[SerializeField] Sprite m_layerPaper;
	[SerializeField] Sprite m_layerPosterPart;
	[SerializeField] Sprite m_layerPuzzlePart;
	[SerializeField] Sprite m_layerPuzzlePartFront;
	[SerializeField] Sprite m_layerSpoon;
	[SerializeField] Sprite m_layerStatueEye;
	[SerializeField] Sprite m_layerStatueTeeth;
	[SerializeField] Sprite m_layerFrontPlaneEnd;
	[SerializeField] Sprite m_layerFrontPlaneStart;
	[SerializeField] CompositionSequence m_animationApplyCollar;
	[SerializeField] CompositionSequence m_animationCollar;
	[SerializeField] CompositionSequence m_animationDiamondGlow;
	[SerializeField] CompositionSequence m_animationDoorLight;
	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] CompositionSequence m_animationGateOpen;
	[SerializeField] CompositionSequence m_animationGateSkeletonOpen;
	[SerializeField] CompositionSequence m_animationGateStatueOpen;
	[SerializeField] CompositionSequence m_animationPushCollar;
	[SerializeField] List<CompositionSequence> m_animGlowLight;
	[SerializeField] List<CompositionSequence> m_animRandom;

	/// <summary>
	/// Set only by AddTutorial, which returns before assigning them when the tutorial is done, past
	/// step 10 or GlobalHint.NeedCollectGameInfo is set.
	/// </summary>
	Tutorial tutorial;
	TutorialStep step0;
	TutorialStep step10;

	/// <summary>
	/// Puts the scene in its starting look; ValidateLayers, run from Start after this, re-shows
	/// whatever saved flags call for.
	/// </summary>
	public override void Awake() {
		base.Awake();
		AudioSystem.PlayInternoise("01/01_idle");
		// Links are created on zones that are hidden just below; each portal stays unusable until
		// progress code calls Show on it.
		CreateLevelLink(m_portalForwardFirstFloor, "04_first_floor_wh", Cursor.Type.MoveUp);
		CreateMGLink(m_portalForwardMg, "01_mg_snake_puzzle_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardSkeleton, "02_skeleton_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardStatue, "03_statue_wh", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomDog, "01_zoom_dog");
		CreateZoomLink(m_zoneZoomFloor, "01_zoom_floor");
		CreateZoomLink(m_zoneZoomHandbrake, "01_zoom_handbrake");
		ShowTipOnClick(m_zoneApplyCollar, "01_no_collar_1", "01_no_collar_2");
		ShowTipOnClick(m_zoneTipDog, "01_tip_dog");
		ShowTipOnClick(m_zoneTipFlowers, "01_tip_flowers");
		ShowTipOnClick(m_zoneTipSkeleton, "01_skeleton_gate_1", "01_skeleton_gate_2");
		m_portalForwardFirstFloor.Hide();
		m_portalForwardMg.Hide();
		m_portalForwardSkeleton.Hide();
		m_portalForwardStatue.Hide();
		m_zonePushCollar.Hide();
		m_zoneTipDog.Hide();
		m_zoneTipFlowers.Hide();
		m_zoneTipSkeleton.Hide();
		m_zoneZoomHandbrake.Hide();
		m_layerAquariumGlassBroken.Hide();
		m_layerDogCollar.Hide();
		m_layerDogEnd.Hide();
		m_layerFork.Hide();
		m_layerHandleLeft.Hide();
		m_layerHandleRightEnd.Hide();
		m_layerHandleRightStart.Hide();
		m_layerLevelCentralEnd.Hide();
		m_layerLevelRightEnd.Hide();
		m_layerPuzzlePart.Hide();
		m_layerPuzzlePartFront.Hide();
		m_layerStatueEye.Hide();
		m_layerStatueTeeth.Hide();
		m_layerFrontPlaneEnd.Hide();
		m_animationApplyCollar.Stop();
		m_animationCollar.StopAndHide();
		m_animationDiamondGlow.StopAndHide();
		m_animationDoorLight.StopAndHide();
		m_animationDoorOpen.Stop();
		m_animationGateOpen.Stop();
		m_animationGateSkeletonOpen.Stop();
		m_animationGateStatueOpen.Stop();
		m_animationPushCollar.Hide();
		// The glow list gets an explicit Vector2(5, 10), while the other list uses the default of
		// PlayRandomAnimations.
		PlayRandomAnimations(m_animRandom);
		PlayRandomAnimations(m_animGlowLight, new Vector2(5f, 10f));
	}

	public override void Start() {
		base.Start();
		ValidateLayers();
		// The empty callback leaves the spoon's follow-up to the tutorial click handler and
		// OnToolFoundFinish.
		AddFindToolTask("01_spoon", m_layerSpoon.gameObject, m_zoneTakeSpoon, task => {
		});
		// The callback runs on a fresh use (task.complete false) and when restoring a finished
		// task (true); the restore branch calls Rewind(true) instead of playing, then opens the
		// push zone directly.
		AddApplyToolTask("01_collar", m_zoneApplyCollar, task => {
			m_zoneApplyCollar.Hide();
			m_animationCollar.Show();
			if (!task.complete) {
				PlaySound("01/01_apply_collar", false);
				m_animationApplyCollar.Play();
				m_animationApplyCollar.onFinish = anim => {
					m_zonePushCollar.Show();
					ShowTip("01_after_collar_apply");
				};
			} else {
				m_animationApplyCollar.Rewind(true);
				m_zonePushCollar.Show();
			}
		}, Cursor.Type.Apply, false);
		// The restore branch repeats the fresh branch's end state but checks flags first, because
		// Start has already run ValidateLayers, which may have hid the MG portal, handbrake zoom
		// or skeleton tip for later progress.
		AddTriggerTask(m_zonePushCollar, task => {
			m_zonePushCollar.Hide();
			if (!task.complete) {
				PlaySound("01/01_push_collar", false);
				ZoomOut(() => {
					m_animationApplyCollar.Hide();
					m_animationPushCollar.Show();
					m_animationGateOpen.ShowAndPlay();
					m_animationGateOpen.onFinish = a => {
						m_layerHandleLeft.Show();
						Destroy(m_animationApplyCollar.gameObject);
						Destroy(m_animationGateOpen.gameObject);
						m_portalForwardStatue.Show();
						m_portalForwardMg.Show();
						m_zoneZoomHandbrake.Show();
						m_zoneTipSkeleton.Show();
						m_zoneTipFlowers.Show();
						ShowTip("01_after_push_collar");
					};
				});
			} else {
				m_layerHandleLeft.Show();
				Destroy(m_animationApplyCollar.gameObject);
				Destroy(m_animationGateOpen.gameObject);
				m_portalForwardStatue.Show();
				if (!GameState.Has("01_mg_snake_puzzle_wh_complete")) m_portalForwardMg.Show();
				if (!GameState.Has("01_zoom_handbrake_disabled")) m_zoneZoomHandbrake.Show();
				if (!GameState.Has("01_push_middle_handle")) m_zoneTipSkeleton.Show();
				m_zoneTipFlowers.Show();
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <summary>
	/// Safe to rerun: each one-shot event sets its own flag before playing, so later runs take the
	/// else branch and only restore the end state. Flag checks are ordered so "take" flags come
	/// after the flags that reveal those items.
	/// </summary>
	void ValidateLayers() {
		// First visit only: sets the flag, adds journal page_1 and shows the welcome tip one
		// second later.
		if (!GameState.Has("01_first_in")) {
			GameState.Set("01_first_in", true);
			Profiles.current.journal.AddPage("page_1");
			AddTimer(1f, t => {
				ShowTip("01_first_in");
			});
		}

		// Opening the floor reveals the fork and front puzzle part; the take checks below must
		// stay after this block or taken items would reappear.
		if (GameState.Has("01_open_floor")) {
			m_layerFrontPlaneStart.Hide();
			m_layerFrontPlaneEnd.Show();
			m_layerFork.Show();
			m_layerPuzzlePartFront.Show();
		}

		if (GameState.Has("01_take_fork")) m_layerFork.Hide();
		if (GameState.Has("01_take_paper")) m_layerPaper.Hide();
		if (GameState.Has("01_take_puzzle_part")) m_layerPuzzlePartFront.Hide();

		if (GameState.Has("01_push_dog")) {
			m_layerDogStart.Hide();
			m_layerDogEnd.Show();
			m_layerDogCollar.Show();
		}
		// Runs after the 01_push_dog block, which shows the collar layer, so a taken collar is
		// hidden again.
		if (GameState.Has("01_take_collar")) {
			m_layerDogCollar.Hide();
			m_zoneTipDog.Show();
		}

		if (GameState.Has("01_push_middle_handle")) {
			m_layerLevelCentralStart.Hide();
			m_layerLevelCentralEnd.Show();
			m_zoneTipSkeleton.Hide();
			// The flag is set before the zoom-out animation starts, so a rerun triggered by
			// another zoom close cannot start it twice.
			if (!GameState.Has("01_skeleton_gate_opening")) {
				GameState.Set("01_skeleton_gate_opening", true);
				PlaySound("01/01_skeleton_gate_open", false);
				ZoomOut(() => {
					m_animationGateSkeletonOpen.Play();
					m_animationGateSkeletonOpen.onFinish = a => {
						m_portalForwardSkeleton.Show();
						ShowTip("01_open_skeleton_gate");
					};
				});
			} else {
				m_animationGateSkeletonOpen.Rewind(true);
				m_portalForwardSkeleton.Show();
			}
		}

		if (GameState.Has("01_apply_handle")) m_layerHandleRightStart.Show();
		if (GameState.Has("01_push_right_handle")) {
			// Taking the ruby in scene 06 before this lever is pushed enables applying it in scene
			// 03; SetIfNot leaves an existing flag untouched.
			if (GameState.Has("06_take_ruby")) GameState.SetIfNot("03_mq_can_apply_ruby", true);
			m_layerHandleRightStart.Hide();
			m_layerHandleRightEnd.Show();
			m_layerLevelRightStart.Hide();
			m_layerLevelRightEnd.Show();
			if (!GameState.Has("01_statue_gate_opening")) {
				GameState.Set("01_statue_gate_opening", true);
				PlaySound("01/01_statue_gate_open", false);
				ZoomOut(() => {
					m_animationGateStatueOpen.Play();
					m_animationGateStatueOpen.onFinish = anim => {
						ShowTip("01_open_statue_gate");
					};
				});
			} else {
				m_animationGateStatueOpen.Rewind(true);
			}
		}

		if (GameState.Has("01_puzzle_applied")) m_layerDoorStart.Hide();
		// Finishing the snake puzzle removes its portal; the first time, a one-second timer then
		// plays the door light and door animation and opens the first-floor portal.
		if (GameState.Has("01_mg_snake_puzzle_wh_complete")) {
			m_portalForwardMg.Hide();
			if (!GameState.Has("01_door_open")) {
				GameState.Set("01_door_open", true);
				AddTimer(1f, t => {
					m_animationDoorLight.ShowAndPlay();
					PlaySoundAt("01/01_door_open", 1f);
					m_animationDoorOpen.Play();
					m_animationDoorOpen.onFinish = anim => {
						m_portalForwardFirstFloor.Show();
						ShowTip("01_after_mg_puzzle");
					};
				});
			} else {
				m_animationDoorOpen.Rewind(false);
				m_animationDoorOpen.Rewind(true);
				m_animationDoorLight.ShowAndPlay();
				m_portalForwardFirstFloor.Show();
			}
		}

		// The glow is started here and stopped again below if the diamond has been taken, so both
		// checks must stay in this order.
		if (GameState.Has("02_diamond_glow")) m_animationDiamondGlow.ShowAndPlay();
		if (GameState.Has("02_take_diamond")) {
			m_animationDiamondGlow.StopAndHide();
			m_layerDiamond.Hide();
		}

		if (GameState.Has("02_break_poster")) {
			m_layerPosterPart.Hide();
			m_layerPuzzlePart.Show();
		}
		if (GameState.Has("02_take_puzzle_part")) m_layerPuzzlePart.Hide();

		if (GameState.Has("03_ruby_applied")) {
			m_layerStatueEye.Show();
			m_layerStatueTeeth.Show();
		}

		if (GameState.Has("03_diamond_applied")) {
			m_layerAquariumGlass.Hide();
			m_layerAquariumGlassBroken.Show();
		}

		// First time the pink frog gets out: the fade is forced to full opacity while the movie
		// plays, and when it finishes the sound stops, the fade clears, and the pink frog
		// achievement is granted before the tip shows.
		if (GameState.Has("03_frog_pink_getout")) {
			m_layerFrog.Hide();
			if (!GameState.Has("01_frog_getout")) {
				GameState.Set("01_frog_getout", true);
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				Movie movie = PlayMovie("01_frog_getout", 5.96f, () => {
					PlaySound("01/01_frog_getout", false);
				});
				movie.onFinish = () => {
					StopSound("01/01_frog_getout");
					m_movieFade.FadeOutAndHide();
					AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 1, () => {
						ShowTip("01_frog_getout");
					});
				};
			}
		}

		// Sits at the end of ValidateLayers, so it runs on Start and again after each zoom close
		// unless its early-return checks hold.
		AddTutorial();
	}

	/// <summary>
	/// Zoom scenes change GameState without touching this scene's objects, so layers are rebuilt on
	/// close.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// A fork used on the collar zone gets its own tip and is dropped from the hand; any other
	/// wrong tool falls back to the base handling.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		if (task.trigger == m_zoneApplyCollar && GenericPanel<InventoryPanel>.instance.activeTool.name == "01_fork") {
			ShowTip("01_wrong_fork");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		} else base.OnWrongTool(task);
	}

	/// <summary>
	/// Registers steps 0, 2 and 10, then moves the current step to fit the saved progress.
	/// </summary>
	void AddTutorial() {
		if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep > 10) return;
		tutorial = Tutorial.instance;

		step0 = new TutorialStep() {
			number = 0,
			actionText = "01_take_spoon_click",
			text = "01_take_spoon",
			position = new Vector2(598, 516),
			screen = this,
			arrowsPos = new List<Vector2>() {
				m_zoneTakeSpoon.pos
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject() {
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.AcivateAllResponders,
					element = m_zoneTakeSpoon
				}
			}
		};
		// While the tutorial runs, the input blocker stays up from the spoon click until
		// OnToolFoundFinish hides it for the spoon.
		m_zoneTakeSpoon.onMouseClick += a => {
			if (!Tutorial.isComplete) m_inputBlocker.Show();
			step0.OnElementAction(m_zoneTakeSpoon);
		};

		TutorialStep step = new TutorialStep() {
			number = 2,
			actionText = "01_can_zoom_click",
			text = "01_can_zoom",
			position = new Vector2(960, 605),
			screen = this,
			arrowsPos = new List<Vector2>() {
				m_zoneZoomFloor.pos
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject() {
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_zoneZoomFloor
				}
			}
		};
		m_zoneZoomFloor.onMouseClick += step.OnElementAction;


		// Positions add App.ScreenOffset because this step points at the in-game panel's hint
		// button, while steps 0 and 2 point at scene zones.
		step10 = new TutorialStep() {
			number = 10,
			actionText = "tutorial_default_click",
			text = "01_about_hint",
			position = new Vector2(640, 710) + App.ScreenOffset,
			screen = this,
			arrowsPos = new List<Vector2>() {
				new Vector2(100f, 1000f) + App.ScreenOffset
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject() {
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.Complete,
					element = IngamePanel.instance.btnHint
				},
				new TutorialStep.TutorialActionObject() {
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.Complete,
					element = m_inputBlocker
				}
			}
		};
		IngamePanel.instance.btnHint.onMouseClick += step10.OnElementAction;
		m_inputBlocker.onMouseClick += step10.OnElementAction;
		// Zeroing hintCooldown lets the hint button work at once; clicking either the button or
		// the blocker completes the step.
		step10.onStart += a => {
			m_inputBlocker.Show();
			IngamePanel.instance.hintCooldown = 0f;
		};
		// The flag set here is read by the step checks below and by OnBecameTop and OnResignTop to
		// stop step 10 from running again.
		step10.onFinish += a => {
			m_inputBlocker.Hide();
			GameState.Set("tutorial_about_hint_done", true);
		};	

		tutorial.RegisterTutorialStep(step0);
		tutorial.RegisterTutorialStep(step);
		tutorial.RegisterTutorialStep(step10);
		tutorial.Start(this, true);
		// A player left at step 1 is sent back to step 2.
		if (Tutorial.currentStep == 1) tutorial.RevertStep(2);
		// At steps 4, 6 or 9: with the hint step pending and no puzzle part taken, step 10 runs;
		// with it done, the step jumps to 11, or to 12 if the portal-back step is done too. Hint
		// pending with the part taken changes nothing here, and OnBecameTop handles that case.
		if (Tutorial.currentStep == 4 || Tutorial.currentStep == 6 || Tutorial.currentStep == 9) {
			if (!GameState.Has("tutorial_about_hint_done")) {
				if (!GameState.Has("01_take_puzzle_part")) {
					tutorial.RevertStep(10);
				}
			} else {
				if (!GameState.Has("tutorial_portal_back_done")) {
					Tutorial.currentStep = 11;
				} else {
					Tutorial.currentStep = 12;
				}
			}
		}

	}

	/// <summary>
	/// Covers a return to the scene after OnResignTop set tutorial_take_puzzle_done: step 10 is
	/// replayed while the hint step is still pending.
	/// </summary>
	public override void OnBecameTop() {
		base.OnBecameTop();
		if (!Tutorial.isComplete && Tutorial.currentStep == 1) tutorial.RevertStep(2);
		if (!Tutorial.isComplete && !GameState.Has("tutorial_about_hint_done") && GameState.Has("tutorial_take_puzzle_done")) {
			tutorial.RevertStep(10);
		}
	}

	/// <summary>
	/// Marks that the puzzle part was taken before leaving, so OnBecameTop can trigger the hint
	/// step on return.
	/// </summary>
	public override void OnResignTop() {
		base.OnResignTop();
		if (!Tutorial.isComplete && !GameState.Has("tutorial_about_hint_done") &&
		    GameState.Has("01_take_puzzle_part")) {
			GameState.Set("tutorial_take_puzzle_done", true);
		}
	}

	public override void OnLeave() {
		base.OnLeave();
		if (!Tutorial.choiseWindowShowed) {
			Tutorial.SetIngamePanelIgnoreMouse(false);
		}
	}

	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		// The this != null check uses Unity's object equality, which is false once this scene
		// object has been destroyed.
		if (!Tutorial.isComplete && tool.name == "01_spoon" && this != null) {
			m_inputBlocker.Hide();
		}
	}
}
