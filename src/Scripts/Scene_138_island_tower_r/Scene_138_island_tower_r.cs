/*
 * Drives the island tower location, whose layers, frog and exits follow GameState flags set here,
 * in its zooms and in other scenes. Awake builds the navigation and zoom links and hides the
 * optional layers. Start removes or shows the frog, registers the push-frog trigger and calls
 * ValidateLayers. ValidateLayers also reruns whenever a zoom closes, so changes made inside a zoom
 * appear at once. The frog is clickable for a tip, then pushable into the alcove once the
 * chameleon puzzle is solved and the basket pushed, then waits at the door, and finally leaves
 * when the door lock opens, revealing the tower portal.
 */
using UnityEngine;

public class Scene_138_island_tower_r : QuestScene 
{
	[SerializeField] ActiveZone m_portalForwardTower;
	[SerializeField] ActiveZone m_zoneClickFrog;
	[SerializeField] ActiveZone m_zonePushFrog;
	[SerializeField] ActiveZone m_zoneZoomAlcove;
	[SerializeField] ActiveZone m_zoneZoomDoor;
	[SerializeField] ActiveZone m_zoneZoomFountain;
	[SerializeField] ActiveZone m_zoneZoomOsierTree;
	[SerializeField] Sprite m_layerBasket;
	[SerializeField] Sprite m_layerChameleon;
	[SerializeField] Sprite m_layerDolphinStatue;
	[SerializeField] Sprite m_layerDoorOpen;
	[SerializeField] Sprite m_layerFountain;
	[SerializeField] GameContainer m_layerHook;
	[SerializeField] Sprite m_layerPlant;
	[SerializeField] Sprite m_layerValve;
	[SerializeField] Sprite m_layerVegetableChip;
	[SerializeField] Sprite m_layerWoodenHandle;
	[SerializeField] CompositionSequence m_animationFountain;
	[SerializeField] UnityEngine.Animator m_animatorFrog;
	[SerializeField] UnityEngine.Animator m_animatorFrogShadow;

	public override void Awake ()
	{
		base.Awake ();
		
		AddMiniQuest();
		AudioSystem.PlayInternoise("138/138_idle");
		m_returnLocationID = "136_volcanic_island_r";
		
		CreateLevelLink("portal_back", "136_volcanic_island_r", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardTower, "139_tower_r", Cursor.Type.MoveUp);
		CreateZoomLink(m_zoneZoomAlcove, "138_zoom_alcove");
		CreateZoomLink(m_zoneZoomDoor, "138_zoom_door");
		CreateZoomLink(m_zoneZoomFountain, "138_zoom_fountain");
		CreateZoomLink(m_zoneZoomOsierTree, "138_zoom_osier_tree");
		
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;
		
		m_portalForwardTower.Hide();
		m_zonePushFrog.Hide();
		
		m_layerBasket.Hide();
		m_layerDolphinStatue.Hide();
		m_layerDoorOpen.Hide();
		m_layerHook.Hide();
		m_layerValve.Hide();
		m_layerVegetableChip.Hide();
		m_animationFountain.StopAndHide();
	}

	public override void Start ()
	{
		base.Start ();

		ValidateFrogVisible();

		// On the first trigger, the frog's exit is recorded and played with input blocked for 7.7
		// s before the frog is hidden and its shadow destroyed. For an already completed task,
		// both are removed at once.
		AddTriggerTask(m_zonePushFrog, delegate (Task task) {
			m_zonePushFrog.Hide();
			
			if (!task.complete)
			{
				GameState.Set ("138_frog_help_alcove", true);
				GameState.Set ("138_mq_frog_help", true);
				
				StopSound("138/138_frog_idle");
				PlaySound("138/138_frog_exit");
				
				PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 8.12f);
				m_inputBlocker.Show();
				
				AddTimer(7.7f, delegate {
					m_animatorFrog.gameObject.SetActive(false);
					Object.Destroy(m_animatorFrogShadow.gameObject);
					
					m_inputBlocker.Hide();
				});
			}
			else
			{
				m_animatorFrog.gameObject.SetActive(false);
				Object.Destroy(m_animatorFrogShadow.gameObject);
			}
		}, Cursor.Type.HandAnimated);
		
