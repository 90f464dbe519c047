/*
 * Runs the south-west swamp scene. Awake links the portal and zooms, sets up the tip zones, hides
 * every later-stage object and starts the ambient loops. Start registers three apply-tool tasks
 * that form a chain. The slingshot brings up the far nest and the fishing-rod zone, the fishing
 * rod moves the nest near and opens the nest zoom, and the barrel removes the frog, opens the
 * grate and reveals the cave portal. GameState keys shared with the zoom scenes drive restoration,
 * and ValidateLayers re-syncs layers from those keys on Start and after every zoom closes.
 */
using UnityEngine;
using System.Collections.Generic;

// Гниющие болота, юго-запад

public class Scene_18_swamp_sw : QuestScene
{
    /// <summary>
    /// Hidden in Awake and shown only by the barrel task, so the cave exit exists only once the
    /// grate is open.
    /// </summary>
    [SerializeField] private ActiveZone m_portalForwardEntranceCave;
    [SerializeField] private ActiveZone m_zoneApplyBarrel;
    [SerializeField] private ActiveZone m_zoneApplyFishingRod;
    [SerializeField] private ActiveZone m_zoneApplySlingshot;
    [SerializeField] private ActiveZone m_zoneTipStork;
    [SerializeField] private ActiveZone m_zoneZoomGrille;
    [SerializeField] private ActiveZone m_zoneZoomNest;
    [SerializeField] private ActiveZone m_zoneZoomWaterside;
    [SerializeField] private Sprite m_layerBarrel;
    [SerializeField] private Sprite m_layerGoldMinersSymbol;
    [SerializeField] private GameContainer m_layerGrateClose;
    [SerializeField] private GameContainer m_layerGrateOpen;
    [SerializeField] private Sprite m_layerLeverDown;
    [SerializeField] private Sprite m_layerLeverUp;
    [SerializeField] private Sprite m_layerLidWithAMole;
    [SerializeField] private Sprite m_layerWingLeft;
    [SerializeField] private Sprite m_layerWingRight;
    [SerializeField] private CompositionSequence m_animationApplyFishingRod;
    [SerializeField] private CompositionSequence m_animationApplySlingshot;
    [SerializeField] private CompositionSequence m_animationBeam;
    [SerializeField] private CompositionSequence m_animationNestFar;
    [SerializeField] private CompositionSequence m_animationNestGlow;
    [SerializeField] private CompositionSequence m_animationNestMove;
    [SerializeField] private CompositionSequence m_animationNestNear;
    [SerializeField] private List <CompositionSequence> m_animRandom;
    [SerializeField] private UnityEngine.Animator m_animatorFrog;
    [SerializeField] private UnityEngine.Animator m_animatorFrogShadow;
    /// <summary>
    /// Set while the frog "show" animation runs so that repeated clicks don't restart it; the
    /// animation's completion callback clears it.
    /// </summary>
    private bool m_showFrogAnim;

    public override void Awake()
    {
        base.Awake();
        AudioSystem.PlayInternoise("18/18_idle");
        scrolled = true;
        CreateLevelLink(m_portalForwardEntranceCave, "19_entrance_cave_sw", Cursor.Type.MoveRightUp);
        CreateFSZoomLink(m_zoneZoomGrille, "18_zoom_grille", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomNest, "18_zoom_nest");
        CreateZoomLink(m_zoneZoomWaterside, "18_zoom_waterside");
        // The barrel zone's extra handler is added with +=, so it runs alongside any handler
        // already attached to that zone.
        ShowTipOnClick(m_zoneApplyBarrel, "18_no_barrel_1", "18_no_barrel_2");
        ShowTipOnClick(m_zoneApplyFishingRod, "18_no_fishing_rod");
        ShowTipOnClick(m_zoneApplySlingshot, "18_no_slingshot");
        ShowTipOnClick(m_zoneTipStork, "18_tip_stork_1", "18_tip_stork_2");
        m_zoneApplyBarrel.onMouseClick += OnApplyBarrelClick;
        // Each object hidden here is revealed later by an apply-task callback or by
        // ValidateLayers, according to saved state.
        m_portalForwardEntranceCave.Hide();
        m_zoneApplyFishingRod.Hide();
        m_zoneZoomNest.Hide();
        m_layerGrateOpen.Hide();
        m_layerLeverDown.Hide();
        m_layerWingLeft.Hide();
        m_layerWingRight.Hide();
        m_animationApplyFishingRod.StopAndHide();
        // Unlike the other animations this one is stopped but left visible; it is hidden only by
        // its own finish callback or by the restore branch of the slingshot task.
        m_animationApplySlingshot.Stop();
        m_animationBeam.StopAndHide();
        m_animationNestFar.StopAndHide();
        m_animationNestGlow.StopAndHide();
        m_animationNestMove.StopAndHide();
        m_animationNestNear.StopAndHide();
        // Both loops start here, before Start registers the tasks, so they also run on revisits;
        // the nest glow stops by itself once the slingshot has been applied.
        PlayRandomNestGlow();
        PlayRandomAnimations(m_animRandom);
    }

