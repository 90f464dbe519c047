/*
 * Runs a zoomed puzzle where a reflector is mounted on a lever and, once a beam reaches it,
 * pushing the lever sends the beam on to the next stage. Awake wires the lever click handler,
 * hides the push zone and stops the animations, then Start registers the tool and trigger tasks.
 * GameState keys ending in m_beamNumber carry the progress: "19_show_beam_N" means a beam arrives
 * here, "19_apply_reflector_N" means a reflector is mounted, and a lever push sets the key for N +
 * 1. Each task callback branches on task.complete, playing sounds and animations for a fresh
 * action and going straight to the resulting state otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_19_zoom_gem_3 : ZoomSceneWide
{
    [SerializeField] private ActiveZone m_zoneApplyReflector;
    [SerializeField] private ActiveZone m_zoneClickLever;
    [SerializeField] private ActiveZone m_zonePushLever;

    [SerializeField] private CompositionSequence m_animationApplyReflector;
    [SerializeField] private CompositionSequence m_animationBeam;
    [SerializeField] private CompositionSequence m_animationBeamReflector;
    [SerializeField] private CompositionSequence m_animationMount;
    [SerializeField] private CompositionSequence m_animationMountReflector;
    [SerializeField] private CompositionSequence m_animationMountReflectorBeam;
    [SerializeField] private List<CompositionSequence> m_animRandom;

    /// <summary>
    /// Index of the beam this scene receives; it builds the 19_show_beam and 19_apply_reflector
    /// keys, and a lever push marks beam m_beamNumber + 1 as shown.
    /// </summary>
    [SerializeField] private int m_beamNumber;

    // Awake is called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        // Registers the push-lever zone as this scene's mini-quest target; see AddMiniQuest.
        AddMiniQuest();

        ShowTipOnClick(m_zoneApplyReflector, "19_no_reflector");

        m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
        m_zoneClickLever.onMouseClick = OnLeverClick;

        // The push zone stays hidden until a reflector is mounted while a beam is present; the
        // reflector task shows it in that case.
        m_zonePushLever.Hide();

        m_animationApplyReflector.StopAndHide();
        m_animationBeam.StopAndHide();
        m_animationBeamReflector.StopAndHide();
        // The bare mount is stopped but left visible as the look before a reflector is added;
        // OnLeverClick plays it when no reflector is applied.
        m_animationMount.Stop();
        m_animationMountReflector.StopAndHide();
        m_animationMountReflectorBeam.StopAndHide();

        PlayRandomAnimations(m_animRandom);
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // A beam that arrives from an earlier stage is shown at once; the push-lever task later
        // swaps it for the reflected beam.
        if (GameState.Has("19_show_beam_" + m_beamNumber))
            m_animationBeam.ShowAndPlay();

        // Registers one apply task per item 18_reflector_1 to 18_reflector_3 on the same zone, and
        // all of them share this callback body.
        for (int i = 1; i <= 3; ++i)
        {
            AddApplyToolTask("18_reflector_" + i, m_zoneApplyReflector, (task) =>
            {
                // Clears the bare-mount state; the code below shows either the reflector mount
                // with the click zone or the mount with its beam and the push zone.
                m_zoneApplyReflector.Hide();
                m_animationMount.Hide();
                m_zoneClickLever.Hide();

                if (!task.complete)
                {
                    // Set before the animation, so OnLeverClick picks the reflector mount and tip
                    // from now on.
                    GameState.Set("19_apply_reflector_" + m_beamNumber, true);

                    PlaySound("19/19_apply_reflector_3");
                    m_animationApplyReflector.ShowAndPlay();
                    m_animationApplyReflector.onFinish = (a) =>
                    {
                        m_animationApplyReflector.Hide();

                        ShowTip("19_tip_reflector");

                        // Without a beam the lever only gives a tip when clicked; with a beam the
                        // push zone is offered. Example: with m_beamNumber 3 and 19_show_beam_3
                        // set, the mount with beam and the push zone appear.
                        if (!GameState.Has("19_show_beam_" + m_beamNumber))
                        {
                            m_animationMountReflector.Show();
                            m_zoneClickLever.Show();
                        }
                        else
                        {
                            m_animationMountReflectorBeam.Show();
                            m_zonePushLever.Show();
                        }
                    };
                }
                else
                {
                    // Same choice as the fresh branch but without sound or animation, for a task
                    // that was already completed.
                    if (!GameState.Has("19_show_beam_" + m_beamNumber))
                    {
                        m_animationMountReflector.Show();
                        m_zoneClickLever.Show();
                    }
                    else
                    {
                        m_animationMountReflectorBeam.Show();
                        m_zonePushLever.Show();
                    }
                }
            });
        }

        AddTriggerTask(m_zonePushLever, (task) =>
        {
            m_zonePushLever.Hide();

            if (!task.complete)
            {
                // When m_beamNumber is 3 this sets 19_show_beam_4, the key the jewelry table and
                // bag zoom check, and it also raises the bag mini-quest flag.
                GameState.Set("19_show_beam_" + (m_beamNumber + 1), true);
                GameState.Set("20_mq_can_move_bag", true);

                PlaySound("19/19_lever_push_3");

                m_animationMountReflectorBeam.ShowAndPlay();

                // Delay before the incoming beam is replaced by the reflected one.
                float timer = 0.833f;

                AddTimer(timer, (t) =>
                {
                    m_animationBeam.StopAndHide();
                    m_animationBeamReflector.ShowAndPlay();
                });

                // The scene is disabled only after the reflected beam has played fully, which is
                // its duration plus the 0.833 delay.
                DisableAt(m_animationBeamReflector.duration + timer);
            }
            else
            {
                // A push that is already complete leaves nothing to do, so the scene is disabled
                // right away.
                Disable();
            }
        }, Cursor.Type.HandAnimated);
    }

    // OnLeverClick
    private void OnLeverClick(MouseResponder m)
    {
        // Blocks input while the lever plays; the onFinish handler below shows the tip and hides
        // the blocker again.
        m_inputBlocker.Show();

        CompositionSequence animation = null;
        string tip = string.Empty;

        // With a reflector mounted the click animates the reflector mount and gives the reflector
        // tip; otherwise the bare mount plays and the lever tip comes from Randomizer.Int(1, 2).
        if (GameState.Has("19_apply_reflector_" + m_beamNumber))
        {
            animation = m_animationMountReflector;
            tip = "19_tip_reflector";
        }
        else
        {
            animation = m_animationMount;
            tip = "19_tip_lever_" + Randomizer.Int(1, 2);
        }

        PlaySound("19/19_lever_click_3");

        animation.Play();
        animation.onFinish = (a) =>
        {
            ShowTip(tip);
            m_inputBlocker.Hide();
        };
    }

    // OnWrongTool
    // Override this function in child zoom scenes to adjust wrong tool behavior
    public override void OnWrongTool(ApplyToolTask task)
    {
        // Name of the tool currently held in the inventory panel.
        string name = GenericPanel<InventoryPanel>.instance.activeTool.name;

        if (task.trigger == m_zoneApplyReflector)
        {
            // Any of the three reflectors dropped on the reflector zone skips the base wrong-tool
            // reaction; every other tool or zone falls through to base.OnWrongTool.
            if (name == "18_reflector_1" || name == "18_reflector_2" || name == "18_reflector_3")
                return;
        }

        base.OnWrongTool(task);
    }

    // AddMiniQuest
    private void AddMiniQuest()
    {
        // Ties the flag 19_mq_need_use_gem_3 to the push-lever zone of this scene in GlobalHint.
        GlobalHint.RegisterMiniQuestInfo(name, m_zonePushLever.name, "19_mq_need_use_gem_3", true);

        // Opening this zoom clears the flag if it is true; the read defaults to false, so a
        // missing key is left unset.
        if ((bool)GameState.Get("19_mq_need_use_gem_3", false))
            GameState.Set("19_mq_need_use_gem_3", false);
    }
}
