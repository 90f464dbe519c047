using UnityEngine;

/// <summary>
/// Runs the sun zoom, where tools are applied to the lamp in a fixed order. The sun opens the lamp,
/// sets "15_lamp_open" and reveals the salamander and oiler zones. Those two tasks form the
/// composite task "15_can_apply_pepper", whose completion hides the salamander tip and reveals the
/// chili pepper zone. The pepper lights the lamp and the wall, sets "15_lamp_fire" and reveals the
/// take-salamander zone. Taking the salamander sets "15_take_lizard", changes that tool's state and
/// disables the zoom. These flags are the ones the sundial scene's ValidateLayers reads. Each
/// callback has a first-time branch and a replay branch that jumps to the end state.
/// </summary>
public class Scene_15_zoom_sun : ZoomSceneTall
{
	// -------------------------------------------
	// Inspector

	[SerializeField] ActiveZone m_zoneApplyChiliPepper      = null;
	[SerializeField] ActiveZone m_zoneApplyFireSalamander   = null;
	[SerializeField] ActiveZone m_zoneApplyOiler            = null;
	[SerializeField] ActiveZone m_zoneApplySun              = null;
	[SerializeField] ActiveZone m_zoneTakeFireSalamander    = null;
	[SerializeField] ActiveZone m_zoneTipFireSalamander     = null;

	[SerializeField] Sprite m_layerShadow = null;
	[SerializeField] Sprite m_layerSun    = null;

	[SerializeField] CompositionSequence m_animationApplyChiliPepper     = null;
	[SerializeField] CompositionSequence m_animationApplyOiler           = null;
	[SerializeField] CompositionSequence m_animationApplySun             = null;
	[SerializeField] CompositionSequence m_animationLampFireIdle         = null;
	[SerializeField] CompositionSequence m_animationLampFireStart        = null;
	[SerializeField] CompositionSequence m_animationLampLightIdle         = null;
	[SerializeField] CompositionSequence m_animationLampOpen             = null;
	[SerializeField] CompositionSequence m_animationLizardIdleEnd        = null;
	[SerializeField] CompositionSequence m_animationLizardIdleStart      = null;
	[SerializeField] CompositionSequence m_animationWallLightIdle        = null;
	[SerializeField] CompositionSequence m_animationWallLightStart       = null;

	// -------------------------------------------
	// Messages

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick (m_zoneApplyChiliPepper, "15_no_chili_pepper");
		ShowTipOnClick (m_zoneApplyFireSalamander, "15_no_fire_salamander_1", "15_no_fire_salamander_2");
		ShowTipOnClick (m_zoneApplyOiler, "15_no_oiler");
		ShowTipOnClick (m_zoneApplySun, "15_no_sun");

		// This tip zone covers the placed salamander until the composite task completes. Clicks on
		// it go to OnTipFireSalamanderClick.
		m_zoneTipFireSalamander.cursor = Cursor.Type.Apply;
		m_zoneTipFireSalamander.onMouseClick = OnTipFireSalamanderClick;

		// Only the sun zone starts visible; each other zone is revealed by the step before it.
		m_zoneApplyChiliPepper.Hide ();
		m_zoneApplyFireSalamander.Hide ();
		m_zoneApplyOiler.Hide ();
		m_zoneTakeFireSalamander.Hide ();
		m_zoneTipFireSalamander.Hide ();

		m_layerShadow.Hide ();
		m_layerSun.Hide ();

