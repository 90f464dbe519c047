/*
 * Runs the boat scene, where two apply tasks (steering wheel and sail) plus the 27_push_handwheel
 * flag from the pipeline zoom together start a one-time boat move. Much of the scene's look comes
 * from GameState flags set in its zoom scenes, so ValidateLayers reapplies them in Start and again
 * after every zoom closes. The frog exists only once 27_arbalest_shot_done is set. A completed
 * drives mini-game makes ValidateLayers load the next level.
 */
using UnityEngine;

public class Scene_28_boat_sw : QuestScene {

	[SerializeField] private ActiveZone m_portalMgDrives;
	[SerializeField] private ActiveZone m_zoneApplySteeringWheel;
	[SerializeField] private ActiveZone m_zoneApplySail;
	[SerializeField] private ActiveZone m_zoneClickFrog;
	[SerializeField] private ActiveZone m_zoneZoomBagDwarf;
	[SerializeField] private ActiveZone m_zoneZoomCode;
	[SerializeField] private ActiveZone m_zoneZoomInBoat;
	[SerializeField] private ActiveZone m_zoneZoomVioloncello;

	[SerializeField] private Sprite m_layerBagOpen;
	[SerializeField] private Sprite m_layerBoxOpen;
	[SerializeField] private Sprite m_layerBranch;
	[SerializeField] private Sprite m_layerDoorClose;
	[SerializeField] private Sprite m_layerDoorOpen;
	[SerializeField] private Sprite m_layerMetalStingray;
	[SerializeField] private Sprite m_layerMetalStingrayApplied;
	[SerializeField] private Sprite m_layerMoldForChess;
	[SerializeField] private Sprite m_layerStringEnd;
	[SerializeField] private Sprite m_layerStringStart;

	[SerializeField] private CompositionSequence m_animationApplySteeringWheel;
	[SerializeField] private CompositionSequence m_animationBoatMove;
	[SerializeField] private CompositionSequence m_animationChainMove;
	[SerializeField] private CompositionSequence m_animationRudderTurn;
	[SerializeField] private CompositionSequence m_animationSail;
	[SerializeField] private CompositionSequence m_animationSailBroken;
	[SerializeField] private CompositionSequence m_animationSailBrokenWind;
	[SerializeField] private CompositionSequence m_animationSailWind;
	[SerializeField] private CompositionSequence m_animationVioloncelloMove;

	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;


	public override void Awake() {
		base.Awake();

		AudioSystem.PlayInternoise("28/28_idle");

		// Matches the target of the back portal created on the next line.
		m_returnLocationID = "27_cave_toxic_sw";
		CreateLevelLink("portal_back", "27_cave_toxic_sw", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgDrives, "28_mg_drives_sw", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomBagDwarf, "28_zoom_bag_dwarf");
		CreateZoomLink(m_zoneZoomCode, "28_zoom_code");
		CreateZoomLink(m_zoneZoomInBoat, "28_zoom_in_boat");
		CreateZoomLink(m_zoneZoomVioloncello, "28_zoom_violoncello");

		ShowTipOnClick(m_zoneApplySail, "28_no_sail_1", "28_no_sail_2");
		ShowTipOnClick(m_zoneApplySteeringWheel, "28_no_steering_wheel_1", "28_no_steering_wheel_2");
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;

		// The drives mini-game portal stays hidden until ValidateLayers sees 28_code_open_door.
		m_portalMgDrives.Hide();
		m_layerBagOpen.Hide();
		m_layerBoxOpen.Hide();
		m_layerDoorOpen.Hide();
		m_layerMetalStingrayApplied.Hide();
		m_layerStringEnd.Hide();

		m_animationApplySteeringWheel.Stop();
		m_animationBoatMove.Stop();
		m_animationChainMove.Stop();
		m_animationRudderTurn.Stop();
		m_animationSail.StopAndHide();
		m_animationSailBrokenWind.StopAndHide();
		m_animationSailWind.StopAndHide();
		m_animationVioloncelloMove.Stop();
	}

