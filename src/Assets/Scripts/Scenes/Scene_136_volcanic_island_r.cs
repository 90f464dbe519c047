/*
 * Runs a scrolling island hub with links to the fiery cave, the island tower and three zooms.
 * ValidateLayers rebuilds its state from GameState at Start and after every zoom closes. Until
 * "136_metal_paw_applied" is set, a clickable animated frog loops an idle sound and blocks the
 * bridge. After that flag, the animated frog is destroyed, and a cycling frog layer and the tongue
 * appear. The bridge zoom also opens, and a one-time movie plays. Frog lights are turned off while
 * a zoom is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_136_volcanic_island_r : QuestScene {
	// Prefabs
	[SerializeField] private ActiveZone m_portalForwardFieryCave;
	[SerializeField] private ActiveZone m_portalForwardIslandTower;
	[SerializeField] private ActiveZone m_zoneClickFrog;
	[SerializeField] private ActiveZone m_zoneTakeChameleon;
	[SerializeField] private ActiveZone m_zoneTipBridge;
	[SerializeField] private ActiveZone m_zoneZoomBridge;
	[SerializeField] private ActiveZone m_zoneZoomInBoat;
	[SerializeField] private ActiveZone m_zoneZoomMuzzle;
	[SerializeField] private Sprite m_layerBasket;
	[SerializeField] private Sprite m_layerBasketBroken;
	[SerializeField] private Sprite m_layerChameleon;
	[SerializeField] private Sprite m_layerFrog;
	[SerializeField] private Sprite m_layerTongue;
	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
	[SerializeField] private List<Light> m_lightFrog;

	// Methods: public
	override public void Awake() {
		base.Awake();

		AudioSystem.PlayInternoise("136/136_idle");

		scrolled = true;
		// Clicking the tower portal locks the tango track, and Start unlocks it again when this
		// scene loads.
		m_portalForwardIslandTower.onMouseClick += delegate {
			LockMusic("vedma_tango");
		};

		CreateLevelLink(m_portalForwardFieryCave, "137_fiery_cave_r", Cursor.Type.MoveLeftUp);
		CreateLevelLink(m_portalForwardIslandTower, "138_island_tower_r", Cursor.Type.MoveRightUp);
		CreateZoomLink(m_zoneZoomBridge, "136_zoom_bridge");
		CreateZoomLink(m_zoneZoomInBoat, "136_zoom_in_boat");
		CreateZoomLink(m_zoneZoomMuzzle, "136_zoom_muzzle");

		ShowTipOnClick(m_zoneTipBridge, "136_tip_bridge");
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;
		// The tower portal stays hidden until ValidateLayers finds "136_zoom_bridge_unused".
		m_portalForwardIslandTower.Hide();
		m_zoneZoomBridge.Hide();
		m_layerBasket.Hide();
		m_layerFrog.Hide();
		m_layerTongue.Hide();
	}

	override public void Start() {
		base.Start();

		UnlockMusic("vedma_tango");

		// The first visit shows a tip, starts the music and loops the frog idle sound. Later
		// visits loop the idle sound only until the metal paw is applied.
		if (!GameState.Has("136_first_in")) {
			GameState.Set("136_first_in", true);
			ShowTip("136_first_in");
			PlaySound("136/136_frog_idle", true);
			PlayMusic("vedma_tango");
		} else if (!GameState.Has("136_metal_paw_applied")) {
			PlaySound("136/136_frog_idle", true);
		}

		ValidateLayers();
		AddFindToolTask("136_chameleon#1", m_layerChameleon.gameObject, m_zoneTakeChameleon, task => {
		});
	}

	override public void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		SetLightEnable(m_lightFrog, true);
		ValidateLayers();
	}

	override protected void OnZoomOpen(ZoomScene zoom) {
		base.OnZoomOpen(zoom);
		SetLightEnable(m_lightFrog, false);
	}

	// Methods: private
	private void ValidateLayers() {
		if (GameState.Has("136_willow_twigs_applied")) {
			m_layerBasketBroken.Hide();
			m_layerBasket.Show();
		}
		if (GameState.Has("136_take_basket")) {
			m_layerBasket.Hide();
		}
		if (GameState.Has("136_metal_paw_applied")) {
			m_zoneTipBridge.Hide();
			m_zoneZoomBridge.Show();
			m_zoneClickFrog.Hide();
			// ValidateLayers runs again on every zoom close. Unity's null comparison reports a
			// destroyed object as null, so the destroy happens only once.
			if (m_animatorFrog != null) {
				UnityEngine.Object.Destroy(m_animatorFrog.gameObject);
				UnityEngine.Object.Destroy(m_animatorFrogShadow.gameObject);
			}
			m_layerFrog.Show();
			m_layerFrog.PlayAnimation(ChangeType.StartToEndCycled);
			m_layerTongue.Show();
			// The tongue movie plays once, guarded by its own flag. The frog sounds stop, and the
			// fade layer is made fully opaque before the movie and faded out when it finishes.
			if (!GameState.Has("136_tongue_done")) {
				GameState.Set("136_tongue_done", true);
				StopSound("136/136_frog_idle");
				StopSound("136/136_frog_click");
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				Movie movie = PlayMovie("136_tongue_done", 10f, delegate {
					PlaySound("136/136_tongue_done");
				});
				movie.onFinish += delegate {
					m_movieFade.FadeOutAndHide();
					StopSound("136/136_tongue_done");
					ShowTip("136_tongue_done");
				};
			}
		}
		if (GameState.Has("136_basket_applied")) {
			m_layerFrog.StopAnimation();
			m_layerFrog.Hide();
		}
		// Once "136_zoom_bridge_unused" is set, the bridge zoom is replaced by the tower portal.
		// Otherwise a true "138_leave_island_tower" is cleared and the bridge zoom reopens
		// automatically. The default of false covers a missing key.
		if (GameState.Has("136_zoom_bridge_unused")) {
			m_zoneZoomBridge.Hide();
			m_portalForwardIslandTower.Show();
		} else if ((bool)GameState.Get("138_leave_island_tower", false)) {
			GameState.Set("138_leave_island_tower", false);
			OpenZoom("136_zoom_bridge");
		}
	}

	/// <summary>
	/// The click zone is hidden for the 3.92-second reaction. Afterwards the idle loop and the zone
	/// return only if the metal paw was not applied in the meantime.
	/// </summary>
	private void OnClickFrog(MouseResponder m) {
		m_zoneClickFrog.Hide();
		StopSound("136/136_frog_idle");
		PlaySound("136/136_frog_click");
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 3.92f, delegate {
			if (!GameState.Has("136_metal_paw_applied")) {
				PlaySound("136/136_frog_idle", true);
				m_zoneClickFrog.Show();
			}
		});
		ShowTip("136_tip_frog");
	}
}
