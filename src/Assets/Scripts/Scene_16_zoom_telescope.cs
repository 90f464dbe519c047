/*
 * Controls the telescope close-up through three stages. First, applying the lenses lights the
 * telescope and opens the link to the 16_mg_telescope_sb minigame. Once that minigame's completion
 * flag is set, the star map is drawn, and then the star map and the precious fish are taken in
 * turn. Start chains these stages through GameState flags and task callbacks, and each zone is
 * shown only by the step before it.
 */
using UnityEngine;

public class Scene_16_zoom_telescope : ZoomSceneBig {
	[SerializeField] private ActiveZone m_portalMgTelescope;
	[SerializeField] private ActiveZone m_zoneApplyLenses;

	[SerializeField] private ActiveZone m_zoneTakePreciousFish;
	[SerializeField] private ActiveZone m_zoneTakeStarMap;

	[SerializeField] private Sprite m_layerPreciousFish;

	[SerializeField] private CompositionSequence m_animationStarMap;
	
	[SerializeField] private CompositionSequence m_animationApplyLenses;
	[SerializeField] private CompositionSequence m_animationDrawMap;
	[SerializeField] private CompositionSequence m_animationLightIdle;
	[SerializeField] private CompositionSequence m_animationLightStart;
	
	public override void Awake() {
		base.Awake ();

		CreateMGLink (m_portalMgTelescope, "16_mg_telescope_sb", Cursor.Type.Zoom);
		ShowTipOnClick (m_zoneApplyLenses, "16_no_lenses_1", "16_no_lenses_2");

		// The portal and both take zones start hidden; the lens callback shows the portal and
		// later stages show the take zones.
		m_portalMgTelescope.Hide();
		m_zoneTakePreciousFish.Hide ();
		m_zoneTakeStarMap.Hide ();
		
		m_animationApplyLenses.Stop();
		m_animationDrawMap.StopAndHide();
		m_animationLightIdle.StopAndHide();
		m_animationLightStart.StopAndHide();
	}

	public override void Start () {
		base.Start ();

		AddApplyToolTask("14_lenses", m_zoneApplyLenses, (task) => {
			m_zoneApplyLenses.Hide();
			// A first application plays the lens animation, then the light start and idle, and
			// only then opens the portal with a tip; a restored task jumps straight to the idle
			// light and open portal.
			if (!task.complete) {
				GameState.Set("16_lenses_applied", true);
				PlaySound("16/16_apply_lenses");
				m_animationApplyLenses.Play();
				m_animationApplyLenses.onFinish = delegate(CompositionSequence obj) {
					m_animationLightStart.ShowAndPlay();
					m_animationLightStart.onFinish = delegate {
						m_animationLightStart.Hide();
						m_animationLightIdle.ShowAndPlay();
					};
					m_portalMgTelescope.Show();
					ShowTip("16_after_apply_lenses");
				};

			} else {
				m_animationApplyLenses.Rewind(true);
				m_animationLightIdle.ShowAndPlay();
				m_portalMgTelescope.Show();
			}
		});

		// Once the minigame is won, the portal and light are removed. The "16_draw_map" flag makes
		// the drawing play only on the first visit; later visits show the finished map and its
		// take zone at once.
		if (GameState.Has ("16_mg_telescope_sb_complete")) {
			m_portalMgTelescope.Hide();
			m_animationLightIdle.StopAndHide();
			m_animationApplyLenses.Hide();
			m_animationDrawMap.Show();

			if (!GameState.Has("16_draw_map")) {
				GameState.Set ("16_draw_map", true);
				PlaySound("16/16_draw_map");
				m_animationDrawMap.Play();
				m_animationDrawMap.onFinish = delegate(CompositionSequence obj) {
					ShowTip("16_star_map_done");
					m_zoneTakeStarMap.Show();
				};
			} else {
				m_animationDrawMap.Rewind(true);
				m_zoneTakeStarMap.Show();
			}


		}
		
		AddFindToolTask("16_star_map", m_animationStarMap.gameObject, m_zoneTakeStarMap, (task) => {
			// Taking the star map reveals the fish zone, and taking the fish disables the scene in
			// either branch.
			m_zoneTakePreciousFish.Show();
		});
		
		AddFindToolTask("16_precious_fish", m_layerPreciousFish.gameObject, m_zoneTakePreciousFish, (task) => {
			if (!task.complete) {
				Disable();
			} else {
				Disable();
			}
		});
	}


}
