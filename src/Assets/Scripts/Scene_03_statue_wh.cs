/*
 * Builds the statue location from GameState flags. ValidateLayers shows or hides the gate, ruby
 * zone, frog zoom, minigame portal, opened hands and cracked ball to match progress. It runs each
 * one-time event once by setting that event's flag first. Applying the ruby plays the statue and
 * bell animations and opens the teeth minigame portal. Finishing the minigame opens the hands. A
 * diamond applied in the frog zoom cracks the ball, makes the frog jump out and reloads the prison
 * level. ValidateLayers runs again whenever a zoom closes, so the changes made there show up here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_03_statue_wh : QuestScene {

	[SerializeField] private ActiveZone m_portalMgTeethStatue;	 
	[SerializeField] private ActiveZone m_zoneApplyRuby;
	[SerializeField] private ActiveZone m_zoneTipFrog;
	[SerializeField] private ActiveZone m_zoneTipStatue;
	[SerializeField] private ActiveZone m_zoneZoomFrog;
	[SerializeField] private Sprite m_layerBall;
	[SerializeField] private Sprite m_layerBallCracked;
	[SerializeField] private Sprite m_layerGate;
	[SerializeField] private Sprite m_layerTeethDone;

	[SerializeField] private CompositionSequence m_animationBellAction;
	[SerializeField] private CompositionSequence m_animationHandOpening;
	[SerializeField] private CompositionSequence m_animationStatueAction;
	[SerializeField] private CompositionSequence m_animationEyeGlow;
	[SerializeField] private List<CompositionSequence> m_animRandom;

	[SerializeField] private UnityEngine.Animator m_animatorFrog;

	public override void Awake() 
	{
		base.Awake();
		AddMiniQuest();
		m_returnLocationID = "01_prison_wh";
		AudioSystem.PlayInternoise("03/03_idle");		
		PlaySound("03/03_frog_idle",true);			
		CreateLevelLink("portal_back", "01_prison_wh", Cursor.Type.MoveDown);				
        CreateZoomLink(m_zoneZoomFrog, "03_zoom_frog");
        CreateMGLink(m_portalMgTeethStatue, "03_mg_teeth_statue_wh", Cursor.Type.Zoom);                   
		ShowTipOnClick(m_zoneTipFrog, "03_frog_gate_1", "03_frog_gate_2");
		ShowTipOnClick(m_zoneTipStatue, "03_after_ruby_apply");
        ShowTipOnClick(m_zoneApplyRuby, "03_no_ruby");
		m_portalMgTeethStatue.Hide();
		m_zoneApplyRuby.Hide();
		m_zoneTipStatue.Hide();
		m_zoneZoomFrog.Hide();
		m_layerBallCracked.Hide();
		m_layerTeethDone.Hide();		
		
		m_animationBellAction.Stop();
		m_animationHandOpening.Stop();
		m_animationStatueAction.Stop();
		m_animationEyeGlow.StopAndHide();
		PlayRandomAnimations(m_animRandom);
	}
	
	public override void Start() 
	{
		base.Start();
		ValidateLayers();
		// When task.complete is false the ruby is being applied now and its animations play.
		// Otherwise the statue animation is rewound instead of replayed, and the portal returns
		// only while the minigame is unfinished.
		AddApplyToolTask("06_ruby", m_zoneApplyRuby, (task) =>
        {
            m_zoneApplyRuby.Hide();
            if (!task.complete)
            {
				GameState.Set("03_ruby_applied", true);
                AddTimer(1, (t) =>
                {
					m_animationBellAction.Play();
				});
				PlaySound("03/03_apply_ruby");
				m_animationStatueAction.Play();
				// The tip zone and minigame portal appear only after the statue animation
				// finishes.
				m_animationStatueAction.onFinish = (a) => {
					m_zoneTipStatue.Show();
					m_portalMgTeethStatue.Show();
					ShowTip("03_after_ruby_apply");
					PlayAnimEyeGlow();
				};
				PlayAnimFrog();
            }
            else
            {
				m_animationStatueAction.Rewind(false);
				m_animationStatueAction.Rewind(true);
				if (!GameState.Has("03_mg_teeth_statue_wh_complete"))
				{
					m_zoneTipStatue.Show();
					m_portalMgTeethStatue.Show();
				}
				PlayAnimEyeGlow();
            }
        }, Cursor.Type.Apply, false);		
	}

    void ValidateLayers()
    {
		// The first-visit tip is shown once, a second after entry, because the flag is set before
		// the timer.
		if (!GameState.Has("03_first_in"))
		{
			GameState.Set("03_first_in", true);
			AddTimer(1, (t) =>
			{
				ShowTip("03_first_in");
			});
		}

        if (GameState.Has("01_push_right_handle"))
        {
			m_layerGate.Hide();
			m_zoneTipFrog.Hide();
			// Once the gate is open, the ruby zone shows only until the ruby is applied.
			if (!GameState.Has("03_ruby_applied"))
           	 	m_zoneApplyRuby.Show();
			if (!GameState.Has("03_zoom_frog_disabled"))
				m_zoneZoomFrog.Show();
        }

		if (GameState.Has("03_mg_teeth_statue_wh_complete"))
		{
			// After the minigame, holding the diamond raises the diamond mini-quest flag unless it
			// is already set.
			if (GameState.Has("02_take_diamond"))
				GameState.SetIfNot("03_mq_can_apply_diamond", true);
			m_zoneTipStatue.Hide();
			m_portalMgTeethStatue.Hide();
			m_layerTeethDone.Show();			
			// The flag is set before the delayed animation, so the hands open only once; later
			// visits rewind the animation instead.
			if (!GameState.Has("03_hands_opening"))
			{
				GameState.Set("03_hands_opening", true); 
				AddTimer(1, (t) =>
				{
					PlaySound("03/03_hand_open");
					m_animationHandOpening.Play();
					m_animationHandOpening.onFinish = (a) => {
						ShowTip("03_after_mg_teeth");
					};
					PlayAnimFrog(1);
				});
			} 
			else
			{ 
				m_animationHandOpening.Rewind(false);
				m_animationHandOpening.Rewind(true);
			}
		}
		
		
		if (GameState.Has("03_diamond_applied"))
		{
			m_layerBall.Hide();
			m_layerBallCracked.Show();
			StopSound("03/03_frog_idle");
			// The frog's exit runs once: the flags are set, the frog jumps for 2.5 s, then the
			// prison level loads. On later validations the frog object is destroyed, and the null
			// check covers a frog that is already gone.
			if (!GameState.Has("03_frog_pink_getout"))
			{
				GameState.Set("03_frog_pink_getout", true);
				GameState.Set("06_mq_can_push_frog_pink", true);
				ShowTip("03_frog_getout");
				m_animatorFrog.SetBool("actient", true);
				AddTimer(1.5f, (t) => 
				{
					PlaySound("03/03_frog_jump");
					PlayFrogAnimation(m_animatorFrog, "jump", 2.5f, () => {
						m_animatorFrog.SetBool("actient", false);
						App.LoadLevel("01_prison_wh");
					});
				});
			}
			else if (m_animatorFrog != null)
				Destroy(m_animatorFrog.gameObject);
		}
    }

	void AddMiniQuest()
	{
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyRuby.name, "03_mq_can_apply_ruby", true); 
        // A true mini-quest flag is reset to false on load, after the registration above.
        if ((bool)GameState.Get("03_mq_can_apply_ruby", false))
        {
            GameState.Set("03_mq_can_apply_ruby", false);
        }
	}

	void PlayAnimFrog(float wait = 0)
	{
		// With the default wait of 0 the reaction still starts through the timer. The idle loop
		// resumes afterwards only if the diamond hasn't been applied, because then the frog is
		// leaving.
		AddTimer(wait, (t) => {
			StopSound("03/03_frog_idle");
			PlaySound("03/03_frog_actient");
			PlayFrogAnimation(m_animatorFrog, "actient", 3.333f, () => {
				if (!GameState.Has("03_diamond_applied"))
					PlaySound("03/03_frog_idle", true);
			});
		});
	}

	public override void OnZoomClose(ZoomScene zoom) {
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	void PlayAnimEyeGlow()
	{
		m_animationEyeGlow.Show();
		PlayRandomAnimation(m_animationEyeGlow);
	}
}
