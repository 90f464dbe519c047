/*
 * Sets up the lava cave scene: links back to the trolley scene, to the furnace, to the table and
 * to the smith zoom, plus a canal tip. A paper must be taken before the forged star zone opens.
 * ValidateLayers mirrors GameState flags on the scene's layers at Start and again whenever a zoom
 * closes, so changes made inside zooms show up here.
 */
using UnityEngine;

public class Scene_22_cave_lava_sw : QuestScene {
	#region Levels
	[SerializeField] ActiveZone m_portalForwardFurnaceLava;
	[SerializeField] ActiveZone m_portalForwardTableLavaCave;
	#endregion

	#region Zooms
	[SerializeField] ActiveZone m_zoneTakeForgedStar;
	[SerializeField] ActiveZone m_zoneTakePaper;
	[SerializeField] ActiveZone m_zoneTipCanal;
	[SerializeField] ActiveZone m_zoneZoomDwarfSmith;
	#endregion

	#region Layers
	[SerializeField] Sprite m_layerApple;
	[SerializeField] Sprite m_layerBucket;
	[SerializeField] Sprite m_layerCrystal;
	[SerializeField] Sprite m_layerForgedStar;
	[SerializeField] Sprite m_layerForgedStarEnd;
	[SerializeField] Sprite m_layerForgedStarStart;
	[SerializeField] Sprite m_layerHandwheelEnd;
	[SerializeField] Sprite m_layerHandwheelStart;
	[SerializeField] Sprite m_layerLeverDown;
	[SerializeField] Sprite m_layerLeverUp;
	[SerializeField] Sprite m_layerMegaphone;
	[SerializeField] Sprite m_layerPaper;
	[SerializeField] Sprite m_layerPaperBig;
	[SerializeField] Sprite m_layerPickChain;
	[SerializeField] Sprite m_layerPickEnd;
	[SerializeField] Sprite m_layerPickStart;
	[SerializeField] Sprite m_layerTrolleyFar;
	[SerializeField] Sprite m_layerTrolleyNear;
	#endregion

	#region Animations
	[SerializeField] CompositionSequence m_animationGate;
	[SerializeField] CompositionSequence m_animationIcicles;
	#endregion

	public override void Awake() {
		base.Awake();

		AudioSystem.PlayInternoise("22/22_idle");


		m_returnLocationID = "21_cave_trolly_sw";

		CreateLevelLink("portal_back", "21_cave_trolly_sw",
						Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardFurnaceLava, "23_furnace_lava_sw",
						Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardTableLavaCave,
						"24_table_lava_cave_sw", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomDwarfSmith, "22_zoom_dwarf_smith");

		ShowTipOnClick(m_zoneTipCanal, "22_tip_canal");

		// Stays hidden until the paper has been taken.
		m_zoneTakeForgedStar.Hide();

		// These layers start hidden, and ValidateLayers shows the ones whose flags are set.
		m_layerBucket.Hide();
		m_layerCrystal.Hide();
		m_layerForgedStarEnd.Hide();
		m_layerForgedStarStart.Hide();
		m_layerHandwheelEnd.Hide();
		m_layerHandwheelStart.Hide();
		m_layerLeverUp.Hide();
		m_layerPaperBig.Hide();
		m_layerPickChain.Hide();
		m_layerPickEnd.Hide();
		m_layerTrolleyNear.Hide();

		m_animationIcicles.StopAndHide();
	}

