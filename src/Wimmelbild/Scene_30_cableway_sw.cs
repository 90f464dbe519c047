/*
 * Controls the cableway station scene: Awake wires the level and zoom links and the frog, lever
 * and coffin-tip handlers, and hides the parts that appear later. ValidateLayers runs in Start and
 * again whenever a zoom closes, rebuilding the scene from GameState flags, so progress made inside
 * a zoom shows up on return. Opening the door lock for the first time plays the door animation and
 * makes the frog point at it. Once the energy crystal works, the frog is removed, the wheels turn,
 * and the first such pass loads the crystal-coffin level directly. On later visits the forward
 * portal runs the lever and the cabin departure with a fade before loading the same level.
 */
using UnityEngine;

public class Scene_30_cableway_sw : QuestScene
{
    [SerializeField] ActiveZone m_portalForwardCrystalCoffin;
    [SerializeField] ActiveZone m_zoneClickFrog;
    [SerializeField] ActiveZone m_zonePushLever;
    [SerializeField] ActiveZone m_zoneTipCoffin;
    [SerializeField] ActiveZone m_zoneZoomChest;
    [SerializeField] ActiveZone m_zoneZoomDoorLock;
    [SerializeField] ActiveZone m_zoneZoomRiverside;
    [SerializeField] ActiveZone m_zoneZoomTechnicalRoom;

    [SerializeField] Sprite m_layerDiskWithPicks;

    [SerializeField] CompositionSequence m_animationCabinFar;
    [SerializeField] CompositionSequence m_animationCabinMove;
    [SerializeField] CompositionSequence m_animationCabinNear;
    [SerializeField] CompositionSequence m_animationDoorOpen;
    [SerializeField] CompositionSequence m_animationPushLever;
    [SerializeField] CompositionSequence m_animationWheels;

    /// <summary>
    /// Destroyed and nulled once no longer needed; the null check in ValidateLayers keeps later
    /// passes from touching it.
    /// </summary>
    [SerializeField] ZonalContainer m_particlesChest;

    [SerializeField] UnityEngine.Animator m_animatorFrog;
    [SerializeField] UnityEngine.Animator m_animatorFrogShadow;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("30/30_idle");

        m_returnLocationID = "29_trap_hammers_sw";
        CreateLevelLink("portal_back", "29_trap_hammers_sw", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForwardCrystalCoffin, "31_crystal_coffin_intro", Cursor.Type.MoveRightUp);
        CreateLevelLink(m_zoneZoomChest, "30_zoom_chest", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomDoorLock, "30_zoom_door_lock");
        CreateZoomLink(m_zoneZoomRiverside, "30_zoom_riverside");
        CreateZoomLink(m_zoneZoomTechnicalRoom, "30_zoom_technical_room");

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;
        m_zonePushLever.cursor = Cursor.Type.HandAnimated;
        m_zonePushLever.onMouseClick = OnPushLeverClick;
        m_zoneTipCoffin.cursor = Cursor.Type.Zoom;
        m_zoneTipCoffin.onMouseClick = OnTipCoffinClick;
        m_portalForwardCrystalCoffin.onMouseClick = OnPortalForwardCrystalCoffinClick;

        m_portalForwardCrystalCoffin.Hide();
        m_zoneZoomTechnicalRoom.Hide();
        m_layerDiskWithPicks.Hide();

