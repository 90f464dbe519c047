/*
 * Runs a combination-lock puzzle that starts once the disk with picks has been applied. Two
 * buttons move a line through the y values in m_lockLinePos, and the play button checks the line
 * against m_rightPos for the current step; a match advances the right, wheel and lock-open
 * animations for that step. currentStep and currentPos are cached in nullable fields and mirrored
 * to GameState as floats, so progress survives leaving the zoom. When currentStep reaches
 * m_animationRight.Count, IfWin opens the lock once, or on later visits just disables the zoom,
 * and OnSkip jumps to that end state.
 */
using UnityEngine;
using System.Collections.Generic;

#region auto generated
/* auto generated code */
public class Scene_30_zoom_door_lock : ZoomSceneBig
{
#pragma warning disable 414, 168, 219
	[SerializeField] private ActiveZone m_zoneApplyDiskWithPicks = null;
	[SerializeField] private Button m_buttonDown = null;
	[SerializeField] private Button m_buttonPlay = null;
	[SerializeField] private Button m_buttonUp = null;
	[SerializeField] private Sprite m_layerLockLine = null;
	[SerializeField] private List<Sprite> m_layerWheelMask = new List<Sprite>();
	[SerializeField] private List<Sprite> m_layerWheelSymbol = new List<Sprite>();
	[SerializeField] private CompositionSequence m_animationApplyDiskWithPicks = null;
	[SerializeField] private CompositionSequence m_animationGears = null;
	[SerializeField] private List<CompositionSequence> m_animationLockOpen = new List<CompositionSequence>();
	[SerializeField] private CompositionSequence m_animationResolve = null;
	[SerializeField] private List<CompositionSequence> m_animationRight = new List<CompositionSequence>();
	[SerializeField] private List<CompositionSequence> m_animationWheel = new List<CompositionSequence>();
	[SerializeField] private CompositionSequence m_animationWrong = null;
	/// <summary>
	/// Holds one y value for each line position and is indexed by currentPos, so the position stays
	/// between 0 and Count-1.
	/// </summary>
	[SerializeField] private List<float> m_lockLinePos = new List<float>();
	/// <summary>
	/// Holds the currentPos that solves each step and is indexed by currentStep.
	/// </summary>
	[SerializeField] private List<int> m_rightPos = new List<int>();
#pragma warning restore 414, 168, 219
#endregion

    /// <summary>
    /// A null value means the value has not been read from GameState yet.
    /// </summary>
    private int? m_currentStep;
    private int? m_currentPos;

    /// <summary>
    /// Reads "30_door_lock_current_step" only on first access, defaulting to 0, and casts it back
    /// from the stored float. The setter writes to GameState only when the value actually changes.
    /// </summary>
    private int currentStep
    {
        get
        {
            if (m_currentStep == null)
            {
                m_currentStep = (int) (float) GameState.Get("30_door_lock_current_step", 0f);
            }
            return m_currentStep.Value;
        }
        set
        {
            if (m_currentStep != value)
            {
                m_currentStep = value;
                GameState.Set("30_door_lock_current_step", (float) m_currentStep.Value);
            }
        }
    }

