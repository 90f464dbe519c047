/*
 * Runs a swap puzzle with two sets of parts, inner and outer, placed across fixed slots whose
 * positions and angles come from the layers' editor transforms. StartGameInit records those slots
 * and places the parts, either from m_startIndexIn/Out or from indices saved in GameState.
 * StartGame, called from the apply-part task, wires up the mouse handlers. Clicking one part
 * selects it, and clicking another part of the same set swaps the two. CheckWinPos then locks each
 * slot whose own layers have returned. When every slot matches, IfWin opens the lock, and OnLeave
 * saves the arrangement.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_138_zoom_door : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplyPartOfPuzzle;
    [SerializeField] private ActiveZone m_zoneTakeWoodenHandle;

    [SerializeField] private Sprite m_layerPartOfPuzzle;
    [SerializeField] private Sprite m_layerWoodenHandle;

    [SerializeField] private List<Sprite> m_layerPartIn;
    [SerializeField] private List<Sprite> m_layerPartOut;

    [SerializeField] private CompositionSequence m_animationResolve;
    [SerializeField] private List<CompositionSequence> m_animationRight;

    [SerializeField] private List<int> m_startIndexIn;
    [SerializeField] private List<int> m_startIndexOut;

    /// <summary>
    /// Selected part, or null. It is set together with m_targetList, m_startPos and m_startAngle on
    /// the first click, and those three point at the set, inner or outer, that the selected part
    /// belongs to.
    /// </summary>
    private Sprite m_target;
    private List<Sprite> m_targetList;
    private List<Sprite> m_partIn = new List<Sprite>();
    private List<Sprite> m_partOut = new List<Sprite>();

    /// <summary>
    /// Filled by StartGameInit: index i holds the editor position and z angle of layer i, so slot i
    /// is where layer i belongs.
    /// </summary>
    private List<Vector3> m_startPos;
    private List<Vector3> m_startPosIn = new List<Vector3>();
    private List<Vector3> m_startPosOut = new List<Vector3>();

    private List<float> m_startAngle;
    private List<float> m_startAngleIn = new List<float>();
    private List<float> m_startAngleOut = new List<float>();

    private const float FADE_TIME = 0.25f;
    private const float RIGHT_TIME = 1f;

    //==========================================================================================================
    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyPartOfPuzzle, "138_no_part_of_puzzle");

        // The apply zone stays hidden until the wooden handle task's callback shows it, and the
        // inserted part layer stays hidden until the part is applied.
        m_zoneApplyPartOfPuzzle.Hide();
        m_layerPartOfPuzzle.Hide();

        m_animationResolve.Stop();
        foreach(CompositionSequence seq in m_animationRight)
        {
            seq.StopAndHide();
        }
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("138_wooden_handle#2", m_layerWoodenHandle.gameObject, m_zoneTakeWoodenHandle, (task) =>
            {
                // This runs whether or not the task was already complete, so the zone reappears on
                // re-entry; only the flag depends on task.complete being false.
                m_zoneApplyPartOfPuzzle.Show();

                if (!task.complete)
                    GameState.Set("138_take_wooden_handle", true);
            });

        // Slots and part order must exist before StartGame runs from the task below, because
        // StartGame and CheckWinPos read m_partIn and m_partOut.
        StartGameInit();
        //==========

        AddApplyToolTask("137_part_of_puzzle", m_zoneApplyPartOfPuzzle, (task) =>
            {
                m_zoneApplyPartOfPuzzle.Hide();
                m_layerPartOfPuzzle.Show();
                StartGame();

                if (!task.complete)
                {
                    ShowTip("138_after_apply_part_of_puzzle");
                    PlaySound("138/138_apply_part_of_puzzle");
                }
            });
    }

    public override void OnLeave()
    {
        // Saving before the base leave logic means the next StartGameInit finds the
        // 138_part_in_pos_ keys and restores the arrangement.
        SavePartPos();
        base.OnLeave();
    }

    public override void OnSkip()
    {
        // The inner count drives both sets. Each slot gets its own layer, which is exactly the
        // condition CheckWinPos tests.
        for (int n = 0; n < m_partIn.Count; n++)
        {
            // The copy is captured by the onFinish delegate; a for loop shares one variable across
            // iterations, so capturing n would give every delegate its final value,
            // m_partIn.Count.
            int i = n;
            m_partIn[i] = m_layerPartIn[i];
            m_partIn[i].ignoreMouse = true;
            m_partIn[i].renderer.material.SetFloat("_Shininess", 0);
            SetLayerTransform(m_partIn[i], m_startPosIn[i], m_startAngleIn[i]);

            m_partOut[i] = m_layerPartOut[i];
            m_partOut[i].ignoreMouse = true;
            m_partOut[i].renderer.material.SetFloat("_Shininess", 0);
            SetLayerTransform(m_partOut[i], m_startPosOut[i], m_startAngleOut[i]);

            // Only slots not yet marked done play their animation, so slots solved earlier do not
            // animate twice.
            if(!GameState.Has("138_part_done_" + i))
            {
                GameState.Set("138_part_done_" + i, true);
                m_animationRight[i].ShowAndPlay();
                m_animationRight[i].onFinish = delegate(CompositionSequence a)
                    {
                        m_animationRight[i].Hide();
                    };
            }
        }
        IfWin();
    }
    ////==========================================================================================================
    private void StartGame()
    {
        isMinigameZoom = true;
        // If the restored arrangement is already solved, the handlers are skipped and the win
        // logic runs at once.
        if (CheckWinPos() == false)
        {
            foreach (Sprite layer in m_partIn)
            {
                layer.cursor = Cursor.Type.HandAnimated;
                layer.onMouseEnter = OnPartEnter;
                layer.onMouseLeave = OnPartLeave;
                layer.onMouseClick = OnPartClick;
            }

            foreach (Sprite layer in m_partOut)
            {
                layer.cursor = Cursor.Type.HandAnimated;
                layer.onMouseEnter = OnPartEnter;
                layer.onMouseLeave = OnPartLeave;
                layer.onMouseClick = OnPartClick;
            }
        }
        else
            IfWin();

    }

    private void OnPartEnter(MouseResponder m)
    {
        Sprite part = m as Sprite;
        // With nothing selected, any part highlights on hover. With a selection, only other parts
        // of the same set do, so the selected part keeps its highlight and parts of the other set
        // stay dark.
        if (m_target == null || (m_target != part && m_targetList.Contains(part)))
        {
            part.renderer.material.SetFloat("_Shininess", 0.8f);
        }
    }

    private void OnPartLeave(MouseResponder m)
    {
        Sprite part = m as Sprite;
        if (m_target == null || (m_target != part && m_targetList.Contains(part)))
        {
            part.renderer.material.SetFloat("_Shininess", 0);
        }
    }

    private void OnPartClick(MouseResponder m)
    {
        // First click: remember the part and choose the inner or outer lists to match it; swaps
        // then use only those lists.
        if (m_target == null)
        {
            m_target = m as Sprite;
            bool i = m_partIn.Contains(m_target);
            m_targetList = i ? m_partIn : m_partOut;
            m_startPos = i ? m_startPosIn : m_startPosOut;
            m_startAngle = i ? m_startAngleIn : m_startAngleOut;
        }
        else
        {
            Sprite part = m as Sprite;
            if (part != m_target)
            {
                if (m_targetList.Contains(part))
                {
                    // Swaps happen only within one set; after a swap the selection clears and the
                    // whole board is checked.
                    ChangeParts(m_target, part);
                    m_target = null;
                    if (CheckWinPos())
                    {
                        IfWin();
                    }
                }
                else
                {
                    // A part of the other set was clicked: drop the old highlight, light the new
                    // part and rerun the click with m_target null, so the new part becomes the
                    // selection.
                    m_target.renderer.material.SetFloat("_Shininess", 0);
                    part.renderer.material.SetFloat("_Shininess", 0.8f);
                    m_target = null;
                    OnPartClick(part);
                }
            }
            else
            {
                // Clicking the selected part again only clears the selection.
                m_target = null;
            }
        }
    }

    private void ChangeParts(Sprite first, Sprite second)
    {
        // These are the slot indices of the two parts. If first sits in slot 0 and second in slot
        // 2, first takes slot 2's position and angle, and second takes slot 0's.
        int f = m_targetList.IndexOf(first);
        int s = m_targetList.IndexOf(second);

        SetLayerTransform(first, m_startPos[s], m_startAngle[s]);
        SetLayerTransform(second, m_startPos[f], m_startAngle[f]);

        // The list entries swap too, so list index keeps matching slot index, which CheckWinPos
        // and SavePartPos rely on.
        m_targetList[f] = second;
        m_targetList[s] = first;
        PlaySound("138/138_door_change_parts");
    }

    private bool CheckWinPos()
    {
        int count = 0;

        for (int n = 0; n < m_partIn.Count; n++)
        {
            int i = n;
            // A slot is solved only when both its inner and outer part are that slot's own layers;
            // solved parts stop taking clicks and lose their highlight.
            if (m_partIn[i] == m_layerPartIn[i] && m_partOut[i] == m_layerPartOut[i])
            {
                m_partIn[i].ignoreMouse = true;
                m_partOut[i].ignoreMouse = true;
                m_partIn[i].renderer.material.SetFloat("_Shininess", 0);
                m_partOut[i].renderer.material.SetFloat("_Shininess", 0);
                // The done flag is stored in GameState, so each slot's animation plays once across
                // visits.
                if(!GameState.Has("138_part_done_" + i))
                {
                    GameState.Set("138_part_done_" + i, true);
                    m_animationRight[i].ShowAndPlay();
                    m_animationRight[i].onFinish = delegate(CompositionSequence a)
                        {
                            m_animationRight[i].Hide();
                        };
                }
                count++;
            }
        }
        // True only when all slots match: with 4 slots and 3 correct, count is 3 and play
        // continues.
        return (count == m_partIn.Count) ;
    }

    private void IfWin()
    {
        isMinigameZoom = false;

        // On the first win, the lock is recorded, and the sound and resolve animation start after
        // RIGHT_TIME. The scene is disabled when that animation ends, so a 2.5 s animation
        // disables at 3.5 s. On later visits the scene is disabled at once.
        if (GameState.Has("138_door_lock_open") == false)
        {

            GameState.Set("138_door_lock_open", true);

            PlaySoundAt("138/138_door_resolve", RIGHT_TIME);

            m_animationResolve.PlayAt(RIGHT_TIME);

            DisableAt(m_animationResolve.duration + RIGHT_TIME);
        }
        else
            Disable();
    }
    ////==========================================================================================================
    private void StartGameInit()
    {

        foreach (Sprite part in m_layerPartIn)
        {
            // Positions are captured before any part moves, so the slots keep the layout as
            // authored.
            m_startPosIn.Add(part.transform.position);
            m_startAngleIn.Add(part.transform.eulerAngles.z);
        }
        foreach (Sprite part in m_layerPartOut)
        {
            m_startPosOut.Add(part.transform.position);
            m_startAngleOut.Add(part.transform.eulerAngles.z);
        }
        // Only the first inner key is tested; SetSavedStartPos then reads every slot key of both
        // sets.
        if(GameState.Has("138_part_in_pos_0") == false)
            SetDefaultStartPos();
        else
            SetSavedStartPos();
        
    }

    private void SetDefaultStartPos()
    {
        for (int i = 0; i < m_layerPartIn.Count; i++)
        {
            // m_startIndexIn maps slot to layer. With {2, 0, 1}, slot 0 gets layer 2, slot 1 gets
            // layer 0 and slot 2 gets layer 1. It needs one valid layer index per layer.
            Sprite part = m_layerPartIn[m_startIndexIn[i]];
            m_partIn.Add(part);
            SetLayerTransform(part, m_startPosIn[i], m_startAngleIn[i]);
        }
        for (int i = 0; i < m_layerPartOut.Count; i++)
        {
            Sprite part = m_layerPartOut[m_startIndexOut[i]];
            m_partOut.Add(part);
            SetLayerTransform(part, m_startPosOut[i], m_startAngleOut[i]);
        }
    }

    private void SetSavedStartPos()
    {
        for(int i = 0; i < m_layerPartIn.Count; i++)
        {
            // Indices are saved as floats, so the value is unboxed as float before it is cast to
            // int.
            int index = (int)(float)GameState.Get("138_part_in_pos_" + i);
            m_partIn.Add(m_layerPartIn[index]);
            SetLayerTransform(m_layerPartIn[index], m_startPosIn[i], m_startAngleIn[i]);

            index = (int)(float)GameState.Get("138_part_out_pos_" + i);
            m_partOut.Add(m_layerPartOut[index]);
            SetLayerTransform(m_layerPartOut[index], m_startPosOut[i], m_startAngleOut[i]);
        }

    }

    private void SetLayerTransform(Sprite layer, Vector3 position, float angle)
    {
        layer.transform.position = position;
        // Only the z angle is kept; x and y rotation are reset to zero.
        Vector3 a = Vector3.zero;
        a.z = angle;
        layer.transform.eulerAngles = a;
    }

    private void SavePartPos()
    {
        for(int i = 0; i < m_partIn.Count; i++)
        {
            // Stores, for each slot, the editor index of the layer now in it: the same
            // slot-to-layer mapping that SetDefaultStartPos takes from m_startIndexIn.
            GameState.Set("138_part_in_pos_" + i, (float)m_layerPartIn.IndexOf(m_partIn[i]));
            GameState.Set("138_part_out_pos_" + i, (float)m_layerPartOut.IndexOf(m_partOut[i]));
        }
    }
    ////==========================================================================================================
}
