/*
 * Runs a cave hub with two fire vents and a witch zoom that yields a puzzle part. Each vent is
 * locked by a key zoom and cleared by a minigame. Awake hides everything that is reachable only
 * later and starts a fire loop for each vent whose minigame is not done. ValidateLayers reapplies
 * all GameState flags in Start and again whenever a zoom closes, so the scene catches up with
 * progress made inside zooms. Effects such as the smoke bursts and the first-visit tip are guarded
 * by their own flags, so repeated validation plays each of them once.
 */
using UnityEngine;

public class Scene_137_fiery_cave_r : QuestScene 
{
    [SerializeField]
    private ActiveZone m_portalMgDrops;
    [SerializeField]
    private ActiveZone m_portalMgSnowflakes;
    [SerializeField]
    private ActiveZone m_zoneFindChameleon;
    [SerializeField]
    private ActiveZone m_zoneTipSnowflake;
    [SerializeField]
    private ActiveZone m_zoneTipWitch;
    [SerializeField]
    private ActiveZone m_zoneZoomSnowflakeKey;
    [SerializeField]
    private ActiveZone m_zoneZoomWaterDropKey;
    [SerializeField]
    private ActiveZone m_zoneZoomWitch;
    [SerializeField]
    private Sprite m_layerChameleon;
    [SerializeField]
    private Sprite m_layerCloseLeft;
    [SerializeField]
    private Sprite m_layerCloseRight;
    [SerializeField]
    private System.Collections.Generic.List<Sprite> m_layerFrog;
    [SerializeField]
    private Sprite m_layerOpenLeft;
    [SerializeField]
    private Sprite m_layerOpenRight;
    [SerializeField]
    private Sprite m_layerPartOfPuzzle;
    [SerializeField]
    private CompositionSequence m_animationBall;
    [SerializeField]
    private CompositionSequence m_animationFireLeft;
    [SerializeField]
    private CompositionSequence m_animationFireRight;
    [SerializeField]
    private CompositionSequence m_animationSmokeLeft;
    [SerializeField]
    private CompositionSequence m_animationSmokeRight;
    [SerializeField]
    private ZonalContainer m_particlesWitch;

