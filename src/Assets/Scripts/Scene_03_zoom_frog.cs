/*
 * Runs the close-up of the frog. Once the teeth minigame is complete, the closed-hands layers are
 * swapped for open ones and the diamond zone is enabled. Applying the diamond sets the flag that
 * the statue scene reads, plays the apply animation, flies the diamond to the inventory panel and
 * disables the zoom. Clicking the frog shows a hint and plays one of three random reactions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_03_zoom_frog : ZoomSceneWide {

	[SerializeField] private ActiveZone m_zoneApplyDiamond;	
	[SerializeField] private ActiveZone m_zoneTipFrog;	
	[SerializeField] private GameContainer m_layerHandsClose;
	[SerializeField] private GameContainer m_layerHandsOpen;
	[SerializeField] private Sprite m_layerLightHandsClose;
	[SerializeField] private Sprite m_layerLightHandsOpen;

	[SerializeField] private CompositionSequence m_animationApplyDiamond;
	[SerializeField] private CompositionSequence m_layerDiamond;
	[SerializeField] private List<CompositionSequence> m_animRandom;

	[SerializeField] private UnityEngine.Animator m_animatorFrog;


	public override void Awake() {
		base.Awake();
		AddMiniQuest();
		PlaySound("03/03_frog_idle",true);
		ShowTipOnClick(m_zoneApplyDiamond, "03_no_diamond");	
		m_zoneTipFrog.cursor = Cursor.Type.Zoom;
		m_zoneTipFrog.onMouseClick = OnTipFrogClick;
		m_zoneApplyDiamond.Hide();
		// This handler is added with += beside the tip handler from ShowTipOnClick and makes the
		// frog react only when no tool is held.
		m_zoneApplyDiamond.onMouseClick += OnApplyDiamonClick;		
		m_layerHandsOpen.Hide();
		m_layerLightHandsOpen.Hide();		
		m_animationApplyDiamond.Stop();
		m_layerDiamond.Hide();
		PlayRandomAnimations(m_animRandom, new Vector2(10,15));
	}
	
	public override void Start() {
		base.Start();
		if (GameState.Has("03_mg_teeth_statue_wh_complete"))
		{
			m_zoneTipFrog.Hide();
			m_zoneApplyDiamond.Show();
			m_layerHandsClose.Hide();
			m_layerHandsOpen.Show();
			m_layerLightHandsClose.Hide();
			m_layerLightHandsOpen.Show();
		}

		AddApplyToolTask("02_diamond", m_zoneApplyDiamond, (task) =>
        {
            m_zoneApplyDiamond.Hide();
            if (!task.complete)
            {
				GameState.Set("03_diamond_applied", true);
                AddTimer(0.05f, (t) =>
                {
                    Tools.Get("02_diamond").state = 1;
                });
				m_layerDiamond.Show();
                PlaySound("03/03_apply_diamond");
				m_animationApplyDiamond.Play();
				m_animationApplyDiamond.onFinish = (a) => {
					m_layerDiamond.Show();
					ToolFoundScreen.FlyToPanel(m_layerDiamond, tfs =>
					{
						InventoryPanel.Reload(true);
					});
				};				
				StopSound("03/03_frog_idle");
				PlaySound("03/03_frog_actient");
				m_animatorFrog.SetBool("actient", true);
				// The zoom disables itself once the apply animation's duration has passed; when
				// the task was already complete it is disabled at once.
				DisableAt(m_animationApplyDiamond.duration);
            }
            else
            {				
				Disable();
            }
        }, Cursor.Type.Apply, false);		
	}

	void AddMiniQuest()
	{
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyDiamond.name, "03_mq_can_apply_diamond", true);
        if ((bool)GameState.Get("03_mq_can_apply_diamond", false))
        {
            GameState.Set("03_mq_can_apply_diamond", false);
        }
	}

	void OnTipFrogClick(MouseResponder m)
	{
		if (InventoryPanel.instance.activeTool != null)
		{
			// With a tool held only the diamond gets a tip; any other tool shows nothing, but the
			// frog still reacts.
			if (InventoryPanel.instance.activeTool.name ==	"02_diamond")
				ShowTip("03_diamond_hands");
		}
		else
		{
			ShowTip("03_zoom_frog_hands_" + Randomizer.Int(1,2));
		}
		RandomAnimFrog(m);
	}

	void OnApplyDiamonClick(MouseResponder m)
	{
		if (InventoryPanel.instance.activeTool == null)
		{
			RandomAnimFrog(null);
		}
	}

	void RandomAnimFrog(MouseResponder m)
	{
		// The clicked zone ignores the mouse until the reaction ends, so repeated clicks can't
		// restart it.
		if (m != null)
			m.ignoreMouse = true;
		float time  = 0;
		// Each clip number maps to its length; for example, 2 plays sound 03_frog_click_2 and
		// animation click2 for 2 s. A number outside the cases would leave time at 0.
		int num = Randomizer.Int(1,3);
		switch (num)
		{
			case 1: time = 3.5f; break;
			case 2: time = 2; break;
			case 3: time = 3.333f; break;
		}
		StopSound("03/03_frog_idle");
		PlaySound("03/03_frog_click_" + num);
		PlayFrogAnimation(m_animatorFrog, "click" + num, time, () => {
			PlaySound("03/03_frog_idle", true);
			if (m != null)
				m.ignoreMouse = false;
		});
	}

}
