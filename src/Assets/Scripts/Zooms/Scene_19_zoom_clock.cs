/*
 * Runs the clock puzzle. After the clock-hands item is applied, a note slides into view and each
 * hand can be dragged around its pivot. On release every hand snaps to the nearest STEP-degree
 * position, and the light for that position is lit and remembered per hand in m_curLight. Grabbing
 * a hand again turns its remembered light off. The puzzle is solved when every sprite in
 * m_winLight is fully opaque. That sets 19_door_clock_done, plays the resolve animation, slides
 * the note back and disables the zoom.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_19_zoom_clock : ZoomSceneBig 
{
    /// <summary>
    /// Degrees between neighbouring hand positions; CheckArrowPos divides a hand's angle by it to
    /// get a light index.
    /// </summary>
    const int STEP = 30;
    #region Inspector
    [SerializeField]
    ActiveZone m_zoneApplyClockHands;
    [SerializeField]
    ActiveZone m_zoneTipCode;

    [SerializeField]
    Vector3 m_paperPos = Vector3.zero;
    /// <summary>
    /// Captured in Awake from the note's scene position so HidePaper can move it back there.
    /// </summary>
    Vector3 m_paperStartPos = Vector3.zero;

    [SerializeField]
    Sprite m_layerPaper;

    [SerializeField]
    CompositionSequence m_animationApplyClockHands;
    [SerializeField]
    CompositionSequence m_animationResolve;

    /// <summary>
    /// m_layerArrow holds the draggable hands; m_layerLight is indexed by snapped position, index i
    /// standing for an angle of i * STEP.
    /// </summary>
    [SerializeField]
    List<Sprite> m_layerArrow;
    [SerializeField]
    List<Sprite> m_layerLight;
    [SerializeField]
    List<Sprite> m_winLight;

    /// <summary>
    /// Entry i is the light currently lit by hand i; filled on the first CheckArrowPos and
    /// overwritten on later calls.
    /// </summary>
    List<Sprite> m_curLight = new List<Sprite>();
    #endregion

    #region Zoom implementation
    /// <summary>
    /// Инициализация зума
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyClockHands, new[] { "19_no_clock_hands" });
        ShowTipOnClick(m_zoneTipCode, new[] { "19_tip_code" });
        m_zoneTipCode.Hide();
        
        m_animationApplyClockHands.StopAndHide();
        m_animationResolve.Stop();

        m_paperStartPos = m_layerPaper.transform.localPosition;
        
    }

    /// <summary>
    /// Зум инициализорован
    /// </summary>
    public override void Start()
    {
        base.Start();

        AddApplyToolTask("20_clock_hands", m_zoneApplyClockHands, task =>
        {
            m_zoneApplyClockHands.Hide();
            m_animationApplyClockHands.Show();

            // Marks the zoom as needing a visit while the puzzle is unsolved; IfWin clears it.
            isNeededVisit = true;
            if (!task.complete)
            {
                GameState.Set("19_clock_hands_applied", true);

                // The note moves to m_paperPos over 0.5 s and only then shows the code-tip zone.
                ShowPaper();

                PlaySound("19/19_apply_clock_hands");

                m_animationApplyClockHands.Play();

                m_animationApplyClockHands.onFinish = a =>
                {
                    ShowTip("19_after_apply_clock_hands");
                    StartGame();
                };
            }

            else
            {
                // Revisit: skip the animations and place the note directly at its shown position.
                m_animationApplyClockHands.Rewind(true);
                m_layerPaper.transform.localPosition = m_paperPos;
                m_zoneTipCode.Show();
                StartGame();
            }
        },
        Cursor.Type.Apply,
        false);
    }

    /// <summary>
    /// Points the hint at the first unlit win light while the hands are applied and the door is not
    /// done; otherwise uses the base candidate.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        if (GameState.Has("19_clock_hands_applied") && !GameState.Has("19_door_clock_done"))
        {
            for (int i = 0; i < m_winLight.Count; i++)
            {
                if (m_winLight[i].opacity != 1)
                {
                    return m_winLight[i].transform.position;
                }
            }
        }
        return base.GlobalHintCandidate();
    }

    void StartGame()
    {
        // Checked here because the completed-task branch calls StartGame on every revisit,
        // including after the puzzle was solved.
        if (!GameState.Has("19_door_clock_done"))
        {
            // Snaps and lights all hands once before any drag, which also fills m_curLight so the
            // IndexOf lookup below has an entry for each hand.
            CheckArrowPos();

            foreach (var item in m_layerArrow)
            {
                item.cursor = Cursor.Type.HandAnimated;

                item.onMouseDown = m =>
                {
                    //Выбираем стрелочку
                    Sprite target = m as Sprite;
                    // Turns off the light this hand lit last; if another hand shares that
                    // position, the light stays dark until the next CheckArrowPos relights it.
                    m_curLight[m_layerArrow.IndexOf(target)].opacity = 0;

                    Vector2 start = target.transform.position;

                    // Angles are measured around the hand's own position, so the hand turns by the
                    // change in pointer angle rather than jumping to the pointer.
                    float oldAngle = GetAngle(start, App.mousePosition2D);
                    bool playSound = false;

                    //Таскаем мышью
                    TrackMouse(v1 =>
                    {
                        float newAngle = GetAngle(start, v1);
                        // An unchanged angle means the pointer did not move around the pivot; that
                        // stops the looping turn sound until it moves again.
                        if (oldAngle != newAngle)
                        {
                            target.transform.eulerAngles += new Vector3(0, 0, newAngle - oldAngle);
                            oldAngle = newAngle;
                            if (!playSound)
                            {
                                playSound = true;
                                PlaySound("19/19_arrow_turn", true);
                            }
                        }
                        else
                        {
                            playSound = false;
                            StopSound("19/19_arrow_turn");
                        }

                    }, v2 =>
                    {
                        StopSound("19/19_arrow_turn");
                        CheckArrowPos();

                        if (CheckWinPos())
                            IfWin();
                    });
                };
            }
        }
        //Если часы решены - выходим
        else
            Disable();
    }

    void IfWin()
    {
        isNeededVisit = false;

        if (!GameState.Has("19_door_clock_done"))
        {
            GameState.Set("19_door_clock_done", true);
            PlaySound("19/19_clock_resolve");
            m_animationResolve.Play();
            HidePaper();
            DisableAt(m_animationResolve.duration);
        }
        else
        {
            Disable();
        }
    }

    /// <summary>
    /// Returns true also when m_winLight is empty.
    /// </summary>
    bool CheckWinPos()
    {
        bool isWin = true;
        foreach (var item in m_winLight)
        {
            if (item.opacity != 1)
            {
                isWin = false;
                break;
            }
        }
        return isWin;
    }

    void CheckArrowPos()
    {
        for (int i = 0; i < m_layerArrow.Count; i++)
        {
            // Example: z = 100 gives 3.33, truncated to 3, so the hand snaps to 90; z = 80 gives
            // 2.67, which rounds up to 3 as well.
            float stepAngle = m_layerArrow[i].transform.eulerAngles.z / STEP;
            int intAngle = (int)(stepAngle);
            if (stepAngle > intAngle + 0.5f) intAngle++;// если остаток больше половины округляем в большую сторону;
            // A hand close to a full turn can round up to m_layerLight.Count; that index wraps to
            // 0.
            if (intAngle == m_layerLight.Count) intAngle = 0;

            m_layerArrow[i].transform.eulerAngles = new Vector3(0, 0, intAngle * STEP);

            // Lights are only switched on here; the only place in this file that turns one off is
            // onMouseDown.
            m_layerLight[intAngle].opacity = 1f;
            PlaySound("19/19_arrow_right");

            // m_curLight grows on the first pass and is indexed by hand on later ones.
            if (m_curLight.Count == m_layerArrow.Count)
            {
                m_curLight[i] = m_layerLight[intAngle];
            }
            else
            {
                m_curLight.Add(m_layerLight[intAngle]);
            }
        }
    }

    float GetAngle(Vector2 pos, Vector2 mp)
    {
        // Vector2.Angle gives 0–180 from straight up, and mirroring the right half yields 0–360
        // counterclockwise. Example: a pointer directly right of the pivot gives 90, turned into
        // 270; directly left stays 90.
        var angle = Vector2.Angle(mp - pos, new Vector2(0, 1));
        if (mp.x > pos.x)
            angle = 360 - angle;
        return angle;
    }

    void ShowPaper()
    {
        Actions.Sequence seq = Actions.Sequence.Create(Actions.LocalMoveTo.Create(0.5f, m_paperPos), 
            Actions.CallFunc.Create(() => m_zoneTipCode.Show()));
        m_layerPaper.RunAction(seq);
    }

    void HidePaper()
    {
        m_zoneTipCode.Hide();
        m_layerPaper.RunAction(Actions.LocalMoveTo.Create(0.5f,  m_paperStartPos));
    }
    #endregion
}
