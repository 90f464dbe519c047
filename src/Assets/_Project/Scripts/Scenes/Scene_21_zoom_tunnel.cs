/*
 * Runs the tunnel scene. Until "21_trolley_ready" is set, the frog animators are destroyed and the
 * trolley stays hidden; after it, the trolley, the megaphone zone and the frog click zone appear.
 * Progress runs through the megaphone apply, the bolt animation, the first klaxon push (snake then
 * frog), and then the frog push, which moves the trolley and loads the toxic cave level after a
 * fixed four-second timer. On later entries the restored frog task exposes the klaxon trigger,
 * whose fresh completion shows the forward portal. OnLeave reverts that trigger, so the klaxon
 * must be pushed again on each visit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_21_zoom_tunnel : ZoomSceneBig
{
	[SerializeField] private ActiveZone m_portalForwardCaveToxic;
	[SerializeField] private ActiveZone m_zoneApplyMegaphone;
	[SerializeField] private ActiveZone m_zoneClickFrog;
	[SerializeField] private ActiveZone m_zoneClickSnake;
	[SerializeField] private ActiveZone m_zonePushFrog;
	[SerializeField] private ActiveZone m_zonePushKlaxon;
	[SerializeField] private ActiveZone m_zonePushKlaxonFirst;
	[SerializeField] private ActiveZone m_zoneTakeCandle;
	[SerializeField] private ActiveZone m_zoneTakeEnergyCrystal;
	[SerializeField] private ActiveZone m_zoneTakeMoldForChess;
	[SerializeField] private ActiveZone m_zoneTipLever;
	[SerializeField] private Sprite m_layerEnergyCrystal;
	[SerializeField] private Sprite m_layerMoldForChess;
	[SerializeField] private GameContainer m_layerTrolley;
	[SerializeField] private CompositionSequence m_animationApplyMegaphone;
	[SerializeField] private CompositionSequence m_animationBall;
	[SerializeField] private CompositionSequence m_animationBlackout;
	[SerializeField] private CompositionSequence m_animationBolt;
	[SerializeField] private CompositionSequence m_animationCandle;
	[SerializeField] private CompositionSequence m_animationIdleBack;
	[SerializeField] private CompositionSequence m_animationIdleMove;
	[SerializeField] private CompositionSequence m_animationKlaxon;
	[SerializeField] private CompositionSequence m_animationLever;
	[SerializeField] private CompositionSequence m_animationSnakeClick;
	[SerializeField] private CompositionSequence m_animationSnakeIdleDown;
	[SerializeField] private CompositionSequence m_animationSnakeIdleUp;
	[SerializeField] private CompositionSequence m_animationSnakeKlaxon;
	[SerializeField] private CompositionSequence m_animationTrolleyMove;
	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
	
	/// <summary>
	/// Holds the current klaxon trigger so OnLeave can revert it; AddKlaxonTask replaces it each
	/// time it runs.
	/// </summary>
	private TriggerTask m_klaxonTask;
	

	public override void Awake()
	{
		base.Awake();
		
		AddMiniQuest();
		
		// INPUT
		CreateLevelLink(m_portalForwardCaveToxic, "27_cave_toxic_sw", Cursor.Type.HandAnimated);
		// Assigning with = replaces any click handler already on the portal, so a click plays the
		// trolley move before the level loads.
		m_portalForwardCaveToxic.onMouseClick = OnPortalClick;
		
		ShowTipOnClick(m_zoneApplyMegaphone, "21_no_megaphone_1", "21_no_megaphone_2");
		ShowTipOnClick(m_zoneTipLever, "21_tip_lever");
		
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;
		
		m_zoneClickSnake.cursor = Cursor.Type.Zoom;
		m_zoneClickSnake.onMouseClick = OnSnakeClick;
		// += keeps the handlers already on this zone and adds the wrong-klaxon reaction next to
		// them.
		m_zoneApplyMegaphone.onMouseClick += OnKlaxonWrongClick;

		// VIEW
		m_portalForwardCaveToxic.Hide();
		m_zoneApplyMegaphone.Hide();
		m_zoneClickFrog.Hide();
		m_zonePushFrog.Hide();
		m_zonePushKlaxon.Hide();
		m_zonePushKlaxonFirst.Hide();
		m_zoneTipLever.Hide();
		
		m_layerTrolley.Hide();
		
		m_animationApplyMegaphone.StopAndHide();
		m_animationBall.StopAndHide();
		m_animationBlackout.StopAndHide();
		m_animationBolt.StopAndHide();
		m_animationKlaxon.StopAndHide();
		m_animationLever.StopAndHide();
		m_animationSnakeClick.StopAndHide();
		m_animationSnakeIdleUp.StopAndHide();
		m_animationSnakeKlaxon.StopAndHide();
		m_animationTrolleyMove.StopAndHide();
	}

	
	public override void Start()
	{
		base.Start();

		PlaySound("21/21_snake_idle", true);
		
		// The take tasks need no scene reaction, so their callbacks are empty.
		AddFindToolTask("21_energy_crystal#2",	m_layerEnergyCrystal.gameObject,	m_zoneTakeEnergyCrystal,	(task) => { });
		AddFindToolTask("21_mold_for_chess#4",	m_layerMoldForChess.gameObject,		m_zoneTakeMoldForChess,		(task) => { });
		AddFindToolTask("21_candle",			m_animationCandle.gameObject,		m_zoneTakeCandle,			(task) => { });

		if (!GameState.Has("21_trolley_ready"))
		{
			// Before the trolley is ready, the frog objects are destroyed, which leaves the tunnel
			// without the frog.
			Destroy(m_animatorFrog.gameObject);
			Destroy(m_animatorFrogShadow.gameObject);
		}
		else
		{
			m_layerTrolley.Show();
			
			m_animationBall.Show();
			m_animationBolt.Show();
			m_animationLever.Show();
			
			m_zoneApplyMegaphone.Show();
			m_zoneClickFrog.Show();
		}
		
		AddApplyToolTask("24_megaphone", m_zoneApplyMegaphone, OnApplyMegaphoneTask);
		AddTriggerTask(m_zonePushKlaxonFirst, OnPushKlaxonFirstTask, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zonePushFrog, OnPushFrogTask, Cursor.Type.HandAnimated);
		
		AddKlaxonTask();
	}


	public override void OnLeave()
	{
		RevertTask(m_klaxonTask, AddKlaxonTask);
		
		base.OnLeave();
	}


	private void OnClickFrog(MouseResponder m)
	{
		m_zoneClickFrog.Hide();
		
		PlaySound("21/21_frog_blue_richag");
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "clakson", 3.6f, delegate
		{
			// The frog click zone comes back after the "clakson" animation only while the first
			// klaxon push has not happened.
			if (!GameState.Has("21_first_push_klaxon")) { m_zoneClickFrog.Show(); }
		});
		var tip = GameState.Has("21_megaphone_applied") ? "21_tip_frog_use_megaphone" : "21_tip_frog_no_megaphone";
		ShowTip(tip);
	}
	
	
	private void OnPortalClick(MouseResponder m)
	{
		m_inputBlocker.Show();
		
		PlaySound("21/21_push_lever");
		PlayTrolleyMove(delegate { App.LoadLevel("27_cave_toxic_sw"); });
	}


	private void PlayTrolleyMove(Action onFinish = null)
	{
		m_animationLever.Play();
		m_animationLever.onFinish = delegate
		{
			// Reparenting the mold layer under the moving trolley animation makes it travel with
			// the trolley. The check skips this once the reference is null or the object
			// destroyed.
			if (m_layerMoldForChess != null) { m_layerMoldForChess.transform.parent = m_animationIdleMove.transform; }
			
			m_animationBlackout.ShowAndPlay();
			m_animationIdleBack.StopAndHide();
			m_animationSnakeIdleUp.StopAndHide();
			m_animationTrolleyMove.ShowAndPlay();
		};
		
		// onFinish runs from a fixed 4 s timer started here, independent of when the lever and
		// trolley animations end.
		AddTimer(4f, delegate { if (onFinish != null) { onFinish(); } });
	}


	private void AddKlaxonTask()
	{
		m_klaxonTask = AddTriggerTask(m_zonePushKlaxon, delegate(Task task)
		{
			m_zonePushKlaxon.Hide();
			m_zoneClickSnake.Hide();
			m_zoneTipLever.Hide();
			
			if (!task.complete)
			{
				m_animationBall.Play();
				m_animationKlaxon.Play();
				
				PlayAnimSnakeKlaxon(delegate
				{
					m_portalForwardCaveToxic.Show();
					ShowTip("21_after_use_megaphone");
				});
			}
		}, Cursor.Type.HandAnimated);
	}


	private void RevertTask(TriggerTask task, Action addTask)
	{
		// Only a completed task is reverted. Its GameState flag is removed, its trigger leaves
		// activeTasks, and the old click handler is cleared so it cannot fire again. Then addTask
		// registers a fresh task in its place.
		if (task.complete)
		{
			GameState.Remove(task.name);
			
			activeTasks.Remove(task.trigger.name);
			
			task.trigger.onMouseClick = null;
			
			if (addTask != null) { addTask(); }
		}
	}


	private void OnKlaxonWrongClick(MouseResponder m)
	{
		// The wrong-klaxon reaction runs only when no tool is held, so applying the megaphone does
		// not also trigger it.
		if (InventoryPanel.instance.activeTool == null)
		{
			m_inputBlocker.Show();
			
			PlaySound("21/21_klaxon_wrong");
			m_animationBall.Play();
			PlayAnimSnake(delegate { m_inputBlocker.Hide(); });
		}
	}


	private void OnSnakeClick(MouseResponder m)
	{
		m_inputBlocker.Show();
		PlayAnimSnake(delegate { m_inputBlocker.Hide(); });
		// A random number from Randomizer.Int(1, 3) is appended to choose one of the numbered
		// snake tips.
		ShowTip("21_tip_snake_" + Randomizer.Int(1, 3));
	}


	private void PlayAnimSnake(Action onFinish = null)
	{
		// The idle-down loop is hidden while the click animation plays and restarted in its
		// onFinish.
		m_animationSnakeIdleDown.StopAndHide();
		
		PlaySound("21/21_snake_click");
		m_animationSnakeClick.ShowAndPlay();
		m_animationSnakeClick.onFinish = delegate
		{
			m_animationSnakeClick.Hide();
			m_animationSnakeIdleDown.ShowAndPlay();
			
			if (onFinish != null) { onFinish(); }
		};
	}
	
	
	private void PlayAnimSnakeKlaxon(Action onFinish = null)
	{
		// Unlike PlayAnimSnake, this sequence ends with the snake in the idle-up loop.
		m_animationSnakeIdleDown.StopAndHide();

		PlaySound("21/21_push_klaxon");
		m_animationSnakeKlaxon.ShowAndPlay();
		m_animationSnakeKlaxon.onFinish = delegate
		{
			m_animationSnakeKlaxon.Hide();
			m_animationSnakeIdleUp.ShowAndPlay();
			
			if (onFinish != null) { onFinish(); }
		};
	}
	
	
	private void AddMiniQuest()
	{
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyMegaphone.name, "21_mq_need_use_megaphone", true);
		// GameState.Get defaults to false when the key is absent. A true value, as set by the
		// furnace trolley, is reset to false on entering here.
		if ((bool)GameState.Get("21_mq_need_use_megaphone", false)) { GameState.Set("21_mq_need_use_megaphone", false); }
	}

	// ------------------------------------------------------------------
	// TASK
	// ------------------------------------------------------------------

	private void OnApplyMegaphoneTask(Task task)
	{
		m_zoneApplyMegaphone.Hide();
		// The megaphone animation is shown in both branches. A restored completion rewinds it and
		// the bolt instead of playing them.
		m_animationApplyMegaphone.Show();
		
		if (!task.complete)
		{
			GameState.Set("21_megaphone_applied");
			
			PlaySound("21/21_apply_megaphone");
			m_animationApplyMegaphone.Play();
			m_animationApplyMegaphone.onFinish = delegate
			{
				m_animationBolt.Play();
				m_animationBolt.onFinish = delegate
				{
					m_animationKlaxon.Show();
					m_zonePushKlaxonFirst.Show();
				};
			};
		}
		else
		{
			m_animationApplyMegaphone.Rewind(true);
			m_animationBolt.Rewind(true);
			
			m_animationKlaxon.Show();
			m_zonePushKlaxonFirst.Show();
		}
	}


	private void OnPushKlaxonFirstTask(Task task)
	{
		m_zonePushKlaxonFirst.Hide();
		m_zoneClickFrog.Hide();
		m_zoneClickSnake.Hide();
		
		if (!task.complete)
		{
			GameState.Set("21_first_push_klaxon");
			
			m_animationBall.Play();
			m_animationKlaxon.Play();
			
			PlayAnimSnakeKlaxon(delegate
			{
				// 2.02 s is half the 4.04 passed for the "richag" clip, so the frog idle parameter
				// switches midway through it.
				AddTimer(2.02f, delegate
				{
					m_animatorFrog.SetFloat("idles", 1);
					m_animatorFrogShadow.SetFloat("idles", 1);
				});
				
				PlaySound("21/21_frog_blue_richag");
				PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "richag", 4.04f, delegate { m_zonePushFrog.Show(); });
	
				ShowTip("21_after_use_megaphone");
			});
		}
		else
		{
			m_animationSnakeIdleDown.StopAndHide();
			m_animationSnakeIdleUp.ShowAndPlay();
			
			m_animatorFrog.SetFloat("idles", 1);
			m_animatorFrogShadow.SetFloat("idles", 1);
			
			m_zonePushFrog.Show();
		}
	}


	private void OnPushFrogTask(Task task)
	{
		m_zonePushFrog.Hide();

		if (!task.complete)
		{
			// The input blocker stays up because the level load ends the scene.
			m_inputBlocker.Show();
			
			PlayTrolleyMove(delegate { App.LoadLevel("27_cave_toxic_sw"); });

			PlaySound("21/21_push_lever_frog");
			PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 6.56f, delegate
			{
				Destroy((m_animatorFrog).gameObject);
				Destroy((m_animatorFrogShadow).gameObject);
			});
		}
		else
		{
			// This flag is consumed once. When it is present, it is removed and the portal shows
			// directly; otherwise the snake returns to idle-down and the klaxon must be pushed
			// again.
			if (GameState.Has("21_tunnel_first_after_cave_toxic"))
			{
				GameState.Remove("21_tunnel_first_after_cave_toxic");
				m_portalForwardCaveToxic.Show();
			}
			else
			{
				m_animationSnakeIdleUp.StopAndHide();
				m_animationSnakeIdleDown.ShowAndPlay();
				
				m_zoneClickSnake.Show();
				m_zonePushKlaxon.Show();
				m_zoneTipLever.Show();
			}
			
			// The frog is removed in both restored cases, as a fresh push removes it after its
			// exit clip.
			Destroy(m_animatorFrog.gameObject);
			Destroy(m_animatorFrogShadow.gameObject);
		}
	}
}
