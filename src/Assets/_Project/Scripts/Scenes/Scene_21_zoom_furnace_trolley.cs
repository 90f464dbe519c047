/*
 * Runs the furnace trolley zoom as a chain: taking the forged star shows the lid zone, applying
 * the lid shows the door trigger, and opening the door shows the mole mini-game portal. Once the
 * mini-game completion flag exists, the first visit after that sets the trolley-ready and
 * megaphone mini-quest flags, plays the resolve animation, closes the door after a one-second
 * delay and then disables the scene. Later visits disable at once.
 */
using System;
using UnityEngine;

public class Scene_21_zoom_furnace_trolley : ZoomSceneWide 
{
	[SerializeField] private ActiveZone m_portalMgMole;
	[SerializeField] private ActiveZone m_zoneApplyLidWithAMole;
	[SerializeField] private ActiveZone m_zoneDoorOpen;
	[SerializeField] private ActiveZone m_zoneTakeForgedStar;
	[SerializeField] private Sprite m_layerForgedStar;
	[SerializeField] private CompositionSequence m_animationApplyLidWithAMole;
	[SerializeField] private CompositionSequence m_animationDoorOpen;
	[SerializeField] private CompositionSequence m_animationMgIdle;
	[SerializeField] private CompositionSequence m_animationMgIdleResolve;
	
	
	public override void Awake()
	{
		base.Awake();
		
		CreateMGLink(m_portalMgMole, "21_mg_mole_sw", Cursor.Type.Zoom);
		ShowTipOnClick(m_zoneApplyLidWithAMole, "21_no_lid_with_a_mole");
		
		m_portalMgMole.Hide();
		m_zoneApplyLidWithAMole.Hide();
		m_zoneDoorOpen.Hide();
		
		m_animationApplyLidWithAMole.Stop();
		m_animationDoorOpen.StopAndHide();
		m_animationMgIdleResolve.StopAndHide();
	}


	public override void Start()
	{
		base.Start();
		
		// The lid zone is shown whether or not the star task was already complete, so the chain
		// also rebuilds on re-entry.
		AddFindToolTask("20_forged_stars#3", m_layerForgedStar.gameObject, m_zoneTakeForgedStar, delegate
		{
			m_zoneApplyLidWithAMole.Show();
		});
		AddApplyToolTask("18_lid_with_a_mole", m_zoneApplyLidWithAMole, OnApplyLidWithAMoleTask);
		AddTriggerTask(m_zoneDoorOpen, OnDoorClickTask, Cursor.Type.HandAnimated);

		if (GameState.Has("21_mg_mole_sw_complete"))
		{
			m_portalMgMole.Hide();
			
			if (!GameState.Has("21_trolley_ready"))
			{
				GameState.Set("21_trolley_ready");
				// Both flags are read by the tunnel scene: trolley-ready shows the trolley and
				// frog there, and the mini-quest flag is checked in its AddMiniQuest.
				GameState.Set("21_mq_need_use_megaphone");
				
				m_animationMgIdle.StopAndHide();
				m_animationMgIdleResolve.ShowAndPlay();
				
				// The door closes after bufTime, and DisableAt adds the same buffer. A 2 s door
				// animation therefore disables the scene at 3 s, just as the door finishes
				// closing.
				var bufTime = 1f;
				AddTimer(bufTime, delegate
				{
					PlaySound("21/21_door_close");
					m_animationDoorOpen.PlayBackwards();
				});
				
				DisableAt(m_animationDoorOpen.duration + bufTime);
			}
			else
			{
				Disable();
			}
		}
	}
	
	// ------------------------------------------------------------------
	// TASK
	// ------------------------------------------------------------------

	private void OnApplyLidWithAMoleTask(Task task)
	{
		m_zoneApplyLidWithAMole.Hide();
		
		if (!task.complete)
		{
			GameState.Set("21_lid_with_a_mole_applied");
			
			PlaySound("21/21_apply_lid_with_a_mole");
			m_animationApplyLidWithAMole.Play();
			m_animationApplyLidWithAMole.onFinish = delegate
			{
				m_animationApplyLidWithAMole.Hide();
				
				m_animationDoorOpen.Show();
				m_zoneDoorOpen.Show();
				
				ShowTip("21_after_apply_lid");
			};
		}
		else
		{
			m_animationApplyLidWithAMole.Hide();
			m_animationDoorOpen.Show();
			m_zoneDoorOpen.Show();
		}
	}


	private void OnDoorClickTask(Task task)
	{
		m_zoneDoorOpen.Hide();

		if (!task.complete)
		{
			GameState.Set("21_trolley_door_open");

			PlaySound("21/21_door_open");
			m_animationDoorOpen.Play();
			m_animationDoorOpen.onFinish = delegate { m_portalMgMole.Show(); };
		}
		else
		{
			m_animationDoorOpen.Rewind(true);
			m_portalMgMole.Show();
		}
	}
}
