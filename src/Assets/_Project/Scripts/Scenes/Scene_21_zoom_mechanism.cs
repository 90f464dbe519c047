/*
 * Runs the mechanism zoom. The roll idle sound loops from Awake. Applying the hoop sets
 * "21_hoop_applied", which the dwarf shunter reads to hide its gate layer, then plays the apply
 * and roll animations and disables the scene.
 */
using UnityEngine;

public class Scene_21_zoom_mechanism : ZoomSceneWide 
{
	[SerializeField] private ActiveZone m_zoneApplyHoop;
	[SerializeField] private CompositionSequence m_animationApplyHoop;
	[SerializeField] private CompositionSequence m_animationRollBig;
	
	
	public override void Awake()
	{
		base.Awake();
		
		ShowTipOnClick(m_zoneApplyHoop, "21_no_hoop_1", "21_no_hoop_2");
		
		m_animationApplyHoop.Stop();
		m_animationRollBig.StopAndHide();
		
		PlaySound("21/21_roll_idle", true);
	}


	public override void Start()
	{
		base.Start();
		AddApplyToolTask("26_hoop", m_zoneApplyHoop, OnApplyHoopTask);
	}
	
	// ------------------------------------------------------------------
	// TASK
	// ------------------------------------------------------------------

	private void OnApplyHoopTask(Task task)
	{
		m_zoneApplyHoop.Hide();

		if (!task.complete)
		{
			GameState.Set("21_hoop_applied");
			
			PlaySound("21/21_apply_hoop");
			m_animationApplyHoop.Play();
			m_animationApplyHoop.onFinish = delegate
			{
				m_animationApplyHoop.Hide();
				m_animationRollBig.ShowAndPlay();
			};
			
			// Disabling waits for both animations because the roll starts from the apply
			// animation's onFinish. Durations of 1.5 s and 2 s give 3.5 s.
			DisableAt(m_animationApplyHoop.duration + m_animationRollBig.duration);
		}
		else
		{
			Disable();
		}
	}
}
