/*
 * Drives the item chain in the boat zoom. The clockwork key plays the head-open animation and
 * exposes the mold. Taking the mold breaks the spring, the flat spring closes the head and exposes
 * a push zone, and pushing opens the cover to show the energy crystal. Each task callback has a
 * fresh branch with sound and chained animations, plus a task.complete branch that rebuilds the
 * same end state at once on later visits. Once the crystal and the bamboo are both taken, the
 * composite task disables the scene.
 */
using UnityEngine;

public class Scene_28_zoom_in_boat : ZoomSceneWide {
	[SerializeField] ActiveZone m_zoneApplyClockworkKey;
	[SerializeField] ActiveZone m_zoneApplyFlatSpring;
	[SerializeField] ActiveZone m_zonePushKey;
	[SerializeField] ActiveZone m_zoneTakeBamboo;
	[SerializeField] ActiveZone m_zoneTakeEnergyCrystal;
	[SerializeField] ActiveZone m_zoneTakeMoldForChess;
	[SerializeField] Sprite m_layerBamboo;
	[SerializeField] GameContainer m_layerCoverClose;
	[SerializeField] Sprite m_layerFlatSpring;
	[SerializeField] Sprite m_layerMoldForChess;
	[SerializeField] CompositionSequence m_animationApplyClockworkKey;
	[SerializeField] CompositionSequence m_animationCoverOpen;
	[SerializeField] CompositionSequence m_animationCrystal;
	[SerializeField] CompositionSequence m_animationCrystalIdle;
	[SerializeField] CompositionSequence m_animationCrystalShow;
	[SerializeField] CompositionSequence m_animationDwarfBroken;
	[SerializeField] CompositionSequence m_animationDwarfIdle;
	[SerializeField] CompositionSequence m_animationHeadClose;
	[SerializeField] CompositionSequence m_animationHeadIdle;
	[SerializeField] CompositionSequence m_animationHeadOpen;
	[SerializeField] CompositionSequence m_animationPushKey;
	[SerializeField] CompositionSequence m_animationSpringBroken;

	public override void Awake() {
		base.Awake();

		ShowTipOnClick(m_zoneApplyClockworkKey, new string[] {"28_no_clockwork_key_1", "28_no_clockwork_key_2"});
		ShowTipOnClick(m_zoneApplyFlatSpring, new string[] {"28_no_flat_spring_1", "28_no_flat_spring_2"});
		
		// Zones that must wait for an earlier step are hidden; the clockwork key and bamboo zones
		// start active.
		m_zoneApplyFlatSpring.Hide();
		m_zonePushKey.Hide();
		m_zoneTakeEnergyCrystal.Hide();
		m_zoneTakeMoldForChess.Hide();
		m_animationApplyClockworkKey.StopAndHide();
		m_animationCoverOpen.StopAndHide();
		m_animationCrystalIdle.StopAndHide();
		m_animationCrystalShow.StopAndHide();
		m_animationDwarfBroken.Stop();
		m_animationDwarfIdle.StopAndHide();
		m_animationHeadClose.StopAndHide();
		m_animationHeadIdle.StopAndHide();
		m_animationHeadOpen.Stop();
		m_animationPushKey.StopAndHide();
		m_animationSpringBroken.StopAndHide();
	}

