/*
 * Runs the toxic cave location. Awake wires the portals, zoom links and click zones, and hides the
 * optional layers. Start then plays the trolley and frog arrival and calls ValidateLayers, which
 * rebuilds what is visible from GameState flags. ValidateLayers runs again whenever a zoom closes,
 * so progress made inside a zoom scene shows up here. The frog and the trolley share the arrival
 * composition: both add onFinish handlers to it, and the frog rides on it until it ends. Leaving
 * by the trolley clears the arrival flag, so the next visit replays the arrival.
 */
using UnityEngine;

public class Scene_27_cave_toxic_sw : QuestScene {
    [UnityEngine.SerializeField] ActiveZone m_portalBack;
    [UnityEngine.SerializeField] ActiveZone m_portalForwardBoat;
    [UnityEngine.SerializeField] ActiveZone m_zoneClickFrog;
    [UnityEngine.SerializeField] ActiveZone m_zoneTipGate;
    [UnityEngine.SerializeField] ActiveZone m_zoneZoomPier;
    [UnityEngine.SerializeField] ActiveZone m_zoneZoomPipeline;
    [UnityEngine.SerializeField] Sprite m_layerChest;
    [UnityEngine.SerializeField] Sprite m_layerChestClose;
    [UnityEngine.SerializeField] Sprite m_layerChestNear;
    [UnityEngine.SerializeField] Sprite m_layerChestOpen;
    [UnityEngine.SerializeField] Sprite m_layerDoorOpen;
    [UnityEngine.SerializeField] Sprite m_layerGateClose;
    [UnityEngine.SerializeField] Sprite m_layerGateOpen;
    [UnityEngine.SerializeField] Sprite m_layerRope;
    [UnityEngine.SerializeField] Sprite m_layerSpyglass;
    [UnityEngine.SerializeField] Sprite m_layerSteeringWheel;
    [UnityEngine.SerializeField] Sprite m_layerStringCello;
    [UnityEngine.SerializeField] Sprite m_layerTap;
    [UnityEngine.SerializeField] Sprite m_layerTapBroken;
    [UnityEngine.SerializeField] Sprite m_layerVioloncello;
    [UnityEngine.SerializeField] Sprite m_layerWeight1;
    [UnityEngine.SerializeField] Sprite m_layerWeight2;
    [UnityEngine.SerializeField] Sprite m_layerChainEnd;
    [UnityEngine.SerializeField] Sprite m_layerChainStart;
    [UnityEngine.SerializeField] Sprite m_layerSail;
    [UnityEngine.SerializeField] Sprite m_layerSailWind;
    [UnityEngine.SerializeField] CompositionSequence m_animationSailBroken;
    [UnityEngine.SerializeField] CompositionSequence m_animationSailBrokenWind;
    [UnityEngine.SerializeField] CompositionSequence m_animationBoat;
    [UnityEngine.SerializeField] CompositionSequence m_animationMechanism;
    [UnityEngine.SerializeField] CompositionSequence m_animationMechanismSmoke;
    [UnityEngine.SerializeField] CompositionSequence m_animationTapSmoke;
    [UnityEngine.SerializeField] CompositionSequence m_animationTrolleyBack;
    [UnityEngine.SerializeField] CompositionSequence m_animationTrolleyCome;
    [UnityEngine.SerializeField] CompositionSequence m_animationTrolleyIdle;
    [UnityEngine.SerializeField] UnityEngine.Animator m_animatorFrog;
    [UnityEngine.SerializeField] UnityEngine.Animator m_animatorFrogShadow;
    [UnityEngine.SerializeField] Transform m_transformPier;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("27/27_idle");

        scrolled = true;
        m_returnLocationID = "21_cave_trolly_sw";

        CreateLevelLink(m_portalBack, "21_cave_trolly_sw", Cursor.Type.MoveLeft);
        CreateLevelLink(m_portalForwardBoat, "28_boat_sw", Cursor.Type.MoveLeftUp);
        CreateZoomLink(m_zoneZoomPier, "27_zoom_pier");
        CreateZoomLink(m_zoneZoomPipeline, "27_zoom_pipeline");

