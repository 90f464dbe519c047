/*
 * Runs a zoom view where applying feathers drives a spider out and reveals a net to take, and
 * taking the net reveals a lever tip zone. Awake hides the later zones and starts the idle sound
 * and random animations. Start registers the tasks, whose callbacks open the zones in order:
 * feathers, then net, then lever.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_08_zoom_grate_gates : ZoomSceneTall
{
	// INSPECTOR
	[SerializeField] 
	private ActiveZone m_zoneApplyFeathers;

	[SerializeField] 
	private ActiveZone m_zoneTakeNet;

	[SerializeField] 
	private ActiveZone m_zoneTipLever;

	[SerializeField] 
	private Sprite m_layerNet;

	[SerializeField] 
	private CompositionSequence m_animationApplyFeathers;
	
	[SerializeField] 
	private List<CompositionSequence> m_animRandom;

	[SerializeField]
	private UnityEngine.Animator m_animatorSpider;

    // UNITY
    public override void Awake()
    {
        base.Awake();

	    ShowTipOnClick(m_zoneApplyFeathers, "08_no_feathers_1", "08_no_feathers_2");
	    ShowTipOnClick(m_zoneTipLever, "08_tip_lever");
	    
	    // The net and lever zones stay hidden until the feather task and the net task show them.
	    m_zoneTakeNet.Hide();
	    m_zoneTipLever.Hide();
	    
	    m_animationApplyFeathers.Stop();

	    PlayRandomAnimations(m_animRandom);
		
		PlaySound("08/08_spider_idle", loop: true);
    }

    public override void Start()
    {
        base.Start();
        
    	// The first-visit tip shows only once, because the flag is stored in GameState before the
    	// tip is shown.
    	if (!GameState.Has("08_grate_gates_first_in"))
        {
        	GameState.Set("08_grate_gates_first_in", true);
			ShowTip("08_grate_gates_first");
        }
        
        AddApplyToolTask("09_feathers", m_zoneApplyFeathers, task =>
        {
        	m_zoneApplyFeathers.Hide();
			StopSound("08/08_spider_idle");
        	
			// With task.complete false the full feather sequence plays with sound; otherwise the
			// spider is removed and the net zone opens at once, with no sound or animation.
			if (!task.complete)
			{
				PlaySound("08/08_apply_feathers");

				m_animationApplyFeathers.Play();
				// The net zone appears only after the feather animation ends, not when it starts.
				m_animationApplyFeathers.onFinish = a =>
				{
					m_zoneTakeNet.Show();
				};
				
				PlaySound("08/08_spider_out");
				PlayFrogAnimation(m_animatorSpider, "exit", 4.4f, () =>
				{
					StopSound("08/08_spider_out");
					Destroy(m_animatorSpider.gameObject);
				});
			}
			else
			{
				Destroy(m_animatorSpider.gameObject);
				m_animationApplyFeathers.Rewind(complete: true);
                m_zoneTakeNet.Show();
			}
		});
		
		AddFindToolTask("08_net", m_layerNet.gameObject, m_zoneTakeNet, task =>
        {
			m_zoneTipLever.Show();
		});
    }
}
