/*
 * Sets up the skeleton room. It holds a back portal to "01_prison_wh" and zoom links to the poster
 * and reticule close-ups. Applying the treble clef reveals the violin. Pushing the skeleton zooms
 * out and plays the push, then the diamond action, then the idle diamond with its take zone.
 * ValidateLayers syncs sprites with flags set by the two zooms, at Start and each time a zoom
 * closes. AddTutorial adds step 11 only when the tutorial is on that step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_02_skeleton_wh : QuestScene
{
	[SerializeField]
	ActiveZone m_portalBack;

	[SerializeField]
	ActiveZone m_zoneApplyTrebleClef;

	[SerializeField]
	ActiveZone m_zonePushCushion;

	[SerializeField]
	ActiveZone m_zonePushSkeleton;

	[SerializeField]
	ActiveZone m_zoneTakeDiamond;

	[SerializeField]
	ActiveZone m_zoneTakeViolin;

	[SerializeField]
	ActiveZone m_zoneTipPoster;

	[SerializeField]
	ActiveZone m_zoneTipSkeleton;

	[SerializeField]
	ActiveZone m_zoneZoomPoster;

	[SerializeField]
	ActiveZone m_zoneZoomReticule;

	[SerializeField]
	Sprite m_layerPosterPart;

	[SerializeField]
	Sprite m_layerPuzzlePart;

	[SerializeField]
	Sprite m_layerReticuleClose;

	[SerializeField]
	Sprite m_layerReticuleOpen;

	[SerializeField]
	Sprite m_layerViolin;

	[SerializeField]
	CompositionSequence m_animationApplyTrebleClef;

	[SerializeField]
	CompositionSequence m_animationDiamondAction;

	[SerializeField]
	CompositionSequence m_animationDiamondIdle;

	[SerializeField]
	CompositionSequence m_layerDiamond;

	[SerializeField]
	CompositionSequence m_animationPushCushion;

	[SerializeField]
	CompositionSequence m_animationPushSkeleton;

	[SerializeField]
	CompositionSequence m_animationDiamondShine;

	[SerializeField]
	CompositionSequence m_animationSkolopendra;

	[SerializeField]
	List<CompositionSequence> m_animRandom;

	public override void Awake()
	{
		base.Awake();
		AudioSystem.PlayInternoise("02/02_idle");
		// Uses the same location id as the back portal below.
		m_returnLocationID = "01_prison_wh";

		CreateLevelLink(m_portalBack, "01_prison_wh", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneZoomPoster, "02_zoom_poster");
		CreateZoomLink(m_zoneZoomReticule, "02_zoom_reticule");

		ShowTipOnClick(m_zoneApplyTrebleClef, new string[] { "02_no_treble_clef" });
		ShowTipOnClick(m_zoneTipSkeleton, new string[] { "02_skeleton_1", "02_skeleton_2" });
		ShowTipOnClick(m_zoneTipPoster, new string[] { "02_poster_info" });

		// These zones start hidden and are revealed by task callbacks or by ValidateLayers.
		m_zoneTakeDiamond.Hide();
		m_zoneTakeViolin.Hide();
		m_zoneTipSkeleton.Hide();
		m_zoneTipPoster.Hide();

		m_layerReticuleOpen.Hide();

		m_animationApplyTrebleClef.Stop();
		m_animationDiamondAction.StopAndHide();
		m_animationDiamondIdle.StopAndHide();
		m_animationPushCushion.Stop();
		m_animationPushSkeleton.Stop();
		// The diamond shine is the only animation here started immediately; the others wait for
		// their tasks.
		m_animationDiamondShine.Play();
		m_animationSkolopendra.StopAndHide();

		// Direct handler, not a task: the cushion saves no state and can be pushed repeatedly.
		m_zonePushCushion.onMouseClick = OnZoneCushionClick;
		m_zonePushCushion.cursor = Cursor.Type.HandAnimated;

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();
		AddTutorial();

		// Runs before the tasks are added, so flags written by the zooms are applied as the room
		// loads.
		ValidateLayers();

		AddApplyToolTask("17_treble_clef", m_zoneApplyTrebleClef, (task) => {
			m_zoneApplyTrebleClef.Hide();

			if (!task.complete)
			{
				PlaySound("02/02_apply_treble_clef");
				m_animationApplyTrebleClef.Play();
				m_animationApplyTrebleClef.onFinish = (a) =>
				{
					m_zoneTakeViolin.Show();
				};
			}
			else
			{
				// Restores the open state without sound, using the same two-way rewind as the
				// spoon on the floor zoom.
				m_animationApplyTrebleClef.Rewind(false);
				m_animationApplyTrebleClef.Rewind(true);
				m_zoneTakeViolin.Show();
			}

		});

		AddFindToolTask("02_violin", m_layerViolin.gameObject, m_zoneTakeViolin, (task) => {
			if (!task.complete)
			{
				
			}
		});

		AddTriggerTask(m_zonePushSkeleton, (task) => {

			m_zonePushSkeleton.Hide();
			// The push zone is replaced by the skeleton tip zone in both branches.
			m_zoneTipSkeleton.Show();

			if (!task.complete)
			{
				GameState.Set("02_diamond_glow", true);
				m_animationSkolopendra.ShowAndPlay();


				// The steps run in sequence: zoom out and center, then the push animation, then
				// the diamond action. When that ends, the idle diamond, the take zone and the tip
				// appear. Each onFinish is assigned right after its Play.
				ZoomOutAndScrollToCenter(() =>{
					PlaySound("02/02_push_skeleton");
					m_animationPushSkeleton.Play();
					m_animationPushSkeleton.onFinish = (a) =>{
						m_animationPushSkeleton.Hide();

						PlaySound("02/02_diamond_action");
						m_animationDiamondAction.ShowAndPlay();
						m_animationDiamondAction.onFinish = (b) => {
							m_animationDiamondAction.Hide();
							m_animationDiamondIdle.ShowAndPlay();
							m_zoneTakeDiamond.Show();

							ShowTip("02_after_push_skeleton");
						};
					};
				});                
			}
			else
			{
				m_animationPushSkeleton.Hide();
				m_animationDiamondIdle.ShowAndPlay();
				m_zoneTakeDiamond.Show();
			}

		}, Cursor.Type.HandAnimated);

		AddFindToolTask("02_diamond", m_layerDiamond.gameObject, m_zoneTakeDiamond, (task) => {
			if (!task.complete)
			{
				GameState.Set("02_take_diamond", true);
				// The "can apply diamond" flag is set only if the teeth-statue flag already
				// exists, and SetIfNot leaves an existing value untouched.
				if(GameState.Has("03_mg_teeth_statue_wh_complete"))
				{
					GameState.SetIfNot("03_mq_can_apply_diamond", true);
				}
			}
		});
	}

	void ValidateLayers()
	{
		// The first-visit tip is scheduled once, one second after load; the flag is set at once,
		// so later runs from OnZoomClose skip this block.
		if(!GameState.Has("02_first_in"))
		{
			GameState.Set("02_first_in", true);

			AddTimer(1, t => {
				ShowTip("02_first_in");
			});
		}

		// These flags are written by the poster zoom (02_break_poster, 02_take_puzzle_part) and
		// the reticule zoom (02_open_reticule).
		if (GameState.Has("02_break_poster"))
		{
			m_layerPosterPart.Hide();
		}

		if (GameState.Has("02_take_puzzle_part"))
		{
			m_layerPuzzlePart.Hide();
			m_zoneTipPoster.Show();
		}

		if (GameState.Has("02_open_reticule"))
		{
			m_layerReticuleClose.Hide();
			m_layerReticuleOpen.Show();
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// Re-syncs the layers after a zoom closes, since that zoom may have just set one of the
		// flags.
		ValidateLayers();
	}

	void OnZoneCushionClick(MouseResponder m)
	{
		m_zonePushCushion.Hide();
		ShowTip("02_cushion_" + Randomizer.Int(1, 2));

		PlaySound("02/02_push_cushion");
		m_animationPushCushion.Play();

		m_animationPushCushion.onFinish = a =>
		{
			m_zonePushCushion.Show();
		};
	}

	void AddTutorial()
	{
		// Only step 11 is handled here, and only when the tutorial is already on it.
		if (GlobalHint.NeedCollectGameInfo  || Tutorial.isComplete ||  Tutorial.currentStep != 11)
			return;

		var tutorial = Tutorial.instance;

		var step11 = new TutorialStep()
		{
			number = 11,
			actionText = "tutorial_default_click",
			text = "02_about_return",
			position = new Vector2(1410, 490) - App.ScreenOffset,
			screen = this,
			arrowsPos = new List<Vector2>() { m_portalBack.pos, new Vector2(1830, 75.5f) - App.ScreenOffset },
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>() {
				new TutorialStep.TutorialActionObject()
				{
					// All three objects complete the step, so a click on the portal, the return
					// button or the input blocker ends it.
					alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = m_portalBack
				},
				new TutorialStep.TutorialActionObject()
				{
					alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = IngamePanel.instance.btnReturn
				},
				new TutorialStep.TutorialActionObject()
				{
					alredyUsed = false, displayAction = TutorialStep.DisplayAction.Hide, stepAction = TutorialStep.StepAction.Complete, element = m_inputBlocker
				}
			}
        };
		m_portalBack.onMouseClick += step11.OnElementAction;
		IngamePanel.instance.btnReturn.onMouseClick += step11.OnElementAction;
		m_inputBlocker.onMouseClick += step11.OnElementAction;

		// oldZ is shared by both handlers: onStart saves the portal's z and places it one below
		// the blocker's z, and onFinish restores it.
		float oldZ = 0;
		step11.onStart += (a) => {
			oldZ = m_portalBack.z;
			m_portalBack.z = m_inputBlocker.z - 1;
			m_inputBlocker.Show();
		};

		step11.onFinish += (a) => {
			m_portalBack.z = oldZ;
			m_inputBlocker.Hide();

			// Records that the return step is done and hides the blocker again.
			GameState.Set("tutorial_portal_back_done", true);
		};

		tutorial.RegisterTutorialStep(step11);
		tutorial.Start(this, false);

	}
}
