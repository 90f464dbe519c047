/*
 * Drives a chain of pier tasks. The paper trigger reveals the iron fish part zone, applying the
 * rope reveals the chest trigger, and opening the chest reveals the slitting saws. Three tools
 * applied to one shared zone make up a composite task, whose completion swaps that zone for the
 * arbalest zoom link. Every task callback branches on task.complete: false plays animations and
 * sounds and sets GameState flags, while true puts the scene straight into its finished look
 * without replays. Awake hides the zones and animations that these callbacks later reveal.
 */
using System;
using UnityEngine;

public class Scene_27_zoom_pier : ZoomSceneBig {

	[SerializeField] private ActiveZone m_zoneApplyArbalestPart;
	[SerializeField] private ActiveZone m_zoneApplyRope;
	[SerializeField] private ActiveZone m_zoneChestOpen;
	[SerializeField] private ActiveZone m_zoneTakePaper;
	[SerializeField] private ActiveZone m_zoneTakePartOfIronFish;
	[SerializeField] private ActiveZone m_zoneTakeSlittingSaws;
	[SerializeField] private ActiveZone m_zoneZoomArbalest;

	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private Sprite m_layerPaperBig;
	[SerializeField] private Sprite m_layerPartOfIronFish;
	[SerializeField] private Sprite m_layerSlittingSaws;

	[SerializeField] private CompositionSequence m_animationApplySlittingSaws;
	[SerializeField] private CompositionSequence m_animationApplySpyglass;
	[SerializeField] private CompositionSequence m_animationApplyStringCello;
	[SerializeField] private CompositionSequence m_animationArbalestReady;
	[SerializeField] private CompositionSequence m_animationChestCome;
	[SerializeField] private CompositionSequence m_animationChestIdle;
	[SerializeField] private CompositionSequence m_animationChestOpen;
	[SerializeField] private CompositionSequence m_animationRopeCome;

	/// <summary>
	/// Seconds into the arbalest-ready animation at which it starts. It is set to the string cello
	/// animation's duration only when that tool is applied fresh, so after a reload it stays 0 and
	/// the ready animation plays from its start.
	/// </summary>
	private float m_timeToReady;


	public override void Awake() {
		base.Awake();

		CreateZoomLink(m_zoneZoomArbalest, "27_zoom_arbalest");

		ShowTipOnClick(m_zoneApplyRope, "27_no_rope");
		// A handler is used here rather than ShowTipOnClick because the tip depends on which
		// arbalest parts are already applied; see OnApplyArbalestPartTip.
		m_zoneApplyArbalestPart.onMouseClick += OnApplyArbalestPartTip;

		m_zoneChestOpen.Hide();
		m_zoneTakePartOfIronFish.Hide();
		m_zoneTakeSlittingSaws.Hide();
		m_zoneZoomArbalest.Hide();

		m_layerPaperBig.Hide();

		m_animationApplySlittingSaws.StopAndHide();
		m_animationApplySpyglass.StopAndHide();
		// Unlike its siblings, this animation is stopped but left visible.
		m_animationApplyStringCello.Stop();
		m_animationArbalestReady.StopAndHide();
		m_animationChestCome.StopAndHide();
		m_animationChestOpen.StopAndHide();
		m_animationRopeCome.StopAndHide();

		PlaySound("27/27_water_idle", true);
	}

