/*
 * Drives the circular-saw close-up as a chain of GameState-backed tasks. Fitting the belt and the
 * bamboo stalk completes a composite task that lets the player push the frog, which saws the stalk
 * and exposes the extra bamboo pieces and the log slot; applying the log exposes the pedal, and
 * pushing it saws the log and awards the board. Awake puts every zone and sequence into its
 * starting state, and Start's task callbacks then either animate a step or, when the task is
 * already complete, jump straight to its end state. The frog's idle sound, position and click zone
 * are managed separately through GameState flags that the frog methods share. A second composite
 * over the pedal, bamboo and puzzle tasks disables the zoom once all are done, delayed by
 * m_disableTime when sawing is still playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_29_zoom_circular_saw : ZoomSceneBig
{
    [SerializeField] ActiveZone m_zoneApplyBambooStalk;
    [SerializeField] ActiveZone m_zoneApplyBelt;
    [SerializeField] ActiveZone m_zoneApplyLog;
    [SerializeField] ActiveZone m_zoneClickFrog;
    [SerializeField] ActiveZone m_zonePushFrog;
    [SerializeField] ActiveZone m_zonePushPedal;
    /// <summary>
    /// Element 0 can be taken from the start; the rest stay hidden until the stalk has been sawn.
    /// Index i here pairs with m_layerBamboo[i], so that list must be at least as long.
    /// </summary>
    [SerializeField] List<ActiveZone> m_zoneTakeBamboo;
    [SerializeField] ActiveZone m_zoneTakePuzzle;

    [SerializeField] List<Sprite> m_layerBamboo;
    [SerializeField] Sprite m_layerBeltBroken;
    [SerializeField] Sprite m_layerPuzzle;

    [SerializeField] CompositionSequence m_animationApplyBambooStalk;
    [SerializeField] CompositionSequence m_animationApplyBelt;
    [SerializeField] CompositionSequence m_animationApplyLog;
    [SerializeField] CompositionSequence m_animationSawBambooStalk;
    [SerializeField] CompositionSequence m_animationSawIdle;
    [SerializeField] CompositionSequence m_animationSawLog;
    [SerializeField] CompositionSequence m_animationWheelIdle;
    [SerializeField] UnityEngine.Animator m_animatorFrog;

    /// <summary>
    /// Seconds to wait before disabling the zoom after all collect tasks finish. The pedal sets it
    /// to the log-sawing length and any find task resets it to 0, so only a pedal push that
    /// finishes the set delays the disable.
    /// </summary>
    float m_disableTime = 0;
    /// <summary>
    /// Frog position captured in Start and restored after each click animation while the frog is
    /// still on the saw.
    /// </summary>
    Vector3 m_startFrogPos = Vector3.zero;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyBambooStalk, "29_no_element");
        ShowTipOnClick(m_zoneApplyBelt, "29_no_belt_transmission");
        ShowTipOnClick(m_zoneApplyLog, "29_no_element");

        m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
        m_zoneClickFrog.onMouseClick = OnClickFrog;

        m_zoneApplyLog.Hide();
        m_zonePushFrog.Hide();
        m_zonePushPedal.Hide();
        // Starts at 1 so the first bamboo zone stays available from the beginning.
        for (int i = 1; i < m_zoneTakeBamboo.Count; i++)
        {
            m_zoneTakeBamboo[i].Hide();
        }

        // Every sequence is stopped here so that only Start's task callbacks decide which end
        // state is shown.
        m_animationApplyBambooStalk.StopAndHide();
        m_animationApplyBelt.Stop();
        m_animationApplyLog.StopAndHide();
        m_animationSawBambooStalk.StopAndHide();
        m_animationSawIdle.Stop();
        m_animationSawLog.StopAndHide();
        m_animationWheelIdle.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        ValidateFrogVisible();

        // Requires both the belt and the bamboo stalk; its onComplete turns the frog from a click
        // target into the push trigger that starts sawing.
        MakeCompositeTask(
            "29_saw_bamboo_ready",
            AddApplyToolTask("29_belt_transmission", m_zoneApplyBelt, (Task task) =>
                {
                    m_zoneApplyBelt.Hide();
                    m_layerBeltBroken.Hide();
                    // Fresh application: persists the belt flag that OnClickFrog reads, then
                    // animates; the wheel idle is shown only once the belt animation finishes.
                    if (!task.complete)
                    {
                        GameState.Set("29_belt_transmission_applied", true);
                        PlaySound("29/29_apply_belt_transmission");
                        m_animationApplyBelt.Play();
                        m_animationApplyBelt.onFinish = delegate(CompositionSequence a)
                            {
                                m_animationApplyBelt.Hide();
                                m_animationWheelIdle.Show();
                                m_animationWheelIdle.Rewind(true);
                                m_animationWheelIdle.Rewind(false);
                                ShowTip("29_after_apply_belt_transmission");
                            };
                    }
                    else
                    {
                        // Already-complete path reproduces the post-animation state without sound,
                        // tip or state write.
                        m_animationApplyBelt.Hide();
                        m_animationWheelIdle.Show();
                        m_animationWheelIdle.Rewind(true);
                        m_animationWheelIdle.Rewind(false);
                    }
                },
                Cursor.Type.Apply
            ),
            AddApplyToolTask("29_bamboo_stalk", m_zoneApplyBambooStalk, (Task task) =>
                {
                    m_zoneApplyBambooStalk.Hide();
                    if (!task.complete)
                    {
                        // The stalk-sawing sequence is only shown here; the push-frog trigger
                        // plays it later through PlayAnimSaw.
                        m_animationApplyBambooStalk.ShowAndPlay();
                        m_animationApplyBambooStalk.onFinish = delegate(CompositionSequence a)
                            {
                                m_animationApplyBambooStalk.Hide();
                                m_animationSawBambooStalk.Show();
                            };
                    }
                    else
                    {
                        m_animationSawBambooStalk.Show();
                    }
                },
                Cursor.Type.Apply
            )
        ).onComplete += delegate(Task a)
        {
            // SetIfNot writes the flag only when it is not already set; OnClickFrog reads it to
            // stop re-showing the frog click zone.
            GameState.SetIfNot("29_saw_bamboo_stalk_done", true);

            // A click animation still in progress cannot bring this zone back, because its
            // callback checks the done flag set just above.
            m_zoneClickFrog.Hide();
            m_zonePushFrog.Show();
        };

        AddTriggerTask(m_zonePushFrog, (Task task) =>
            {
                m_zonePushFrog.Hide();
                // Called on both paths so the frog leaves, or is simply destroyed if it already
                // left, before sawing.
                PlayAnimFrogGetout();

                if (!task.complete)
                {
                    PlaySound("29/29_saw_bamboo_stalk");
                    // PlayAnimSaw runs the saw and wheel idles alongside the stalk sequence and
                    // stops them when it ends, then bamboo zones 1 and up and the log slot are
                    // revealed.
                    PlayAnimSaw(
                        m_animationSawBambooStalk,
                        delegate()
                        {
                            for (int i = 1; i < m_zoneTakeBamboo.Count; i++)
                            {
                                m_zoneTakeBamboo[i].Show();
                            }
                            m_zoneApplyLog.Show();
                        }
                    );
                }
                else
                {
                    // Completed path skips the sawing and only rewinds the stalk sequence before
                    // showing the same zones.
                    m_animationSawBambooStalk.Rewind(true);
                    for (int i = 1; i < m_zoneTakeBamboo.Count; i++)
                    {
                        m_zoneTakeBamboo[i].Show();
                    }
                    m_zoneApplyLog.Show();
                }
            },
            Cursor.Type.HandAnimated
        );

        // Applying the log swaps the apply animation for the static saw-log view and exposes the
        // pedal, either after the animation or at once when complete.
        AddApplyToolTask("30_log", m_zoneApplyLog, (Task task) =>
            {
                m_zoneApplyLog.Hide();
                if (!task.complete)
                {
                    GameState.Set("29_log_applied", true);

                    m_animationApplyLog.ShowAndPlay();
                    m_animationApplyLog.onFinish = delegate(CompositionSequence a)
                        {
                            m_animationApplyLog.Hide();
                            m_animationSawLog.Show();
                            m_animationSawLog.Rewind(true);
                            m_animationSawLog.Rewind(false);
                            m_zonePushPedal.Show();
                        };
                }
                else
                {
                    m_animationSawLog.Show();
                    m_animationSawLog.Rewind(true);
                    m_animationSawLog.Rewind(false);
                    m_zonePushPedal.Show();
                }
            },
            Cursor.Type.Apply
        );

        // Collects the pedal, bamboo and puzzle tasks so the composite below can disable the zoom
        // once every one is done.
        List<Task> tasks = new List<Task>();

        tasks.Add(
            AddTriggerTask(m_zonePushPedal, (Task task) =>
                {
                    m_zonePushPedal.Hide();
                    if (!task.complete)
                    {
                        GameState.Set("29_take_board", true);

                        // Stored before sawing so that, if this is the last task of the set, the
                        // zoom stays enabled for the full duration of the log sequence.
                        m_disableTime = m_animationSawLog.duration;

                        PlaySound("29/29_saw_log");
                        PlayAnimSaw(
                            m_animationSawLog,
                            delegate()
                            {
                                m_animationSawLog.Hide();
                                // The board is added to the tools and announced; the inventory
                                // panel is reloaded when that screen calls back.
                                ToolFoundScreen.Show(Tools.Add("29_board"), delegate(ToolFoundScreen tfs)
                                    {
                                        InventoryPanel.Reload(true);
                                    }
                                );
                            }
                        );
                    }
                    else
                    {
                        m_animationSawLog.Hide();
                        // On the completed path the board is granted only if it is not already
                        // owned, so it is not added twice.
                        if (!Tools.Have("29_board"))
                        {
                            ToolFoundScreen.Show(Tools.Add("29_board"), delegate(ToolFoundScreen tfs)
                                {
                                    InventoryPanel.Reload(true);
                                }
                            );
                        }
                    }
                },
                Cursor.Type.HandAnimated
            )
        );

        for (int i = 0; i < m_zoneTakeBamboo.Count; ++i)
        {
            // Copies the loop variable: a C# for-loop shares one variable across iterations, so
            // without the copy every callback would capture the final i, the list count.
            int index = i;
            tasks.Add(
                AddFindToolTask("28_bamboo#" + (index + 2), m_layerBamboo[index].gameObject, m_zoneTakeBamboo[index], (Task task) =>
                    {
                        if (!task.complete)
                        {
                            GameState.Set("29_take_bamboo_" + (index + 2), true);
                            // Taking any item cancels a pending delayed disable, because the saw
                            // is then no longer the last action.
                            m_disableTime = 0;
                        }
                    }
                )
            );
        }

        tasks.Add(
            AddFindToolTask("29_puzzle#2", m_layerPuzzle.gameObject, m_zoneTakePuzzle, (Task task) =>
                {
                    if (!task.complete)
                    {
                        GameState.Set("29_take_puzzle", true);
                        m_disableTime = 0;
                    }
                }
            )
        );

        MakeCompositeTask("29_zoom_circular_saw_unused", tasks.ToArray()).onComplete += delegate(Task a)
        {
            // Positive only when the pedal push was the most recent fresh completion in this set;
            // DisableAt then waits that many seconds, otherwise Disable runs at once.
            if (m_disableTime > 0)
            {
                DisableAt(m_disableTime);
            }
            else
            {
                Disable();
            }
        };
    }

    /// <summary>
    /// Starts the shared saw and wheel idle sequences together with the given cut sequence and
    /// replaces that sequence's onFinish, dropping any earlier handler on it; the idles stop before
    /// onFinish runs, and onFinish may be null.
    /// </summary>
    void PlayAnimSaw(CompositionSequence animSaw, Action onFinish)
    {
        m_animationSawIdle.Play();
        m_animationWheelIdle.Play();

        animSaw.Play();
        animSaw.onFinish = delegate(CompositionSequence a)
            {
                m_animationSawIdle.Stop();
                m_animationWheelIdle.Stop();

                if (onFinish != null)
                {
                    onFinish();
                }
            };
    }

    void ValidateFrogVisible()
    {
        // Captured before any Destroy so OnClickFrog can restore it. The frog is kept only after
        // the wood-block zoom has set "29_take_bamboo_stalk".
        m_startFrogPos = m_animatorFrog.transform.position;

        if (!GameState.Has("29_take_bamboo_stalk"))
        {
            Destroy(m_animatorFrog.gameObject);
            m_zoneClickFrog.Hide();
        }
        else
        {
            // The idle sound starts only while the frog is still on the saw; OnClickFrog or
            // PlayAnimFrogGetout stops it.
            if (!GameState.Has("29_saw_frog_getout"))
            {
                PlaySound("29/29_frog_blue_idle_saw", true);
            }
        }
    }

    void PlayAnimFrogGetout()
    {
        // First exit: the flag is persisted, then the jump (0.96 s) chains into the exit (1.28 s)
        // before the frog object is destroyed; later calls destroy it directly.
        if (!GameState.Has("29_saw_frog_getout"))
        {
            GameState.Set("29_saw_frog_getout", true);

            StopSound("29/29_frog_blue_idle_saw");
            PlaySound("29/29_frog_blue_exit");
            PlayFrogAnimation(m_animatorFrog, "jump", 0.96f, delegate()
                {
                    PlayFrogAnimation(m_animatorFrog, "exit", 1.28f, delegate()
                        {
                            Destroy(m_animatorFrog.gameObject);
                        }
                    );
                }
            );
        }
        else
        {
            Destroy(m_animatorFrog.gameObject);
        }
    }

    void OnClickFrog(MouseResponder m)
    {
        // Hidden for the length of the animation to block repeated clicks.
        m_zoneClickFrog.Hide();

        string sound = string.Empty;
        string animation = string.Empty;
        float time = 0;

        // Before the belt is fitted the frog plays the 4.8 s belt hint; afterwards it plays a 0.96
        // s jump that also runs the saw and wheel idles for one length of the saw idle sequence,
        // stopped by the timer.
        if (!GameState.Has("29_belt_transmission_applied"))
        {
            sound = "29/29_frog_blue_belt";
            animation = "belt";
            time = 4.8f;
            ShowTip("29_no_belt_transmission");
        }
        else
        {
            sound = "29/29_frog_blue_jump";
            animation = "jump";
            time = 0.96f;
            ShowTip("29_after_apply_belt_transmission");

            PlaySound("29/29_wheel");
            m_animationSawIdle.Play();
            m_animationWheelIdle.Play();
            AddTimer(m_animationSawIdle.duration, delegate(Timer t)
                {
                    m_animationSawIdle.Stop();
                    m_animationSawIdle.Rewind(false);
                    m_animationWheelIdle.Stop();
                }
            );
        }

        StopSound("29/29_frog_blue_idle_saw");
        PlaySound(sound);

        // After the animation the frog is put back at its start position and its idle sound
        // resumes unless it has already left, and the click zone returns only while the stalk has
        // not been sawn.
        PlayFrogAnimation(m_animatorFrog, animation, time, delegate()
            {
                if (!GameState.Has("29_saw_frog_getout"))
                {
                    m_animatorFrog.transform.position = m_startFrogPos;
                    PlaySound("29/29_frog_blue_idle_saw", true);
                }

                if (!GameState.Has("29_saw_bamboo_stalk_done"))
                {
                    m_zoneClickFrog.Show();
                }
            }
        );
    }
}
