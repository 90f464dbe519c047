/*
 * Runs the boat location, where a chain of tool uses leads to the volcanic island: taking the
 * handsaw shows the bamboo-stalk zone, the bamboo stalk shows the rope-loop zone, the rope loop
 * shows the bottle-compote zone, and the bottle compote loads "136_volcanic_island_intro". Awake
 * hides every later-stage zone and layer and starts a random beast animation loop. Start restores
 * state from GameState flags and registers the tasks. Each task callback branches on
 * task.complete, so a finished step only restores its visuals and skips sounds and flag writes.
 * OnZoomClose re-reads the flags that the zooms set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_135_boat_r : QuestScene {
	// Prefabs
	[SerializeField] private ActiveZone m_zoneApplyBambooStalk;
	[SerializeField] private ActiveZone m_zoneApplyBottleCompote;
	[SerializeField] private ActiveZone m_zoneApplyFruitPicker;
	[SerializeField] private ActiveZone m_zoneApplyRopeLoop;
	[SerializeField] private ActiveZone m_zoneClickFrog;
	[SerializeField] private ActiveZone m_zoneTakeHandsaw;
	[SerializeField] private ActiveZone m_zoneTakeWoodDisk;
	[SerializeField] private ActiveZone m_zoneTipWater;
	[SerializeField] private ActiveZone m_zoneZoomAnchor;
	[SerializeField] private ActiveZone m_zoneZoomInBoat;
	[SerializeField] private Sprite m_layerBambooStalk;
	[SerializeField] private Sprite m_layerBottleCompote;
	[SerializeField] private Sprite m_layerCircle;
	[SerializeField] private Sprite m_layerHandsaw;
	[SerializeField] private GameContainer m_layerRod;
	[SerializeField] private Sprite m_layerRopeLoop;
	[SerializeField] private Sprite m_layerSeine;
	[SerializeField] private Sprite m_layerTentClose;
	[SerializeField] private Sprite m_layerTentOpen;
	[SerializeField] private Sprite m_layerWoodDisk;
	[SerializeField] private CompositionSequence m_animationApplyFruitPicker;
	[SerializeField] private CompositionSequence m_animationBottle;
	[SerializeField] private CompositionSequence m_animationRodBroken;
	[SerializeField] private List<CompositionSequence> m_animBeast;
	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
	// Vars
	private Timer m_frogTimer;

	// Methods: public
	override public void Awake() {
		base.Awake();

		AudioSystem.PlayInternoise("135/135_idle");

		m_returnLocationID = "132_lake_r";

		CreateLevelLink("portal_back", "132_lake_r", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneZoomAnchor, "135_zoom_anchor");
		CreateZoomLink(m_zoneZoomInBoat, "135_zoom_in_boat");

		ShowTipOnClick(m_zoneApplyBambooStalk, "135_no_bamboo_stalk");
		ShowTipOnClick(m_zoneApplyBottleCompote, "135_no_bottle_compote");
		ShowTipOnClick(m_zoneApplyFruitPicker, "135_no_fruit_picker");
		ShowTipOnClick(m_zoneApplyRopeLoop, "135_no_rope_loop");
		ShowTipOnClick(m_zoneTipWater, "135_tip_water");

		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;
		// These apply zones start hidden. Each one is shown by the callback of the step before it
		// in the chain, and the bottle-compote zone is shown last.
		m_zoneApplyBambooStalk.Hide();
		m_zoneApplyBottleCompote.Hide();
		m_zoneApplyRopeLoop.Hide();
		m_zoneZoomInBoat.Hide();

		m_layerBambooStalk.Hide();
		m_layerBottleCompote.Hide();
		m_layerCircle.Hide();
		m_layerRopeLoop.Hide();
		// The open tent stays hidden until ValidateLayers finds "135_tent_open", which the anchor
		// zoom sets when its puzzle is won.
		m_layerTentOpen.Hide();

		m_animationApplyFruitPicker.StopAndHide();
		m_animationRodBroken.StopAndHide();
		foreach (CompositionSequence a in m_animBeast) {
			a.StopAndHide();
		}

		PlayAnimBeast();
	}

	override public void Start() {
		base.Start();

		// The frog objects are destroyed here unless the cauldron water was taken, so the frog
		// timers only start when that flag exists.
		ValidateFrogVisible();
		ValidateLayers();

		AddFindToolTask("135_wood_disk", m_layerWoodDisk.gameObject, m_zoneTakeWoodDisk, task => {
		});

		// On first use this sets the flag and drops the tool, then plays the picker animation and
		// grants "135_bottle" when it finishes. On a completed task it only removes the bottle
		// animation and re-grants the bottle if it is missing.
		AddApplyToolTask("133_fruit_picker", m_zoneApplyFruitPicker, task => {
			m_zoneApplyFruitPicker.Hide();
			if (!task.complete) {
				GameState.Set("135_fruit_picker_applied", true);
				CheckApplyFruitPicker();
				// The standing bottle is removed 1.2 seconds after the apply, on its own timer,
				// rather than in the animation's onFinish.
				AddTimer(1.2f, t => {
					m_animationBottle.StopAndHide();
				});
				PlaySound("135/135_apply_fruit_picker");
				m_animationApplyFruitPicker.ShowAndPlay();
				m_animationApplyFruitPicker.onFinish = (a) => {
					m_animationApplyFruitPicker.Hide();
					ToolFoundScreen.Show(Tools.Add("135_bottle"), tfs => {
						InventoryPanel.Reload(true);
					});
				};
			} else {
				m_animationBottle.StopAndHide();
				// This guard keeps a restored, already completed task from adding a second
				// "135_bottle" when the player still holds one.
				if (!Tools.Have("135_bottle")) {
					ToolFoundScreen.Show(Tools.Add("135_bottle"), tfs => {
						InventoryPanel.Reload(true);
					});
				}
			}
		}, Cursor.Type.Apply, true);

		// The callback swaps the intact rod for the broken-rod animation and opens the
		// bamboo-stalk zone, whether or not the task was already complete.
		AddFindToolTask("135_handsaw", m_layerHandsaw.gameObject, m_zoneTakeHandsaw, task => {
			m_zoneApplyBambooStalk.Show();
			m_layerRod.Hide();
			m_animationRodBroken.ShowAndPlay();
			if (!task.complete) {
				GameState.Set("135_take_handsaw", true);
			}
		});

		AddApplyToolTask("134_bamboo_stalk", m_zoneApplyBambooStalk, task => {
			m_zoneApplyBambooStalk.Hide();
			m_zoneApplyRopeLoop.Show();
			m_animationRodBroken.StopAndHide();
			m_layerBambooStalk.Show();
			if (!task.complete) {
				GameState.Set("135_bamboo_stalk_applied", true);
				PlaySound("135/135_apply_bamboo_stalk");
			}
		}, Cursor.Type.Apply, false);

		AddApplyToolTask("135_rope_loop", m_zoneApplyRopeLoop, t => {
			m_zoneApplyRopeLoop.Hide();
			m_zoneApplyBottleCompote.Show();
			m_layerRopeLoop.Show();
			if (!t.complete) {
				GameState.Set("135_rope_loop_applied", true);
				PlaySound("135/135_apply_rope_loop");
			}
		}, Cursor.Type.Apply, false);

		// On first use the level change waits 0.5 seconds after the apply sound starts. A
		// completed task loads the next level at once.
		AddApplyToolTask("133_bottle_compote", m_zoneApplyBottleCompote, task => {
			m_zoneApplyBottleCompote.Hide();
			m_layerRopeLoop.Hide();
			m_layerBottleCompote.Show();
			if (!task.complete) {
				PlaySound("135/135_apply_bottle_compote");
				AddTimer(0.5f, t => {
					App.LoadLevel("136_volcanic_island_intro");
				});
			} else {
				App.LoadLevel("136_volcanic_island_intro");
			}
		}, Cursor.Type.Apply, false);
	}

	override public void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// Bottle compote used on the rope-loop zone gets the rope-loop tip instead of the generic
	/// wrong-tool response, and the tool is dropped. Any other wrong tool goes to the base
	/// handling.
	/// </summary>
	override public void OnWrongTool(ApplyToolTask task) {
		var toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
		if (task.trigger == m_zoneApplyRopeLoop && toolName == "133_bottle_compote") {
			ShowTip("135_no_rope_loop");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		} else {
			base.OnWrongTool(task);
		}
	}

	// Methods: private
	private void ValidateLayers() {
		if (GameState.Has("135_circle_applied")) {
			m_layerCircle.Show();
		}
		if (GameState.Has("135_tent_open")) {
			m_layerCircle.Hide();
			m_layerTentClose.Hide();
			m_layerTentOpen.Show();
			m_zoneZoomInBoat.Show();
		}
		if (GameState.Has("135_take_seine")) {
			m_layerSeine.Hide();
		}
	}

	/// <summary>
	/// The active tool is always dropped. When "134_fruit_picker_applied" is also set, the fruit
	/// picker's state is set to 0 and the panel is reloaded.
	/// </summary>
	private void CheckApplyFruitPicker() {
		GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		if (GameState.Has("134_fruit_picker_applied")) {
			Tools.Get("133_fruit_picker").state = 0;
			InventoryPanel.Reload(true);
		}
	}

	/// <summary>
	/// The sound index comes from a second Randomizer call, separate from the animation index.
	/// After an animation finishes, the next one is scheduled 5 to 15 seconds later, which keeps
	/// the loop running for the life of the scene.
	/// </summary>
	private void PlayAnimBeast() {
		int num = Randomizer.Int(0, m_animBeast.Count - 1);
		PlaySound("135/135_beast_" + Randomizer.Int(0, m_animBeast.Count - 1));
		m_animBeast[num].ShowAndPlay();
		// onFinish is assigned again on each pass, which replaces the handler left by an earlier
		// pass on the same sequence.
		m_animBeast[num].onFinish = (a) => {
			m_animBeast[num].Hide();
			AddTimer(Randomizer.Int(5, 15), t => {
				PlayAnimBeast();
			});
		};
	}

	private void ValidateFrogVisible() {
		if (GameState.Has("132_take_cauldron_water")) {
			PlayRandomAnimFrog();
			return;
		}
		Object.Destroy(m_animatorFrog.gameObject);
		Object.Destroy(m_animatorFrogShadow.gameObject);
		m_zoneClickFrog.Hide();
	}

	private void PlayRandomAnimFrog() {
		// m_frogTimer is cleared when the timer fires, so it is non-null only while an idle
		// animation is pending. OnClickFrog relies on this to delay that idle animation. Each
		// 5.6-second idle animation then schedules the next wait.
		m_frogTimer = AddTimer(Randomizer.Int(7, 15), delegate(Timer t) {
			m_frogTimer = null;
			PlaySoundFrom("135/135_frog_idle", 2.4f);
			PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "idle", 5.6f, delegate {
				PlayRandomAnimFrog();
			});
		});
	}

	private void OnClickFrog(MouseResponder m) {
		// The click reaction lasts 6.76 seconds, and a pending idle timer is pushed back by the
		// same amount. For example, a timer due in 3 seconds moves to 9.76 seconds. The click zone
		// stays hidden until the reaction ends, which blocks overlapping clicks.
		float num = 6.76f;
		if (m_frogTimer != null) {
			m_frogTimer.timeToFire += num;
		}
		m_zoneClickFrog.Hide();
		PlaySound("135/135_frog_exp");
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exp", num, delegate {
			m_zoneClickFrog.Show();
		});
		ShowTip("135_tip_frog");
	}
}
