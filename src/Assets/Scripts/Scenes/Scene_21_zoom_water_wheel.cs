/*
 * Zoom on the water wheel where applying the pick breaks the icicles and reveals a zone for taking
 * them. A grouped task over the icicles and a forged star calls Disable when it completes.
 */
using UnityEngine;

public class Scene_21_zoom_water_wheel : ZoomSceneTall {
	#region Layers
	[SerializeField] ActiveZone m_zoneApplyPick;
	[SerializeField] ActiveZone m_zoneTakeForgedStar;
	[SerializeField] ActiveZone m_zoneTakeIcicles;
	[SerializeField] Sprite m_layerForgedStar;
	#endregion

	#region Animations
	[SerializeField] CompositionSequence m_animationApplyPick;
	[SerializeField] CompositionSequence m_animationBreakIcicles;
	[SerializeField] CompositionSequence m_animationIcicles;
	#endregion

	public override void Awake() {
		base.Awake();

		ShowTipOnClick(m_zoneApplyPick, "21_no_pick_1", "21_no_pick_2");

		// Shown only after the pick is applied, either when the pick animation ends or when a
		// completed task is restored.
		m_zoneTakeIcicles.Hide();

		m_animationApplyPick.Stop();
		m_animationBreakIcicles.Stop();
	}

	public override void Start() {
		base.Start();

		AddApplyToolTask("22_pick", m_zoneApplyPick,
						 (Task task) => {
							 m_zoneApplyPick.Hide();
							 if (!task.complete) {
								 GameState.Set("21_pick_applied", true);
								 PlaySound("21/21_apply_pick");
								 m_animationBreakIcicles.Play();
								 m_animationApplyPick.Play();
								 m_animationApplyPick.onFinish = (CompositionSequence a) => {
									 m_animationApplyPick.Hide();
									 m_zoneTakeIcicles.Show();
								 };
							 }
							 else {
								 // A completed task skips both animations and shows the icicles
								 // zone straight away.
								 m_animationBreakIcicles.Rewind();
								 m_animationBreakIcicles.Rewind(true);
								 m_zoneTakeIcicles.Show();
							 }
						 });

		// Disable runs from the onComplete of the composite that groups the icicle and forged-star
		// pickups.
		MakeCompositeTask("21_zoom_water_wheel_unused",
						  AddFindToolTask("21_icicles", m_animationIcicles.gameObject,
										  m_zoneTakeIcicles,
										  (Task task) => {
											  if (!task.complete) {
												  GameState.Set("21_take_icicles",
																true);
											  }
										  }),
						  AddFindToolTask("20_forged_stars#4",
										  m_layerForgedStar.gameObject,
										  m_zoneTakeForgedStar,
										  (Task task) => {
											  if (!task.complete) {
											  }
										  })).onComplete += (Task a) => {
			Disable();
		};
	}
}
