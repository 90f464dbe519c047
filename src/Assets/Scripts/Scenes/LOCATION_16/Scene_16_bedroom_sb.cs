/*
 * Drives a bedroom scene: Awake registers exits, zoom links and tips and hides state-dependent
 * layers, and Start adds the rope-with-hook task. ValidateLayers, called from Start and after
 * every zoom closes, shows or hides layers from GameState flags and fires one-time events such as
 * the door opening and the telescope zoom. A frog can be clicked to replay its jump animation, and
 * decorative sprites loop on random timers.
 */
using System;
using MelsaZa;
using UnityEngine;
using System.Collections.Generic;

public class Scene_16_bedroom_sb : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyRopeWithHook;
    [SerializeField]
    private ActiveZone m_zonePushFrog;
    [SerializeField]
    private ActiveZone m_zoneTipFrog;
    [SerializeField]
    private ActiveZone m_zoneZoomBedMoon;
    [SerializeField]
    private ActiveZone m_zoneZoomClavecin;
    [SerializeField]
    private ActiveZone m_zoneZoomDoor;
    [SerializeField]
    private ActiveZone m_zoneZoomInPedestal;
    [SerializeField]
    private ActiveZone m_zoneZoomTelescope;
    
    [SerializeField]
    private Sprite m_layerCoverClose;
    [SerializeField]
    private Sprite m_layerCoverOpen;
    [SerializeField]
    private Sprite m_layerGoldFigure;
    [SerializeField]
    private Sprite m_layerLenses;
    [SerializeField]
    private Sprite m_layerMusic;
    [SerializeField]
    private Sprite m_layerPaperOnDoor;
    [SerializeField]
    private Sprite m_layerRopeOnBed;
    [SerializeField]
    private Sprite m_layerRopeOnDoor;

    [SerializeField]
    private CompositionSequence m_animationOpenDoor;
    [SerializeField]
    private CompositionSequence m_animationPedestalFire;

    /// <summary>
    /// Each sprite runs its own show/play/hide loop, started once in Awake.
    /// </summary>
    [SerializeField]
    private List<Sprite> m_animRandom;
    
    [SerializeField]
    private UnityEngine.Animator m_animatorFrog;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise ("16/16_idle");

        // Used as the return target, matching the back portal created on the next line.
        m_returnLocationID = "14_tower_sb";
        CreateLevelLink("portal_back", "14_tower_sb", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomBedMoon, "16_zoom_bed_moon");
        CreateZoomLink(m_zoneZoomClavecin, "16_zoom_clavecin");
        CreateZoomLink(m_zoneZoomDoor, "16_zoom_door");
        CreateZoomLink(m_zoneZoomInPedestal, "16_zoom_in_pedestal");
        CreateZoomLink(m_zoneZoomTelescope, "16_zoom_telescope");
        ShowTipOnClick(m_zoneApplyRopeWithHook, "16_no_rope_with_hook_1", "16_no_rope_with_hook_2", "16_no_rope_with_hook_3");
        ShowTipOnClick(m_zoneTipFrog, "16_tip_frog_1", "16_tip_frog_2");

        // These zones appear only later: the frog and bed zones after the rope task, and the
        // pedestal zone after the door opens.
        m_zonePushFrog.Hide();
        m_zoneZoomBedMoon.Hide();
        m_zoneZoomInPedestal.Hide();
        m_zonePushFrog.cursor = Cursor.Type.HandAnimated;
        m_zonePushFrog.onMouseClick = OnPushFrogClick;

        m_layerCoverOpen.Hide();
        m_layerGoldFigure.Hide();
        m_layerLenses.Hide();
        m_layerMusic.Hide();
        m_layerPaperOnDoor.Hide();
        m_layerRopeOnBed.Hide();
        m_layerRopeOnDoor.Hide();

        m_animationOpenDoor.Stop();
        m_animationPedestalFire.StopAndHide();
        
        // The frog idle sound loops until PlayAnimFrogJump swaps it for the jump sound.
        PlayRandomAnimations();

        PlaySound ("16/16_frog_idle", true);
    }

    public override void Start()
    {
        base.Start();
        UnlockMusic("hero");
        PlayMusic("hero");

        // The first-visit tip is shown once, guarded by its own flag.
        if(!GameState.Has("16_first_in"))
        {
            GameState.Set("16_first_in", true);
            ShowTip("16_first_in");
        }

        // When the task is fresh, the callback plays the apply sound and the frog jump before
        // showing the push zone. When task.complete is already set, it just restores the finished
        // layout.
        AddApplyToolTask ("16_rope_with_hook", m_zoneApplyRopeWithHook, task => {

            m_zoneApplyRopeWithHook.Hide();
            m_zoneTipFrog.Hide();
            m_zoneZoomBedMoon.Show();
            m_layerRopeOnBed.Show();

            if (!task.complete) {
                PlaySound ("16/16_apply_rope_with_hook", false);
                PlayAnimFrogJump (()=> {
                    m_zonePushFrog.Show ();
                });
            } else {
                m_zonePushFrog.Show ();
            }
        }, Cursor.Type.Apply, false);

        ValidateLayers();
    }

    public override void OnLeave()
    {
        LockMusic("hero");
        GameState.Set("16_leave_bedroom", true);
        base.OnLeave();
    }

    /// <summary>
    /// A plain "16_rope" on the hook zone gets its own tip and is dropped back to the inventory.
    /// Other wrong tools use the base handling.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        string activeTool = InventoryPanel.instance.activeTool.name;

        if(task.trigger == m_zoneApplyRopeWithHook && activeTool == "16_rope")
        {
            ShowTip("16_wrong_apply_rope");
            InventoryPanel.instance.DropActiveTool(true, true);
        }
        else
        {
            base.OnWrongTool(task);
        }
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
		// Zoom scenes change GameState, so layers are re-evaluated on every return.
		ValidateLayers();
    }

    /// <summary>
    /// Applies layers from flags in an order where later flags override earlier ones. Music shows
    /// after notes and hides once the crystal shows, the rope on the door hides once the hook is
    /// taken, and the paper and figure hide once the door opens.
    /// </summary>
    private void ValidateLayers()
    {
        if(GameState.Has("16_lenses_applied"))
        {
            m_layerLenses.Show();
        }

        // The follow-up flag makes the telescope zoom open automatically only once after its
        // minigame completes.
        if(GameState.Has("16_mg_telescope_sb_complete") && !GameState.Has ("16_load_zoom_telescope_after_mg")) {
            GameState.Set ("16_load_zoom_telescope_after_mg", true);
            OpenZoom ("16_zoom_telescope");
        }

        if(GameState.Has("16_open_clavecin"))
        {
            m_layerCoverClose.Hide();
            m_layerCoverOpen.Show();
        }

        if(GameState.Has("16_notes_applied"))
        {
            m_layerMusic.Show();
        }

        if(GameState.Has("16_clavecin_show_crystal")) {
            m_layerMusic.Hide();
        }

        if(GameState.Has("16_rope_applied"))
        {
            m_layerRopeOnDoor.Show();
        }

        if(GameState.Has("16_take_rope_with_hook"))
        {
            m_layerRopeOnDoor.Hide();
        }

        if(GameState.Has("16_star_map_applied"))
        {
            m_layerPaperOnDoor.Show();
        }

        if(GameState.Has("16_precious_figures_applied"))
        {
            m_layerGoldFigure.Show();
        }

        // The door animation plays only the first time, guarded by "16_door_opening". Later visits
        // rewind it straight to its resting frame and skip the sound.
        if(GameState.Has("16_door_open"))
        {
            m_layerPaperOnDoor.Hide();
            m_layerGoldFigure.Hide();

            if(!GameState.Has("16_door_opening"))
            {
                GameState.Set("16_door_opening", true);
                PlaySound("16/16_door_open", false);

                m_animationOpenDoor.Play();
                m_animationOpenDoor.onFinish = (CompositionSequence a) =>{
                    m_zoneZoomInPedestal.Show();
                    CheckChapterMinigames();
                };
            }
            else
            {
                // Without the animation, the pedestal zone shows unless
                // "16_zoom_in_pedestal_disabled" is set. The first-time path shows it from
                // onFinish without that check.
                m_animationOpenDoor.Rewind(false);
                m_animationOpenDoor.Rewind(true);
                if(!GameState.Has("16_zoom_in_pedestal_disabled"))
                {
                    m_zoneZoomInPedestal.Show();
                }
                CheckChapterMinigames();
            }
        }

        if(GameState.Has("16_show_fire"))
        {
            m_animationPedestalFire.ShowAndPlay();
        }

        // Once finished, the scene leaves immediately for another level.
        if(GameState.Has("16_finished"))
        {
            m_zoneZoomBedMoon.Hide();
            m_zonePushFrog.Hide();
            App.LoadLevel("04_first_floor_wh");
        }
   
    }

    /// <summary>
    /// Awards the pink frog achievement once, when the crystal has been shown and
    /// AtLeastOneSkipped(8, 16) returns false.
    /// </summary>
    private void CheckChapterMinigames()
    {
        if(!GameState.Has("16_check_chapter_minigames") && GameState.Has("16_clavecin_show_crystal") && !AtLeastOneSkipped(8, 16))
        {
            GameState.Set("16_check_chapter_minigames", true);
            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 4, null);
        }
    }


    /// <summary>
    /// The zone stays hidden for the whole jump, so clicks cannot stack animations. It returns when
    /// the jump callback fires.
    /// </summary>
    private void OnPushFrogClick(MouseResponder m)
    {
        m_zonePushFrog.Hide();
        PlayAnimFrogJump (()=> {
            m_zonePushFrog.Show ();
        });
        ShowTip ("16_tip_frog_rope_" + Randomizer.Int (1, 2));
    }

    /// <summary>
    /// Swaps the looping idle sound for the jump sound. After the 6.767 s jump it restores the idle
    /// loop, then calls onFinish.
    /// </summary>
    private void PlayAnimFrogJump (Action onFinish)
    {
        StopSound ("16/16_frog_idle");
        PlaySound ("16/16_frog_jump", false);
        PlayFrogAnimation(m_animatorFrog, "jump", 6.767f, ()=>{
            PlaySound ("16/16_frog_idle", true);
            if (onFinish != null)
                onFinish ();
        });
    }
    
    private void PlayRandomAnimations()
    {
        foreach (var s in m_animRandom) {
            RandomAnimation (s);
        }
    }

    /// <summary>
    /// Plays sp once, hides it, and starts the next run after a random 5–15 timer. Each loop is
    /// rescheduled from the finish callback, so the calls never nest on the stack.
    /// </summary>
    private void RandomAnimation (Sprite sp)
    {
        sp.Show ();
        sp.PlayAnimation (ChangeType.StartToEnd).onFinish = ()=>{
            sp.Hide ();
            AddTimer (Randomizer.Int (5, 15), t => {
                RandomAnimation (sp);
            });
        };
    }
}
