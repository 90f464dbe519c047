/*
 * Sets up a cave hub location with links to neighbouring locations, a minigame and five close-ups,
 * and rebuilds its visuals from game-state flags. ValidateLayers runs at Start and after a
 * close-up closes. It checks flags in a fixed order, playing one-off animations and movies the
 * first time a flag is seen and jumping to their end state afterwards. Some checks reopen a
 * close-up when a transient flag left by another location is found. A frog plays idle animations
 * on a random timer and reacts to clicks, and its lights are off while a close-up is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_21_cave_trolly_sw : QuestScene {
    [SerializeField] private ActiveZone m_portalForwardCaveIce;
    [SerializeField] private ActiveZone m_portalForwardCaveLava;
    [SerializeField] private ActiveZone m_portalMgMole;
    [SerializeField] private ActiveZone m_zoneClickFrog;
    [SerializeField] private ActiveZone m_zoneTakeEnergyCrystal;
    [SerializeField] private ActiveZone m_zoneTipCaveIce;
    [SerializeField] private ActiveZone m_zoneTipGateClose;
    [SerializeField] private ActiveZone m_zoneTipNoPlatform;
    [SerializeField] private ActiveZone m_zoneZoomDwarfShunter;
    [SerializeField] private ActiveZone m_zoneZoomFurnaceTrolley;
    [SerializeField] private ActiveZone m_zoneZoomMechanism;
    [SerializeField] private ActiveZone m_zoneZoomTunnel;
    [SerializeField] private ActiveZone m_zoneZoomWaterWheel;

    [SerializeField] private Sprite m_layerBasket;
    [SerializeField] private Sprite m_layerBeardEnd;
    [SerializeField] private Sprite m_layerBeardStart;
    [SerializeField] private Sprite m_layerCandleBurnt;
    [SerializeField] private Sprite m_layerDoorClose;
    [SerializeField] private Sprite m_layerDoorOpen;
    [SerializeField] private Sprite m_layerEnergyCrystal;
    [SerializeField] private Sprite m_layerForgedStar;
    [SerializeField] private Sprite m_layerGemstoneApple;
    [SerializeField] private Sprite m_layerHandEnd;
    [SerializeField] private Sprite m_layerHandStart;
    [SerializeField] private Sprite m_layerIceCave;
    [SerializeField] private Sprite m_layerIceWaterfall;
    [SerializeField] private Sprite m_layerIceWheel;
    [SerializeField] private Sprite m_layerIcicles;
    [SerializeField] private Sprite m_layerIciclesWheel;
    [SerializeField] private Sprite m_layerLidWithAMole;
    [SerializeField] private Sprite m_layerTrolleyDoorOpen;
    [SerializeField] private Sprite m_layerTrolleyStart;

    [SerializeField] private CompositionSequence m_animationCandleFire;
    [SerializeField] private CompositionSequence m_animationCrystalGlow;
    [SerializeField] private CompositionSequence m_animationFanIdle;
    [SerializeField] private CompositionSequence m_animationGateOpen;
    [SerializeField] private CompositionSequence m_animationPlatformLift;
    [SerializeField] private CompositionSequence m_animationTrolleyEndIdle;
    [SerializeField] private CompositionSequence m_animationWaterWheel;

    [SerializeField] private UnityEngine.Animator m_animatorFrog;
    [SerializeField] private List<Light> m_lightFrog;
    #region ENGINE

    public override void Awake() {
        base.Awake();

        AudioSystem.PlayInternoise("21/21_idle");

        m_returnLocationID = "19_entrance_cave_sw";
        CreateLevelLink("portal_back", "19_entrance_cave_sw", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardCaveIce, "25_cave_ice_intro", Cursor.Type.MoveLeftUp);
        CreateLevelLink(m_portalForwardCaveLava, "22_cave_lava_sw", Cursor.Type.MoveUp);
        CreateMGLink(m_portalMgMole, "21_mg_mole_sw", Cursor.Type.Zoom);

        CreateZoomLink(m_zoneZoomDwarfShunter, "21_zoom_dwarf_shunter");
        CreateZoomLink(m_zoneZoomFurnaceTrolley, "21_zoom_furnace_trolley");
        CreateZoomLink(m_zoneZoomMechanism, "21_zoom_mechanism");
        CreateZoomLink(m_zoneZoomTunnel, "21_zoom_tunnel");
        CreateZoomLink(m_zoneZoomWaterWheel, "21_zoom_water_wheel");

        ShowTipOnClick(m_zoneTipCaveIce, "21_tip_cave_ice");
        // The gate tip text is picked once, in Awake, from 23_trolley_move_back.
        ShowTipOnClick(m_zoneTipGateClose, GameState.Has("23_trolley_move_back") ? "21_tip_gate_close" : "21_tip_gate_close_ice");
        ShowTipOnClick(m_zoneTipNoPlatform, "21_tip_no_platform");

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;

        // Zones and layers for later stages start hidden; ValidateLayers in Start reveals those
        // the current flags allow.
        m_portalForwardCaveIce.Hide();
        m_portalMgMole.Hide();
        m_zoneTakeEnergyCrystal.Hide();
        m_zoneZoomMechanism.Hide();
        m_zoneZoomTunnel.Hide();

        m_layerBeardEnd.Hide();
        m_layerDoorOpen.Hide();
        m_layerHandEnd.Hide();
        m_layerIcicles.Hide();
        m_layerLidWithAMole.Hide();
        m_layerTrolleyDoorOpen.Hide();

        m_animationCandleFire.StopAndHide();
        m_animationCrystalGlow.StopAndHide();
        m_animationFanIdle.Stop();
        m_animationGateOpen.Stop();
        m_animationPlatformLift.Stop();
        m_animationTrolleyEndIdle.StopAndHide();
        m_animationWaterWheel.Stop();
    }


    public override void Start() {
        base.Start();

        // Decides on each entry whether the frog stays or is destroyed.
        ValidateFrogVisible();
        ValidateLayers();

        AddFindToolTask("21_energy_crystal#4", m_layerEnergyCrystal.gameObject, m_zoneTakeEnergyCrystal, task => {
            if (!task.complete) {
                GameState.Set("21_take_energy_crystal", true);
            }
        });
    }

    protected override void OnZoomOpen(ZoomScene zoom) {
        base.OnZoomOpen(zoom);
        // The frog's lights go off while a close-up is open and come back on when it closes.
        SetLightEnable(m_lightFrog, false);
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        SetLightEnable(m_lightFrog, true);
        // Close-ups change flags, so the location is rebuilt from state each time one closes.
        ValidateLayers();
    }

    #endregion

    /// <summary>
    /// Blocks run in order, and later ones can override earlier ones. With both
    /// 23_trolley_move_back and 21_hoop_applied set, the door is first switched to open and then
    /// back to closed. Each first-time event sets its own flag before playing so it runs once: the
    /// platform lift, ice-lava movie, gate and trolley movie. Later calls show the result directly.
    /// </summary>
    private void ValidateLayers() {
        if (GameState.Has("21_pick_applied")) {
            m_layerBasket.Hide();
            m_layerIciclesWheel.Hide();
            m_layerIcicles.Show();
        }

        if (GameState.Has("21_take_icicles")) {
            m_layerIcicles.Hide();
        }

        if (GameState.Has("21_dwarf_take_forged_star")) {
            m_layerForgedStar.Hide();
        }

        if (GameState.Has("21_candle_applied")) {
            m_layerCandleBurnt.Hide();
            m_animationCandleFire.ShowAndPlay();
            m_animationFanIdle.ShowAndPlay();
            m_layerBeardStart.Hide();
            m_layerBeardEnd.Show();
        }

        if (GameState.Has("21_take_gemstone_apple")) {
            m_layerGemstoneApple.Hide();
        }

        if (GameState.Has("21_dwarf_push_lever")) {
            m_zoneTipNoPlatform.Hide();
            m_layerHandStart.Hide();
            m_layerHandEnd.Show();
            // The first time, the lift plays and only then is the crystal revealed. Later, the
            // animation is rewound with Rewind(true) and the crystal is revealed at once.
            if (!GameState.Has("21_platform_lift")) {
                GameState.Set("21_platform_lift", true);
                PlaySound("21/21_platform_lift");
                m_animationPlatformLift.Play();
                m_animationPlatformLift.onFinish = anim => {
                    PlayAnimCrystalGlow();
                    m_zoneTakeEnergyCrystal.Show();
                    ShowTip("21_after_platform");
                };
            } else {
                m_animationPlatformLift.Rewind(true);
                PlayAnimCrystalGlow();
                m_zoneTakeEnergyCrystal.Show();
            }
        }

        if (GameState.Has("23_trolley_move_back")) {

            if (!GameState.Has("21_ice_lava")) {
                GameState.Set("21_ice_lava", true);
                // The fade is put at full opacity before the movie starts. It fades out in
                // onFinish, where the movie's sound is stopped too.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                var movie = PlayMovie("21_ice_lava", 19.3f, () => PlaySound("21/21_ice_lava"));
                movie.onFinish = () => {
                    m_movieFade.FadeOutAndHide();
                    StopSound("21/21_ice_lava");
                    ShowTip("21_after_ice_lava");
                };
            }

            m_layerDoorClose.Hide();
            m_layerDoorOpen.Show();
            m_layerIceCave.Hide();
            m_layerIceWaterfall.Hide();
            m_layerIceWheel.Hide();
            m_animationWaterWheel.Play();
            m_zoneTipCaveIce.Hide();
            m_portalForwardCaveIce.Show();
            // The mechanism close-up stays hidden once 21_zoom_mechanism_disabled is set.
            if (!GameState.Has("21_zoom_mechanism_disabled")) {
                m_zoneZoomMechanism.Show();
            }
        }

        if (GameState.Has("21_hoop_applied")) {
            m_zoneTipGateClose.Hide();
            m_layerDoorOpen.Hide();
            m_layerDoorClose.Show();
            if (!GameState.Has("21_open_gate")) {
                GameState.Set("21_open_gate", true);
                PlaySound("21/21_gate_open");
                m_animationGateOpen.Play();
                m_animationGateOpen.onFinish = anim => {
                    m_zoneZoomTunnel.Show();
                    ShowTip("21_after_gate_open");
                };
            } else {
                m_animationGateOpen.Rewind();
                m_animationGateOpen.Rewind(true);
                m_zoneZoomTunnel.Show();
            }
        }

        // Transient flag read with a false default and reset at once, so the tunnel close-up opens
        // only on the first rebuild after returning from the toxic cave.
        // 21_tunnel_first_after_cave_toxic marks that visit.
        if ((bool)GameState.Get("27_leave_cave_toxic", false)) {
            GameState.Set("27_leave_cave_toxic", false);
            GameState.Set("21_tunnel_first_after_cave_toxic", true);
            OpenZoom("21_zoom_tunnel");
        }

        if (GameState.Has("21_lid_with_a_mole_applied")) {
            m_layerLidWithAMole.Show();
        }

        // Checked after the lid block so an opened trolley door hides the lid again.
        if (GameState.Has("21_trolley_door_open")) {
            m_layerLidWithAMole.Hide();
            m_layerTrolleyDoorOpen.Show();
        }

        // Before the minigame crystal is applied, returning from the minigame reopens the furnace
        // close-up once through a reset flag. After it is applied, that close-up is replaced by
        // the minigame portal.
        if (!GameState.Has("21_mg_crystal_applied")) {
            if ((bool)GameState.Get("21_leave_mg_mole", false)) {
                GameState.Set("21_leave_mg_mole", false);
                OpenZoom("21_zoom_furnace_trolley");
            }
        } else {
            m_zoneZoomFurnaceTrolley.Hide();
            m_portalMgMole.Show();
        }

        // Runs after the block above so a finished minigame hides the portal just shown. The
        // furnace close-up then opens once, guarded by 21_after_mg_mole.
        if (GameState.Has("21_mg_mole_sw_complete")) {
            m_portalMgMole.Hide();
            if (!GameState.Has("21_after_mg_mole")) {
                GameState.Set("21_after_mg_mole", true);
                OpenZoom("21_zoom_furnace_trolley");
            }
        }

        if (GameState.Has("21_trolley_ready")) {
            m_layerTrolleyDoorOpen.Hide();
            m_layerTrolleyStart.Hide();
            m_animationTrolleyEndIdle.ShowAndPlay();
            // The frog is destroyed here on the first rebuild that sees the trolley ready.
            if (!GameState.Has("21_trolley_tunnel")) {
                GameState.Set("21_trolley_tunnel", true);
                Destroy(m_animatorFrog.gameObject);
                m_zoneClickFrog.Hide();
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                var movie = PlayMovie("21_trolley_tunnel", 10.33f, () => PlaySound("21/21_trolley_tunnel"));
                movie.onFinish = () => {
                    m_movieFade.FadeOutAndHide();
                    StopSound("21/21_trolley_tunnel");
                };
            }
        }
    }

    /// <summary>
    /// Waits Randomizer.Int(7, 12), plays the glow once, then schedules itself again from onFinish.
    /// Once the crystal is taken, the timer still fires but does nothing, which ends the chain.
    /// </summary>
    private void PlayAnimCrystalGlow() {
        AddTimer(Randomizer.Int(7, 12), t => {
            if (!GameState.Has("21_take_energy_crystal")) {
                m_animationCrystalGlow.ShowAndPlay();
                m_animationCrystalGlow.onFinish = a => {
                    m_animationCrystalGlow.Hide();
                    PlayAnimCrystalGlow();
                };
            }
        });
    }

    private void ValidateFrogVisible() {
        // && binds tighter than ||. The frog stays before the trolley moves back, or afterwards if
        // the frozen frog is applied and the trolley isn't ready. Example: move back set, frozen
        // frog set, trolley ready unset gives false || (true && true) = true.
        if (!GameState.Has("23_trolley_move_back") || GameState.Has("23_frozen_frog_applied") && !GameState.Has("21_trolley_ready")) {
            PlayRandomAnimFrog();
        } else {
            Destroy(m_animatorFrog.gameObject);
            m_zoneClickFrog.Hide();
        }
    }

    /// <summary>
    /// Pending idle timer. It is null from when it fires until the idle animation ends and the next
    /// one is scheduled.
    /// </summary>
    private Timer m_frogTimer;
    private void PlayRandomAnimFrog() {
        // Unity reports a destroyed object as null, so the idle loop stops once the frog is
        // destroyed.
        if (m_animatorFrog != null) {
            m_frogTimer = AddTimer(Randomizer.Int(7, 15), t => {
                m_frogTimer = null;
                if (m_animatorFrog != null) {
                    PlaySound("21/21_frog_blue_click");
                }
                // Plays the idle click animation for 5.24, then its callback schedules the next
                // one, forming the loop.
                PlayFrogAnimation(m_animatorFrog, "click", 5.24f, () => PlayRandomAnimFrog());
            });
        }
    }

    private void OnClickFrog(MouseResponder m) {
        string fileName = string.Empty;
        string animName = string.Empty;
        float animTime = 0;

        // Before the trolley moves back, the reaction is a coin flip between cold and hot, with
        // one of two tips. Afterwards it is the train reaction.
        if (!GameState.Has("23_trolley_move_back")) {
            if (Randomizer.Bool()) {
                fileName = "21/21_frog_blue_cold";
                animName = "cold";
                animTime = 4.8f;
            } else {
                fileName = "21/21_frog_blue_hot";
                animName = "hot";
                animTime = 6.04f;
            }
            ShowTip("21_tip_frog_" + Randomizer.Int(1, 2));
        } else {
            fileName = "21/21_frog_blue_train";
            animName = "train";
            animTime = 8.64f;
            ShowTip("21_tip_frog_trolley");
        }

        // Pushes the pending idle back by the clicked animation's length so it doesn't start
        // during it. Example: idle due in 3 and a hot click (6.04) moves it to 9.04.
        if (m_frogTimer != null) {
            m_frogTimer.timeToFire += animTime;
        }

        // The zone stays hidden until the animation's callback shows it again, so clicks cannot
        // stack.
        m_zoneClickFrog.Hide();
        PlaySound(fileName);
        PlayFrogAnimation(m_animatorFrog, animName, animTime, () => m_zoneClickFrog.Show());
    }
}
