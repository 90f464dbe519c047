/*
 * Catapult zoom where the pink frog is loaded and launched. The net must be applied before the
 * umbrella zone appears; the umbrella makes the frog jump on, and the lever fires the catapult and
 * disables the zoom. An empty-handed click on the net or umbrella zone plays a frog animation. The
 * two flags and m_frogAction make the umbrella jump wait for such an animation.
 */
using UnityEngine;

public class Scene_08_zoom_catapult : ZoomSceneBig
{
	[SerializeField] private ActiveZone m_zoneApplyNet;
	[SerializeField] private ActiveZone m_zoneApplyUmbrella;
	[SerializeField] private ActiveZone m_zonePushFrog;
	[SerializeField] private ActiveZone m_zonePushLever;
	[SerializeField] private ActiveZone m_zoneTakeArrow;
	[SerializeField] private Sprite m_layerArrow;
	[SerializeField] private Sprite m_layerNet;
	[SerializeField] private Sprite m_layerUmbrella;
	[SerializeField] private CompositionSequence m_layerCatapult;
	[SerializeField] private CompositionSequence m_animationCatapultAction;
	[SerializeField] private CompositionSequence m_animationNetBroken;
	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;

	/// <summary>
	/// This is the jump sequence deferred while a show or parawyt animation runs. That animation's
	/// finish callback runs it instead of resuming the catapult loop.
	/// </summary>
	private Action m_frogAction;
	
	/// <summary>
	/// True while the matching click animation plays. It stops that animation from restarting and
	/// tells the umbrella handler to defer the jump.
	/// </summary>
	private bool m_showFrogNetAnim;
	private bool m_showFrogUmbrellaAnim;
	
	public override void Awake()
	{
		base.Awake();
		
		PlaySound("08/08_frog_catapult", true);

		ShowTipOnClick(m_zoneApplyNet, "08_no_net");
		ShowTipOnClick(m_zoneApplyUmbrella, "08_no_umbrella");
		
		m_zoneApplyUmbrella.Hide();
		m_zonePushFrog.Hide();
		m_zonePushLever.Hide();

		m_zoneApplyNet.onMouseClick += OnZoneApplyNetClick;
		m_zoneApplyUmbrella.onMouseClick += OnZoneApplyUmbrellaClick;
		
		m_zonePushFrog.cursor = Cursor.Type.HandAnimated;
		m_zonePushFrog.onMouseClick = OnPushFrogClick;
		
		m_layerNet.Hide();
		m_layerUmbrella.Hide();
		m_animationCatapultAction.Stop();
	}

