/*
 * Runs a rotation minigame over the wood block: collecting the puzzle piece calls StartGame, where
 * the player drags the cover around its pivot until it lies within 15 degrees of upright. The
 * angle is saved in GameState on each release, so the puzzle resumes where it was left. OnSkip or
 * a solved position goes through IfWin, which opens the cover once and exposes the bamboo stalk
 * and the empty-block tip. Taking the stalk sets the flag that the circular-saw zoom checks before
 * keeping its frog.
 */
using UnityEngine;

public class Scene_29_zoom_wood_block : ZoomSceneQuadrateBig
{
    [SerializeField] ActiveZone m_zoneTakeBambooStalk;
    [SerializeField] ActiveZone m_zoneTakePuzzle;
    [SerializeField] ActiveZone m_zoneTipEmptyBlock;

    [SerializeField] Sprite m_layerBambooStalk;
    [SerializeField] Sprite m_layerCover;
    [SerializeField] Sprite m_layerPuzzle;

    [SerializeField] CompositionSequence m_animationCoverOpen;
    [SerializeField] CompositionSequence m_animationScolopendra;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneTipEmptyBlock, "29_tip_empty_block");

        m_zoneTakeBambooStalk.Hide();
        m_zoneTipEmptyBlock.Hide();

        m_animationCoverOpen.Stop();

        PlayRandomAnimation(m_animationScolopendra);
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("29_puzzle#1", m_layerPuzzle.gameObject, m_zoneTakePuzzle, (Task task) =>
            {
                // Called whether or not the puzzle task was already complete, so StartGame checks
                // the saved rotation itself.
                StartGame();
            }
        );

        AddFindToolTask("29_bamboo_stalk", m_layerBambooStalk.gameObject, m_zoneTakeBambooStalk, (Task task) =>
            {
                if (!task.complete)
                {
                    GameState.Set("29_take_bamboo_stalk", true);
                }
            }
        );
    }

    public override void OnSkip()
    {
        m_layerCover.transform.eulerAngles = Vector3.zero;
        GameState.Set("29_cover_rotation", m_layerCover.transform.eulerAngles.z);

        IfWin();
    }

    void StartGame()
    {
        isMinigameZoom = true;

        // 150 degrees is the starting rotation when nothing is saved, outside the winning window.
        float z = (float)GameState.Get("29_cover_rotation", 150f);
        m_layerCover.transform.eulerAngles = new Vector3(0, 0, z);

        if (!CheckWinPos())
        {
            m_layerCover.cursor = Cursor.Type.HandAnimated;
            m_layerCover.onMouseDown = delegate(MouseResponder a)
                {
                    ShowTip("29_tip_cover");

                    Vector2 start = m_layerCover.transform.position;
                    // Angles are measured around the cover's pivot; each move adds the change in
                    // mouse angle to the cover's z rotation.
                    float oldAngle = GetAngle(start, App.mousePosition2D);
                    bool playSound = false;
                    TrackMouse(
                        delegate(Vector2 p1)
                        {
                            float newAngle = GetAngle(start, p1);
                            if (oldAngle != newAngle)
                            {
                                // When the mouse crosses straight up, the angle jumps between
                                // about 0 and 360, so the delta is near ±360 and the visible
                                // rotation stays continuous.
                                m_layerCover.transform.eulerAngles += new Vector3(0, 0, newAngle - oldAngle);
                                oldAngle = newAngle;

                                if (!playSound)
                                {
                                    playSound = true;
                                    PlaySound("29/29_cover_turn", true);
                                }
                            }
                            else
                            {
                                // A move with no change in angle stops the turning sound, so it
                                // plays only while the cover actually turns.
                                playSound = false;
                                StopSound("29/29_cover_turn");
                            }
                        },
                        delegate(Vector2 p2)
                        {
                            StopSound("29/29_cover_turn");

                            if (CheckWinPos())
                            {
                                // Snaps to exactly 0 on a win, so the rotation saved below is 0
                                // and the next StartGame wins at once.
                                m_layerCover.transform.eulerAngles = Vector3.zero;
                                IfWin();
                            }

                            GameState.Set("29_cover_rotation", m_layerCover.transform.eulerAngles.z);
                        }
                    );
                };
        }
        else
        {
            IfWin();
        }
    }

    void IfWin()
    {
        isMinigameZoom = false;

        // Locks the cover against further drags; the open animation and its tip play only the
        // first time, tracked by "29_cover_open".
        m_layerCover.ignoreMouse = true;
        if (!GameState.Has("29_cover_open"))
        {
            GameState.Set("29_cover_open", true);

            PlaySound("29/29_cover_open");
            m_animationCoverOpen.Play();
            m_animationCoverOpen.onFinish = delegate(CompositionSequence a)
                {
                    m_zoneTakeBambooStalk.Show();
                    m_zoneTipEmptyBlock.Show();
                    ShowTip("29_tip_empty_block");
                };
        }
        else
        {
            m_animationCoverOpen.Rewind(true);
            m_zoneTakeBambooStalk.Show();
            m_zoneTipEmptyBlock.Show();
        }
    }

    bool CheckWinPos()
    {
        float z = m_layerCover.transform.eulerAngles.z;

        // Euler z is reported in 0–360, so the window around 0 is checked on both sides: 10 and
        // 350 count as solved, 20 does not.
        return (z < 15f || z > 345f);
    }

    float GetAngle(Vector2 pos, Vector2 mp)
    {
        // Vector2.Angle gives 0–180 from straight up; flipping the right-hand side yields 0–360
        // counterclockwise, for example 90 with the mouse left of the pivot and 270 with it on the
        // right.
        float angle = Vector2.Angle(mp - pos, new Vector2(0, 1));
        if (mp.x > pos.x)
        {
            angle = 360 - angle;
        }

        return angle;
    }
}
