/*
 * Runs a zoom view where applying a snail makes the center and right snails eat at mushrooms that
 * keep hiding and reappearing, and the skull medallion can be taken only while they are hidden.
 * Awake hides the optional animations and starts the left snail loop, the skull glow and the
 * random animations. Start registers the snail task and a composite of the medallion and berries
 * tasks. The mushroom loops, the glow loop and the berry animation all run through onFinish
 * callbacks and AddTimer, so each cycle schedules the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_08_zoom_mushrooms : ZoomSceneWide
{
	// INSPECTOR
	[SerializeField] 
	private ActiveZone m_zoneApplySnail;

	[SerializeField] 
	private ActiveZone m_zoneTakeBerries, m_zoneTakeSkullMedallion, m_zoneTipSkullMedallion;

	[SerializeField] 
	private Sprite m_layerSkullMedallion;

	[SerializeField] 
	private CompositionSequence m_animSkullGlow, m_animationBerriesAction, m_animationBerriesIdle;

	[SerializeField] 
	private Sprite m_layerBerries;

	[SerializeField] 
	private CompositionSequence m_animationMushroomLeftHide, m_animationMushroomLeftIdle, m_animationMushroomLeftShow;

	[SerializeField] 
	private CompositionSequence m_animationMushroomsHide, m_animationMushroomsIdle, m_animationMushroomsShow;

	[SerializeField] 
	private CompositionSequence m_animationSnailCenterEat, m_animationSnailCenterStart;

	[SerializeField] 
	private CompositionSequence m_animationSnailLeftEat, m_animationSnailLeftStart;

	[SerializeField] 
	private CompositionSequence m_animationSnailRightEat, m_animationSnailRightStart;
	
	[SerializeField] 
	private List<CompositionSequence> m_animRandom;

    // UNITY
    public override void Awake()
    {
        base.Awake();

		// The hint key matches the state flag that is set true after the snail is applied and
		// false once the medallion is taken.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneTipSkullMedallion.name,
			"08_mq_need_take_skull_medallion", true);

	    ShowTipOnClick(m_zoneApplySnail, "08_no_snail_1", "08_no_snail_2", "08_no_snail_3");
	    
	    ShowTipOnClick(m_zoneTipSkullMedallion, "08_tip_skull_medallion");
	    
	    // Both medallion zones start hidden; the snail task shows the tip zone, and the mushroom
	    // loop then swaps it with the take zone.
	    m_zoneTakeSkullMedallion.Hide();
	    m_zoneTipSkullMedallion.Hide();

	    m_animSkullGlow.StopAndHide();

	    m_animationBerriesAction.StopAndHide();

	    m_animationMushroomLeftHide.StopAndHide();
	    m_animationMushroomLeftIdle.StopAndHide();
	    m_animationMushroomLeftShow.StopAndHide();

	    m_animationMushroomsHide.StopAndHide();
	    m_animationMushroomsShow.StopAndHide();

	    m_animationSnailCenterEat.StopAndHide();
	    m_animationSnailCenterStart.StopAndHide();

	    m_animationSnailLeftEat.StopAndHide();
	    m_animationSnailLeftStart.StopAndHide();

	    m_animationSnailRightEat.StopAndHide();
	    m_animationSnailRightStart.StopAndHide();

	    // The left snail and mushrooms loop from the start, apart from the snail task; no trigger
	    // is passed, so this loop leaves the medallion zones alone.
	    PlayAnimationSnailLeft();
		
		PlayRandomAnimSkullGlow();
	    
	    PlayRandomAnimations(m_animRandom);
    }

    public override void Start()
    {
        base.Start();
        
    	if (!GameState.Has("08_mushrooms_first_in"))
        {
        	GameState.Set("08_mushrooms_first_in", true);
            AddTimer(1.0f, t =>
            {
                ShowTip("08_mushrooms_first_in");
            });
        }
        
        AddApplyToolTask("08_snail", m_zoneApplySnail, task =>
        {
        	m_zoneApplySnail.Hide();

        	// The tip zone is shown only while the medallion has not been taken.
        	if (!GameState.Has("08_take_skull_medallion"))
        	{
        		m_zoneTipSkullMedallion.Show();
        	}

	        // The idle mushrooms are hidden because PlayAnimationSnails starts the hide/show cycle
	        // that replaces them.
	        m_animationMushroomsIdle.StopAndHide();
        	PlayAnimationSnails();
        	
			if (!task.complete)
			{
        		// The mini-quest flag is set only on a fresh completion, not when task.complete is
        		// already true.
        		GameState.Set("08_mq_need_take_skull_medallion", true);
	            PlaySound("08/08_apply_snail");
			}
		});
        
		// Once both the medallion and the berries are found, the composite's onComplete disables
		// the view.
		MakeCompositeTask("08_zoom_mushrooms_unused",
			AddFindToolTask("08_skull_medallion", m_layerSkullMedallion.gameObject, m_zoneTakeSkullMedallion, task =>
			{
				if (!task.complete)
				{
					GameState.Set("08_take_skull_medallion", true);
					GameState.Set("08_mq_need_take_skull_medallion", false);
				}
			}),
			AddFindToolTask("08_berries", m_layerBerries.gameObject, m_zoneTakeBerries, task =>
			{
				if (!task.complete)
				{
					GameState.Set("08_take_berries", true);
					m_animationBerriesIdle.StopAndHide();
					m_animationBerriesAction.ShowAndPlay();
					
					// This handler returns the berries to their idle loop after the one-off action
					// animation ends.
					m_animationBerriesAction.onFinish = a =>
					{
						m_animationBerriesIdle.ShowAndPlay();
					};
				}
			})).onComplete += a =>
		{
			Disable();
		};
    }
    
    private void PlayAnimationSnails()
    {
	    PlayAnimSnail(m_animationSnailCenterStart, m_animationSnailCenterEat);
	    PlayAnimSnail(m_animationSnailRightStart, m_animationSnailRightEat);
	    
	    // Each time the mushrooms end their idle phase, both eating snails are stopped and
	    // restarted, so the snails stay in step with the mushroom cycle.
	    PlayAnimMushrooms(m_animationMushroomsHide, m_animationMushroomsShow, m_animationMushroomsIdle, () =>
	    {
		    m_animationSnailCenterEat.StopAndHide();
		    m_animationSnailRightEat.StopAndHide();
		    
		    PlayAnimSnail(m_animationSnailCenterStart, m_animationSnailCenterEat);
		    PlayAnimSnail(m_animationSnailRightStart, m_animationSnailRightEat);
	    }, m_zoneTakeSkullMedallion, m_zoneTipSkullMedallion, "08_take_skull_medallion");
    }
    
    private void PlayAnimationSnailLeft()
    {
	    PlayAnimSnail(m_animationSnailLeftStart, m_animationSnailLeftEat);
	    
	    PlayAnimMushrooms(m_animationMushroomLeftHide, m_animationMushroomLeftShow, m_animationMushroomLeftIdle, () =>
	    {
		    m_animationSnailLeftEat.StopAndHide();
		    
		    PlayAnimSnail(m_animationSnailLeftStart, m_animationSnailLeftEat);
	    });
    }
    
    /// <summary>
    /// Chains a start animation into an eat animation; the eat animation is not stopped here, so
    /// callers stop it before calling again.
    /// </summary>
    private void PlayAnimSnail(CompositionSequence animStart, CompositionSequence animEat)
    {
		animStart.ShowAndPlay();
		
		animStart.onFinish = a =>
		{
			animStart.Hide();
			animEat.ShowAndPlay();
		};
    }
    
    /// <summary>
    /// Loops without end: hide, wait 4 seconds, show, idle for animIdle.duration, then call
    /// onFinish and start again with the same arguments. One cycle lasts the hide length + 4 s +
    /// the show length + the idle duration. When trigger and triggerState are given and the state
    /// is unset, the take zone is shown only while the mushrooms are hidden, and the tip zone the
    /// rest of the time.
    /// </summary>
    private void PlayAnimMushrooms(CompositionSequence animHide, CompositionSequence animShow, CompositionSequence animIdle, System.Action onFinish, 
    	ActiveZone trigger = null, ActiveZone tipZone = null, string triggerState = null)
    {
	    PlaySoundAt("08/08_mushroom_hide", 2);
	    
		animHide.ShowAndPlay();
		animHide.onFinish = a =>
		{
			animHide.Hide();
			
			if (trigger != null && triggerState != null && !GameState.Has(triggerState))
			{
				tipZone.Hide();
				trigger.Show();
			}
			
			// This 4-second wait is how long the take zone stays open in each cycle.
			AddTimer(4.0f, t =>
			{
				if (trigger != null && triggerState != null && !GameState.Has(triggerState))
				{
					tipZone.Show();
					trigger.Hide();
				}
				
				PlaySoundAt("08/08_mushroom_show", 1.75f);
				
				animShow.ShowAndPlay();
				animShow.onFinish = b =>
				{
					animShow.Hide();
					animIdle.ShowAndPlay();
					AddTimer(animIdle.duration, tt =>
					{
						animIdle.StopAndHide();
						onFinish?.Invoke();
						// The cycle restarts from inside a timer callback, with the same zones and
						// state key.
						PlayAnimMushrooms(animHide, animShow, animIdle, onFinish, trigger, tipZone, triggerState);
					});
				};
			});
		};
    }

	/// <summary>
	/// Repeats the glow after a pause drawn from Randomizer.Int(5, 10). The null checks end the
	/// loop once the glow reference is null or its Unity object has been destroyed.
	/// </summary>
	private void PlayRandomAnimSkullGlow()
	{
		if (m_animSkullGlow != null)
		{
			PlaySound("08/08_skull_glow");
			
			m_animSkullGlow.ShowAndPlay();
			
			m_animSkullGlow.onFinish = a =>
			{
				if (m_animSkullGlow != null)
				{
					m_animSkullGlow.Hide();
					AddTimer(Randomizer.Int(5, 10), t =>
					{
						PlayRandomAnimSkullGlow();
					});
				}
			};
		}
	}
}
