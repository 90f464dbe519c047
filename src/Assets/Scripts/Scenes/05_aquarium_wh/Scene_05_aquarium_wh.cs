/*
 * Runs the aquarium room: Awake wires links, tips, click handlers and the starting hidden state,
 * and starts the blue frog's idle interruption loop. Start registers the handle and meat tasks,
 * whose callbacks do the first-time effects and record a GameState flag when task.complete is
 * false, and otherwise jump straight to the finished state. ValidateLayers reads flags, including
 * 05_diamond_applied set by the frog zoom scene, and is rerun whenever that zoom closes.
 * m_frogTimer is shared between the interruption loop and the frog tip click, which delays it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_05_aquarium_wh : QuestScene
{

	[SerializeField]
	ActiveZone m_zoneApplyMeat;
	[SerializeField]
	ActiveZone m_zonePushLevel;
	[SerializeField]
	ActiveZone m_zoneTakeHandle;
	[SerializeField]
	ActiveZone m_zoneTipAquarium;
	[SerializeField]
	ActiveZone m_zoneTipFrog;
	[SerializeField]
	ActiveZone m_zoneTipPortraitWitch;
	[SerializeField]
	ActiveZone m_zoneZoomFrog;

	#region Layers
	[SerializeField]
	Sprite m_layerBallFirst;
	[SerializeField]
	Sprite m_layerBallSecond;
	[SerializeField]
	Sprite m_layerHandle;
	[SerializeField]
	Sprite m_layerHandleShadow;
	#endregion

	#region Animation
	[SerializeField]
	CompositionSequence m_layerBall;
	[SerializeField]
	CompositionSequence m_animationApplyMeat;
	[SerializeField]
	CompositionSequence m_animationFish;
	[SerializeField]
	CompositionSequence m_animationFishEatMeat;
	[SerializeField]
	CompositionSequence m_animationMechanismAction;
	[SerializeField]
	List<CompositionSequence> m_animRandom;

	[SerializeField]
	UnityEngine.Animator m_animatorFrog;
	#endregion

	#region Lights
	[SerializeField]
	List<Light> m_lightFrog;
	#endregion

	#region Position
	[SerializeField]
	Vector3 m_frogPosUp = Vector3.zero;
	[SerializeField]
	Vector3 m_frogLocalPosUp = Vector3.zero;
	#endregion

	#region Timer
	Timer m_frogTimer;
	#endregion

	#region Bool
	bool m_showFrogHelp;
	#endregion

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "04_first_floor_wh";

		AudioSystem.PlayInternoise("05/05_idle");
		CreateLevelLink("portal_back", "04_first_floor_wh", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomFrog, "05_zoom_frog");

		ShowTipOnClick(m_zoneApplyMeat, "05_no_meat");
		ShowTipOnClick(m_zoneTipAquarium, "05_tip_aquarium_1", "05_tip_aquarium_2");
		ShowTipOnClick(m_zoneTipPortraitWitch, "05_tip_portrait_witch_1", "05_tip_portrait_witch_2");

		// The += keeps whatever ShowTipOnClick attached above, so both it and OnApplyMeatClick
		// run, while the plain = on the other zones replaces any earlier handler.
		m_zoneApplyMeat.onMouseClick += OnApplyMeatClick;
		m_zonePushLevel.onMouseClick = OnPushLevelClick;
		m_zonePushLevel.cursor = Cursor.Type.HandAnimated;
		m_zoneTipFrog.onMouseClick = OnTipFrogClick;
		m_zoneTipFrog.cursor = Cursor.Type.Zoom;

		// The frog zoom link stays hidden until the fish has eaten the meat, and the meat and
		// mechanism sequences start stopped until a click or task plays them.
		m_zoneZoomFrog.Hide();
		m_animationApplyMeat.StopAndHide();
		m_animationFishEatMeat.StopAndHide();
		m_animationMechanismAction.Stop();

		PlayRandomAnimations(m_animRandom);
		PlaySound("05/05_frog_idle", true);
		// Starts a loop that reschedules itself after each interruption and stops once meat is
		// applied.
		PlayRandomAnimFrogBlue();
	}

	public override void Start()
	{
		base.Start();

		// The shadow is hidden in both branches; the flag is written only on a fresh pickup.
		AddFindToolTask("05_handle", m_layerHandle.gameObject, m_zoneTakeHandle,
			delegate (Task task)
			{
				m_layerHandleShadow.Hide();
				if (!task.complete)
				{
					GameState.Set("05_take_handle", true);
				}
			});

		AddApplyToolTask("17_meat", m_zoneApplyMeat,
			delegate (Task task)
			{
				// Every clickable zone and the mechanism and fish loops are hidden in both
				// branches, since the mechanism is done once the meat is in.
				m_zoneApplyMeat.Hide();
				m_zonePushLevel.Hide();
				m_zoneTipAquarium.Hide();
				m_zoneTipFrog.Hide();
				m_animationMechanismAction.StopAndHide();
				m_animationFish.StopAndHide();

				if (!task.complete)
				{
					GameState.Set("05_meat_applied", true);
					// While parented to the ball the frog follows its motion; after 2.467 s a
					// 1.533 s rotation to 0 and a 1 s local move to m_frogLocalPosUp are combined,
					// then the frog is reparented to the scene and placed at m_frogPosUp.
					m_animatorFrog.transform.parent = m_layerBall.transform;
					AddTimer(2.467f, delegate (Timer t)
					{
						Actions.Sequence seq = Actions.Sequence.Create(
							Actions.Spawn.Create(
								Actions.RotateTo.Create(1.533f, 0),
								Actions.LocalMoveTo.Create(1, m_frogLocalPosUp)),
							Actions.CallFunc.Create(delegate ()
							{
								m_animatorFrog.transform.parent = transform;
								m_animatorFrog.transform.position = m_frogPosUp;
							}));
						m_animatorFrog.transform.GetActionManager().RunAction(seq);
					});
					PlaySound("05/05_apply_meat", false);
					m_animationApplyMeat.ShowAndPlay();
					// When the drop finishes, the meat sequence gives way to the eating loop and
					// the frog zoom becomes available.
					m_animationApplyMeat.onFinish = delegate (CompositionSequence a)
					{
						m_animationApplyMeat.Hide();
						m_animationFishEatMeat.ShowAndPlay();
						m_layerBallSecond.Hide();
						m_zoneZoomFrog.Show();
					};
				}
				else
				{
					// Restored state: the frog is put at the raised position with no animation.
					m_animatorFrog.transform.localPosition = m_frogPosUp;
					m_animationFishEatMeat.ShowAndPlay();
					m_layerBallSecond.Hide();
					// After the diamond is applied the zoom has nothing left to do, so its link
					// stays hidden.
					if (!GameState.Has("05_diamond_applied"))
					{
						m_zoneZoomFrog.Show();
					}
				}
			}
		, Cursor.Type.Apply, false);

		// Runs after the tasks so that a revisit shows the diamond and later-game state.
		ValidateLayers();
	}

	public override void OnLeave()
	{
		// Brings back the meat zone if the player leaves before applying the meat.
		if (!GameState.Has("05_meat_applied"))
		{
			m_zoneApplyMeat.Show();
		}
		base.OnLeave();
	}

	#region ZoomScene
	protected override void OnZoomOpen(ZoomScene zoom)
	{
		base.OnZoomOpen(zoom);
		// Frog lights are off while the zoom is open; ValidateLayers runs on close because the
		// zoom may have set 05_diamond_applied.
		SetLightEnable(m_lightFrog, false);
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		SetLightEnable(m_lightFrog, true);
		ValidateLayers();
	}
	#endregion

	#region Methods
	void ValidateLayers()
	{
		if (GameState.Has("05_diamond_applied"))
		{
			m_layerBallFirst.Hide();
			m_layerBallSecond.Show();
			// Both flags are set before the timer, so the escape plays once; later visits take the
			// else branch and remove the frog at once.
			if (!GameState.Has("05_frog_blue_getout"))
			{
				GameState.Set("05_frog_blue_getout", true);
				GameState.Set("06_mq_can_push_frog_blue", true);
				AddTimer(.25f, delegate (Timer t)
				{
					StopSound("05/05_frog_idle");
					PlaySound("05/05_frog_out", false);
					PlayFrogAnimation(m_animatorFrog, "out", 6.2f, delegate ()
					{
						Destroy(m_animatorFrog.gameObject);
						AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 2,
							delegate ()
							{
								ShowTip("05_frog_getout");
							});
					});
				});
			}
			else
			{
				StopSound("05/05_frog_idle");
				Destroy(m_animatorFrog.gameObject);
			}
		}
		// Once 31_finished is set, the fish eating loop is swapped for the plain fish loop and the
		// mechanism is shown again.
		if (GameState.Has("31_finished"))
		{
			m_animationFishEatMeat.StopAndHide();
			m_animationFish.ShowAndPlay();
			m_animationMechanismAction.Show();
		}
	}

	void PlayRandomAnimFrogBlue()
	{
		// Picks a delay from 10 to 15; clearing m_frogTimer when it fires tells OnTipFrogClick
		// that no interruption is pending.
		m_frogTimer = AddTimer(Randomizer.Int(10, 15), delegate (Timer t)
		{
			m_frogTimer = null;
			if (!GameState.Has("05_meat_applied"))
			{
				StopSound("05/05_frog_idle");
				PlaySound("05/05_frog_intr", false);
				// The interruption lasts 5.6 * 1.2 = 6.72, then idle sound resumes and the next
				// timer is set.
				PlayFrogAnimation(m_animatorFrog, "intr", 5.6f * 1.2f, delegate ()
				{
					PlaySound("05/05_frog_idle", true);
					PlayRandomAnimFrogBlue();
				});
			}
		});
	}

	void OnTipFrogClick(MouseResponder m)
	{
		ShowTip("05_no_diamond_" + Randomizer.Int(1, 3));
		// Help plays only while an interruption is pending and none is running; pushing that timer
		// 1.72 later keeps the two animations apart.
		if (m_frogTimer != null && !m_showFrogHelp)
		{
			m_showFrogHelp = true;
			float delay = 1.72f;
			m_frogTimer.timeToFire += delay;
			StopSound("05/05_frog_idle");
			PlaySound("05/05_frog_help", false);
			PlayFrogAnimation(m_animatorFrog, "help", delay, delegate ()
			{
				PlaySound("05/05_frog_idle", true);
				m_showFrogHelp = false;
			});
		}
	}

	void OnApplyMeatClick(MouseResponder m)
	{
		// With a tool selected the apply task handles the click instead.
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			PlayMechanismAnimation();
		}
	}

	void OnPushLevelClick(MouseResponder m)
	{
		PlayMechanismAnimation();
		ShowTip("05_no_meat");
	}

	void PlayMechanismAnimation()
	{
		// Both zones stay hidden until the sequence finishes, so clicks can't restart it midway;
		// onFinish rewinds it and shows them again.
		m_zoneApplyMeat.Hide();
		m_zonePushLevel.Hide();
		PlaySound("05/05_push_handle", false);
		m_animationMechanismAction.Play();
		m_animationMechanismAction.onFinish = delegate (CompositionSequence a)
		{
			m_animationMechanismAction.Rewind(false);
			m_zoneApplyMeat.Show();
			m_zonePushLevel.Show();
		};
		// The frog's help gesture joins the mechanism only when the 05_frog_can_help lookup, given
		// true, yields true.
		if ((bool)GameState.Get("05_frog_can_help", true))
		{
			PlayFrogAnimation(m_animatorFrog, "help", 1.72f, null);
		}
	}
	#endregion
}