	public override void Start() {
		base.Start();

		AddTriggerTask(m_zoneTakePaper, (task) => {
			m_zoneTakePaper.Hide();
			if (!task.complete) {
				// On the first take the big paper is shown as a postcard. Only when the postcard
				// closes does the small paper fly to the diary and the iron fish part zone appear.
				ShowPostCard(m_layerPaperBig, () => {
					FlyToDiary(m_layerPaper, "page_22");
					m_zoneTakePartOfIronFish.Show();
				});
				ShowTip("27_tip_paper");
			}
			else {
				// On the restore path the paper layer is destroyed and the field cleared, and the
				// journal page is added directly instead of through the diary animation.
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;
				Profiles.current.journal.AddPage("page_22");
				m_zoneTakePartOfIronFish.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("27_part_of_iron_fish", m_layerPartOfIronFish.gameObject, m_zoneTakePartOfIronFish, (task) => {
		});

		AddApplyToolTask("27_rope", m_zoneApplyRope, (task) => {
			m_zoneApplyRope.Hide();
			if (!task.complete) {
				GameState.Set("27_rope_applied", true);
				// Half a second after the rope animation starts, the idle chest is swapped for its
				// approach animation. When the rope finishes, the approach is hidden and the
				// chest-open animation is shown unplayed, together with its trigger zone.
				AddTimer(0.5f, (t) => {
					m_animationChestIdle.StopAndHide();
					m_animationChestCome.ShowAndPlay();
				});
				PlaySound("27/27_apply_rope", false);
				m_animationRopeCome.ShowAndPlay();
				m_animationRopeCome.onFinish = (a) => {
					m_animationRopeCome.Hide();
					m_animationChestCome.StopAndHide();
					m_animationChestOpen.Show();
					m_zoneChestOpen.Show();
				};
			}
			else {
				m_animationChestIdle.StopAndHide();
				m_animationChestOpen.Show();
				m_zoneChestOpen.Show();
			}
		}, Cursor.Type.Apply);

		AddTriggerTask(m_zoneChestOpen, (task) => {
			m_zoneChestOpen.Hide();
			if (!task.complete) {
				GameState.Set("27_open_chest", true);
				PlaySound("27/27_chest_open", false);
				m_animationChestOpen.Play();
				m_animationChestOpen.onFinish = (a) => {
					m_zoneTakeSlittingSaws.Show();
				};
			}
			else {
				// On the restore path the chest animation is rewound rather than played, and the
				// saws zone is shown immediately.
				m_animationChestOpen.Rewind(true);
				m_zoneTakeSlittingSaws.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("27_slitting_saws", m_layerSlittingSaws.gameObject, m_zoneTakeSlittingSaws, (task) => {
		});

		// Groups three apply tasks that all use m_zoneApplyArbalestPart under one composite task.
		// The onComplete handler is attached to that composite.
		MakeCompositeTask("27_arbalest_part_done",
			AddApplyToolTask("27_slitting_saws", m_zoneApplyArbalestPart, (task) => {
				m_animationApplySlittingSaws.Show();
				if (!task.complete) {
					GameState.Set("27_slitting_saws_applied", true);
					// Runs before the sound and animation. It drops the held tool and, if
					// 25_slitting_saws_applied is set, resets the tool's state to 0 and reloads
					// the inventory.
					CheckApplySlittingSaws();
					PlaySound("27/27_apply_slitting_saws", false);
					m_animationApplySlittingSaws.Play();
					ShowTip("27_after_apply_slitting_saws");
				}
				else {
					m_animationApplySlittingSaws.Rewind(true);
				}
			}, Cursor.Type.Apply, true),
			AddApplyToolTask("25_spyglass", m_zoneApplyArbalestPart, (task) => {
				m_animationApplySpyglass.Show();
				if (!task.complete) {
					GameState.Set("27_spyglass_applied", true);
					PlaySound("27/27_apply_spyglass", false);
					m_animationApplySpyglass.Play();
				}
				else {
					m_animationApplySpyglass.Rewind(true);
				}
			}, Cursor.Type.Apply),
			AddApplyToolTask("28_string_cello", m_zoneApplyArbalestPart, (task) => {
				if (!task.complete) {
					GameState.Set("27_string_cello_applied", true);
					PlaySound("27/27_apply_string_cello", false);
					m_animationApplyStringCello.Play();
					// Saved so the ready animation can start at this offset; a 2 s cello
					// animation, for example, gives PlayAt(2) in onComplete.
					m_timeToReady = m_animationApplyStringCello.duration;
				}
				else {
					m_animationApplyStringCello.Rewind(false);
					m_animationApplyStringCello.Rewind(true);
				}
			}, Cursor.Type.Apply)
		).onComplete += (a) => {
			// The GameState guard limits the ready animation to one run. On later completions only
			// the zone swap below runs.
			if (!GameState.Has("27_arbalest_ready")) {
				GameState.Set("27_arbalest_ready", true);
				m_animationArbalestReady.Show();
				if (m_timeToReady > 0) {
					m_animationArbalestReady.PlayAt(m_timeToReady);
				}
				else {
					m_animationArbalestReady.Play();
				}
				m_animationArbalestReady.onFinish = (b) => {
					m_animationArbalestReady.Hide();
				};
			}
			m_zoneApplyArbalestPart.Hide();
			m_zoneZoomArbalest.Show();
		};
	}

	/// <summary>
	/// When one of the three arbalest tools is applied to the arbalest zone, the base wrong-tool
	/// response is skipped. Only a task whose toolName equals the held tool is marked complete; the
	/// others are left unchanged. Any other zone or tool falls back to the base handler.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		string name = GenericPanel<InventoryPanel>.instance.activeTool.name;
		if ((task.trigger == m_zoneApplyArbalestPart) && (name == "27_slitting_saws" || name == "25_spyglass" || name == "28_string_cello")) {
			if (task.toolName == name) {
				task.complete = true;
			}
		}
		else {
			base.OnWrongTool(task);
		}
	}

	/// <summary>
	/// Shows a hint only when no tool is held. It names the first missing part in this order:
	/// string cello, then spyglass, then slitting saws. With the first two applied, it always names
	/// the saws.
	/// </summary>
	private void OnApplyArbalestPartTip(MouseResponder m) {
		if (GenericPanel<InventoryPanel>.instance.activeTool == null) {
			if (!GameState.Has("27_string_cello_applied")) {
				ShowTip("27_no_string_cello");
			}
			else if (!GameState.Has("27_spyglass_applied")) {
				ShowTip("27_no_spyglass");
			}
			else {
				ShowTip("27_no_slitting_saws");
			}
		}
	}

	private void CheckApplySlittingSaws() {
		GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		if (GameState.Has("25_slitting_saws_applied")) {
			Tools.Get("27_slitting_saws").state = 0;
			InventoryPanel.Reload(true);
		}
	}

}
