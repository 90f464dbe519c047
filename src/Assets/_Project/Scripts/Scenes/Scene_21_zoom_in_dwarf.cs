/*
 * Runs the inner dwarf zoom. Taking the gemstone apple reveals the screwdriver, and taking the
 * screwdriver swaps the lever's click zone and wrong animation for the push trigger and the right
 * animation. Pushing the lever sets the flag that the dwarf shunter's ValidateLayers reads after
 * this zoom closes.
 */
using System;
using UnityEngine;

public class Scene_21_zoom_in_dwarf : ZoomSceneQuadrateBig 
{
	[SerializeField] private ActiveZone m_zoneClickLever;
	[SerializeField] private ActiveZone m_zonePushLever;
	[SerializeField] private ActiveZone m_zoneTakeGemstoneApple;
	[SerializeField] private ActiveZone m_zoneTakeScrewdriver;
	[SerializeField] private Sprite m_layerGemstoneApple;
	[SerializeField] private Sprite m_layerScrewdriver;
	[SerializeField] private CompositionSequence m_animationLeverRight;
	[SerializeField] private CompositionSequence m_animationLeverWrong;
	
	
	public override void Awake()
	{
		base.Awake();
		
		m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
		// This plain click handler is not a task, so the wrong-lever reaction can repeat until the
		// screwdriver callback hides the zone.
		m_zoneClickLever.onMouseClick = OnLeverClick;
		
		m_zonePushLever.Hide();
		m_zoneTakeScrewdriver.Hide();
		
		m_animationLeverRight.StopAndHide();
		m_animationLeverWrong.Stop();
	}


	public override void Start()
	{
		base.Start();
		
		AddFindToolTask("20_gemstone_apple#3", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple, delegate(Task task)
		{
			m_zoneTakeScrewdriver.Show();
			if (!task.complete) { GameState.Set("21_take_gemstone_apple"); }
		});
		AddFindToolTask("21_screwdriver", m_layerScrewdriver.gameObject, m_zoneTakeScrewdriver, delegate(Task task)
		{
			m_zoneClickLever.Hide();
			
			m_zonePushLever.Show();
			
			m_animationLeverWrong.Hide();
			m_animationLeverRight.Show();
			
			if (!task.complete) { GameState.Set("21_take_screwdriver"); }
		});
		AddTriggerTask(m_zonePushLever, OnPushLeverTask, Cursor.Type.HandAnimated);
	}


	private void OnLeverClick(MouseResponder m)
	{
		// Input stays blocked until the wrong-lever animation finishes, and the tip follows it.
		m_inputBlocker.Show();

		PlaySound("21/21_lever_wrong");
		m_animationLeverWrong.Play();
		m_animationLeverWrong.onFinish = delegate
		{
			m_inputBlocker.Hide();
			ShowTip("21_lever_wrong");
		};
	}

	// ------------------------------------------------------------------
	// TASK
	// ------------------------------------------------------------------

	private void OnPushLeverTask(Task task)
	{
		m_zonePushLever.Hide();

		if (!task.complete)
		{
			GameState.Set("21_dwarf_push_lever");
			
			PlaySound("21/21_lever_right");
			m_animationLeverRight.Play();
			
			// The scene disables only after the lever animation has run its full duration.
			DisableAt(m_animationLeverRight.duration);
		}
		else { Disable(); }
	}
}