	public override void Start() {
		base.Start();

		// The first-visit tip is shown once, guarded by its own flag.
		if (!GameState.Has("22_first_in")) {
			GameState.Set("22_first_in", true);
			ShowTip("22_first_in");
		}

		AddTriggerTask(m_zoneTakePaper,
					   (Task task) => {
						   m_zoneTakePaper.Hide();
						   // The first take shows the large paper, then flies the small one to the
						   // diary and opens the forged star zone. A completed task instead
						   // destroys the paper, adds page_21 directly and opens the zone.
						   if (!task.complete) {
							   ShowPostCard(m_layerPaperBig, () => {
								   FlyToDiary(m_layerPaper, "page_21");
								   m_zoneTakeForgedStar.Show();
							   });
							   ShowTip("22_tip_paper");
						   }
						   else {
							   Destroy(m_layerPaper.gameObject);
							   m_layerPaper = null;
							   Profiles.current.journal.AddPage("page_21");
							   m_zoneTakeForgedStar.Show();
						   }
					   },
					   Cursor.Type.HandAnimated);

		AddFindToolTask("20_forged_stars#5", m_layerForgedStar.gameObject,
						m_zoneTakeForgedStar,
						(Task task) => {
			if (!task.complete) {
			}
		});

		ValidateLayers();
	}

	/// <summary>
	/// Checks run top to bottom and only show or hide, so a later flag overrides an earlier one.
	/// 22_take_pick hides the pick shown by 22_destroy_pick_chain. 23_trolley_move_back undoes the
	/// trolley, lever and icicle states set by 23_stars_done, 23_trolley_move and
	/// 23_icicles_applied.
	/// </summary>
	void ValidateLayers() {
		if (GameState.Has("22_take_gemstone_apple")) {
			m_layerApple.Hide();
		}

		if (GameState.Has("22_destroy_pick_chain")) {
			m_layerPickStart.Hide();
			m_layerPickEnd.Show();
			m_layerPickChain.Show();
		}

		if (GameState.Has("22_take_pick")) {
			m_layerPickEnd.Hide();
		}

		// The forged star and handwheel each go through applied → done → taken, each step
		// replacing the previous layer. The bucket and crystal only go through applied → taken.
		if (GameState.Has("22_preform_star_applied")) {
			m_layerForgedStarStart.Show();
		}

		if (GameState.Has("22_forged_star_done")) {
			m_layerForgedStarStart.Hide();
			m_layerForgedStarEnd.Show();
		}

		if (GameState.Has("22_take_forged_star")) {
			m_layerForgedStarEnd.Hide();
		}

		if (GameState.Has("22_dented_handwheel_applied")) {
			m_layerHandwheelStart.Show();
		}

		if (GameState.Has("22_handwheel_done")) {
			m_layerHandwheelStart.Hide();
			m_layerHandwheelEnd.Show();
		}

		if (GameState.Has("22_take_handwheel")) {
			m_layerHandwheelEnd.Hide();
		}

		if (GameState.Has("24_take_megaphone")) {
			m_layerMegaphone.Hide();
		}

		if (GameState.Has("23_stars_done")) {
			m_animationGate.StopAndHide();
			m_layerLeverDown.Hide();
			m_layerLeverUp.Show();
		}

		if (GameState.Has("23_trolley_move")) {
			m_layerTrolleyFar.Hide();
			m_layerTrolleyNear.Show();
		}

		if (GameState.Has("23_icicles_applied")) {
			m_animationIcicles.ShowAndPlay();
		}

		if (GameState.Has("23_trolley_move_back")) {
			m_zoneTipCanal.Hide();
			m_animationIcicles.StopAndHide();
			m_layerTrolleyNear.Hide();
			m_layerTrolleyFar.Show();
			m_layerLeverUp.Hide();
			m_layerLeverDown.Show();
		}

		if (GameState.Has("23_bucket_of_ice_applied")) {
			m_layerBucket.Show();
		}

		if (GameState.Has("23_take_bucket_of_water")) {
			m_layerBucket.Hide();
		}

		if (GameState.Has("23_frozen_frog_applied")) {
			m_layerCrystal.Show();
		}

		if (GameState.Has("23_take_energy_crystal")) {
			m_layerCrystal.Hide();
		}
	}

	/// <summary>
	/// Re-running ValidateLayers here makes flags set inside the zoom show on this scene's layers.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
}
