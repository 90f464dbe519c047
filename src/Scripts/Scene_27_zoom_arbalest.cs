/*
 * Runs the arbalest zoom. A crosshair shot animation follows the pointer, clamped to the zoom
 * rectangle, while the system cursor is hidden inside that rectangle. Clicking a listed target
 * zone fires, drops that target's weight and moves the gate one step. Clicking the default zone
 * fires a miss. The count of lowered weights is cached from GameState and sets the gate height and
 * weight sprite on entry. When the composite shot task completes, the crosshair is removed, the
 * code animation plays and a journal page is added: animated the first time, immediately on later
 * visits.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_27_zoom_arbalest : ZoomSceneBig {
    /// <summary>
    /// Gate y is START_OFFSET + MOVE_OFFSET × count, minus MOVE_CORRECT at a count of four. A count
    /// of 0 gives 185, 2 gives 397, and 4 gives 185 + 424 − 30 = 579.
    /// </summary>
    const float START_OFFSET = 185.0f;
    const float MOVE_OFFSET = 106.0f;
    const float MOVE_CORRECT = 30.0f;
    /// <summary>
    /// MOVE_TIME is the duration of each gate move. SHOT_TIME is the delay from the start of a shot
    /// to its callback.
    /// </summary>
    const float MOVE_TIME = 1.367f;
    const float SHOT_TIME = 0.33f;

    [UnityEngine.SerializeField] List<ActiveZone> m_zoneShot;
    [UnityEngine.SerializeField] ActiveZone m_zoneShotDefault;
    [UnityEngine.SerializeField] ActiveZone m_zoneTipCode;
    [UnityEngine.SerializeField] Sprite m_layerActive;
    [UnityEngine.SerializeField] CompositionSequence m_animationCode;
    [UnityEngine.SerializeField] CompositionSequence m_animationGate;
    [UnityEngine.SerializeField] CompositionSequence m_animationGateShadow;
    [UnityEngine.SerializeField] CompositionSequence m_animationShot;
    [UnityEngine.SerializeField] List<CompositionSequence> m_animationWaterSplash;
    [UnityEngine.SerializeField] List<CompositionSequence> m_animationWeightDown;
    [UnityEngine.SerializeField] List<CompositionSequence> m_animationWeightFall;
    [UnityEngine.SerializeField] List<Sprite> m_layerWeightFall;

    /// <summary>
    /// Null until the property is first read. The getter then loads the value from GameState, where
    /// it is stored as a float. The setter writes back only when the value changes.
    /// </summary>
    int? m_currentWeightDown;
    private int currentWeightDown
    {
        get
        {
            if (!m_currentWeightDown.HasValue)
                m_currentWeightDown = (int)(float)GameState.Get("27_arbalest_current_weight_down", 0f);
            return m_currentWeightDown.Value;
        }
        set
        {
            if (!m_currentWeightDown.HasValue || m_currentWeightDown.Value != value)
            {
                m_currentWeightDown = value;
                GameState.Set("27_arbalest_current_weight_down", (float)value);
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneTipCode, "27_tip_code");
        m_zoneShotDefault.onMouseClick = OnShotDefaultClick;

        m_zoneTipCode.Hide();
        m_animationCode.Stop();
        m_animationGate.Stop();
        m_animationGateShadow.Stop();
        m_animationShot.Stop();
        foreach (CompositionSequence anim in m_animationWaterSplash)
            anim.Stop();
        foreach (CompositionSequence anim in m_animationWeightDown)
            anim.StopAndHide();
        foreach (CompositionSequence anim in m_animationWeightFall)
            anim.Stop();

        PlaySound("27/27_water_idle", true);
    }

    public override void Start()
    {
        base.Start();
        if (!GameState.Has("27_arbalest_shot_done"))
            ShowTip("27_before_gate_open");
        StartInit();

        List<TriggerTask> shotTasks = new List<TriggerTask>();
        for (int i = 0; i < m_zoneShot.Count; ++i)
        {
            // Copies the loop variable so each closure keeps its own index.
            int num = i;

            m_zoneShot[num].onMouseEnter = OnZoneShotEnter;
            m_zoneShot[num].onMouseLeave = OnZoneShotLeave;

            // On a live hit (task not yet complete), input is blocked. After the shot delay the
            // matching weight falls, a random right-shot tip shows, and input returns when the
            // gate finishes moving. For a task that is already complete, as on a revisit, the fall
            // animation is only rewound, not replayed.
            shotTasks.Add(AddTriggerTask(m_zoneShot[num], delegate(Task task)
            {
                m_zoneShot[num].Hide();

                if (!task.complete)
                {
                    m_inputBlocker.Show();
                    PlayAnimShot(delegate
                    {
                        PlayAnimWeightFall(num);
                        MoveGate(delegate
                        {
                            m_inputBlocker.Hide();
                        });
                        ShowTip("27_right_shot_" + Randomizer.Int(1, 3));
                    });
                }
                else
                {
                    m_animationWeightFall[num].Rewind(true);
                }
            }));
        }

        MakeCompositeTask("27_task_shot_done", shotTasks.ToArray()).onComplete += delegate(Task a)
        {
            m_zoneShotDefault.Hide();
            if (!GameState.Has("27_arbalest_shot_done"))
            {
                GameState.Set("27_arbalest_shot_done", true);
                GameState.Set("28_mq_can_enter_code", true);

                // The crosshair is destroyed one shot-animation duration later, so the final shot
                // can play out. The cursor is restored at the same moment.
                AddTimer(m_animationShot.duration, delegate(Timer t)
                {
                    App.OverrideCursor();
                    Destroy(m_animationShot.gameObject);
                    m_animationShot = null;
                });
                // Starts 1.697 s into the code animation. Its end reveals the code tip zone and
                // the journal page.
                m_animationCode.PlayAt(1.697f);
                m_animationCode.onFinish = delegate(CompositionSequence b)
                {
                    m_zoneTipCode.Show();
                    Profiles.current.journal.AddPage("page_23");
                    ShowTip("27_arbalest_shot_done");
                };
            }
            else
            {
                // Revisit: the same end state is applied immediately, without timers or animation.
                App.OverrideCursor();
                Destroy(m_animationShot.gameObject);
                m_animationShot = null;
                m_animationCode.Rewind(true);
                m_zoneTipCode.Show();
                Profiles.current.journal.AddPage("page_23");
            }
        };
    }

    public override void OnLeave()
    {
        // Restores the normal cursor on leaving; skipped when there is no App instance.
        if (App.instance != null)
            App.OverrideCursor();
        base.OnLeave();
    }

    private void StartInit()
    {
        // Drops any held tool and hides the cursor, since the crosshair replaces it. The gate and
        // weight sprite are then placed from the stored count.
        DropToolIfNeeded();

        if (App.instance != null)
            App.OverrideCursor(Cursor.Type.None);

        m_animationGate.y = (START_OFFSET + MOVE_OFFSET * currentWeightDown);
        if (currentWeightDown == 4)
            m_animationGate.y -= MOVE_CORRECT;

        // The gate shadow shows only before any weight has been lowered.
        m_animationGateShadow.visible = currentWeightDown == 0;

        if (currentWeightDown < m_animationWeightDown.Count)
        {
            m_animationWeightDown[currentWeightDown].Show();
        }
        else
        {
            // With a count at or past the list length, the last weight-down sequence is shown and
            // rewound.
            int lastID = m_animationWeightDown.Count - 1;
            m_animationWeightDown[lastID].Show();
            m_animationWeightDown[lastID].Rewind(true);
        }
    }

    private void PlayAnimShot(Action onFinish = null)
    {
        PlaySound("27/27_arbalest_shot");
        m_animationShot.Play();

        // The callback fires SHOT_TIME after the shot starts, not when the shot animation ends.
        if (onFinish != null)
            AddTimer(SHOT_TIME, delegate(Timer t) { onFinish(); });
    }

    private void PlayAnimWeightFall(int index)
    {
        // The splash start is scaled by the weight's height in the zoom. A sprite bottom 391.5
        // units above the zoom's lower edge gives 391.5 / 783 = 0.5, and 0.5 × 0.334 ≈ 0.167 s
        // into the splash.
        float yWeightFall = m_layerWeightFall[index].renderer.bounds.min.y;
        float yZoomBegin = UI.middle.y - zoomSize.y / 2;
        float normalizeY = (yWeightFall - yZoomBegin) / 783;
        float normolizeTime = normalizeY * 0.334f;

        m_animationWeightFall[index].Play();
        m_animationWaterSplash[index].PlayAt(normolizeTime);
    }

    private void MoveGate(Action onFinish = null)
    {
        PlaySound("27/27_move_gate");

        Vector3 newLocalPos = m_animationGate.transform.localPosition;
        // Targets the next step: from a count of 3 the gate goes to 185 + 424 − 30 = 579.
        newLocalPos.y = (START_OFFSET + MOVE_OFFSET * (currentWeightDown + 1));
        if (currentWeightDown == 3)
            newLocalPos.y -= MOVE_CORRECT;

        // Pending LocalMoveTo actions are removed first, so a new move replaces any running one
        // instead of stacking.
        m_animationGate.actionManager.RemoveAllActionByType<Actions.LocalMoveTo>();
        m_animationGate.RunAction(Actions.LocalMoveTo.Create(MOVE_TIME, newLocalPos));

        if (currentWeightDown == 0)
            m_animationGateShadow.Play();

        m_animationWeightDown[currentWeightDown].Play();
        // The counter increments only when the weight animation finishes, so it holds the old
        // value during the move. The next weight sprite is swapped in unless this was the last
        // one.
        m_animationWeightDown[currentWeightDown].onFinish = delegate(CompositionSequence a)
        {
            if (currentWeightDown < (m_animationWeightDown.Count - 1))
            {
                m_animationWeightDown[currentWeightDown].Hide();
                m_animationWeightDown[currentWeightDown + 1].Show();
            }
            currentWeightDown++;

            if (onFinish != null)
                onFinish();
        };
    }

    private void OnShotDefaultClick(MouseResponder m)
    {
        m_inputBlocker.Show();
        PlayAnimShot(delegate
        {
            m_inputBlocker.Hide();
            ShowTip("27_wrong_shot");
        });
    }

    private void OnZoneShotEnter(MouseResponder m)
    {
        m_layerActive.Show();
    }

    private void OnZoneShotLeave(MouseResponder m)
    {
        m_layerActive.Hide();
    }

    /// <summary>
    /// Starts true because StartInit has already hidden the cursor. It flips only on crossings, so
    /// the cursor is overridden once per crossing, not every frame.
    /// </summary>
    bool m_mouseInsideZoom = true;
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Tracking stops once the crosshair is destroyed and the field is null.
        if (m_animationShot != null)
        {
            Vector2 mousePos = App.mousePosition2D;
            m_animationShot.pos = CorrectPos(mousePos);
            if (m_mouseInsideZoom && !PosInsideZoomBound(mousePos))
            {
                m_mouseInsideZoom = false;
                App.OverrideCursor();
            }
            else if (!m_mouseInsideZoom && PosInsideZoomBound(mousePos))
            {
                m_mouseInsideZoom = true;
                // Re-entering the zoom drops any tool picked up outside it before the cursor is
                // hidden again.
                DropToolIfNeeded();
                App.OverrideCursor(Cursor.Type.None);
            }
        }
    }

    private void DropToolIfNeeded()
    {
        if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
            InventoryPanel.instance.DropActiveTool(true);
    }

    /// <summary>
    /// Edges count as inside. With a zoom 800 wide centred at x 512, x from 112 to 912 passes.
    /// </summary>
    private bool PosInsideZoomBound(Vector2 pos)
    {
        bool result = true;
        Vector2 screenMiddle = UI.middle;
        Vector2 gOffset = new Vector2(zoomSize.x / 2, zoomSize.y / 2);
        if (pos.x < (screenMiddle.x - gOffset.x) || pos.x > (screenMiddle.x + gOffset.x) ||
            pos.y < (screenMiddle.y - gOffset.y) || pos.y > (screenMiddle.y + gOffset.y))
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Clamps each axis to the zoom rectangle, so the crosshair stops at the edge when the pointer
    /// leaves.
    /// </summary>
    private Vector2 CorrectPos(Vector2 pos)
    {
        Vector2 screenMiddle = UI.middle;
        Vector2 gOffset = new Vector2(zoomSize.x / 2, zoomSize.y / 2);
        pos.x = Mathf.Clamp(pos.x, screenMiddle.x - gOffset.x, screenMiddle.x + gOffset.x);
        pos.y = Mathf.Clamp(pos.y, screenMiddle.y - gOffset.y, screenMiddle.y + gOffset.y);
        return pos;
    }
}
