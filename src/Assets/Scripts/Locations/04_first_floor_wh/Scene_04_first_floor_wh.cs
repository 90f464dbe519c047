/*
 * Builds the first-floor location scene from saved progress. Awake links the scene's portals to
 * other locations, a minigame and a floor zoom, and hides the layers, portals and animations that
 * depend on progress. Start then calls ValidateLayers, which reads GameState flags and shows,
 * moves or hides those pieces to match. Some blocks set a flag as they run, so their first-visit
 * effects (tips, door opening, movie) happen only once. ValidateLayers runs again whenever a zoom
 * closes, so changes made in the floor zoom appear at once. A scroll tutorial step is registered
 * when the tutorial is at step 16.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_04_first_floor_wh : QuestScene
{
	/// <summary>
	/// The upstairs portal stays hidden until the spiderweb minigame is complete.
	/// </summary>
	[SerializeField] private ActiveZone      m_portalForwardAquarium;
	[SerializeField] private ActiveZone      m_portalForwardBook;
	[SerializeField] private ActiveZone      m_portalForwardMirror;
	[SerializeField] private ActiveZone      m_portalForwardUpstair;
	[SerializeField] private ActiveZone      m_portalMgSpiderweb;
	[SerializeField] private ActiveZone      m_zoneZoomFloor;
	[SerializeField] private Sprite          m_layerFrogBlueCalling;
	[SerializeField] private Sprite          m_layerFrogBlueIdle;
	[SerializeField] private Sprite          m_layerFrogPink;
	[SerializeField] private Sprite          m_layerBookClose;
	[SerializeField] private Sprite          m_layerBookOpen;
	[SerializeField] private Sprite          m_layerCauldronOfPotion;
	[SerializeField] private Sprite          m_layerCrystal;
	[SerializeField] private Sprite          m_layerCrystalGreen;
	[SerializeField] private Sprite          m_layerDoorClose;
	[SerializeField] private Sprite          m_layerDoorPurple;
	[SerializeField] private Sprite          m_layerGlass;
	[SerializeField] private Sprite          m_layerHandle;
	[SerializeField] private Sprite          m_layerHole;
	[SerializeField] private Sprite          m_layerNote;
	[SerializeField] private Sprite          m_layerPaper;
	[SerializeField] private Sprite          m_layerStash;
	[SerializeField] private CompositionSequence m_animationChandelierBall;
	[SerializeField] private CompositionSequence m_animationCrystalGlow;
	[SerializeField] private CompositionSequence m_animationDoorOpen;
	[SerializeField] private CompositionSequence m_animationFishEatMeat;
	[SerializeField] private CompositionSequence m_animationFishIdle;
	[SerializeField] private List<CompositionSequence> m_animRandom;
	/// <summary>
	/// Destroyed and set to null once the book task is complete; the null check in ValidateLayers
	/// stops later validations from touching the destroyed object.
	/// </summary>
	[SerializeField] private ZonalContainer  m_particlesBook;

	public Scene_04_first_floor_wh()
	{
	}

	public override void Awake()
	{
		base.Awake();

		scrolled = true;
		m_returnLocationID = "01_prison_wh";
		AudioSystem.PlayInternoise("04/04_idle");

		CreateLevelLink("portal_back", "01_prison_wh", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardAquarium, "05_aquarium_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardBook, "06_book_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardMirror, "07_mirror_wh", Cursor.Type.Zoom);
		CreateLevelLink(m_portalForwardUpstair, "17_upstairs_wh", Cursor.Type.MoveRightUp);

		CreateMGLink(m_portalMgSpiderweb, "04_mg_spiderweb_wh", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomFloor, "04_zoom_floor");

		// Progress-dependent pieces start hidden here; ValidateLayers in Start shows them again
		// from GameState, so it depends on Awake having run first.
		m_portalForwardUpstair.Hide();
		m_zoneZoomFloor.Hide();

		m_layerFrogBlueCalling.Hide();
		m_layerFrogPink.Hide();
		m_layerBookOpen.Hide();
		m_layerCrystal.Hide();
		m_layerCrystalGreen.Hide();
		m_layerDoorPurple.Hide();
		m_layerGlass.Hide();
		m_layerHole.Hide();
		m_layerNote.Hide();
		m_layerPaper.Hide();
		m_animationCrystalGlow.StopAndHide();
		m_animationDoorOpen.StopAndHide();
		m_animationFishEatMeat.StopAndHide();

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();
		UnlockMusic("vedma_tango");
		AddTutorial();
		ValidateLayers();
	}

	/// <summary>
	/// Checks run top to bottom, and later blocks override earlier ones on the same layer. For
	/// example, the pink frog is shown for "03_frog_pink_getout" and hidden again by
	/// "07_portrait_sb_applied" further down. It is called from Start and OnZoomClose, so each
	/// one-shot block sets its flag before doing its work.
	/// </summary>
	private void ValidateLayers()
	{
		if (!GameState.Has("04_first_in"))
		{
			// The flag is set first, so the music, the tip and "06_mq_need_drag_stone" are
			// triggered only on the first visit.
			GameState.Set("04_first_in", true);
			GameState.Set("06_mq_need_drag_stone", true);
			PlayMusic("vedma_tango");
			AddTimer(1f, delegate
			{
				ShowTip("04_first_in");
			});
		}
		if (GameState.Has("05_take_handle"))
		{
			m_layerHandle.Hide();
		}
		if (GameState.Has("03_frog_pink_getout"))
		{
			if (!GameState.Has("07_portrait_sb_applied"))
			{
				PlaySound("04/04_frog", true);
			}
			m_layerFrogPink.Show();
			m_layerFrogPink.PlayAnimation(ChangeType.StartToEndCycled);
		}
		// Runs after the block that shows the frog, so it moves the already visible frog. No flag
		// is set here, so the tip is rescheduled on every validation until the portrait is
		// applied.
		if (GameState.Has("06_frog_pink_getout"))
		{
			m_layerFrogPink.transform.localScale = new Vector3(0.43f, 0.405f, 1f);
			m_layerFrogPink.pos = new Vector2(837f, 433f);
			if (!GameState.Has("07_portrait_sb_applied"))
			{
				AddTimer(1f, delegate
				{
					ShowTip("04_frog_mirror_first");
				});
			}
		}
		// Comes after the show blocks, so the frog ends up hidden whatever flags preceded it.
		if (GameState.Has("07_portrait_sb_applied"))
		{
			m_layerFrogPink.StopAnimation();
			m_layerFrogPink.Hide();
		}
		if (m_particlesBook != null && GameState.Has("06_book_wh_ho_complete"))
		{
			Destroy(m_particlesBook.gameObject);
			m_particlesBook = null;
		}
		if (GameState.Has("06_book_opened"))
		{
			m_layerBookClose.Hide();
			m_layerBookOpen.Show();
		}
		if (GameState.Has("05_meat_applied"))
		{
			m_animationFishIdle.StopAndHide();
			m_animationFishEatMeat.ShowAndPlay();
			m_layerFrogBlueIdle.pos = new Vector2(1692f, 714.5f);
		}
		if (GameState.Has("05_frog_blue_getout"))
		{
			m_layerFrogBlueIdle.StopAnimation();
			m_layerFrogBlueIdle.Hide();
			m_layerFrogBlueCalling.Show();
			m_layerFrogBlueCalling.PlayAnimation(ChangeType.StartToEndCycled);
			if (!GameState.Has("07_portrait_sw_applied"))
			{
				PlaySound("04/04_frog_blue", true);
			}
			// Called on every validation while the flag is set.
			AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 2, null);
		}
		if (GameState.Has("06_frog_blue_getout"))
		{
			// The negative x scale mirrors the calling frog horizontally.
			m_layerFrogBlueCalling.transform.localScale = new Vector3(-0.45f, 0.45f, 1f);
			m_layerFrogBlueCalling.pos = new Vector2(841f, 414f);
		}
		if (GameState.Has("07_portrait_sw_applied"))
		{
			m_layerFrogBlueCalling.StopAnimation();
			m_layerFrogBlueCalling.Hide();
		}
		if (GameState.Has("04_spiderweb_applied"))
		{
			m_layerDoorPurple.Show();
		}
		// On the first validation after the minigame, the scene scrolls to the upstairs portal,
		// refreshes the scrolled zones after 0.5 s, and opens the door after 1 s. Later
		// validations skip to the opened state.
		if (GameState.Has("04_mg_spiderweb_wh_complete"))
		{
			m_portalMgSpiderweb.Hide();
			if (!GameState.Has("04_door_open"))
			{
				GameState.Set("04_door_open", true);
				ScrollTo(m_portalForwardUpstair.pos, 0f);
				AddTimer(0.5f, delegate
				{
					ValidateZoneScrolledVisible();
				});
				AddTimer(1f, delegate
				{
					m_portalForwardUpstair.Show();
					ShowTip("04_after_door_open");
					PlaySound("09/09_door_open", false);
					m_layerDoorClose.Hide();
					m_layerDoorPurple.Hide();
					m_animationDoorOpen.ShowAndPlay();
				});
			}
			else
			{
				m_portalForwardUpstair.Show();
				m_layerDoorClose.Hide();
				m_layerDoorPurple.Hide();
				m_animationDoorOpen.ShowAndPlay();
			}
		}
		// The one-shot branch shows the fade fully opaque and plays the movie. When the movie
		// finishes, it reveals the chandelier debris and the floor zoom zone, then awards the
		// achievement and shows the tip. Later visits show the same layers directly, but the zoom
		// zone only while "04_zoom_floor_disabled" is unset.
		if (GameState.Has("16_finished"))
		{
			if (!GameState.Has("04_after_sb_finish"))
			{
				GameState.Set("04_after_sb_finish", true);
				m_movieFade.Show();
				m_movieFade.opacity = 1f;
				Movie movie = PlayMovie("04_after_sb_finish", 57.83f, delegate
				{
					PlaySound("04/04_after_sb_finish", false);
				});
				movie.onFinish += delegate
				{
					m_movieFade.FadeOutAndHide();
					StopSound("04/04_after_sb_finish");
					m_animationChandelierBall.StopAndHide();
					m_layerCrystal.Show();
					m_layerGlass.Show();
					m_layerPaper.Show();
					m_zoneZoomFloor.Show();
					AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 5, delegate
					{
						ShowTip("04_after_sb_finish");
					});
				};
			}
			else
			{
				m_animationChandelierBall.StopAndHide();
				m_layerCrystal.Show();
				m_layerGlass.Show();
				m_layerPaper.Show();
				if (!GameState.Has("04_zoom_floor_disabled"))
				{
					m_zoneZoomFloor.Show();
				}
			}
		}
		// These pickup checks must follow the "16_finished" block, which shows the same layers;
		// reversing the order would show items the player has already taken.
		if (GameState.Has("04_take_paper"))
		{
			m_layerPaper.Hide();
		}
		if (GameState.Has("04_take_crystal_pink"))
		{
			m_layerCrystal.Hide();
		}
		// Applying the emblem replaces the stash with the hole, the green crystal and the note;
		// the two blocks below hide whichever of these have been taken.
		if (GameState.Has("04_emblem_applied"))
		{
			m_layerStash.Hide();
			m_layerCrystalGreen.Show();
			m_layerHole.Show();
			m_layerNote.Show();
		}
		if (GameState.Has("04_take_note"))
		{
			m_layerNote.Hide();
		}
		if (GameState.Has("04_take_crystal_green"))
		{
			m_layerCrystalGreen.Hide();
		}
		// Overrides the "05_meat_applied" block and returns the fish to its idle loop.
		if (GameState.Has("31_finished"))
		{
			m_animationFishEatMeat.StopAndHide();
			m_animationFishIdle.ShowAndPlay();
		}
		if (GameState.Has("07_cauldron_of_potion_applied"))
		{
			m_layerCauldronOfPotion.Show();
		}
	}

	/// <summary>
	/// Re-validates so that flags set inside the zoom are reflected here.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// Assigned only by AddTutorial when the tutorial is at step 16. The scroll handlers check the
	/// same condition before using it.
	/// </summary>
	private TutorialStep step16;

	private void AddTutorial()
	{
		// Start tutorial
		if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep != 16) return;

		Tutorial tutorial   = Tutorial.instance;

		// The step text is centred on a 1920x1080 layout at (960, 540), and arrows point at both
		// scroll zones. Any one of the three listed elements completes the step.
		step16 = new TutorialStep
		{
			number     = 16,
			actionText = "tutorial_default_click",
			text       = "04_about_scroll",
			position   = new Vector2(1920 / 2f, 1080 / 2f),
			arrowsPos  = new List<Vector2> { m_zoneScrolledLeft.transform.position, m_zoneScrolledRight.transform.position },
			screen     = this,
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject() { alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = m_zoneScrolledLeft },
				new TutorialStep.TutorialActionObject() { alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = m_zoneScrolledRight },
				new TutorialStep.TutorialActionObject() { alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = m_inputBlocker }
			}
		};

		// Clicks on the input blocker are forwarded to the step, and the blocker is visible only
		// while the step is active.
		m_inputBlocker.onMouseClick += step16.OnElementAction;
		step16.onStart              += t => m_inputBlocker.Show();
		step16.onFinish             += t => m_inputBlocker.Hide();

		tutorial.RegisterTutorialStep(step16);
		tutorial.Start(this, false);
	}

	protected override void ScrollLeftEndAction()
	{
		base.ScrollLeftEndAction();
		// Reaching the left end completes the scroll step through the left zone.
		if (!Tutorial.isComplete && Tutorial.currentStep == 16)
		step16.OnElementAction(m_zoneScrolledLeft);
	}

	protected override void ScrollRightEndAction()
	{
		base.ScrollRightEndAction();
		// Same as the left end, completing the step through the right zone.
		if (!Tutorial.isComplete && Tutorial.currentStep == 16)
		step16.OnElementAction(m_zoneScrolledRight);
	}
}