    public override void Start()
    {
        base.Start();
        // On the first visit the flag is stored, a tip is queued one second later and both idle
        // loops start. On later visits the frog idle plays only until the barrel is applied,
        // because the barrel task destroys the frog.
        if (!GameState.Has("18_first_in")) {
            GameState.Set("18_first_in", true);
            AddTimer(1f, delegate (Timer t) {
                ShowTip("18_first_in");
            });
            PlaySound("18/18_frog_blue_idle", true);
            PlaySound("18/18_stork_idle", true);
        }
        else {
            if (!GameState.Has("18_barrel_applied")) {
                PlaySound("18/18_frog_blue_idle", true);
            }
            PlaySound("18/18_stork_idle", true);
        }
        // Applies
        AddApplyToolTask("20_slingshot", m_zoneApplySlingshot, delegate (Task task) {
            m_zoneApplySlingshot.Hide();
            if (!task.complete) {
                GameState.Set("18_slingshot_applied", true);
                PlaySound("18/18_apply_slingshot", false);
                m_animationApplySlingshot.Play();
                m_animationApplySlingshot.onFinish = delegate (CompositionSequence a) {
                    m_animationApplySlingshot.Hide();
                    m_animationNestFar.ShowAndPlay();
                    m_zoneApplyFishingRod.Show();
                };
            }
            else {
                m_animationApplySlingshot.Hide();
                m_animationNestFar.ShowAndPlay();
                m_zoneApplyFishingRod.Show();
            }

        }, Cursor.Type.Apply, false);

        // The nest-move animation and the rod animation play at the same time; the nest zoom
        // appears only when the rod animation finishes.
        AddApplyToolTask("19_fishing_rod", m_zoneApplyFishingRod, delegate (Task task) {
            m_zoneApplyFishingRod.Hide();
            m_animationNestFar.StopAndHide();
            if (!task.complete) {
                m_animationNestMove.ShowAndPlay();
                m_animationNestMove.onFinish = delegate (CompositionSequence a) {
                    m_animationNestMove.Hide();
                    m_animationNestNear.ShowAndPlay();
                };
                PlaySound("18/18_apply_fishing_rod", false);
                m_animationApplyFishingRod.ShowAndPlay();
                m_animationApplyFishingRod.onFinish = delegate (CompositionSequence a) {
                    m_animationApplyFishingRod.Hide();
                    m_zoneZoomNest.Show();
                };
            }
            else {
                m_animationNestNear.ShowAndPlay();
                // On restore the nest zoom stays hidden if 18_zoom_nest_disabled is set, even
                // though the nest itself is shown near.
                if (!GameState.Has("18_zoom_nest_disabled")) {
                    m_zoneZoomNest.Show();
                }
            }
        }, Cursor.Type.Apply, false);

        // The frog removal and the lever and grate swaps run in both branches, so a restored scene
        // looks the same as one where the barrel was just applied.
        AddApplyToolTask("18_barrel", m_zoneApplyBarrel, delegate (Task task) {
            m_zoneApplyBarrel.Hide();
            Destroy(m_animatorFrog.gameObject);
            Destroy(m_animatorFrogShadow.gameObject);
            m_zoneZoomGrille.Hide();
            m_portalForwardEntranceCave.Show();
            m_layerLeverUp.Hide();
            m_layerLeverDown.Show();
            m_layerGrateClose.Hide();
            m_layerGrateOpen.Show();
            if (!task.complete) {
                GameState.Set("18_barrel_applied", true);
                StopSound("18/18_frog_blue_idle");
                StopSound("18/18_frog_blue_show");
                StopSound("18/18_stork_idle");
                // The fade is shown at full opacity before the movie starts and is faded out in
                // the movie's onFinish.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                Movie movie = PlayMovie("18_open_gate", 19.06f,
                    delegate () {
                        PlaySound("18/18_open_gate", false);
                    }
                );
                // Once the movie ends, the gate sound is stopped, a tip is shown and the stork
                // idle loop, stopped above, is restarted.
                movie.onFinish = delegate () {
                    m_movieFade.FadeOutAndHide();
                    StopSound("18/18_open_gate");
                    ShowTip("18_after_apply_barrel");
                    PlaySound("18/18_stork_idle", true);
                };
            }
        }, Cursor.Type.Apply, false);
        // Runs once the tasks are registered, so that state from other scenes (taken items, wings,
        // beam) is applied on entry.
        ValidateLayers();
    }

    /// <summary>
    /// Reads keys written elsewhere. The nest zoom sets the two take keys, which hide the matching
    /// layers here, and the grille zoom sets 18_glass_shard_applied, which hides the barrel layer.
    /// The wings and beam are shown only while 20_open_bag is absent.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("18_take_gold_miners_symbol")) {
            m_layerGoldMinersSymbol.Hide();
        }
        if (GameState.Has("18_take_lid_with_a_mole")) {
            m_layerLidWithAMole.Hide();
        }
        if (GameState.Has("18_glass_shard_applied")) {
            m_layerBarrel.Hide();
        }
        // One-shot flag: it is reset to false before the zoom opens, so the waterside zoom opens
        // automatically only once for each time the flag is set.
        if ((bool)GameState.Get("18_leave_mg_labyrinth", false)) {
            GameState.Set("18_leave_mg_labyrinth", false);
            OpenZoom("18_zoom_waterside");
        }
        if (!GameState.Has("20_open_bag")) {
            if (GameState.Has("19_key_owl_applied")) {
                m_layerWingLeft.Show();
                m_layerWingRight.Show();
            }

            if (GameState.Has("19_show_beam_1")) {
                m_animationBeam.ShowAndPlay();
            }
        }
    }

    /// <summary>
    /// Zooms can change GameState, for example by taking nest items, so the layers are re-validated
    /// each time one closes.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Plays the glow once, then in its finish callback hides it and sets a timer of
    /// Randomizer.Int(5, 10) before replaying. The loop continues only while 18_slingshot_applied
    /// is absent at the moment the timer fires.
    /// </summary>
    private void PlayRandomNestGlow()
    {
        m_animationNestGlow.ShowAndPlay();
        m_animationNestGlow.onFinish = delegate (CompositionSequence a) {
            m_animationNestGlow.Hide();
            AddTimer(Randomizer.Int(5, 10), delegate (Timer t) {
                if (!GameState.Has("18_slingshot_applied")) {
                    PlayRandomNestGlow();
                }
            });
        };
    }

    /// <summary>
    /// Reacts only when no inventory tool is active and no frog animation is already running. The
    /// frog idle loop stops for the "show" clip and restarts afterwards only if the barrel has not
    /// been applied.
    /// </summary>
    private void OnApplyBarrelClick(MouseResponder m)
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool == null) {
            if (!m_showFrogAnim) {
                m_showFrogAnim = true;
                StopSound("18/18_frog_blue_idle");
                PlaySound("18/18_frog_blue_show", false);
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "show", 5.6f, delegate() {
                    m_showFrogAnim = false;
                    if (!GameState.Has("18_barrel_applied")) {
                        PlaySound("18/18_frog_blue_idle", true);
                    }
                });
            }
        }
    }
}
