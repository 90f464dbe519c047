/*
 * Handles three item drops on a pedestal close-up: the salamander first, then the chili pepper
 * that lights a fire, and a crystal that may come before or after the pepper. Awake registers tips
 * for missing items and hides the pepper zone and most animations. Start registers one apply-tool
 * task per item. The pepper and crystal callbacks share the flags "16_show_fire" and
 * "16_crystal_applied": whichever of the two is applied second sets "16_finished", starts the
 * light animation and schedules DisableAt for the end of the sequence. Effects and sounds play
 * only when a task is not yet complete; otherwise the callback restores the finished look.
 */
using UnityEngine;

public class Scene_16_zoom_in_pedestal : ZoomSceneWide {
	[SerializeField] private ActiveZone m_zoneApplyChiliPepper;
	[SerializeField] private ActiveZone m_zoneApplyCrystal;
	[SerializeField] private ActiveZone m_zoneApplyFireSalamander;
	
	[SerializeField] private CompositionSequence m_animationApplyChiliPapper;
	[SerializeField] private CompositionSequence m_animationApplyCrystal;
	[SerializeField] private CompositionSequence m_animationFireIdle;
	[SerializeField] private CompositionSequence m_animationFireStart;
	[SerializeField] private CompositionSequence m_animationLightIdle;
	[SerializeField] private CompositionSequence m_animationLightStart;
	[SerializeField] private CompositionSequence m_animationLizardIdle;

	public override void Awake () {
		base.Awake ();

		ShowTipOnClick (m_zoneApplyChiliPepper, "16_no_chili_pepper");
		ShowTipOnClick (m_zoneApplyCrystal, "16_no_crystal");
		ShowTipOnClick (m_zoneApplyFireSalamander, "16_no_fire_salamander_1", "16_no_fire_salamander_2");

		// The pepper zone stays hidden until the salamander callback shows it, so the salamander
		// has to be applied first.
		m_zoneApplyChiliPepper.Hide();

		m_animationApplyChiliPapper.StopAndHide();
		m_animationApplyCrystal.Stop();
		m_animationFireIdle.StopAndHide();
		m_animationFireStart.Stop();
		m_animationLightIdle.StopAndHide();
		m_animationLightStart.StopAndHide();
		m_animationLizardIdle.StopAndHide();
	}

	public override void Start () {
		base.Start ();

		AddApplyToolTask ("09_fire_salamander", m_zoneApplyFireSalamander, (task) => {
			m_zoneApplyFireSalamander.Hide();
			m_zoneApplyChiliPepper.Show();
			m_animationLizardIdle.ShowAndPlay();
			// The sound plays only on a fresh application; a restored task just shows the idle
			// lizard.
			if (!task.complete) {
				PlaySound("16/16_apply_fire_salamander");
			}
		});
		
		AddApplyToolTask ("09_chili_pepper", m_zoneApplyChiliPepper, (task) => {
			m_zoneApplyChiliPepper.Hide();
			m_animationLizardIdle.StopAndHide();
			m_animationApplyChiliPapper.Show();

			if (!task.complete) {
				GameState.Set("16_show_fire", true);
				// The one-shot pepper sound chains into the looping fire sound through its
				// onFinish.
				PlaySound("16/16_apply_chili_pepper").onFinish = delegate(AudioItem a) {
					PlaySound("16/16_fire_idle", true);
				};
				m_animationApplyChiliPapper.Play();
				// The fire starts 3 s after the pepper animation begins, and switches to its idle
				// loop when the start animation ends.
				AddTimer(3.0f, (t) => {
					m_animationFireStart.Play();
					m_animationFireStart.onFinish = delegate(CompositionSequence obj) {
						m_animationFireStart.Hide();
						m_animationFireIdle.ShowAndPlay();
					};
				});

				// If the crystal was applied first, the light starts 4 s in and the scene disables
				// once the pepper animation's duration has passed.
				if (GameState.Has("16_crystal_applied")) {
					GameState.Set("16_finished", true);
					AddTimer(4.0f, (t) => {
						m_animationApplyCrystal.Hide();
						m_animationLightStart.ShowAndPlay();
						m_animationLightStart.onFinish = delegate(CompositionSequence obj) {
							m_animationLightStart.Hide();
							m_animationLightIdle.ShowAndPlay();
						};
						PlaySound("16/16_crystal_glow", true);
					});
					DisableAt(m_animationApplyChiliPapper.duration);
				}
			} else {
				// In the restored state the fire goes straight to its idle loop and sound,
				// skipping the start animation.
				m_animationApplyChiliPapper.Rewind(true);
				m_animationFireIdle.ShowAndPlay();
				PlaySound("16/16_fire_idle", true);
			}
		});
		
		AddApplyToolTask ("16_crystal", m_zoneApplyCrystal, (task) => {
			m_zoneApplyCrystal.Hide();
			if (!task.complete) {
				GameState.Set("16_crystal_applied", true);
				PlaySound("16/16_apply_crystal");
				m_animationApplyCrystal.Play();

				// If the fire is already lit, the light starts when the crystal animation ends and
				// DisableAt waits for both animations; durations of 2 s and 1.5 s, for example,
				// give 3.5 s.
				if (GameState.Has("16_show_fire")) {
					GameState.Set("16_finished", true);
					m_animationApplyCrystal.onFinish = delegate(CompositionSequence obj) {
						m_animationApplyCrystal.Hide();
						m_animationLightStart.ShowAndPlay();
						PlaySound("16/16_crystal_glow", true);
					};
					DisableAt(m_animationApplyCrystal.duration + m_animationLightStart.duration);
				}
			} else {
				m_animationApplyCrystal.Rewind();
				m_animationApplyCrystal.Rewind(true);
			}
		});
	}
}