	public override void Start() {
		base.Start();
		
		AddApplyToolTask(
			"28_clockwork_key", m_zoneApplyClockworkKey,
			task => {
				m_zoneApplyClockworkKey.Hide();
				
				if (!task.complete) {
					GameState.Set("28_clockwork_key_applied");
					
					PlaySound("28/28_apply_clockwork_key");
					m_animationApplyClockworkKey.ShowAndPlay();
					m_animationApplyClockworkKey.onFinish = a => {
						m_animationApplyClockworkKey.Hide();
						m_animationPushKey.ShowAndPlay();
						// The key-push animation runs for four of its durations and is then
						// stopped.
						AddTimer(m_animationPushKey.duration * 4, t => {
							m_animationPushKey.Stop();
						});
						m_animationDwarfBroken.Play();
						// Head opening starts 2 s in, and the mold zone waits for it to finish.
						m_animationHeadOpen.PlayAt(2f);
						m_animationHeadOpen.onFinish = b => {
							m_zoneTakeMoldForChess.Show();
						};
					};
				} else {
					// On replay the animations are set through Rewind instead of played, so no
					// sound or timers are involved.
					m_animationPushKey.Show();
					m_animationPushKey.Rewind(false);
					m_animationPushKey.Rewind(true);
					
					m_animationDwarfBroken.Rewind(true);
					m_animationHeadOpen.Rewind(false);
					m_animationHeadOpen.Rewind(true);
					m_zoneTakeMoldForChess.Show();
				}
			}, Cursor.Type.Apply, false
		);

		AddFindToolTask(
			"21_mold_for_chess#6", m_layerMoldForChess.gameObject, m_zoneTakeMoldForChess,
			task => {
				// Only the restore case is handled here; a fresh take plays its spring break from
				// OnToolFoundFinish.
				if (task.complete) {
					m_animationSpringBroken.Show();
					m_animationSpringBroken.Rewind(true);
					m_zoneApplyFlatSpring.Show();
				}
			}
		);

		AddApplyToolTask(
			"29_flat_spring", m_zoneApplyFlatSpring,
			task => {
				m_zoneApplyFlatSpring.Hide();
				// The broken spring and open head are hidden in both branches before the closed
				// head is shown.
				m_animationSpringBroken.Hide();
				m_animationHeadOpen.Hide();
				if (!task.complete) {
					PlaySound("28/28_apply_flat_spring");
					
					m_animationHeadClose.ShowAndPlay();
					m_animationHeadClose.onFinish = a => {
						m_animationHeadClose.Hide();
						m_animationHeadIdle.Show();
						// The spring layer hides only when the closing animation ends.
						m_layerFlatSpring.Hide();
						m_zonePushKey.Show();
						ShowTip("29_after_apply_flat_spring");
					};
				} else {
					m_animationHeadIdle.Show();
					m_layerFlatSpring.Hide();
					m_zonePushKey.Show();
				}
			}, Cursor.Type.Apply, false
		);
		
		AddTriggerTask(m_zonePushKey,
			task => {
				m_zonePushKey.Hide();
				m_animationDwarfBroken.Hide();
				if (!task.complete) {
					GameState.Set("28_box_open");
					
					PlaySound("28/28_push_key");
					m_animationPushKey.Play();
					// The key push runs for five durations, and the head idle runs two before the
					// box starts opening.
					AddTimer(m_animationPushKey.duration * 5, t => {
						m_animationPushKey.Stop();
					});
					m_animationDwarfIdle.ShowAndPlay();
					m_animationHeadIdle.Play();
					
					AddTimer(m_animationHeadIdle.duration * 2, tt => {
						m_animationDwarfIdle.StopAndHide();
						m_animationHeadIdle.StopAndHide();
						m_animationPushKey.Hide();
						
						m_animationCrystalShow.ShowAndPlay();
						m_animationCrystalShow.onFinish = a => {
							m_animationCrystalShow.Hide();
							m_animationCrystalIdle.ShowAndPlay();
						};
						
						// Cover and crystal animations start together; only the cover's finish
						// shows the crystal zone and tip.
						m_layerCoverClose.Hide();
						m_animationCoverOpen.ShowAndPlay();
						m_animationCoverOpen.onFinish = a => {
							m_animationCoverOpen.Hide();
							m_zoneTakeEnergyCrystal.Show();
							ShowTip("29_box_open");
						};
					});
				} else {
					m_animationHeadIdle.Hide();
					m_animationPushKey.Hide();
					m_layerCoverClose.Hide();
					m_animationCrystalIdle.ShowAndPlay();
					m_zoneTakeEnergyCrystal.Show();
				}
			}, Cursor.Type.HandAnimated
		);
		
		// Both find tasks must complete, in either order, before onComplete disables the scene.
		MakeCompositeTask("28_zoom_in_boat_unused",
			AddFindToolTask("28_energy_crystal", m_animationCrystal.gameObject, m_zoneTakeEnergyCrystal,
				task => {
					// The take flag is set only on a fresh take, not on restore.
					if (!task.complete) {
						GameState.Set("28_take_energy_crystal");
					}
				}
			),
			AddFindToolTask("28_bamboo#1", m_layerBamboo.gameObject, m_zoneTakeBamboo,
				task => {
				}
			)
			).onComplete += a => {
				Disable();
			};
	}

	protected override void OnToolFoundFinish(Tool tool) {
		base.OnToolFoundFinish(tool);
		
		// Matched by the tool name without the task suffix; this != null uses Unity's overloaded
		// equality, so nothing runs once the component is destroyed.
		if (tool.name == "21_mold_for_chess" && this != null) {
			PlaySound("28/28_spring_break");
			m_animationSpringBroken.ShowAndPlay();
			m_animationSpringBroken.onFinish = a => {
				m_zoneApplyFlatSpring.Show();
				ShowTip("28_spring_break");
			};
		}
	}
}
