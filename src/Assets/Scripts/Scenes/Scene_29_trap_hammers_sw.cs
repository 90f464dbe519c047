/*
 * Runs one quest scene built around a frog, a dwarf and hammers, and keeps its visuals in step
 * with GameState flags. Awake wires the zones to level links, zoom links, tips and the frog click
 * handler, then hides or stops everything that belongs to later stages. Start records the frog's
 * starting position and starts the idle loops, with a one-time intro on the first visit.
 * ValidateLayers turns the flags into visible layers and animations. It runs at the end of Start
 * and again each time a zoom closes, which is when flags set inside zooms take effect here.
 */
using System.Collections.Generic;
using UnityEngine;
public class Scene_29_trap_hammers_sw : QuestScene
{
    [SerializeField] private ActiveZone m_portalForwardCableway;
    [SerializeField] private ActiveZone m_zoneClickFrog;
    [SerializeField] private ActiveZone m_zoneTipDwarf;
    [SerializeField] private ActiveZone m_zoneTipPass;
    [SerializeField] private ActiveZone m_zoneZoomBambooSink;
    [SerializeField] private ActiveZone m_zoneZoomCircularSaw;
    [SerializeField] private ActiveZone m_zoneZoomDwarf;
    [SerializeField] private ActiveZone m_zoneZoomInBoat;
    [SerializeField] private ActiveZone m_zoneZoomWoodBlock;
    [SerializeField] private Sprite m_layerBambooWater;
    [SerializeField] private Sprite m_layerBamboo;
    [SerializeField] private Sprite m_layerBelt;
    [SerializeField] private Sprite m_layerBoxOpen;
    [SerializeField] private Sprite m_layerBoxClose;
    [SerializeField] private Sprite m_layerBoxOpenCrystal;
    [SerializeField] private Sprite m_layerLog;
    [SerializeField] private Sprite m_layerPuzzle;
    [SerializeField] private CompositionSequence m_animationBarrelLift;
    [SerializeField] private CompositionSequence m_animationButtonIdle;
    [SerializeField] private CompositionSequence m_animationDwarfIdle;
    [SerializeField] private CompositionSequence m_animationDwarfLift;
    [SerializeField] private CompositionSequence m_animationHammerIdle;
    [SerializeField] private CompositionSequence m_animationWaterIdle;
    [SerializeField] private UnityEngine.Animator m_animatorFrog;
    [SerializeField] private List<Light> m_lightFrog;
    private Vector3 m_startFrogPos = Vector3.zero;
    #region Unity lifecycle
    public override void Awake()
    {
        m_recalculateRenderQueue = false;
        base.Awake();
        AudioSystem.PlayInternoise("28/28_idle");
        this.CreateLevelLink(m_portalForwardCableway, "30_cableway_sw", Cursor.Type.MoveUp);
        this.CreateZoomLink(m_zoneZoomBambooSink, "29_zoom_bamboo_sink");
        this.CreateZoomLink(m_zoneZoomCircularSaw, "29_zoom_circular_saw");
        this.CreateZoomLink(m_zoneZoomDwarf, "29_zoom_dwarf");
        this.CreateZoomLink(m_zoneZoomInBoat, "28_zoom_in_boat");
        this.CreateZoomLink(m_zoneZoomWoodBlock, "29_zoom_wood_block");
        this.ShowTipOnClick(m_zoneTipDwarf, "29_tip_dwarf_1", "29_tip_dwarf_2");
        this.ShowTipOnClick(m_zoneTipPass, "29_tip_pass");
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = this.OnClickFrog;
        // These start hidden or stopped; ValidateLayers shows or plays them once the matching
        // flags exist.
        m_portalForwardCableway.Hide();
        m_zoneZoomDwarf.Hide();
        m_layerBambooWater.Hide();
        m_layerBoxOpen.Hide();
        m_layerBoxOpenCrystal.Hide();
        m_layerLog.Hide();
        m_animationBarrelLift.Stop();
        m_animationDwarfLift.Stop();
        m_animationHammerIdle.Stop();
        m_animationWaterIdle.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        // Captured in Start, after Awake, so ValidateLayers and PlayAnimFrog can return the frog
        // here after it has been moved to z 3000.
        m_startFrogPos = m_animatorFrog.transform.position;
        if (!GameState.Has("29_first_in"))
        {
            // The flag is set before any timer fires, so this intro branch runs only on the first
            // visit.
            GameState.Set("29_first_in", true);
            this.AddTimer(0.667f, delegate(Timer t)
            {
                PlaySound("29/29_hammer_idle", true);
                m_animationHammerIdle.Play();
            });
            PlaySound("29/29_dwarf_idle", true);
            // Achievement
            AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.blue, 4, delegate()
            {
                m_inputBlocker.Show();
                this.PlayAnimFrog(delegate
                {
                    m_inputBlocker.Hide();
                    PlaySound("29/29_frog_blue_idle", true);
                    ShowTip("29_tip_frog_wood");
                });
                ShowTip("29_first_in");
            });
        }
        else
        {
            // On later visits the hammer and dwarf loops restart only until the bamboo is applied;
            // after that, ValidateLayers leaves them stopped and rewound.
            if (!GameState.Has("29_bamboo_applied"))
            {
                this.AddTimer(0.667f, delegate(Timer t)
                {
                    PlaySound("29/29_hammer_idle", true);
                    m_animationHammerIdle.Play();
                });
                PlaySound("29/29_dwarf_idle", true);
            }
            if (!GameState.Has("29_take_bamboo_stalk"))
            {
                PlaySound("29/29_frog_blue_idle", true);
            }
        }
        // Called after the sound setup so the flag-driven state is applied on every entry, not
        // only after zooms.
        ValidateLayers();
    }
    #endregion
    
    protected override void OnZoomOpen(ZoomScene zoom)
    {
        base.OnZoomOpen(zoom);
        this.SetLightEnable(m_lightFrog, false);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        this.SetLightEnable(m_lightFrog, true);
        // A zoom may have set new flags, such as taking the stalk or applying the bamboo, so the
        // scene is re-validated on each close.
        ValidateLayers();
    }
    
    private void ValidateLayers()
    {
        if (GameState.Has("29_take_bamboo_stalk"))
        {
            m_zoneClickFrog.Hide();
            // The exit sequence plays once, guarded by "29_frog_getout". Later calls only park the
            // frog at z 3000.
            if (!GameState.Has("29_frog_getout"))
            {
                GameState.Set("29_frog_getout", true);
                m_inputBlocker.Show();
                // The frog is first pushed 400 units along z; after 2.5 s it is parked at z 3000,
                // while the 2.8 s saw animation plays with input blocked.
                m_animatorFrog.transform.position += new Vector3(0, 0, 400);
                this.AddTimer(2.5f, delegate(Timer t)
                    {
                        m_animatorFrog.transform.position = new Vector3(0, 0, 3000);
                    });
                StopSound("29/29_frog_blue_idle");
                StopSound("29/29_frog_blue_coloda");
                PlaySound("29/29_frog_blue_saw", false);
                PlayFrogAnimation(m_animatorFrog, "saw", 2.8f,
                                  delegate()
                                    {
                                        m_inputBlocker.Hide();
                                    });
            }
            else
            {
                // The bamboo branch below may have destroyed the frog on an earlier call, and
                // Unity's overloaded null check reports a destroyed object as null.
                if (m_animatorFrog != null)
                {
                    m_animatorFrog.transform.position = new Vector3(0, 0, 3000);
                }
            }
        }
        // Checked after the stalk block so that, when both flags are set, the frog is moved back
        // from z 3000 to its start position and set to idle.
        if (GameState.Has("29_saw_frog_getout"))
        {
            m_zoneClickFrog.Show();
            if (m_animatorFrog != null)
            {
                m_animatorFrog.transform.position = m_startFrogPos;
                m_animatorFrog.SetFloat("idle", 1);
            }
        }
        if (GameState.Has("29_take_bamboo_2"))
        {
            m_layerBamboo.Hide();
        }
        if (GameState.Has("29_take_puzzle"))
        {
            m_layerPuzzle.Hide();
        }
        // Order matters: the log is shown when applied and hidden again if the board was taken, so
        // both flags together leave it hidden.
        if (GameState.Has("29_log_applied"))
        {
            m_layerLog.Show();
        }
        if (GameState.Has("29_take_board"))
        {
            m_layerLog.Hide();
        }
        // The box moves through the states closed, open with crystal and open empty. The crystal
        // check comes second, so taking the crystal overrides the open-with-crystal layer.
        if (GameState.Has("28_box_open"))
        {
            m_layerBoxClose.Hide();
            m_layerBoxOpenCrystal.Show();
        }
        if (GameState.Has("28_take_energy_crystal"))
        {
            m_layerBoxOpenCrystal.Hide();
            m_layerBoxOpen.Show();
        }
        if (GameState.Has("29_take_belt_transmission"))
        {
            m_layerBelt.Hide();
        }
        // Final scene state. The frog object is destroyed, the water loop replaces the barrel
        // lift, and the dwarf is posed at 0.833 s at (4, 97). The hammer and button animations are
        // stopped and rewound, and the forward portal opens.
        if (GameState.Has("29_bamboo_applied"))
        {
            m_zoneClickFrog.Hide();
            if (m_animatorFrog != null)
            {
                Destroy(m_animatorFrog.gameObject);
            }
            m_layerBambooWater.Show();
            m_animationBarrelLift.StopAndHide();
            m_animationWaterIdle.ShowAndPlay();
            StopSound("29/29_dwarf_idle");
            m_animationDwarfIdle.Stop();
            m_animationDwarfIdle.Rewind(0.833f);
            m_animationDwarfIdle.pos = new Vector2(4, 97);
            m_animationButtonIdle.Stop();
            m_animationButtonIdle.Rewind(false);
            StopSound("29/29_hammer_idle");
            m_animationHammerIdle.Stop();
            m_animationHammerIdle.Rewind(false);
            m_zoneTipDwarf.Hide();
            m_zoneTipPass.Hide();
            m_zoneZoomWoodBlock.Hide();
            m_portalForwardCableway.Show();
            // The dwarf zoom returns only while "29_zoom_dwarf_disabled" is unset.
            if (!GameState.Has("29_zoom_dwarf_disabled"))
            {
                m_zoneZoomDwarf.Show();
            }
            // The after-hammers movie plays once. The fade is made fully opaque first, the
            // delegate passed with 7.46f starts its sound, and onFinish fades out, stops that
            // sound and shows the tip.
            if (!GameState.Has("29_after_hammers"))
            {
                GameState.Set("29_after_hammers", true);
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                Movie movie = this.PlayMovie("29_after_hammers",
                                           7.46f,
                                           delegate
                                            {
                                                PlaySound("29/29_after_hammers",
                                                          false);
                                            });
                movie.onFinish = delegate
                    {
                        m_movieFade.FadeOutAndHide();
                        StopSound("29/29_after_hammers");
                        ShowTip("29_after_hammers");
                    };
            }
        }
    }
    
    /// <summary>
    /// Picks the frog animation from "29_saw_frog_getout". Before that flag is set it plays
    /// "coloda" for 5.32 s, with timers at 3.75 s (barrel and dwarf lift) and 4.25 s (frog back to
    /// start), each skipped if the frog is no longer visible. After the flag it plays "click" for
    /// 4.6 s. The idle loop is stopped for the one-shot sound and resumed at the end unless the
    /// stalk was taken; then onFinish runs.
    /// </summary>
    private void PlayAnimFrog(Action onFinish)
    {
        string sound = string.Empty;
        string anim = string.Empty;
        float animLength = 0;
        if (!GameState.Has("29_saw_frog_getout"))
        {
            sound = "29/29_frog_blue_coloda";
            anim = "coloda";
            animLength = 5.32f;
            this.AddTimer(3.75f, delegate(Timer t)
                {
                    if (IsFrogVisible())
                    {
                        m_animationBarrelLift.Play();
                        m_animationDwarfLift.Play();
                    }
                });
            this.AddTimer(4.25f, delegate(Timer tt)
                {
                    if (m_animatorFrog != null && IsFrogVisible())
                    {
                        m_animatorFrog.transform.position = m_startFrogPos;
                    }
                });
        }
        else
        {
            sound = "29/29_frog_blue_idle";
            anim = "click";
            animLength = 4.6f;
        }
        StopSound("29/29_frog_blue_idle");
        PlaySound(sound, false);
        PlayFrogAnimation(m_animatorFrog, anim, animLength,
                                  delegate()
                                  {
                                      if (!GameState.Has("29_take_bamboo_stalk"))
                                      {
                                          PlaySound("29/29_frog_blue_idle", true);
                                      }
                                      if (onFinish != null)
                                      {
                                          onFinish();
                                      }
                                  }
                                 );
    }
    
    private void OnClickFrog(MouseResponder m)
    {
        // The zone is hidden while the animation runs so it can't be clicked again mid-animation.
        m_zoneClickFrog.Hide();
        PlayAnimFrog(delegate ()
        {
            // The zone is shown again and a tip chosen only if the frog should still be on screen
            // when the animation ends.
            if (this.IsFrogVisible())
            {
                m_zoneClickFrog.Show();
                ShowTip(GameState.Has("29_saw_frog_getout") ? "29_tip_frog_pass" : "29_tip_frog_wood");
            }
        });
    }
    
    /// <summary>
    /// The frog is visible while the stalk is untaken, or after the saw frog got out and before the
    /// bamboo is applied. For example, stalk taken with no saw exit gives false, and all three
    /// flags set also gives false.
    /// </summary>
    private bool IsFrogVisible()
    {
        return !GameState.Has("29_take_bamboo_stalk") ||
            (GameState.Has("29_saw_frog_getout") &&
            !GameState.Has("29_bamboo_applied"));
    }
}
