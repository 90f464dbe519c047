/*
 * Runs a kitchen room of the quest. Awake wires the exits, zoom links and tips, and hides the
 * zones that later steps reveal. Start then registers a chain of tasks, each revealing the next
 * zone: hairpin, then hatch, then crank, then sugar, with the scoops giving flour on their own. A
 * frog, drawn by one animator for its body and one for its shadow, loops idle and expression
 * animations, reacts to clicks and jumps once after the shortcakes are taken. GameState flags
 * decide the frog's fate and which sprites show, and ValidateLayers runs again after every zoom
 * closes so that flags set inside a zoom show up in the room.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_142_kitchen_r : QuestScene
{
    [SerializeField] private ActiveZone m_zoneApplyHairpin;
    [SerializeField] private ActiveZone m_zoneApplyScoops;
    [SerializeField] private ActiveZone m_zoneClickFrog;
    [SerializeField] private ActiveZone m_zoneOpenHatch;
    [SerializeField] private ActiveZone m_zoneTakeCrank;
    [SerializeField] private ActiveZone m_zoneTakeMopStick;
    [SerializeField] private ActiveZone m_zoneTakeSugar;
    [SerializeField] private ActiveZone m_zoneZoomBox;
    [SerializeField] private ActiveZone m_zoneZoomCooker;
    [SerializeField] private ActiveZone m_zoneZoomFurnace;

    [SerializeField] private Sprite m_layerButter;
    [SerializeField] private Sprite m_layerCoverClose;
    [SerializeField] private Sprite m_layerCoverOpen;
    [SerializeField] private Sprite m_layerCow;
    [SerializeField] private Sprite m_layerCrank;
    [SerializeField] private Sprite m_layerFurnaceClose;
    [SerializeField] private Sprite m_layerMilk;
    [SerializeField] private Sprite m_layerMopStick;

    [SerializeField] private CompositionSequence m_animationApplyHairpin;
    [SerializeField] private CompositionSequence m_animationApplyScoops;
    [SerializeField] private CompositionSequence m_animationOpenHatch;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    [SerializeField] private UnityEngine.Animator m_animatorFrog;
    [SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
    [SerializeField] private List<Light> m_lightFrog;

    /// <summary>
    /// Holds the pending timer for the frog's next expression animation so a click can push it
    /// back; it is set to null once the timer fires.
    /// </summary>
    private Timer m_frogTimer;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("142/142_idle");

        m_returnLocationID = "139_tower_r";

        CreateLevelLink("portal_back", "139_tower_r", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomBox, "142_zoom_box");
        CreateZoomLink(m_zoneZoomCooker, "142_zoom_cooker");
        CreateZoomLink(m_zoneZoomFurnace, "142_zoom_furnace");

        ShowTipOnClick(m_zoneApplyHairpin, "142_no_hairpin_1", "142_no_hairpin_2");
        ShowTipOnClick(m_zoneApplyScoops, "142_no_scoops");
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnFrogClick;
        // These zones stay hidden until the task callbacks in Start show them, or until those
        // callbacks replay for tasks already complete.
        m_zoneOpenHatch.Hide();
        m_zoneTakeCrank.Hide();
        m_zoneTakeSugar.Hide();

        // Only ValidateLayers shows the open cover, and only once the tail has been applied.
        m_layerCoverOpen.Hide();

        m_animationApplyHairpin.Stop();
        m_animationApplyScoops.StopAndHide();
        m_animationOpenHatch.Stop();

        PlayRandomAnimations(m_animRandom);
    }

    public override void Start()
    {
        base.Start();

        // Frog visibility is settled first, since it may destroy the frog objects before the layer
        // pass reads the frog's flags.
        ValidateFrogVisible();
        ValidateLayers();

        AddFindToolTask("142_mop_stick", m_layerMopStick.gameObject, m_zoneTakeMopStick, task =>
        {
        });

        // The callback covers both states: if the task is not yet complete it plays the hairpin
        // animation and shows the hatch zone at its end. If the task is already complete it goes
        // straight to that end state.
        AddApplyToolTask("140_hairpin", m_zoneApplyHairpin, task =>
        {
            m_zoneApplyHairpin.Hide();

            if (!task.complete)
            {                
                PlaySound("142/142_apply_hairpin");
                m_animationApplyHairpin.Play();
                m_animationApplyHairpin.onFinish = a =>
                {
                    m_animationApplyHairpin.Hide();
                    m_zoneOpenHatch.Show();
                    ShowTip("142_after_apply_hairpin");
                };
            }
            else
            {
                m_animationApplyHairpin.Hide();
                m_zoneOpenHatch.Show();
            }
        },
        Cursor.Type.Apply, false);

        // The hatch opens only after the hairpin callback has shown this zone.
        AddTriggerTask(m_zoneOpenHatch, task =>
        {
            m_zoneOpenHatch.Hide();

            if (!task.complete)
            {
                PlaySound("142/142_open_hatch");
                m_animationOpenHatch.Play();
                m_animationOpenHatch.onFinish = a =>
                {  
                    m_zoneTakeCrank.Show();
                };
            }
            else
            {
                // When the task is already complete, the animation is rewound instead of played,
                // so the hatch stays in place without replaying its sound.
                m_animationOpenHatch.Rewind(true);
                m_zoneTakeCrank.Show();
            }
        },
        Cursor.Type.HandAnimated);

        // Taking the crank reveals the sugar zone, the next step in the chain.
        AddFindToolTask("142_crank", m_layerCrank.gameObject, m_zoneTakeCrank, task =>
        {
            m_zoneTakeSugar.Show();
        });

        AddTriggerTask(m_zoneTakeSugar, task =>
        {
            m_zoneTakeSugar.Hide();

            // The sugar is granted only on first completion, so when the task is restored nothing
            // is added and the zone just stays hidden.
            if (!task.complete)
            {
                ToolFoundScreen.Show(Tools.Add("142_sugar"), 
                tfs =>
                {
                    InventoryPanel.Reload(true);
                });
            }
        },
        Cursor.Type.HandAnimated);

        AddApplyToolTask("142_scoops", m_zoneApplyScoops, task =>
        {
            //This zone can be visited on whatever task status.
            m_zoneApplyScoops.Hide();

            if (!task.complete)
            {
                m_animationApplyScoops.ShowAndPlay();
                m_animationApplyScoops.onFinish = a =>
                {  
                    m_animationApplyScoops.Hide();
                };

                // The flour screen shows halfway through the scoop animation. For a 3 s animation,
                // it appears after 1.5 s while the animation keeps playing.
                AddTimer(m_animationApplyScoops.duration / 2, t =>
                {
                    ToolFoundScreen.Show(Tools.Add("142_flour"), 
                    tfs =>
                    {
                        InventoryPanel.Reload(true);
                    });
                });
            }
            else if(!Tools.Have("142_flour"))
            {
                ToolFoundScreen.Show(Tools.Add("142_flour"), 
                tfs =>
                {
                    InventoryPanel.Reload(true);
                });
            }
        },
        Cursor.Type.Apply, false);
    }

    protected override void OnZoomOpen(ZoomScene zoom)
    {
        base.OnZoomOpen(zoom);

        SetLightEnable(m_lightFrog, false);

        // The frog is hidden only inside the cooker zoom once the shortcakes are taken. The null
        // check covers a frog that has already been destroyed.
        if(m_animatorFrog != null && GameState.Has("142_take_shortcakes") && zoom.name == "142_zoom_cooker")
        {
            m_animatorFrog.gameObject.SetActive(false);
            m_animatorFrogShadow.gameObject.SetActive(false);
        }
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        SetLightEnable(m_lightFrog, true);

        if(m_animatorFrog != null && GameState.Has("142_take_shortcakes") && zoom.name == "142_zoom_cooker")
        {
            m_animatorFrog.gameObject.SetActive(true);
            m_animatorFrogShadow.gameObject.SetActive(true);
        }

        // Zooms can set flags such as the butter, milk or shortcake ones, so the room sprites are
        // checked again on return.
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if(GameState.Has("142_toy_kitchen_boy_applied"))
        {
            m_layerFurnaceClose.Hide();
        }
        
        if(GameState.Has("142_take_shortcakes"))
        {
            m_zoneClickFrog.Hide();

            // The 142_frog_jump flag makes the jump play only once. Later passes only set the idle
            // blend value.
            if(!GameState.Has("142_frog_jump"))
            {
                GameState.Set("142_frog_jump", true);
                StopSound("142/142_frog_idle");
                StopSound("142/142_frog_exp");
                StopSound("142/142_frog_indicate");
                PlaySound("142/142_frog_jump");

                // 2.46 s is half of the 4.92 s jump, so both animators switch to the second idle
                // set midway through the jump.
                AddTimer(2.46f, t =>
                {
                    if(m_animatorFrog != null)
                    {
                        m_animatorFrog.SetFloat("idles", 1);
                        m_animatorFrogShadow.SetFloat("idles", 1);
                    }
                });

                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 4.92f,
                () =>
                {
                    PlaySound("142/142_frog_idle", true);
                });
            }
            else 
            {
                if(m_animatorFrog != null)
                {
                    m_animatorFrog.SetFloat("idles", 1);
                    m_animatorFrogShadow.SetFloat("idles", 1);
                }
            }
        }

        // Once the shortcakes are applied the frog is removed. After Unity has destroyed it, the
        // null check skips this block on later passes.
        if(GameState.Has("142_shortcakes_applied") && m_animatorFrog != null)
        {
            StopSound("142/142_frog_idle");
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
        }

        // Applying the tail swaps the closed cover and cow for the open cover.
        if(GameState.Has("142_tail_applied"))
        {
            m_layerCoverClose.Hide();
            m_layerCow.Hide();
            m_layerCoverOpen.Show();
        }

        if(GameState.Has("142_take_butter"))
        {
            m_layerButter.Hide();
        }

        if(GameState.Has("142_take_milk"))
        {
            m_layerMilk.Hide();
        }
    }

    private void ValidateFrogVisible()
    {
        if(GameState.Has("139_frog_getout"))
        {
            PlayRandomAnimFrog();
        }
        else
        {
            // The frog has not got out of the tower room yet, so it and its click zone are removed
            // from this room.
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
            m_zoneClickFrog.Hide();
        }
    }

    /// <summary>
    /// Loops as long as the shortcakes are not applied. It plays the idle sound, waits a random 7
    /// to 15 seconds, plays the 6.96 s expression animation, then calls itself again. If the
    /// shortcakes were taken in the meantime, the timer fires and does nothing, which ends the
    /// loop.
    /// </summary>
    private void PlayRandomAnimFrog()
    {
        if(!GameState.Has("142_shortcakes_applied"))
        {
            PlaySound("142/142_frog_idle", true);
            m_frogTimer = AddTimer(Randomizer.Int(7, 15), t =>
            {
                m_frogTimer = null;
                
                if(!GameState.Has("142_take_shortcakes"))
                {
                    StopSound("142/142_frog_idle");
                    PlaySound("142/142_frog_exp");
                    PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exp", 6.96f,
                    () =>
                    {
                        PlayRandomAnimFrog();
                    });
                }
            });
        }
    }

    /// <summary>
    /// Hiding the zone blocks repeat clicks while the indicate animation runs.
    /// </summary>
    private void OnFrogClick(MouseResponder m)
    {
        m_zoneClickFrog.Hide();

        var time = 4.4f;

        // Delays the pending expression by the length of the indicate animation so the two don't
        // overlap. A timer due in 5 s becomes due in 9.4 s.
        if(m_frogTimer != null)
        {
            m_frogTimer.timeToFire += time;
        }

        StopSound("142/142_frog_idle");
        StopSound("142/142_frog_exp");
        PlaySound("142/142_frog_indicate");

        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "indicate", time, 
        () =>
        {  
            // The zone comes back only if the shortcakes are not taken, since ValidateLayers hides
            // it for good after that.
            if(!GameState.Has("142_take_shortcakes"))
            {
                PlaySound("142/142_frog_idle", true);
                m_zoneClickFrog.Show();
            }
        });

        ShowTip("142_tip_frog");
    }
}
