/*
 * Drives the courtyard hub scene. Awake wires the level and zoom links, hides the layers that
 * depend on progress and starts the random idle animations. ValidateLayers then rebuilds what is
 * visible from GameState flags, which are set inside the barnyard, cowherd, owl-door and well
 * zooms. It runs from Start and again whenever a zoom closes, so changes made in a zoom show up on
 * return. Its flag checks run in a fixed order, and later checks override earlier ones. The owl
 * door's opening animation and frog movie play only once, guarded by their own flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_11_castle_courtyard_sb : QuestScene
{
	[SerializeField] ActiveZone m_portalForwardMirrorsHall;
	[SerializeField] ActiveZone m_portalForwardWorkshop;
	[SerializeField] ActiveZone m_zonePushFrog;
	[SerializeField] ActiveZone m_zoneZoomBarnyard;
	[SerializeField] ActiveZone m_zoneZoomCowherd;
	[SerializeField] ActiveZone m_zoneZoomDoorOwl;
	[SerializeField] ActiveZone m_zoneZoomWell;

	[SerializeField] Sprite m_layerBucket;
	[SerializeField] Sprite m_layerChainDown;
	[SerializeField] Sprite m_layerChainUp;
	[SerializeField] Sprite m_layerFrogIdle;
	[SerializeField] Sprite m_layerFrogShow;
	[SerializeField] Sprite m_layerOstrichFeather;
	[SerializeField] Sprite m_layerOwl;
	[SerializeField] Sprite m_layerPuzzle;
	[SerializeField] Sprite m_layerSheep;

	[SerializeField] CompositionSequence m_animationDoorClose;
	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] CompositionSequence m_animationDoorOwlOpening;
	[SerializeField] List<CompositionSequence> m_animRandom;

	public override void Awake()
	{
		base.Awake();

		AudioSystem.PlayInternoise("11/11_idle");

		m_returnLocationID = "08_castle_sb";

		CreateLevelLink("portal_back", "08_castle_sb", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardMirrorsHall, "13_mirrors_hall_sb", Cursor.Type.MoveUp);
		CreateLevelLink(m_portalForwardWorkshop, "12_workshop_sb", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomBarnyard, "11_zoom_barnyard");
		CreateZoomLink(m_zoneZoomCowherd, "11_zoom_cowherd");
		CreateZoomLink(m_zoneZoomDoorOwl, "11_zoom_door_owl");
		CreateZoomLink(m_zoneZoomWell, "11_zoom_well");

		// The mirrors-hall portal appears only after the frog has left, either at the end of the
		// movie or straight away on later validations.
		m_portalForwardMirrorsHall.Hide();

		// The frog push zone stays hidden until the well-zoom push flag is seen in ValidateLayers.
		m_zonePushFrog.Hide();
		m_zonePushFrog.cursor = Cursor.Type.HandAnimated;
		m_zonePushFrog.onMouseClick = OnPushFrogClick;

		m_layerBucket.Hide();
		m_layerChainDown.Hide();
		m_layerFrogShow.Hide();
		m_layerPuzzle.Hide();
		m_layerSheep.Hide();

		m_animationDoorOpen.StopAndHide();
		m_animationDoorOwlOpening.StopAndHide();

		PlayRandomAnimations(m_animRandom);
	}

 	public override void Start()
	{
		base.Start();

		// The first-visit tip shows once, because the flag is set before the tip.
		if (!GameState.Has("11_first_in"))
		{
			GameState.Set("11_first_in", true);

			ShowTip("11_first_in");
		}

		// With App.SURVEY on, every Start leads into the end-survey dialog and then to the promo
		// screen.
		if (App.SURVEY)
			ShowEndSurvey();

		ValidateLayers();
	}

	void ValidateLayers()
	{
		// These are two fixed frog poses; the push-frog check comes second, so when both flags are
		// set its pose wins.
		if (GameState.Has("11_zoom_well_first_in"))
		{
			m_layerFrogIdle.transform.localScale = new Vector3(0.697f, 0.697f, 1);
			m_layerFrogIdle.transform.localPosition = new Vector3(924.5f, 354f, -63f);
		}

		if (GameState.Has("11_zoom_well_push_frog"))
		{
			m_layerFrogIdle.transform.localScale = Vector3.one;
			m_layerFrogIdle.transform.localPosition = new Vector3(1147.5f, 305.5f, -102);

			m_zonePushFrog.Show();
		}

		if (GameState.Has("11_take_ostich_feather"))
		{
			m_layerOstrichFeather.Hide();
		}

		// The chain and bucket depend on check order: applying the bucket lowers the chain,
		// lifting it raises the chain and shows the bucket, and taking it hides the bucket again.
		// The furthest flag reached decides the final look.
		if (GameState.Has("11_bucket_applied"))
		{
			m_layerChainUp.Hide();
			m_layerChainDown.Show();
		}

		if (GameState.Has("11_lift_bucket_of_water"))
		{
			m_layerChainDown.Hide();
			m_layerChainUp.Show();
			m_layerBucket.Show();
		}

		if (GameState.Has("11_take_bucket_of_water"))
		{
			m_layerBucket.Hide();
		}

		if (GameState.Has("11_show_puzzle"))
		{
			m_layerPuzzle.Show();
		}
			
		// Taking the puzzle hides it even when the show flag is also set, because this check runs
		// after the show check.
		if (GameState.Has("11_take_puzzle"))
		{
			m_layerPuzzle.Hide();
		}

		// This block hides the push zone again even if the push-frog block above showed it.
		if (GameState.Has("11_toy_sheep_applied"))
		{
			m_zonePushFrog.Hide();

			m_layerSheep.Show();
			m_layerOwl.Hide();

			m_animationDoorOwlOpening.Show();

			if (!GameState.Has("11_door_owl_open"))
			{
				// The flag is set before the animation plays, so any later ValidateLayers call,
				// including one from a zoom closing, takes the else branch and skips the movie.
				GameState.Set("11_door_owl_open", true);

				PlaySound("11/11_door_owl_open", false);
				m_animationDoorOwlOpening.Play();
				m_animationDoorOwlOpening.onFinish = (a) =>
				{
					m_movieFade.Show();
					// Opacity is forced to 1 so the movie fade fully covers the scene while the
					// movie plays.
					m_movieFade.opacity = 1;

					Movie movie = PlayMovie("11_frog_getout", 7.03f, () =>
					{
						PlaySound("11/11_frog_getout", false);
					});
					
					// The frog sound started by the movie callback is stopped here, and both frog
					// layers are cleared before the portal opens.
					movie.onFinish += () =>
					{
						m_movieFade.FadeOutAndHide();
						StopSound("11/11_frog_getout");

						m_layerFrogIdle.StopAnimation();
						m_layerFrogIdle.Hide();
						m_layerFrogShow.StopAnimation();
						m_layerFrogShow.Hide();

						m_portalForwardMirrorsHall.Show();
					};
				};
			}
			else
			{
				// On later validations the door animation is rewound rather than played, and the
				// frogs are removed at once.
				m_animationDoorOwlOpening.Rewind(true);

				m_layerFrogIdle.StopAnimation();
				m_layerFrogIdle.Hide();
				m_layerFrogShow.StopAnimation();
				m_layerFrogShow.Hide();

				m_portalForwardMirrorsHall.Show();
			}
		}

		// Once the pair-finding minigame is complete, the workshop door shows as open and its
		// portal gets a different cursor.
		if (GameState.Has("12_mg_find_pair_sb_complete"))
		{
			m_animationDoorClose.StopAndHide();
			m_animationDoorOpen.ShowAndPlay();

			m_portalForwardWorkshop.cursor = Cursor.Type.MoveRightUp;
		}
	}

	/// <summary>
	/// Hides the zone during the one-shot frog animation so it cannot be clicked again mid-play. It
	/// then restores the looping idle frog and the zone, and shows the door tip.
	/// </summary>
	void OnPushFrogClick(MouseResponder m)
	{
		m_zonePushFrog.Hide();

		m_layerFrogIdle.StopAnimation();
		m_layerFrogIdle.Hide();

		PlaySound("11/11_frog_show", false);
		m_layerFrogShow.Show();
		m_layerFrogShow.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			m_layerFrogShow.Hide();
			m_layerFrogIdle.Show();
			m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);

			m_zonePushFrog.Show();

			ShowTip("11_frog_show_door");
		};
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// Re-reads every flag, so progress made inside the zoom that just closed is shown here.
		ValidateLayers();
	}

 	void ShowEndSurvey()
	{
		// Input stays blocked while the survey dialog waits 2 seconds; closing the dialog loads
		// the promo screen.
		m_inputBlocker.Show();

		AddTimer(2f, (a) =>
		{
			MessageDialog.DoShow("message_dialog", Localization.GetString("end_of_survey"), (dialog) =>
			{
				App.LoadLevel("promo_screen");
			});
		});
	}
}
