/*
 * Main castle screen that mirrors the puzzle progress made in its zooms and minigame. Awake wires
 * the links and hides everything that later steps reveal. ValidateLayer then rebuilds layer and
 * zone visibility from GameState flags. It runs at Start and whenever a zoom closes, so flags set
 * inside a zoom take effect on return. One-off events (the door opening, the thorn movie and the
 * gate movie) are each guarded by their own flag, so repeated ValidateLayer calls play them once.
 */
using UnityEngine;

public class Scene_08_castle_sb : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardCastleCourtyard;
	[SerializeField] private ActiveZone m_portalForwardTentHealer;
	[SerializeField] private ActiveZone m_portalMgMedicineDoor;
	[SerializeField] private ActiveZone m_zoneTakeArrow;
	[SerializeField] private ActiveZone m_zoneTipFlag;
	[SerializeField] private ActiveZone m_zoneZoomCatapult;
	[SerializeField] private ActiveZone m_zoneZoomFlowers;
	[SerializeField] private ActiveZone m_zoneZoomGrateGates;
	[SerializeField] private ActiveZone m_zoneZoomMushrooms;
	[SerializeField] private ActiveZone m_zoneZoomNest;
	[SerializeField] private ActiveZone m_zoneZoomThorns;
	[SerializeField] private Sprite m_layerArrow;
	[SerializeField] private Sprite m_layerArrowCatapult;
	[SerializeField] private Sprite m_layerArrowFlowers;
	[SerializeField] private Sprite m_layerBerries;
	[SerializeField] private Sprite m_layerCasket;
	[SerializeField] private Sprite m_layerCatapultEnd;
	[SerializeField] private Sprite m_layerCatapultPlants;
	[SerializeField] private Sprite m_layerCatapultStart;
	[SerializeField] private Sprite m_layerDoorClose;
	[SerializeField] private Sprite m_layerDoorMgClose;
	[SerializeField] private Sprite m_layerDoorMgOpen;
	[SerializeField] private Sprite m_layerFrogPinkCatapult;
	[SerializeField] private Sprite m_layerFrogPinkThorns;
	[SerializeField] private Sprite m_layerGate;
	[SerializeField] private Sprite m_layerGatePlants;
	[SerializeField] private Sprite m_layerNet;
	[SerializeField] private Sprite m_layerUmbrella;
	[SerializeField] private CompositionSequence m_animationDoorOpen;
	[SerializeField] private CompositionSequence m_animationFrogPinkCall;

	public override void Awake()
	{
		base.Awake();
		
		AudioSystem.PlayInternoise("08/08_idle");

		CreateLevelLink(m_portalForwardCastleCourtyard, "11_castle_courtyard_sb", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalForwardTentHealer, "09_tent_healer_sb", Cursor.Type.MoveRightUp);
		CreateMGLink(m_portalMgMedicineDoor, "08_mg_medicine_door_sb", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomCatapult, "08_zoom_catapult");
		CreateZoomLink(m_zoneZoomFlowers, "08_zoom_flowers");
		CreateZoomLink(m_zoneZoomGrateGates, "08_zoom_grate_gates");
		CreateZoomLink(m_zoneZoomMushrooms, "08_zoom_mushrooms");
		CreateZoomLink(m_zoneZoomNest, "08_zoom_nest");
		CreateZoomLink(m_zoneZoomThorns, "08_zoom_thorns");

		ShowTipOnClick(m_zoneTipFlag, "08_tip_flag");
		
		// The courtyard and healer portals and the catapult and gate zooms start hidden;
		// ValidateLayer shows them once the matching flags are set.
		m_portalForwardCastleCourtyard.Hide();
		m_portalForwardTentHealer.Hide();
		m_zoneZoomCatapult.Hide();
		m_zoneZoomGrateGates.Hide();

		m_layerCasket.Hide();
		m_layerCatapultEnd.Hide();
		m_layerDoorMgOpen.Hide();
		m_layerFrogPinkCatapult.Hide();
		m_layerNet.Hide();
		m_layerUmbrella.Hide();
		
		m_animationDoorOpen.StopAndHide();
		m_animationFrogPinkCall.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		
		if (!GameState.Has("08_first_in"))
		{
			GameState.Set("08_first_in", true);
			// The first visit grants pink frog achievement 2, then shows the entry tip.
			AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 2, () => ShowTip("08_first_in"));
		}

		ValidateLayer();
		
		AddFindToolTask("08_arrow#4", m_layerArrow.gameObject, m_zoneTakeArrow, task => { });
	}
	
	private void ValidateLayer()
	{
		// Order matters here. The casket shown after 08_casket_applied is hidden again once the
		// pollen is taken, because that check runs later.
		if (GameState.Has("08_casket_applied"))
			m_layerCasket.Show();
		if (GameState.Has("08_take_pollen"))
			m_layerCasket.Hide();
		if (GameState.Has("08_take_arrow_flowers"))
			m_layerArrowFlowers.Hide();
		if (GameState.Has("08_take_berries"))
			m_layerBerries.Hide();
		
		if (GameState.Has("08_winged_heart_applied"))
		{
			m_layerDoorMgClose.Hide();
			m_layerDoorMgOpen.Show();
		}
		
		if (GameState.Has("08_take_arrow_catapult"))
			m_layerArrowCatapult.Hide();
		
		// Once the medicine door minigame is done, the closed door layers and the minigame portal
		// go away. The first time, the door animation plays after a one-second delay and reveals
		// the healer portal when it ends. Later passes call Rewind(true) and show the portal
		// immediately.
		if (GameState.Has("08_mg_medicine_door_sb_complete"))
		{
			m_portalMgMedicineDoor.Hide();
			
			m_layerDoorMgOpen.Hide();
			m_layerDoorClose.Hide();
			
			m_animationDoorOpen.Show();

			if (!GameState.Has("08_door_open"))
			{
				// The flag is set before the timer, so a second ValidateLayer call (from closing a
				// zoom, say) does not start the animation again.
				GameState.Set("08_door_open", true);
				
				AddTimer(1f, t =>
					{
						PlaySound("08/08_door_open", false);
						m_animationDoorOpen.Play();
						m_animationDoorOpen.onFinish = a => m_portalForwardTentHealer.Show();
					});
			}
			else
			{
				m_animationDoorOpen.Rewind(true);
				m_portalForwardTentHealer.Show();
			}
		}

		// Caustic poison clears the plants and the trapped frog. The first pass plays the rescue
		// movie behind a full-opacity fade, and the catapult and gate zooms appear only when the
		// movie ends.
		if (GameState.Has("08_caustic_poison_applied"))
		{
			m_layerGatePlants.Hide();
			
			m_layerFrogPinkThorns.StopAnimation();
			m_layerFrogPinkThorns.Hide();

			if (!GameState.Has("08_plants_destroy"))
			{
				GameState.Set("08_plants_destroy", true);
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				
				Movie movie = PlayMovie("08_frog_thorns_save", 5.7f, () => PlaySound("08/08_frog_thorns_save", false));
				movie.onFinish += () =>
					{
						m_movieFade.FadeOutAndHide();
						StopSound("08/08_frog_thorns_save");
						
						ShowTip("08_after_frog_thorns_save");
					
						m_layerCatapultPlants.Hide();
						m_animationFrogPinkCall.ShowAndPlay();
						PlaySound("08/08_frog", true);

						m_zoneZoomCatapult.Show();
						m_zoneZoomGrateGates.Show();
					};
			}
			else
			{
				m_layerCatapultPlants.Hide();
				m_animationFrogPinkCall.ShowAndPlay();
				PlaySound("08/08_frog", true);
				
				// On later passes, the catapult zoom stays hidden while 08_zoom_catapult_disabled
				// is set.
				if (!GameState.Has("08_zoom_catapult_disabled"))
					m_zoneZoomCatapult.Show();
				m_zoneZoomGrateGates.Show();
			}
		}
		
		if (GameState.Has("08_net_applied"))
			m_layerNet.Show();
		
		// With the umbrella applied, the calling frog and its looped sound give way to the static
		// frog on the catapult.
		if (GameState.Has("08_umbrella_applied"))
		{
			m_layerUmbrella.Show();
			StopSound("08/08_frog");
			m_animationFrogPinkCall.StopAndHide();
			m_layerFrogPinkCatapult.Show();
		}

		// Pushing the lever swaps the loaded catapult for its fired state. The first pass plays
		// the gate movie and grants pink frog achievement 3 after revealing the courtyard portal;
		// later passes just reveal the portal.
		if (GameState.Has("08_push_catapult_lever"))
		{
			m_layerNet.Hide();
			m_layerUmbrella.Hide();
			m_layerFrogPinkCatapult.Hide();
			m_layerCatapultStart.Hide();
			m_layerCatapultEnd.Show();

			if (!GameState.Has("08_grate_open"))
			{
				GameState.Set("08_grate_open", true);
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				
				Movie movie = PlayMovie("08_open_gate", 15.26f, () => PlaySound("08/08_open_gate", false));
				movie.onFinish += () =>
					{
						m_movieFade.FadeOutAndHide();
						StopSound("08/08_open_gate");
						
						m_layerGate.Hide();
						m_zoneZoomGrateGates.Hide();
						m_portalForwardCastleCourtyard.Show();
						AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 3, () => ShowTip("08_after_gate_open"));
					};
			}
			else
			{
				m_layerGate.Hide();
				m_zoneZoomGrateGates.Hide();
				m_portalForwardCastleCourtyard.Show();
			}
		}
	}

	/// <summary>
	/// Re-applies GameState to the layers after any zoom closes, picking up the flags that zoom
	/// just set.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayer();
	}
}
