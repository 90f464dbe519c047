/*
 * Runs the timber close-up, a sawing puzzle. Each zone in m_zonePushSaw plays a saw step, and an
 * Animator frog reacts between steps. The last step drops the wooden wheel and sets
 * "134_wooden_wheel_down", which the garden scene reads to remove its frog and saw. Each step
 * reveals the next push zone, so the steps run in list order. A dragonfly that grows a plant and a
 * prickly fruit cut with the secateurs are side interactions. Finding the wheel and applying the
 * secateurs together disable the zoom.
 */
using UnityEngine;

using System.Collections.Generic;

public class Scene_134_zoom_timber : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplySecateurs;
    [SerializeField] private ActiveZone m_zonePushDragonfly;
    [SerializeField] private List<ActiveZone> m_zonePushSaw;
    [SerializeField] private ActiveZone m_zoneTakeWoodenWheel;
    [SerializeField] private ActiveZone m_zoneTipFrog;
    [SerializeField] private CompositionSequence m_animationPlant;
    [SerializeField] private CompositionSequence m_animationPricklyFruit;
    [SerializeField] private CompositionSequence m_animationPushDragonfly;
    [SerializeField] private List<CompositionSequence> m_animationSaw;
    [SerializeField] private CompositionSequence m_animationWoodenWheel;
    [SerializeField] private List<CompositionSequence> m_animaRandom;
    [SerializeField] private UnityEngine.Animator m_animatorFrog;

    /// <summary>
    /// Guards OnApplySecateursClick so the prickly-fruit animation cannot restart while it plays.
    /// </summary>
    private bool m_canPlayAnim = true;
    /// <summary>
    /// The pending random "indicate" timer, or null once it has fired; the saw and exit animations
    /// push its fire time back by their own length.
    /// </summary>
    private Timer m_frogTimer;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplySecateurs, "134_no_secateurs");
        ShowTipOnClick(m_zoneTipFrog, "134_tip_frog");

        m_zoneApplySecateurs.onMouseClick += OnApplySecateursClick;

        m_zonePushDragonfly.cursor = Cursor.Type.HandAnimated;
        // Assigned with = rather than +=, which replaces any handler already attached; the
        // dragonfly is a one-shot that hides its own zone.
        m_zonePushDragonfly.onMouseClick = OnPushDragonfly;

        // Only the first push zone starts visible; each later one is revealed by the step before
        // it.
        for (int i = 1; i < m_zonePushSaw.Count; i++)
        {
            m_zonePushSaw[i].Hide();
        }

        m_zoneTakeWoodenWheel.Hide();

        m_animationPlant.StopAndHide();
        m_animationPricklyFruit.Stop();
        m_animationPushDragonfly.Stop();

        // saw[0] stays visible as the starting pose, and the rest stay hidden until their step.
        m_animationSaw[0].Stop();

        for (int i = 1; i < m_animationSaw.Count; i++)
        {
            m_animationSaw[i].StopAndHide();
        }

        m_animationWoodenWheel.Stop();

        PlayRandomAnimations(m_animaRandom);
    }

    public override void Start()
    {
        base.Start();

        PlayRandomAnimFrog();

        if (GameState.Has("134_push_dragonfly"))
        {
            m_zonePushDragonfly.Hide();
            m_animationPushDragonfly.Hide();
            m_animationPlant.ShowAndPlay();
        }

        for (int i = 0; i < m_zonePushSaw.Count; i++)
        {
            // A per-iteration copy, so each callback keeps its own index; the loop variable itself
            // is shared by every iteration of a C# for loop.
            int currentIndex = i;

            AddTriggerTask(m_zonePushSaw[currentIndex], (task) =>
            {
                m_zonePushSaw[currentIndex].Hide();

                // A fresh push plays the animated step; a task already complete on entry rebuilds
                // that step's end state instead.
                if (!task.complete)
                {
                    SawAnimFirst(currentIndex);
                }
                else
                {
                    SawAnimSecond(currentIndex);
                }
            },
            Cursor.Type.HandAnimated);
        }

        MakeCompositeTask("134_zoom_timber_unused", new Task[]
        {
            AddFindToolTask("134_wooden_wheel", m_animationWoodenWheel.gameObject, m_zoneTakeWoodenWheel, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddApplyToolTask("134_secateurs", m_zoneApplySecateurs, (task) =>
            {
                m_zoneApplySecateurs.Hide();

                // Stopped and hidden in both branches, so the fruit is gone on a revisit after
                // cutting.
                m_animationPricklyFruit.StopAndHide();

                if (!task.complete)
                {
                    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

                    ToolFoundScreen.Show(Tools.Add("134_prickly_fruit"), delegate(ToolFoundScreen tfs)
                    {
                        InventoryPanel.Reload(true);
                    });
                }
            }, Cursor.Type.Apply, true)
        }).onComplete += (a) =>
        {
            Disable();
        };
    }

    private void SawAnimFirst(int index)
    {
        System.Action animFinish = null;

        // Step i uses m_animationSaw entries 2i (push), 2i+1 (cut) and 2i+2 (next resting pose),
        // so n push zones need 2n-1 entries. For example, index 0 plays 0, then 1, then shows 2
        // and push zone 1.
        int multValue = index * 2;

        if (index < m_zonePushSaw.Count - 1)
        {
            animFinish = delegate()
            {
                // The cut starts when PlaySawAnimFrog's callback fires, which is partway through
                // the frog's animation, not at its end.
                PlaySawAnimFrog(index, delegate()
                {
                    PlaySound("134/134_saw", false);

                    m_animationSaw[multValue].Hide();
                    m_animationSaw[multValue + 1].ShowAndPlay();
                    m_animationSaw[multValue + 1].onFinish = delegate(CompositionSequence a)
                    {
                        m_animationSaw[multValue + 1].Hide();

                        m_animationSaw[multValue + 2].Show();

                        m_zonePushSaw[index + 1].Show();
                    };
                });
            };
        }
        else
        {
            // The flag is set as soon as the last push starts, before any animation, so it does
            // not depend on the animations finishing.
            GameState.Set("134_wooden_wheel_down", true);

            m_zoneTipFrog.Hide();

            animFinish = delegate()
            {
                PlayExitAnimFrog();

                PlaySound("134/134_wooden_wheel_down", false);
                m_animationWoodenWheel.Play();
                m_animationWoodenWheel.onFinish = delegate(CompositionSequence a)
                {
                    m_zoneTakeWoodenWheel.Show();

                };
            };
        }

        PlaySound("134/134_saw", false);

        m_animationSaw[multValue].Play();
        m_animationSaw[multValue].onFinish = delegate(CompositionSequence a)
        {
            animFinish();
        };
    }

    private void SawAnimSecond(int index)
    {
        // Rebuilds a step with no animation. An inner step gets its end pose and the next zone.
        // The last step removes the frog and shows the wheel zone.
        int multValue = index * 2;

        if (index < m_zonePushSaw.Count - 1)
        {
            m_animationSaw[multValue].Hide();

            m_animationSaw[multValue + 2].Show();

            m_zonePushSaw[index + 1].Show();
        }
        else
        {
            m_zoneTipFrog.Hide();
            Destroy(m_animatorFrog.gameObject);

            m_animationSaw[multValue].Rewind(true);

            m_animationWoodenWheel.Rewind(false);
            m_animationWoodenWheel.Rewind(true);

            m_zoneTakeWoodenWheel.Show();
        }
    }

    private void OnApplySecateursClick(MouseResponder m)
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool == null && m_canPlayAnim)
        {
            m_canPlayAnim = false;

            PlaySound("134/134_prickly_fruit", false);

            m_animationPricklyFruit.Play();
            m_animationPricklyFruit.onFinish = delegate(CompositionSequence a)
            {
                m_canPlayAnim = true;
            };
        }
    }

    private void OnPushDragonfly(MouseResponder m)
    {
        m_zonePushDragonfly.Hide();

        GameState.Set("134_push_dragonfly", true);
        m_animationPushDragonfly.Play();

        AddTimer(0.834f, delegate(Timer t)
        {
            m_animationPlant.ShowAndPlay();
        });
    }

    private void PlayRandomAnimFrog()
    {
        // Fires after Randomizer.Int(7, 15) seconds; the callback clears m_frogTimer first, so the
        // saw and exit methods never extend a timer that has already fired.
        m_frogTimer = AddTimer(Randomizer.Int(7, 15), delegate(Timer t)
        {
            m_frogTimer = null;

            if (!GameState.Has("134_wooden_wheel_down"))
            {
                PlaySound("134/134_frog_indicate", false);

                PlayFrogAnimation(m_animatorFrog, "indicate", 3.2f, delegate()
                {
                    PlayRandomAnimFrog();
                });
            }
        });
    }

    private void PlaySawAnimFrog(int index, System.Action onFinish)
    {
        string animName = string.Empty;

        float animLenght = 0.0f, animFinish = 0.0f;

        // Only indices 0 and 1 have frog animations: "saw1" runs 2.44 s and calls back at 1.55 s,
        // and "saw2" runs 2.16 s and calls back at 0.5 s.
        switch(index)
        {
            case 0:

                animName = "saw1";
                animLenght = 2.44f;
                animFinish = 1.55f;

                break;

            case 1:

                animName = "saw2";
                animLenght = 2.16f;
                animFinish = 0.5f;

                break;
        }

        // Delays the pending indicate by the saw length, e.g. a timeToFire of 5 during "saw1"
        // becomes 7.44.
        if (m_frogTimer != null)
        {
            m_frogTimer.timeToFire += animLenght;
        }

        // Input stays blocked for the whole frog animation, even after onFinish has already
        // started the cut.
        m_inputBlocker.Show();
        PlaySound("134/134_frog_saw", false);
        PlayFrogAnimation(m_animatorFrog, animName, animLenght, delegate()
        {
            m_inputBlocker.Hide();
        });

        if (onFinish != null)
        {
            AddTimer(animFinish, delegate(Timer t)
            {
                onFinish();
            });
        }
    }

    private void PlayExitAnimFrog()
    {
        float animLenght = 1.56f;

        if (m_frogTimer != null)
        {
            m_frogTimer.timeToFire += animLenght;
        }
            
        PlaySound("134/134_frog_exit", false);
        PlayFrogAnimation(m_animatorFrog, "exit", animLenght, delegate()
        {
            // The frog object is destroyed only after its exit animation, whereas SawAnimSecond
            // destroys it at once on a revisit.
            Destroy(m_animatorFrog.gameObject);
        });
    }

}