	public override void Start()
	{
		base.Start();
		
		AddFindToolTask("08_arrow#1",
			m_layerArrow.gameObject,
			m_zoneTakeArrow,
			task =>
			{
				// The flag lets the main castle screen hide its catapult arrow layer.
				if (!task.complete) GameState.Set("08_take_arrow_catapult", true);
			});
		
		AddApplyToolTask("08_net",
					m_zoneApplyNet, 
					task =>
					  {
					      // Applying the net reveals the umbrella zone, so the umbrella cannot be
					      // applied first.
					      m_zoneApplyNet.Hide();
						  m_zoneApplyUmbrella.Show();
						  m_animationNetBroken.StopAndHide();
						
						  m_layerNet.Show();
						
						  if (!task.complete)
						  {
						  	  GameState.Set("08_net_applied", true);
						  }
					  }, Cursor.Type.Apply, false);
		
		AddApplyToolTask("09_umbrella",
					m_zoneApplyUmbrella, 
					task =>
					  {
					      m_zoneApplyUmbrella.Hide();
						  
						  m_layerUmbrella.Show();
						  
						  if (!task.complete)
						  {
						  	  GameState.Set("08_umbrella_applied", true);
						  	  PlaySound("08/08_apply_umbrella", false);
							  
							  // If a frog click animation is still running, the jump is stored in
							  // m_frogAction, and the input blocker stays up until the jump ends.
							  // The push zones are shown right away.
							  if (m_showFrogUmbrellaAnim || m_showFrogNetAnim)
							  {
							  	  m_zonePushFrog.Show();
								  m_zonePushLever.Show();
								  m_inputBlocker.Show();
								  
								  m_frogAction = () =>
												{
													  PlaySound("08/08_frog_jump", false);
													  // At 1.6 s the animator's idle float is set, and at
													  // 2.4 s the shadow object is destroyed, both within
													  // the 3.2 s jump.
													  AddTimer(1.6f, t => m_animatorFrog.SetFloat("idle", 1f));
													  AddTimer(2.4f, t2 => Destroy(m_animatorFrogShadow.gameObject));

													  PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 3.2f, 
														() =>
														{
															PlaySound("08/08_frog_catapult", true);
															m_inputBlocker.Hide();
															ShowTip("08_after_catapult_done");
														});
												};
							  }
							  else
							  {
							  	  // With no animation running, the loop stops and the frog jumps
							  	  // now; the push zones appear only after the jump finishes.
							  	  StopSound("08/08_frog_catapult");
							  	  PlaySound("08/08_frog_jump", false);
							  	  AddTimer(1.6f, t => m_animatorFrog.SetFloat("idle", 1f));
							  	  AddTimer(2.4f, t2 => Destroy(m_animatorFrogShadow.gameObject));
							  	  
							  	  PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 3.2f, 
								    () =>
								    {
								 	    PlaySound("08/08_frog_catapult", true);
									    m_zonePushFrog.Show();
									    m_zonePushLever.Show();
								 	    ShowTip("08_after_catapult_done");
								    });
							  }
						  }
						  else
						  {
						  	  m_animatorFrog.SetFloat("idle", 1f);
							  Destroy(m_animatorFrogShadow.gameObject);
						  	  
						  	  m_zonePushFrog.Show();
							  m_zonePushLever.Show();
						  }
					  }, Cursor.Type.Apply, false);
		
		AddTriggerTask(m_zonePushLever,
					task =>
					{
						m_zonePushLever.Hide();
						m_zonePushFrog.Hide();
						StopSound("08/08_frog_catapult");
						
						if (!task.complete)
						{
							GameState.Set("08_push_catapult_lever", true);
							PlaySound("08/08_catapult_fire", false);
							
							// Reparenting the frog under the catapult layer makes it move with the
							// catapult during the firing animation. The zoom disables itself once
							// that animation's duration has passed.
							m_animatorFrog.transform.parent = m_layerCatapult.transform;
							m_animationCatapultAction.Play();
							
							DisableAt(m_animationCatapultAction.duration);
						}
						else
						{
							Destroy(m_animatorFrog.gameObject);
							m_animationCatapultAction.Rewind(true);
							
							Disable();
						}
					},
					Cursor.Type.HandAnimated);
	}
	
	/// <summary>
	/// The push zone is hidden during the 2.667 s sit animation. It returns afterwards only if the
	/// lever has not been pushed, so the frog cannot be poked after firing.
	/// </summary>
	private void OnPushFrogClick(MouseResponder m)
	{
		m_zonePushFrog.Hide();
		ShowTip("08_after_catapult_done");
		StopSound("08/08_frog_catapult");
		PlaySound("08/08_frog_sit", false);
		PlayFrogAnimation(m_animatorFrog, "sit", 2.667f, () => 
						{
							if (!GameState.Has("08_push_catapult_lever"))
							{
								m_zonePushFrog.Show();
								PlaySound("08/08_frog_catapult", true);
							}
						});
	}
	
	private void OnZoneApplyNetClick(MouseResponder m)
	{
		// Reacts only to an empty-handed click, and not while its own animation runs. The end
		// callback clears the flag, then either runs a pending jump or restarts the catapult loop.
		if (InventoryPanel.instance.activeTool == null && !m_showFrogNetAnim)
		{
			m_showFrogNetAnim = true;
			StopSound("08/08_frog_catapult");
			PlaySound("08/08_frog_show", false);
			PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "show", 5.167f, 
								() => 
								{
									m_showFrogNetAnim = false;
									
									if (m_frogAction != null) m_frogAction();
									else PlaySound("08/08_frog_catapult", true);
								});
		}
	}
	
	private void OnZoneApplyUmbrellaClick(MouseResponder m)
	{
		if (InventoryPanel.instance.activeTool == null && !m_showFrogUmbrellaAnim)
		{
			m_showFrogUmbrellaAnim = true;
			StopSound("08/08_frog_catapult");
			PlaySound("08/08_frog_parawyt", false);
			PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "parawyt", 8.3f, 
								() => 
								{
									m_showFrogUmbrellaAnim = false;
									
									if (m_frogAction != null) m_frogAction();
									else PlaySound("08/08_frog_catapult", true);
								});
		}
	}
}