    /// <summary>
    /// Works like currentStep but is backed by "30_door_lock_current_pos" and defaults to position
    /// 3 when nothing has been saved.
    /// </summary>
    private int currentPos
    {
        get
        {
            if (m_currentPos == null)
            {
                m_currentPos = (int) (float) GameState.Get("30_door_lock_current_pos", 3f);
            }
            return m_currentPos.Value;
        }
        set
        {
            if (m_currentPos != value)
            {
                m_currentPos = value;
                GameState.Set("30_door_lock_current_pos", (float) m_currentPos.Value);
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyDiskWithPicks, "30_no_disk_with_picks");
        m_animationApplyDiskWithPicks.Stop();
        m_animationGears.Stop();
        foreach (var lo in m_animationLockOpen)
        {
            lo.Stop();
        }
        m_animationResolve.StopAndHide();
        HideObjects(m_animationRight);
        HideObjects(m_animationWheel);
        m_animationWrong.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Both branches set isMinigameZoom. The first application blocks input until its animation
        // finishes, then hides the animation, releases input and starts the game; a restored
        // application hides the animation and starts the game at once.
        AddApplyToolTask("30_disk_with_picks", m_zoneApplyDiskWithPicks, task =>
        {
            m_zoneApplyDiskWithPicks.Hide();
            isMinigameZoom = true;
            if (!task.complete)
            {
                GameState.Set("30_disk_with_picks_applied", true);
                m_inputBlocker.Show();

                PlaySound("30/30_apply_disk_with_picks");
                m_animationApplyDiskWithPicks.Play();
                m_animationApplyDiskWithPicks.onFinish = a =>
                    {
                        m_animationApplyDiskWithPicks.Hide();
                        m_inputBlocker.Hide();
                        StartGame();
                        ShowTip("30_after_apply_disk_with_picks");
                    };
            }
            else
            {
                m_animationApplyDiskWithPicks.Hide();
                StartGame();
            }
        });
    }

    /// <summary>
    /// Completes every remaining step at once. Lock-open animations play from currentStep up to,
    /// but not including, the last one, which IfWin plays. Example: with currentStep 1 and four
    /// lock-open animations, indices 1 and 2 play here. Setting currentStep to the total saves the
    /// lock as solved before IfWin runs.
    /// </summary>
    public override void OnSkip()
    {
        m_inputBlocker.Show();
        for (var i = currentStep; i < m_animationLockOpen.Count - 1; i++)
        {
            m_animationLockOpen[i].Play();
        }
        for (var i = currentStep; i < m_animationRight.Count; i++)
        {
            m_animationRight[i].ShowAndPlay();
        }
        m_animationWrong.Hide();
        if (currentStep < m_animationWheel.Count)
        {
            m_animationWheel[currentStep].Hide();
        }
        m_animationResolve.Show();
        currentStep = m_animationRight.Count;
        IfWin();
    }

    /// <summary>
    /// Wires the buttons only while steps remain; a lock whose steps are all saved as solved goes
    /// straight to IfWin.
    /// </summary>
    private void StartGame()
    {
        if (currentStep < m_animationRight.Count)
        {
            StartGameInit();
            m_buttonDown.onMouseClick = OnButtonDownClick;
            m_buttonUp.onMouseClick = OnButtonUpClick;
            m_buttonPlay.cursor = Cursor.Type.HandAnimated;
            m_buttonPlay.onMouseClick = OnButtonPlayClick;
        }
        else
        {
            IfWin();
        }
    }

    /// <summary>
    /// The "30_door_lock_open" flag makes the final lock-open animation, the resolve animation and
    /// the tip play once, with the zoom disabled after the resolve duration; later calls disable it
    /// immediately.
    /// </summary>
    private void IfWin()
    {
        isMinigameZoom = false;
        if (!GameState.Has("30_door_lock_open"))
        {
            GameState.Set("30_door_lock_open");
            m_animationLockOpen[m_animationLockOpen.Count - 1].Play();
            m_animationResolve.Play();
            DisableAt(m_animationResolve.duration);
            ShowTip("30_door_lock_open");
        }
        else
        {
            Disable();
        }
    }

    /// <summary>
    /// This handler does not check bounds itself; ValidateButtons, called through
    /// ShowCurrentLockLine, disables the down button at position 0.
    /// </summary>
    private void OnButtonDownClick(MouseResponder m)
    {
        currentPos--;
        ShowCurrentLockLine();
        PlaySound("30/30_line_move");
    }

    private void OnButtonUpClick(MouseResponder m)
    {
        currentPos++;
        ShowCurrentLockLine();
        PlaySound("30/30_line_move");
    }

    /// <summary>
    /// Input is blocked, and the wrong animation plays on every press; its onFinish decides what
    /// follows. On a match, the solved step is captured before currentStep is incremented, so the
    /// closures keep referring to that step, and the wheel symbol is hidden after 0.633. Example:
    /// with currentStep 0, m_rightPos[0] 5 and currentPos 5, wheel 0 and lock-open 0 play, and when
    /// the wheel finishes, the wheel, mask and symbol for step 1 are shown. A mismatch only
    /// releases input and shows a tip.
    /// </summary>
    private void OnButtonPlayClick(MouseResponder m)
    {
        m_inputBlocker.Show();
        m_animationWrong.Play();
        if (currentPos == m_rightPos[currentStep])
        {
            var step = currentStep;
            currentStep++;
            AddTimer(0.633f, t =>
            {
                m_layerWheelSymbol[step].Hide();
            });
            PlaySound("30/30_key_right");
            m_animationRight[step].ShowAndPlay();
            m_animationWrong.onFinish = a =>
            {
                m_animationWrong.Hide();
                // Steps beyond the last wheel animation have no wheel to turn and go directly to
                // IfWin.
                if (step < m_animationWheel.Count)
                {
                    m_animationGears.Play();
                    m_animationWheel[step].Play();
                    m_animationWheel[step].onFinish = b =>
                    {
                        m_animationWheel[step].Hide();
                        ShowCurrentAnimWheel();
                        ShowCurrentAnimWrong();
                        ShowTip("30_right_lock_" + Randomizer.Int(1, 2));
                    };

                    PlaySound("30/30_lock_open");
                    m_animationLockOpen[step].Play();
                    // Input is released only when the lock-open animation for this step finishes.
                    m_animationLockOpen[step].onFinish = c =>
                        {
                            m_inputBlocker.Hide();
                        };
                }
                else
                {
                    IfWin();
                }
            };
        }
        else
        {
            PlaySound("30/30_key_wrong");
            m_animationWrong.onFinish = a =>
                {
                    m_inputBlocker.Hide();
                    ShowTip("30_wrong_lock");
                };
        }
    }

    /// <summary>
    /// Shows the line, wheel and masks for the saved state, then puts the lock-open and right
    /// animations of every solved step (i &lt; currentStep) in their rewound state.
    /// </summary>
    private void StartGameInit()
    {
        ShowCurrentLockLine();
        ShowCurrentAnimWheel();
        ShowCurrentAnimWrong();
        for (var i = 0; i < currentStep; i++)
        {
            m_animationLockOpen[i].Rewind(true);
            m_animationRight[i].Show();
            m_animationRight[i].Rewind(true);
        }
    }

    /// <summary>
    /// Once currentStep is past the last wheel animation, the resolve animation is shown in its
    /// place.
    /// </summary>
    private void ShowCurrentAnimWheel()
    {
        if (currentStep < m_animationWheel.Count)
        {
            m_animationWheel[currentStep].Show();
        }
        else
        {
            m_animationResolve.Show();
        }
    }

    /// <summary>
    /// Hides all masks and symbols, then shows only those at currentStep.
    /// </summary>
    private void ShowCurrentAnimWrong()
    {
        m_animationWrong.Show();
        HideObjects(m_layerWheelMask);
        HideObjects(m_layerWheelSymbol);
        m_layerWheelMask[currentStep].Show();
        m_layerWheelSymbol[currentStep].Show();
    }

    private void ShowCurrentLockLine()
    {
        m_layerLockLine.y = m_lockLinePos[currentPos];
        ValidateButtons();
    }

    /// <summary>
    /// Up is disabled at the last index and down at 0, with the cursor switching between Zoom and
    /// Default to match. Example: with five positions and currentPos 4, only the down button stays
    /// enabled.
    /// </summary>
    private void ValidateButtons()
    {
        m_buttonUp.enabled = currentPos != m_lockLinePos.Count - 1;
        m_buttonUp.cursor = m_buttonUp.enabled ? Cursor.Type.Zoom : Cursor.Type.Default;
        m_buttonDown.enabled = currentPos != 0;
        m_buttonDown.cursor = m_buttonDown.enabled ? Cursor.Type.Zoom : Cursor.Type.Default;
    }

    private void HideObjects(List<Sprite> layers)
    {
        foreach (var m in layers)
        {
            m.Hide();
        }
    }

    /// <summary>
    /// Unlike the sprite overload, animations are also stopped before they are hidden.
    /// </summary>
    private void HideObjects(List<CompositionSequence> animations)
    {
        foreach (var m in animations)
        {
            m.StopAndHide();
        }
    }
}