		m_animationApplyChiliPepper.StopAndHide ();
		m_animationApplyOiler.StopAndHide ();
		// The apply-sun and lamp-open animations are only stopped, not hidden like the others.
		m_animationApplySun.Stop ();
		m_animationLampFireIdle.StopAndHide ();
		m_animationLampFireStart.StopAndHide ();
		m_animationLampLightIdle.StopAndHide ();
		m_animationLampOpen.Stop ();
		m_animationLizardIdleEnd.StopAndHide ();
		m_animationLizardIdleStart.StopAndHide ();
		m_animationWallLightIdle.StopAndHide ();
		m_animationWallLightStart.StopAndHide ();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask ("14_sun", m_zoneApplySun, new System.Action<Task> ((Task task) => {
			m_zoneApplySun.Hide ();

			if (!task.complete) {
				GameState.Set ("15_lamp_open", true);

				PlaySound ("15/15_apply_sun", false);

				m_animationApplySun.Play ();
				// The onFinish handlers are nested so the steps run in order: the sun animation
				// ends, the shadow and sun layers appear, the lamp opens, and only then do the
				// salamander and oiler zones appear.
				m_animationApplySun.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationApplySun.Hide ();
					m_layerShadow.Show ();
					m_layerSun.Show ();

					m_animationLampOpen.Play ();
					m_animationLampOpen.onFinish = new System.Action<CompositionSequence>((CompositionSequence b) => {
						m_zoneApplyFireSalamander.Show ();
						m_zoneApplyOiler.Show ();
					});
				});
			} else {
				m_animationApplySun.Hide ();

				// On replay, the lamp animation is rewound instead of played, and both zones are
				// shown at once.
				m_animationLampOpen.Rewind (false);
				m_animationLampOpen.Rewind (true);

				m_zoneApplyFireSalamander.Show ();
				m_zoneApplyOiler.Show ();
			}
		}), Cursor.Type.Apply);
		// The salamander and oiler tasks are grouped here. The handler added to onComplete is the
		// only place that reveals the pepper zone.
		MakeCompositeTask ("15_can_apply_pepper",
			AddApplyToolTask("09_fire_salamander", m_zoneApplyFireSalamander, (Task task) => {
				m_zoneApplyFireSalamander.Hide ();
				m_zoneTipFireSalamander.Show ();

				// The salamander idle animation and the tip zone are shown in both branches, so a
				// replay restores them too.
				m_animationLizardIdleStart.ShowAndPlay ();

				if (!task.complete) {
					GameState.Set ("15_lizard_applied", true);

					PlaySound ("15/15_apply_fire_salamander", false);
				}
			}, Cursor.Type.Apply),
			AddApplyToolTask("11_oiler", m_zoneApplyOiler, (Task task) => {
				m_zoneApplyOiler.Hide ();

				// The oiler animation is shown either way; it plays the first time and is rewound
				// on replay.
				m_animationApplyOiler.Show ();

				if (!task.complete) {
					PlaySound ("15/15_apply_oiler", false);

					m_animationApplyOiler.Play ();
				} else {
					m_animationApplyOiler.Rewind (true);
				}
			}, Cursor.Type.Apply)).onComplete += (Task a) => {
				m_zoneTipFireSalamander.Hide ();
				m_zoneApplyChiliPepper.Show ();
			};
		AddApplyToolTask ("09_chili_pepper", m_zoneApplyChiliPepper, new System.Action<Task> ((Task task) => {
			m_zoneApplyChiliPepper.Hide ();
			// The pepper stops the salamander's start idle; it is replaced by the end idle once
			// the pepper animation finishes.
			m_animationLizardIdleStart.StopAndHide ();

			if (!task.complete) {
				GameState.Set ("15_lamp_fire", true);

				// The pepper is dropped from the active tool slot once it is used.
				GenericPanel<InventoryPanel>.instance.DropActiveTool (true, true);

				m_animationLampFireStart.ShowAndPlay ();
				m_animationLampFireStart.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationLampFireStart.Hide ();
					m_animationLampFireIdle.ShowAndPlay ();
				});

				m_animationWallLightStart.ShowAndPlay ();
				m_animationWallLightStart.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationWallLightStart.Hide ();
					m_animationWallLightIdle.ShowAndPlay ();
				});

				// The fire idle sound starts only after the pepper sound finishes. On replay, it
				// is started directly.
				PlaySound ("15/15_apply_chili_pepper", false).onFinish = (AudioItem a) => {
					PlaySound ("15/15_fire_idle", true);
				};
				m_animationApplyChiliPepper.ShowAndPlay ();
				m_animationApplyChiliPepper.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationApplyChiliPepper.Hide ();
					m_animationLizardIdleEnd.ShowAndPlay ();

					m_zoneTakeFireSalamander.Show ();
				});
			} else {
				PlaySound ("15/15_fire_idle", true);

				m_animationLampFireIdle.ShowAndPlay ();
				m_animationWallLightIdle.ShowAndPlay ();
				m_animationLizardIdleEnd.ShowAndPlay ();

				m_zoneTakeFireSalamander.Show();
			}
		}), Cursor.Type.Apply, true);
		AddTriggerTask (m_zoneTakeFireSalamander, new System.Action<Task> ((Task task) => {
			m_zoneTakeFireSalamander.Hide ();
			m_animationLizardIdleEnd.StopAndHide ();

			if (!task.complete) {
				GameState.Set ("15_take_lizard", true);

				// The salamander tool applied earlier is taken back with its state set to 1. The
				// inventory is reloaded after the found screen closes, and then OnToolFoundFinish
				// disables the zoom.
				Tool tool = Tools.Get ("09_fire_salamander");
				tool.state = 1;

				ToolFoundScreen.Show (tool, (ToolFoundScreen tfs) => {
					InventoryPanel.Reload (true);
					OnToolFoundFinish (tool);
				});
			} else {
				Disable ();
			}
		}), Cursor.Type.HandAnimated);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish (tool);

		// For a UnityEngine.Object, this != null is false once the object is destroyed, so a late
		// callback does not disable a zoom that no longer exists.
		if (tool.name == "09_fire_salamander" && (this != null))
		{
			Disable();
		}
	}

	// -------------------------------------------
	// Events

	void OnTipFireSalamanderClick(MouseResponder m)
	{
		// With no tool, or with the pepper in hand, the click drops the tool and shows the tip;
		// with any other tool, it does nothing.
		Tool activeTool = GenericPanel<InventoryPanel>.instance.activeTool;

		if (activeTool == null || activeTool.name == "09_chili_pepper")
		{
			GenericPanel<InventoryPanel>.instance.DropActiveTool (true, true);

			ShowTip ("15_tip_fire_salamander");
		}
	}
}
