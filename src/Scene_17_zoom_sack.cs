/*
 * Runs the sack close-up, which a shell guards. Moving the sack provokes the shell and then
 * reveals the needle and thread zones. Sewing with the needle and thread reveals the sack to take.
 * Applying the violin puts the shell to sleep, starts a repeating pearl glow and reveals the black
 * pearl. Clicking the violin zone with no tool makes the shell lash out and shows a random tip.
 * m_isPlayAnimShell keeps shell attacks from overlapping, and once all four find tasks are done
 * the composite task disables the scene.
 */
using System;
using UnityEngine;

public class Scene_17_zoom_sack : ZoomSceneBig
{
    [SerializeField]
    private ActiveZone m_zoneApplyNeedleWithThread;

    [SerializeField]
    private ActiveZone m_zoneApplyViolin;

    [SerializeField]
    private ActiveZone m_zoneSackMove;

    [SerializeField]
    private ActiveZone m_zoneTakeBlackPearl;

    [SerializeField]
    private ActiveZone m_zoneTakeCrystalGreen;

    [SerializeField]
    private ActiveZone m_zoneTakeSack;

    [SerializeField]
    private ActiveZone m_zoneTakeThread;

    [SerializeField]
    private Sprite m_layerBlackPearl;

    [SerializeField]
    private Sprite m_layerCrystalGreen;

    [SerializeField]
    private Sprite m_layerThread;

    [SerializeField]
    private CompositionSequence m_animationApplyNeedleWithThread;

    [SerializeField]
    private CompositionSequence m_animationPearlGlow;

    [SerializeField]
    private CompositionSequence m_animationSackMove;

    [SerializeField]
    private CompositionSequence m_animationShellAction;

    [SerializeField]
    private CompositionSequence m_animationShellIdle;

    [SerializeField]
    private CompositionSequence m_animationShellSleep;

    [SerializeField]
    private CompositionSequence m_animationShellStartSleep;

    [SerializeField]
    private CompositionSequence m_animationViolin;