        m_animationCabinMove.Stop();
        m_animationCabinNear.Hide();
        m_animationDoorOpen.Stop();
        m_animationPushLever.Stop();
        m_animationWheels.Stop();
    }

    public override void Start()
    {
        base.Start();

        ValidateLayers();
    }

    void ValidateLayers()
    {
        if (m_particlesChest != null)
        {
            // The particles stay only between applying the shovel and completing the chest zoom.
            if (!GameState.Has("30_shovel_applied") || GameState.Has("30_zoom_chest_ho_complete"))
            {
                Destroy(m_particlesChest.gameObject);
                m_particlesChest = null;
            }
        }

        if (GameState.Has("30_zoom_chest_unused"))
        {
            m_zoneZoomChest.Hide();
        }

        if (GameState.Has("30_disk_with_picks_applied"))
        {
            m_layerDiskWithPicks.Show();
        }

        if (GameState.Has("30_door_lock_open"))
        {
            if (!GameState.Has("30_door_open"))
            {
                // The flag is written before the animation so a later ValidateLayers pass takes
                // the rewind path instead of replaying it.
                GameState.Set("30_door_open", true);

                PlaySound("30/30_door_open");
                m_animationDoorOpen.Play();
                m_animationDoorOpen.onFinish = delegate(CompositionSequence a)
                    {
                        m_zoneZoomTechnicalRoom.Show();
                        // Passing null works because OnClickFrog never reads its argument; with
                        // the door lock open the frog plays its door hint.
                        OnClickFrog(null);
                    };
            }
            else
            {
                m_animationDoorOpen.Rewind(false);
                m_animationDoorOpen.Rewind(true);

                // After the door animation the technical-room zoom stays reachable until its
                // disabled flag is set.
                if (!GameState.Has("30_zoom_technical_room_disabled"))
                {
                    m_zoneZoomTechnicalRoom.Show();
                }
            }
        }

        if (GameState.Has("30_energy_crystal_work"))
        {
            // Unity reports destroyed objects as null, so passes after the frog is gone skip this
            // block.
            if (m_animatorFrog != null)
            {
                Destroy(m_animatorFrog.gameObject);
                Destroy(m_animatorFrogShadow.gameObject);
                m_zoneClickFrog.Hide();
            }

            PlaySound("30/30_wheels", true);
            m_animationWheels.Play();

            // The first pass with the crystal working jumps straight to the crystal-coffin intro;
            // on later passes the cabin is shown near, the lever zone is hidden and the forward
            // portal is enabled instead.
            if (!GameState.Has("30_load_crystal_coffin"))
            {
                GameState.Set("30_load_crystal_coffin", true);
                App.LoadLevel("31_crystal_coffin_intro");
            }
            else
            {
                m_animationCabinFar.StopAndHide();
                m_animationCabinNear.Show();

                m_zonePushLever.Hide();
                m_portalForwardCrystalCoffin.Show();
            }
        }
    }

    void OnPortalForwardCrystalCoffinClick(MouseResponder m)
    {
        // Blocks further input for the whole departure sequence.
        m_inputBlocker.Show();
        PlaySound("30/30_push_lever_cabin");
        PlayAnimPushLever(delegate()
            {
                // After the lever animation: a 1 s pause, then the fade overlay is shown at
                // opacity 0 and faded in over 0.5 s, while the cabin move plays in parallel and
                // loads the level when it ends.
                Actions.SingleAction action = Actions.Sequence.Create(
                    Actions.Nop.Create(1.0f),
                    Actions.CallFunc.Create(delegate()
                        {
                            m_fade.Show();
                            m_fade.opacity = 0;
                        }
                    ),
                    Actions.FadeIn.Create(0.5f)
                );
                m_fade.RunAction(action);

                m_animationCabinMove.Play();
                m_animationCabinMove.onFinish = delegate(CompositionSequence a)
                    {
                        App.LoadLevel("31_crystal_coffin_intro");
                    };
            }
        );
    }


    void OnPushLeverClick(MouseResponder m)
    {
        // Before the crystal works the lever only animates and shows a tip; the zone is hidden
        // meanwhile to block repeated clicks.
        m_zonePushLever.Hide();

        PlaySound("30/30_push_lever");
        PlayAnimPushLever(delegate()
            {
                m_zonePushLever.Show();
                ShowTip("30_tip_lever");
            }
        );
    }

    void OnTipCoffinClick(MouseResponder m)
    {
        if (!GameState.Has("30_energy_crystal_work"))
        {
            // The first-stage tip key gets a random numeric suffix from Randomizer.Int(1, 2).
            ShowTip("30_tip_coffin_first_" + Randomizer.Int(1, 2));
        }
        else
        {
            ShowTip("30_tip_coffin_second");
        }
    }

    /// <summary>
    /// Replaces the lever sequence's onFinish on every call, so only the latest callback runs;
    /// onFinish may be null.
    /// </summary>
    void PlayAnimPushLever(Action onFinish)
    {
        m_animationPushLever.Play();
        m_animationPushLever.onFinish = delegate(CompositionSequence a)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            };
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayers();
    }

    void OnClickFrog(MouseResponder m)
    {
        m_zoneClickFrog.Hide();

        string sound = string.Empty;
        string animation = string.Empty;
        float time = 0;

        // Before the door lock is open the frog cries for 9.5 s about the coffin; afterwards it
        // points at the door for 5.88 s.
        if (!GameState.Has("30_door_lock_open"))
        {
            sound = "30/30_frog_blue_cry";
            animation = "cry";
            time = 9.5f;
            ShowTip("30_tip_frog_coffin");
        }
        else
        {
            sound = "30/30_frog_blue_indicate";
            animation = "indicate";
            time = 5.88f;
            ShowTip("30_tip_frog_door");
        }

        PlaySound(sound);

        PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, animation, time, delegate()
            {
                // The click zone returns after the animation only while the crystal does not work,
                // matching its removal in ValidateLayers.
                if (!GameState.Has("30_energy_crystal_work"))
                {
                    m_zoneClickFrog.Show();
                }
            }
        );
    }
}