        // Assigned after CreateLevelLink, so onMouseClick ends up holding this handler, which
        // plays the trolley departure before any level load.
        m_portalBack.onMouseClick = OnPortalBackClick;
        // Kept hidden until the trolley arrival has finished or been skipped; PlayTrolleyAnim
        // shows it.
        m_portalBack.Hide();
        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;
        // PlayFrogCome shows this zone once the frog has settled into its idle state.
        m_zoneClickFrog.Hide();
        m_zoneTipGate.cursor = Cursor.Type.Zoom;
        m_zoneTipGate.onMouseClick = OnTipGateClick;

        m_layerChestClose.Hide();
        m_layerChestNear.Hide();
        m_layerChestOpen.Hide();
        m_layerDoorOpen.Hide();
        m_layerGateOpen.Hide();
        m_layerSpyglass.Hide();
        m_layerSteeringWheel.Hide();
        m_layerStringCello.Hide();
        m_layerTap.Hide();
        m_layerWeight1.Hide();
        m_layerWeight2.Hide();
        m_layerChainEnd.Hide();
        m_layerSail.Hide();
        m_layerSailWind.Hide();

        m_animationSailBrokenWind.StopAndHide();
        // Stopped but left visible, unlike the smoke and trolley sequences; ValidateLayers starts
        // it once the handwheel has been pushed.
        m_animationMechanism.Stop();
        m_animationMechanismSmoke.StopAndHide();
        m_animationTrolleyBack.StopAndHide();
        m_animationTrolleyCome.StopAndHide();
        m_animationTrolleyIdle.StopAndHide();
        PlaySound("27/27_electric", true);
    }

    public override void Start()
    {
        base.Start();

        // The flag is set before the tip is shown, so the first-visit tip appears only once per
        // game state.
        if (!GameState.Has("27_first_in"))
        {
            GameState.Set("27_first_in", true);
            ShowTip("27_first_in");
        }

        // Must run before ValidateLayers. PlayFrogCome still uses the frog shadow, which
        // ValidateLayers may destroy. ValidateLayers must also hide the frog zone after the gate
        // shot, and that has to come after PlayFrogCome shows it.
        PlayTrolleyAnim();
        ValidateLayers();
    }

    public override void OnLeave()
    {
        GameState.Set("27_leave_cave_toxic");
        base.OnLeave();
    }

    /// <summary>
    /// Maps GameState flags to layer visibility, animation state and positions. It only shows,
    /// hides, moves or starts things, so running it again on each zoom close reapplies the same
    /// state. The one-time mechanism tip is guarded by its own flag.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("27_take_rope"))
            m_layerRope.Hide();
        if (GameState.Has("27_take_dented_handwheel"))
            m_layerTapBroken.Hide();

        if (GameState.Has("27_handwheel_applied"))
            m_layerTap.Show();
        if (GameState.Has("28_steering_wheel_applied"))
            m_layerSteeringWheel.Show();
        // The repaired sail replaces the broken-sail animation. The pushed-handwheel block below
        // may swap it again for its windblown version.
        if (GameState.Has("28_sail_applied"))
        {
            m_animationSailBroken.StopAndHide();
            m_layerSail.Show();
        }


        // Once the handwheel is pushed, the tap smoke stops and the mechanism runs with smoke and
        // a looping sound. Whichever sail is present, repaired or broken, switches to its wind
        // variant.
        if (GameState.Has("27_push_handwheel"))
        {
            if (!GameState.Has("27_mechanism_done"))
            {
                GameState.Set("27_mechanism_done", true);
                ShowTip("27_mechanism_done");
            }
            PlaySound("27/27_mechanism", true);

            m_animationTapSmoke.StopAndHide();
            m_animationMechanism.Play();
            m_animationMechanismSmoke.ShowAndPlay();

            if (GameState.Has("28_sail_applied"))
            {
                m_layerSail.Hide();
                m_layerSailWind.Show();
            }
            else
            {
                m_animationSailBroken.StopAndHide();
                m_animationSailBrokenWind.ShowAndPlay();
            }
        }

        // After the boat has moved, the boat and the cello layer jump to fixed coordinates, and
        // the chain end replaces the chain start.
        if (GameState.Has("28_boat_move"))
        {
            m_animationBoat.pos = new Vector2(1000.5f, 572.5f);
            m_layerChainStart.Hide();
            m_layerChainEnd.Show();
            m_layerVioloncello.pos = new Vector2(1009.5f, 422.5f);
        }

        if (GameState.Has("27_rope_applied"))
        {
            m_layerChest.Hide();
            m_layerChestNear.Show();
            m_layerChestClose.Show();
        }
        // Checked after the rope block, so an opened chest hides the closed lid that block has
        // just shown.
        if (GameState.Has("27_open_chest"))
        {
            m_layerChestClose.Hide();
            m_layerChestOpen.Show();
        }

        if (GameState.Has("27_spyglass_applied"))
            m_layerSpyglass.Show();

        if (GameState.Has("27_string_cello_applied"))
            m_layerStringCello.Show();

        // After the arbalest shot the gate opens, both weights appear, and the frog is placed at
        // the pier transform and can no longer be clicked. The shadow is destroyed, not hidden.
        // The null check lets later calls skip it, because Unity reports a destroyed object as
        // null.
        if (GameState.Has("27_arbalest_shot_done"))
        {
            m_layerGateClose.Hide();
            m_layerGateOpen.Show();
            m_layerWeight1.Show();
            m_layerWeight2.Show();
            SetFrogTransform(m_transformPier);
            if (m_animatorFrogShadow != null)
                Destroy(m_animatorFrogShadow.gameObject);
            m_zoneClickFrog.Hide();
        }

        if (GameState.Has("28_code_open_door"))
            m_layerDoorOpen.Show();
    }

    /// <summary>
    /// Reapplies the flags, since the closed zoom may have changed them.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Clearing the flag makes the next visit replay the arrival animation. Input is blocked. The
    /// fade waits 1.5 s, appears at zero opacity and fades in over 0.5 s, so the screen is covered
    /// about 2 s after the click. The level itself loads only when the departure animation
    /// finishes.
    /// </summary>
    private void OnPortalBackClick(MouseResponder m)
    {
        GameState.Remove("27_trolley_come");

        m_inputBlocker.Show();
        Actions.SingleAction moveAction = Actions.Sequence.Create
        (
            Actions.Nop.Create(1.5f),
            Actions.CallFunc.Create(delegate
            {
                m_fade.Show();
                m_fade.opacity = 0.0f;
            }),
            Actions.FadeIn.Create(0.5f)
        );
        m_fade.RunAction(moveAction);

        PlaySound("27/27_trolley_back");
        m_animationTrolleyIdle.StopAndHide();
        m_animationTrolleyBack.ShowAndPlay();
        m_animationTrolleyBack.onFinish = delegate(CompositionSequence a)
        {
            App.LoadLevel("21_cave_trolly_sw");
        };

        ShowTip("27_tip_lever");
    }

    /// <summary>
    /// The tip depends only on whether the arbalest shot has opened the gate.
    /// </summary>
    private void OnTipGateClick(MouseResponder m)
    {
        if (!GameState.Has("27_arbalest_shot_done"))
            ShowTip("27_gate_close");
        else
            ShowTip("27_gate_open");
    }

    /// <summary>
    /// PlayFrogCome runs first, so on the first visit its onFinish handler is added to the arrival
    /// sequence before this one. Both use +=, so both run in that order. The arrival plays only
    /// when 27_trolley_come is unset. Otherwise the trolley appears idle and the back portal is
    /// usable at once.
    /// </summary>
    private void PlayTrolleyAnim()
    {
        PlayFrogCome();

        if (!GameState.Has("27_trolley_come"))
        {
            GameState.Set("27_trolley_come", true);

            PlaySound("27/27_trolley_come", false);
            m_animationTrolleyCome.ShowAndPlay();
            m_animationTrolleyCome.onFinish += delegate(CompositionSequence a)
            {
                m_animationTrolleyCome.Hide();
                m_animationTrolleyIdle.ShowAndPlay();
                m_portalBack.Show();
            };
        }
        else
        {
            m_animationTrolleyIdle.ShowAndPlay();
            m_portalBack.Show();
        }
    }

    /// <summary>
    /// On the first visit the frog and its shadow are parented to the arrival sequence's first
    /// child so they move with the trolley. When the sequence ends they return to this scene's
    /// transform and play a 1.28 s jump. The idle parameter is set at 0.64 s, halfway through, and
    /// the click zone returns when the jump ends. Later visits go straight to idle.
    /// </summary>
    private void PlayFrogCome()
    {
        if (!GameState.Has("27_frog_first_come"))
        {
            GameState.Set("27_frog_first_come", true);
            m_animationTrolleyCome.Rewind(true);
            m_animatorFrog.transform.parent = m_animationTrolleyCome.transform.GetChild(0);
            m_animatorFrogShadow.transform.parent = m_animationTrolleyCome.transform.GetChild(0);
            m_animationTrolleyCome.Rewind(false);

            m_animationTrolleyCome.onFinish += delegate(CompositionSequence a)
            {
                m_animatorFrog.transform.parent = transform;
                m_animatorFrogShadow.transform.parent = transform;

                PlaySound("27/27_frog_blue_jump");
                AddTimer(0.64f, delegate(Timer t)
                {
                    m_animatorFrog.SetFloat("idles", 1.0f);
                });
                AddTimer(0.64f, delegate(Timer t)
                {
                    m_animatorFrogShadow.SetFloat("idles", 1.0f);
                });
                PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 1.28f, delegate
                {
                    m_zoneClickFrog.Show();
                });
            };
        }
        else
        {
            m_animatorFrog.SetFloat("idles", 1.0f);
            m_animatorFrogShadow.SetFloat("idles", 1.0f);
            m_zoneClickFrog.Show();
        }
    }

    /// <summary>
    /// The parameter named transform hides the component's own transform, so position, rotation and
    /// scale are copied from the argument. Only the frog is moved, not its shadow.
    /// </summary>
    private void SetFrogTransform(Transform transform)
    {
        if (m_animatorFrog != null)
        {
            m_animatorFrog.transform.position = transform.position;
            m_animatorFrog.transform.eulerAngles = transform.eulerAngles;
            m_animatorFrog.transform.localScale = transform.localScale;
        }
    }

    /// <summary>
    /// The zone stays hidden for the length of the frog animation and its callback shows it again,
    /// so clicks cannot overlap. Before the handwheel is pushed, the frog talks about the boat for
    /// 5.56 s with a randomly numbered tip. Afterwards it talks about the gate for 5.36 s.
    /// </summary>
    private void OnClickFrog(MouseResponder m)
    {
        m_zoneClickFrog.Hide();

        string sound = string.Empty;
        string animation = string.Empty;
        float uiDelay = 0.0f;
        if (!GameState.Has("27_push_handwheel"))
        {
            sound = "27/27_frog_blue_boat";
            animation = "boat";
            uiDelay = 5.56f;
            ShowTip("27_frog_boat_" + Randomizer.Int(1, 2));
        }
        else
        {
            sound = "27/27_frog_blue_gate";
            animation = "gate";
            uiDelay = 5.36f;
            ShowTip("27_frog_gate");
        }

        PlaySound(sound, false);

        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, animation, uiDelay, delegate
        {
            m_zoneClickFrog.Show();
        });
    }
}