	public override void Start() {
		base.Start();

		// The first-visit tip is shown once and guarded by its own flag.
		if (!GameState.Has("28_first_in")) {
			GameState.Set("28_first_in", true);
			ShowTip("28_first_in");
		}

		// Without 27_arbalest_shot_done, the frog and its shadow are destroyed and the frog's
		// click zone is hidden.
		if (!GameState.Has("27_arbalest_shot_done")) {
			Destroy(m_animatorFrog.gameObject);
			Destroy(m_animatorFrogShadow.gameObject);
			m_zoneClickFrog.Hide();
		}

		// Layers are set from saved flags before the boat check. PlayAnimBoatMove here either
		// starts the move or rewinds it if all three conditions already hold.
		ValidateLayers();
		PlayAnimBoatMove();

		AddApplyToolTask("25_steering_wheel", m_zoneApplySteeringWheel, (task) => {
			m_zoneApplySteeringWheel.Hide();
			if (!task.complete) {
				GameState.Set("28_steering_wheel_applied", true);
				// Input stays blocked until the apply animation ends. The boat move is then tried,
				// but it starts only if the sail is applied and the handwheel pushed.
				m_inputBlocker.Show();
				m_animationRudderTurn.Play();
				PlaySound("28/28_apply_steering_wheel", false);
				m_animationApplySteeringWheel.Play();
				m_animationApplySteeringWheel.onFinish = (a) => {
					m_inputBlocker.Hide();
					PlayAnimBoatMove();
				};
			}
			else {
				m_animationApplySteeringWheel.Rewind(true);
				m_animationRudderTurn.Rewind(true);
			}
		}, Cursor.Type.Apply);

		AddApplyToolTask("25_sail", m_zoneApplySail, (task) => {
			m_zoneApplySail.Hide();
			// The sail animation depends on the pipeline flag. With 27_push_handwheel, the wind
			// variant replaces the broken-wind one; otherwise the plain sail replaces the broken
			// sail. This runs on fresh applies and restores alike.
			if (GameState.Has("27_push_handwheel")) {
				m_animationSailBrokenWind.StopAndHide();
				m_animationSailWind.ShowAndPlay();
			}
			else {
				m_animationSailBroken.StopAndHide();
				m_animationSail.ShowAndPlay();
			}
			if (!task.complete) {
				GameState.Set("28_sail_applied", true);
				PlayAnimBoatMove();
				PlaySound("28/28_apply_sail", false);
				ShowTip("28_after_apply_sail");
			}
		}, Cursor.Type.Apply);
	}

	/// <summary>
	/// Checks run in order, and later ones can undo earlier ones. 28_string_destroy shows the
	/// string end, then 28_pliers_applied hides it again. The applied stingray is shown, then
	/// hidden once 28_code_open_door is set.
	/// </summary>
	private void ValidateLayers() {
		if (GameState.Has("27_push_handwheel")) {
			m_animationSailBroken.StopAndHide();
			if (!GameState.Has("28_sail_applied")) {
				m_animationSailBrokenWind.ShowAndPlay();
			}
		}
		if (GameState.Has("28_bag_open")) {
			m_layerBagOpen.Show();
		}
		if (GameState.Has("28_clockwork_key_applied")) {
			m_layerBoxOpen.Show();
		}
		if (GameState.Has("28_string_destroy")) {
			m_layerStringStart.Hide();
			m_layerStringEnd.Show();
		}
		if (GameState.Has("28_pliers_applied")) {
			m_layerStringEnd.Hide();
		}
		if (GameState.Has("28_take_metal_stingray")) {
			m_layerMetalStingray.Hide();
		}
		if (GameState.Has("28_take_mold_for_chess")) {
			m_layerMoldForChess.Hide();
		}
		if (GameState.Has("28_metal_stingray_applied")) {
			m_layerMetalStingrayApplied.Show();
		}
		if (GameState.Has("28_code_open_door")) {
			m_layerMetalStingrayApplied.Hide();
			m_layerDoorClose.Hide();
			m_layerDoorOpen.Show();
			m_zoneZoomCode.Hide();
			m_portalMgDrives.Show();
		}
		// Reached on Start or after any zoom closes. It hides the drives portal and leaves for
		// 29_trap_hammers_intro.
		if (GameState.Has("28_mg_drives_sw_complete")) {
			m_portalMgDrives.Hide();
			App.LoadLevel("29_trap_hammers_intro");
		}
	}

	/// <summary>
	/// Needs all three flags: 28_steering_wheel_applied, 28_sail_applied and 27_push_handwheel.
	/// Start, the steering wheel finish and the sail apply each call this, so any of them can be
	/// the one that completes the set. The branch depth and the boat zoom position are changed on
	/// every qualifying call. The animations play only the first time, guarded by 28_boat_move, and
	/// are rewound on later calls.
	/// </summary>
	private void PlayAnimBoatMove() {
		if (GameState.Has("28_steering_wheel_applied") && GameState.Has("28_sail_applied") && GameState.Has("27_push_handwheel")) {
			m_layerBranch.z = -160;
			m_zoneZoomInBoat.pos = new Vector2(1480, 515);
			if (!GameState.Has("28_boat_move")) {
				GameState.Set("28_boat_move", true);
				GameState.Set("28_mq_show_violoncello", true);
				// Input is blocked across the chain, boat and violoncello animations. It is
				// released only when the violoncello move finishes.
				m_inputBlocker.Show();
				m_animationChainMove.Play();
				m_animationBoatMove.Play();
				m_animationBoatMove.onFinish = (a) => {
					m_animationVioloncelloMove.Play();
					m_animationVioloncelloMove.onFinish = (b) => {
						m_inputBlocker.Hide();
					};
					ShowTip("28_boat_move");
				};
			}
			else {
				m_animationChainMove.Rewind(true);
				m_animationBoatMove.Rewind(true);
				m_animationVioloncelloMove.Rewind(true);
			}
		}
	}

	/// <summary>
	/// The frog zone is hidden while the frog animation runs and is shown again by its completion
	/// callback.
	/// </summary>
	private void OnClickFrog(MouseResponder m) {
		m_zoneClickFrog.Hide();
		ShowTip("28_tip_frog_chain");
		PlaySound("28/28_frog_blue_animal", false);
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "animal", 3.64f, () => {
			m_zoneClickFrog.Show();
		});
	}

	/// <summary>
	/// Zoom scenes set the flags that ValidateLayers reads, so the layers are refreshed each time
	/// one closes.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

}
