/*
 * Runs a crystal-turning puzzle that only starts after the crystal tool is applied to its zone.
 * Awake hides the puzzle pieces. Start resets each layer's direction and registers the tool task.
 * The task callback then either plays the apply animation or, if the task was already complete,
 * reveals the pieces at once, and then calls StartGame. Each click turns one layer, and a full
 * match with the target angles, or a skip, plays the resolve animation and then completes the
 * minigame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_06_mg_magic_print_wh : MinigameScene
{
    [SerializeField] private ActiveZone m_zoneApplyCrystal;
    [SerializeField] private ActiveZone m_zoneTipCode;
    [SerializeField] private CompositionSequence m_animationApplyCrystal;
    [SerializeField] private CompositionSequence m_animationCrystal;
    [SerializeField] private CompositionSequence m_animationResolve;
    [SerializeField] private GameElement m_containerCrystalNail;
    [SerializeField] private GameContainer m_containerCrystal;
    [SerializeField] private List<Sprite> m_layerCrystal;
    [SerializeField] private List<Sprite> m_layerCrystalMissing;
    /// <summary>
    /// Target z angle for each crystal layer, matched by index with m_layerCrystal; CheckWinPos
    /// reads one entry per layer.
    /// </summary>
    [SerializeField] private List<float> m_winPos;

    [SerializeField] private string m_toolName = "07_crystal_blue";
    [SerializeField] private string m_tipCode = "06_tip_code";
    [SerializeField] private string m_tipNoCrystal = "06_no_crystal";

    private enum Direction { Left, Up, Right }
    /// <summary>
    /// Direction the next click applies to each layer, parallel to m_layerCrystal.
    /// </summary>
    private Direction[] m_direction;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "06_book_wh";

        ShowTipOnClick(m_zoneApplyCrystal, m_tipNoCrystal);
        ShowTipOnClick(m_zoneTipCode, m_tipCode);
        m_zoneTipCode.Hide();
        m_animationApplyCrystal.Stop();
        m_animationResolve.StopAndHide();
        m_containerCrystalNail.Hide();

        foreach (var layer in m_layerCrystalMissing)
        {
            layer.Hide();
        }
    }

    public override void Start()
    {
        base.Start();
        // Play waits and the inventory is shown so the tool can be applied; the task callback
        // swaps both back.
        readyToPlay = false;
        MinigamePanel.Hide();
        InventoryPanel.Show();
        StartInit();

        AddApplyToolTask(m_toolName, m_zoneApplyCrystal, (Task task) =>
        {
            m_zoneApplyCrystal.Hide();
            readyToPlay = true;

            InventoryPanel.Hide();
            MinigamePanel.Show();

            // An incomplete task means the tool is being applied now, so the flag is stored and
            // the animation plays first; otherwise the same reveal happens at once.
            if (!task.complete)
            {
                GameState.Set(m_toolName + "_applied", true);

                PlaySound("06_mg/06_mg_apply_crystal").onFinish = (AudioItem a) =>
                {
                    PlaySound("06_mg/06_mg_paper_show");
                };

                m_animationApplyCrystal.Play();
                m_animationApplyCrystal.onFinish = (CompositionSequence a) =>
                {
                    m_animationCrystal.Hide();
                    m_containerCrystalNail.Show();
                    foreach (var layer in m_layerCrystalMissing)
                    {
                        layer.Show();
                    }
                    m_zoneTipCode.Show();
                    StartGame();
                };
            }
            else
            {
                m_animationApplyCrystal.Rewind(true);
                m_animationCrystal.Hide();
                m_containerCrystalNail.Show();

                foreach (var layer in m_layerCrystalMissing)
                {
                    layer.Show();
                }
                m_zoneTipCode.Show();
                StartGame();
            }
        }, Cursor.Type.Apply, false);
    }

    public override void OnSkip()
    {
        // Skipping takes the same path as solving, so the completion flag and resolve animation
        // still happen.
        IfWin();
    }

    private void StartInit()
    {
        // All layers start at Up, so the first click on any layer sets 330 degrees.
        m_direction = new Direction[m_layerCrystal.Count];
        for (int i = 0; i < m_direction.Length; i++)
        {
            m_direction[i] = Direction.Up;
        }
    }

    private void StartGame()
    {
        foreach (Sprite layer in m_layerCrystal)
        {
            layer.cursor = Cursor.Type.HandAnimated;
            layer.onMouseClick = (MouseResponder m) =>
            {
                int currenttIndex = m_layerCrystal.IndexOf(m as Sprite);
                // The angle is read before the direction advances, so from Up the clicks set 330,
                // then 30, then 0, then 330 again.
                float rotationAngle = GetRotationAngle(m_direction[currenttIndex]);
                SetNextDirection(currenttIndex);
                m.transform.eulerAngles = new Vector3(0, 0, rotationAngle);
                PlaySound("06_mg/06_mg_turn_crystal");

                if (CheckWinPos())
                {
                    IfWin();
                }
            };
        }
    }

    /// <summary>
    /// Returns an absolute z angle in degrees, not an offset from the current rotation.
    /// </summary>
    private float GetRotationAngle(Direction direction)
    {
        float angle = 0;
        switch (direction)
        {
            case Direction.Left:
                angle = 0;
                break;
            case Direction.Right:
                angle = 30;
                break;
            case Direction.Up:
                angle = 330;
                break;
        }
        return angle;
    }

    private void SetNextDirection(int index)
    {
        // Steps through the enum order Left, Up, Right and wraps Right back to Left.
        m_direction[index] = m_direction[index] == Direction.Right ? 0 : m_direction[index] + 1;
    }

    private bool CheckWinPos()
    {
        bool res = true;

        for (int i = 0; i < m_layerCrystal.Count; i++)
        {
            // Both sides are truncated to whole degrees, and the actual transforms are read, so a
            // layer never clicked is judged by the rotation it started with.
            if ((int)m_layerCrystal[i].transform.eulerAngles.z != (int)m_winPos[i])
            {
                res = false;
                break;
            }
        }
        return res;
    }

    private void IfWin()
    {
        // The completion flag is stored right away, but OnComplete runs only after the resolve
        // animation finishes.
        GameState.Set(name + "_complete", true);

        m_animationApplyCrystal.Hide();
        m_containerCrystal.Hide();
        m_containerCrystalNail.Hide();

        PlaySound("06_mg/06_mg_resolve");
        m_animationResolve.ShowAndPlay();
        m_animationResolve.onFinish = (CompositionSequence a) =>
        {
            OnComplete();
        };
    }
}