		ValidateLayers();
	}

	public override void OnLeave ()
	{
		// Recorded before the base leave logic runs.
		GameState.Set ("138_leave_island_tower", true);
		
		base.OnLeave();
	}

	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// Reapplied because a zoom can set flags such as the taken chameleon or the applied
		// dolphin statue.
		ValidateLayers();
	}

	void ValidateLayers ()
	{
		if (GameState.Has("138_take_chameleon"))
		{
			m_layerChameleon.Hide();
		}
		
		if (GameState.Has("138_dolphin_statue_applied"))
		{
			m_layerDolphinStatue.Show();
			m_layerValve.Show();
		}
		
		if (GameState.Has("138_push_wheel"))
		{
			m_layerFountain.Hide();
			m_layerPlant.Hide();
			
			m_layerVegetableChip.Show();
			m_animationFountain.ShowAndPlay();
		}
		
		if (GameState.Has("138_take_vegetable_chip"))
		{
			m_layerVegetableChip.Hide();
		}
		
		if (GameState.Has("138_take_wooden_handle"))
		{
			m_layerWoodenHandle.Hide();
		}
		
		// The frog can be pushed only when the chameleon puzzle here and the basket push in scene
		// 136 are both done, and only until it has helped in the alcove.
		if (GameState.Has("138_chameleon_resolve") && GameState.Has("136_push_basket"))
		{
			m_zoneClickFrog.Hide();
			
			if (!GameState.Has("138_frog_help_alcove"))
			{
				m_zonePushFrog.Show();
			}
		}
		
		// The null check skips this when the frog was already destroyed, for example by
		// ValidateFrogVisible.
		if (GameState.Has("137_take_part_of_puzzle") && m_animatorFrog != null)
		{
			m_animatorFrog.gameObject.SetActive(true);
			m_animatorFrog.transform.position = new Vector3(943, 780, -170);
			m_animatorFrog.transform.eulerAngles = new Vector3(10, 180, 0);
			m_animatorFrog.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			
			m_animatorFrog.SetFloat("states", 1);
			
			if (!GameState.Has("138_door_lock_open"))
			{
				PlaySound("138/138_frog_idle_door", true);
			}
		}
		
		// The door flag is set at once so another ValidateLayers call during the 1 s delay does
		// not restart the exit. Later visits take the else branch and show the open door and
		// portal directly.
		if (GameState.Has("138_door_lock_open"))
		{
			if (!GameState.Has("138_door_open"))
			{
				GameState.Set("138_door_open", true);
				
				AddTimer(1f, delegate (Timer t) {
					m_layerDoorOpen.Show();
					StopSound("138/138_frog_idle_door");
					PlaySoundFrom("138/138_frog_getout", 2.3f);
					
					PlayFrogAnimation(m_animatorFrog, "getout", 2.88f, () => {
						Object.Destroy(m_animatorFrog.gameObject);
						m_portalForwardTower.Show();
					});
				});
			}
			else
			{
				if (m_animatorFrog != null)
				{
					Object.Destroy(m_animatorFrog.gameObject);
				}
				
				m_layerDoorOpen.Show();
				m_portalForwardTower.Show();
			}
		}
	}

	void ValidateFrogVisible ()
	{
		// Without the basket pushed in scene 136, the frog, its shadow and its click zone are
		// removed and nothing else is shown.
		if (!GameState.Has("136_push_basket"))
		{
			Object.Destroy(m_animatorFrog.gameObject);
			Object.Destroy(m_animatorFrogShadow.gameObject);
			m_zoneClickFrog.Hide();
			
			return;
		}
		
		m_layerBasket.Show();
		m_layerHook.Show();
		
		if (! GameState.Has("138_frog_help_alcove"))
		{
			PlaySound("138/138_frog_idle", true);
		}
		
		if (GameState.Has("138_chameleon_resolve"))
		{
			m_zoneClickFrog.Hide();
			m_zonePushFrog.Show();
		}
		
		// Runs on each visit where the frog is present.
		AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.yellow, 5);
	}

	/// <summary>
	/// The click zone is hidden during the 4.96 s animation. It returns only until the chameleon
	/// puzzle is solved, and the idle loop resumes only if the frog has not yet helped.
	/// </summary>
	void OnClickFrog (MouseResponder m)
	{
		m_zoneClickFrog.Hide();
		
		StopSound("138/138_frog_idle");
		PlaySound("138/138_frog_click");
		
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 4.96f, () => {
			if (! GameState.Has("138_frog_help_alcove"))
			{
				PlaySound("138/138_frog_idle", true);
			}
			
			if (! GameState.Has("138_chameleon_resolve"))
			{
				m_zoneClickFrog.Show();
			}
		});
		
		ShowTip("138_tip_frog");
	}
	
	/// <summary>
	/// Registers the push-frog zone as a mini-quest hint keyed by 138_mq_can_push_frog, and resets
	/// that flag to false if it was set.
	/// </summary>
	void AddMiniQuest ()
	{
		GlobalHint.RegisterMiniQuestInfo(this.name, m_zonePushFrog.name, "138_mq_can_push_frog");
		
		if ((bool)GameState.Get("138_mq_can_push_frog", false))
		{
			GameState.Set("138_mq_can_push_frog", false);
		}
	}
}