    /// <summary>
    /// This flag is true while the shell's attack animation plays. PlayAnimShellAction ignores
    /// calls while it is set.
    /// </summary>
    private bool m_isPlayAnimShell;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyNeedleWithThread, new string[1] { "17_no_needle_with_thread" });
        // This handler runs in addition to the violin apply task registered in Start.
        m_zoneApplyViolin.onMouseClick += OnApplyViolinClick;
        m_zoneApplyNeedleWithThread.Hide();
        m_zoneTakeBlackPearl.Hide();
        m_zoneTakeSack.Hide();
        m_zoneTakeThread.Hide();
        m_animationApplyNeedleWithThread.StopAndHide();
        m_animationPearlGlow.StopAndHide();
        m_animationSackMove.Stop();
        m_animationShellAction.StopAndHide();
        m_animationShellSleep.StopAndHide();
        m_animationShellStartSleep.StopAndHide();
        m_animationViolin.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneSackMove, delegate(Task task)
        {
            m_zoneSackMove.Hide();
            if (!task.complete)
            {
                GameState.Set("17_move_sack", true);
                PlaySound("17/17_move_sack", false);
                // The shell attacks at the same time as the sack moves; passing null means nothing
                // runs when the attack ends.
                m_animationSackMove.Play();
                m_animationSackMove.onFinish = delegate
                {
                    m_zoneApplyNeedleWithThread.Show();
                    m_zoneTakeThread.Show();
                };
                PlayAnimShellAction(null);
            }
            else
            {
                m_animationSackMove.Rewind(true);
                m_zoneApplyNeedleWithThread.Show();
                m_zoneTakeThread.Show();
            }
        }, Cursor.Type.HandAnimated);
        AddApplyToolTask("17_needle_with_thread", m_zoneApplyNeedleWithThread, delegate(Task task)
        {
            m_zoneApplyNeedleWithThread.Hide();
            // In both branches the sack-move animation is swapped for the sewing animation, whose
            // object is later taken as the sack item.
            m_animationSackMove.Hide();
            m_animationApplyNeedleWithThread.Show();
            if (!task.complete)
            {
                PlaySound("17/17_apply_needle_with_thread", false);
                m_animationApplyNeedleWithThread.Play();
                m_animationApplyNeedleWithThread.onFinish = delegate
                {
                    ShowTip("17_after_apply_needle_with_thread");
                    m_zoneTakeSack.Show();
                };
            }
            else
            {
                m_animationApplyNeedleWithThread.Rewind(true);
                m_zoneTakeSack.Show();
            }
        }, Cursor.Type.Apply, false);
        AddApplyToolTask("02_violin", m_zoneApplyViolin, delegate(Task task)
        {
            m_zoneApplyViolin.Hide();
            m_animationViolin.ShowAndPlay();
            // Idle and attack animations are stopped in both branches before the sleep animations
            // start.
            m_animationShellIdle.StopAndHide();
            m_animationShellAction.StopAndHide();
            if (!task.complete)
            {
                PlaySound("17/17_apply_violin", true);
                m_animationShellStartSleep.ShowAndPlay();
                m_animationShellStartSleep.onFinish = delegate
                {
                    m_animationShellStartSleep.Hide();
                    m_animationShellSleep.ShowAndPlay();
                    PlayAnimPearlGlow();
                    m_zoneTakeBlackPearl.Show();
                    ShowTip("17_after_apply_violin");
                };
            }
            else
            {
                // The violin sound also plays when the task is already complete, but the
                // start-sleep step is skipped.
                PlaySound("17/17_apply_violin", true);
                m_animationShellSleep.ShowAndPlay();
                PlayAnimPearlGlow();
                m_zoneTakeBlackPearl.Show();
            }
        }, Cursor.Type.Apply, false);
        MakeCompositeTask("17_zoom_sack_unused", new Task[]
        {
            AddFindToolTask("17_black_pearl", m_layerBlackPearl.gameObject, m_zoneTakeBlackPearl, delegate(Task task)
            {
                if (!task.complete)
                {
                    // PlayAnimPearlGlow reads this flag to end its loop.
                    GameState.Set("17_take_black_pearl", true);
                }
            }),
            AddFindToolTask("17_sack", m_animationApplyNeedleWithThread.gameObject, m_zoneTakeSack, delegate(Task task)
            {
                if (!task.complete)
                {
                    GameState.Set("17_take_sack", true);
                }
            }),
            AddFindToolTask("17_thread", m_layerThread.gameObject, m_zoneTakeThread, delegate(Task task)
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("17_crystal_green#2", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, delegate(Task task)
            {
                if (!task.complete)
                {
                }
            })
        }).onComplete += delegate
        {
            Disable();
        };
    }

    private void OnApplyViolinClick(MouseResponder m)
    {
        // Reacts only when no tool is active.
        if (InventoryPanel.instance.activeTool == null)
        {
            // The zone is hidden only if no attack is already running, because a running attack
            // makes PlayAnimShellAction drop the callback that would show the zone again.
            if (!m_isPlayAnimShell)
            {
                m_zoneApplyViolin.Hide();
            }
            PlayAnimShellAction(delegate
            {
                m_zoneApplyViolin.Show();
            });
            // The tip's upper bound rises from 2 to 3 once "06_take_precious_scorpion" is set,
            // which adds a third tip to choose from; the tip is shown even if the attack was
            // skipped.
            int max = (GameState.Has("06_take_precious_scorpion") ? 3 : 2);
            ShowTip("17_no_violin_" + Randomizer.Int(1, max));
        }
    }

    private void PlayAnimShellAction(Action onFinish)
    {
        if (!m_isPlayAnimShell)
        {
            m_isPlayAnimShell = true;
            m_animationShellIdle.StopAndHide();
            PlaySound("17/17_shell_agr", false);
            m_animationShellAction.ShowAndPlay();
            m_animationShellAction.onFinish = delegate
            {
                m_animationShellAction.Hide();
                m_animationShellIdle.ShowAndPlay();
                m_isPlayAnimShell = false;
                // The flag is cleared before onFinish runs, so the callback may start another
                // attack.
                onFinish?.Invoke();
            };
        }
    }

    private void PlayAnimPearlGlow()
    {
        // Works like the crystal glow loop: a random wait, a glow, then the method schedules
        // itself again, until "17_take_black_pearl" is set.
        AddTimer(Randomizer.Int(7, 12), delegate
        {
            if (!GameState.Has("17_take_black_pearl"))
            {
                m_animationPearlGlow.ShowAndPlay();
                m_animationPearlGlow.onFinish = delegate
                {
                    m_animationPearlGlow.Hide();
                    PlayAnimPearlGlow();
                };
            }
        });
    }
}