	public override void Awake()
	{
		base.Awake();

		AudioSystem.PlayInternoise("137/137_idle");

		// The return location is the volcanic island, the same target as the back portal.
		m_returnLocationID = "136_volcanic_island_r";

		CreateLevelLink("portal_back", "136_volcanic_island_r", Cursor.Type.MoveDown);

		CreateMGLink(m_portalMgDrops, "137_mg_drops", Cursor.Type.Zoom);
		CreateMGLink(m_portalMgSnowflakes, "137_mg_snowflakes", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomSnowflakeKey, "137_zoom_snowflake_key");
		CreateZoomLink(m_zoneZoomWaterDropKey, "137_zoom_water_drop_key");
		CreateLevelLink(m_zoneZoomWitch, "137_zoom_witch", Cursor.Type.Zoom);

		ShowTipOnClick(m_zoneTipSnowflake, "137_tip_snowflake");
        ShowTipOnClick(m_zoneTipWitch, "137_tip_witch_1", "137_tip_witch_2");

		m_portalMgDrops.Hide();
		m_portalMgSnowflakes.Hide();

		m_zoneZoomSnowflakeKey.Hide();
		m_zoneZoomWitch.Hide();

		m_layerOpenLeft.Hide();
		m_layerOpenRight.Hide();

		m_layerPartOfPuzzle.Hide();

		m_animationSmokeLeft.StopAndHide();
		m_animationSmokeRight.StopAndHide();

        // Frog sprites whose 137_frog_done_ flag for their index is absent are hidden. The witch
        // zoom sets those flags as parts are inserted.
        ValidateFrogVisible();

        if (!GameState.Has("137_mg_drops_complete"))
        {
            PlaySound("137/137_fire_right", true);
        }

        if (!GameState.Has("137_mg_snowflakes_complete"))
        {
            PlaySound("137/137_fire_left", true);
        }
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("136_chameleon#3", m_layerChameleon.gameObject, m_zoneFindChameleon, delegate(Task task)
		{
		});

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	//+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

	private void ValidateLayers()
	{
        // The first-visit flag is set before the achievement call, so the achievement and its tip
        // run on the first validation only.
        if (!GameState.Has("137_first_in"))
        {
            GameState.Set("137_first_in", true);
            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.witch, 0, delegate
            {
                ShowTip("137_first_in");    
            });
        }

		// открыли замок правого жерла	
		if(GameState.Has("137_drops_key_applied"))
		{
			// The blocks run in progress order, and a later flag overrides what an earlier block
			// showed. For example, once both the key is applied and the drops minigame is
			// complete, the drops portal is shown here and then hidden again below.
			m_zoneZoomWaterDropKey.Hide();
			m_portalMgDrops.Show();
			m_layerCloseRight.Hide();
			m_layerOpenRight.Show();
		}

		// пройдена мини-игра с каплями
		if(GameState.Has("137_mg_drops_complete"))
		{
			m_portalMgDrops.Hide();
			m_zoneTipSnowflake.Hide();
			m_zoneZoomSnowflakeKey.Show();
			m_animationFireRight.StopAndHide();
			StopSound("137/137_fire_right");

			// Smoke plays only the first time the completed state is seen; later validations just
			// keep the fire hidden.
			if(!GameState.Has("137_no_fire_right"))
			{
				GameState.Set("137_no_fire_right", true);
				m_animationSmokeRight.ShowAndPlay();
				m_animationSmokeRight.onFinish = delegate(CompositionSequence a)
				{
					m_animationSmokeRight.Hide();
				};
				ShowTip("137_no_fire_right");
			}
		}

		// открыли замок левого жерла	
		if(GameState.Has("137_snowflake_key_applied"))
		{
			m_zoneZoomSnowflakeKey.Hide();
			m_portalMgSnowflakes.Show();
			m_layerCloseLeft.Hide();
			m_layerOpenLeft.Show();
		}

		// пройдена мини-игра со снежинками
		if(GameState.Has("137_mg_snowflakes_complete"))
		{
			m_portalMgSnowflakes.Hide();
			m_zoneTipWitch.Hide();
			m_zoneZoomWitch.Show();
			m_animationFireLeft.StopAndHide();
			StopSound("137/137_fire_left");

			if(!GameState.Has("137_no_fire_left"))
			{
				GameState.Set("137_no_fire_left", true);
				m_animationSmokeLeft.ShowAndPlay();
				m_animationSmokeLeft.onFinish = delegate(CompositionSequence a)
				{
					m_animationSmokeLeft.Hide();
				};
				ShowTip("137_no_fire_left");
			}
		}

		// пройдена сцена с ведьмой
		if(GameState.Has("137_zoom_witch_ho_complete"))
		{
			m_animationBall.StopAndHide();
			m_layerPartOfPuzzle.Show();
		}

		// взят предмет puzzle
		if(GameState.Has("137_take_part_of_puzzle"))
		{
			m_zoneZoomWitch.Hide();
			m_layerPartOfPuzzle.Hide();

            // This runs on every validation once the puzzle part has been taken.
            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.witch, 2, null);
		}		

		// партиклы Witch
		if(m_particlesWitch != null)
		{
			// если партиклы показываются, но не нужны
			if(!GameState.Has("137_mg_snowflakes_complete") || GameState.Has("137_zoom_witch_ho_complete"))
			{
				// The particles survive only between finishing the snowflake minigame and
				// finishing the witch scene. The field is nulled after Destroy so that later
				// validations skip this block.
				Destroy(m_particlesWitch.gameObject);
				m_particlesWitch = null;
			}
		}
	}

	private void ValidateFrogVisible()
	{
		for(int i = 0; i < m_layerFrog.Count; i++)
		{
			// Frogs are matched to done flags by list index, and null entries are skipped.
			if(m_layerFrog[i] != null && !GameState.Has("137_frog_done_" + i))
			{
				m_layerFrog[i].Hide();
			}
		}
	}
}
