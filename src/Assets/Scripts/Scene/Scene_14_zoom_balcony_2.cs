/*
 * Runs a balcony close-up as a chain of puzzles whose progress lives in GameState keys. Applying
 * the frame item starts a puzzle where three frame pieces slide vertically and snap to three
 * heights. When every piece is back at its authored position, the cover opens and a sliding-block
 * puzzle starts on a 7×7 occupancy grid. Solving or skipping it enables two lever pushes that move
 * the basket and the frog and then disable the scene. Awake wires zones and stops animations, and
 * Start builds the frame and grid state before registering the tasks. OnLeave saves piece heights
 * and block indices so a later visit restores the finished steps without replaying their
 * animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_14_zoom_balcony_2 : ZoomSceneTall
{
    /// <summary>
    /// Click zones. m_zonePushFrog2 and both lever-push zones start hidden and are shown one stage
    /// at a time as the sequence advances.
    /// </summary>
    [SerializeField] ActiveZone m_zoneApplyFrame;
    [SerializeField] ActiveZone m_zoneClickLever;
    [SerializeField] ActiveZone m_zonePushFrog1;
    [SerializeField] ActiveZone m_zonePushFrog2;
    [SerializeField] ActiveZone m_zonePushLeverFirst;
    [SerializeField] ActiveZone m_zonePushLeverSecond;
    [SerializeField] ActiveZone m_zoneTakeKeyCrown;

    [SerializeField] Sprite m_layerBasketMove;
    [SerializeField] Sprite m_layerCover;
    [SerializeField] Sprite m_layerCoverLever;


    [SerializeField] CompositionSequence m_animationApplyFrame;
    [SerializeField] CompositionSequence m_animationBasketIdle;
    [SerializeField] CompositionSequence m_animationBasketMove;
    [SerializeField] CompositionSequence m_animationCoverOpen;
    [SerializeField] CompositionSequence m_animationGearCoverOpen;
    [SerializeField] CompositionSequence m_animationGearLeverPush;
    [SerializeField] CompositionSequence m_animationGearWrong;
    [SerializeField] CompositionSequence m_animationKeyCrownGlow;
    [SerializeField] CompositionSequence m_animationLeverPush;
    [SerializeField] CompositionSequence m_animationLeverWithCover;
    [SerializeField] CompositionSequence m_animationLeverWithoutCover;
    [SerializeField] CompositionSequence m_animationNoteAction;
    [SerializeField] CompositionSequence m_animationResolve;

    [SerializeField] UnityEngine.Animator m_animatorFrog;

    [SerializeField] GameContainer m_containerFrame;

    /// <summary>
    /// Frame pieces, which must number at least three. Their authored positions become the win
    /// positions. Pieces 0, 1 and 2 also supply the bottom, top and centre snap heights.
    /// </summary>
    [SerializeField] List<Sprite> m_layerFrame;


    Sprite m_targetFrame;
    /// <summary>
    /// Holds one entry per frame piece, in the same order, filled once in StartFrameInit before the
    /// pieces are moved.
    /// </summary>
    List<Vector2> m_winFramePos = new List<Vector2>();
    /// <summary>
    /// The three heights a released frame piece snaps to. Clamping while dragging assumes m_bottomY
    /// is not above m_topY.
    /// </summary>
    float m_topY;
    float m_centerY;
    float m_bottomY;

    [SerializeField] Sprite m_startTile;
    /// <summary>
    /// Each sliding block sprite carries a Tile component with an index (x = row, y = column of its
    /// top-left cell) and a 2×2 shape. m_tileGlow and m_winIndex are read by the same position as
    /// m_tiles.
    /// </summary>
    [SerializeField] List<Sprite> m_tiles;
    [SerializeField] List<Sprite> m_tileGlow;
    [SerializeField] List<Vector2> m_winIndex;
    /// <summary>
    /// m_grid marks occupied or wall cells with non-zero and free cells with 0, indexed [row,
    /// column]. m_winGrid is the solved pattern, compared only on its zero cells.
    /// </summary>
    int[,] m_grid;
    int[,] m_winGrid;
    Tile m_targetTile;
    /// <summary>
    /// Destination index picked during a drag. RecastMatrix reads it, so it must be set before each
    /// call.
    /// </summary>
    Vector2 m_newIndex = new Vector2();


    /// <summary>
    /// WIDTH and HEIGHT match both grids, including their wall border. CELL_OFFSET is how far a
    /// drag end point sits from a block's grid position. WIN_CELLS equals the number of interior
    /// zeros in m_winGrid: 1 + 1 + 3 + 1 + 1 = 7.
    /// </summary>
    const int WIDTH = 7;
    const int HEIGHT = 7;
    const int CELL_OFFSET = 70;
    const int WIN_CELLS = 7;

    public override void Awake()
    {
        base.Awake();
        // Until the frame task hides this zone, clicking it shows the "14_no_frame" tip.
        ShowTipOnClick(m_zoneApplyFrame, "14_no_frame");

        m_zonePushFrog2.Hide();
        m_zonePushLeverFirst.Hide();
        m_zonePushLeverSecond.Hide();

        m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
        m_zoneClickLever.onMouseClick = OnClickLever;
        m_zonePushFrog1.cursor = Cursor.Type.HandAnimated;
        m_zonePushFrog1.onMouseClick = OnPushFrog1Click;
        m_zonePushFrog2.cursor = Cursor.Type.HandAnimated;
        m_zonePushFrog2.onMouseClick = OnPushFrog2Click;

        // StopAndHide hides an animation. The ones that only Stop (basket move, wrong gear, crown
        // glow, lever with cover) stay visible as the scene's resting pictures.
        m_animationApplyFrame.StopAndHide();
        m_animationBasketIdle.StopAndHide();
        m_animationBasketMove.Stop();
        m_animationCoverOpen.StopAndHide();
        m_animationGearCoverOpen.StopAndHide();
        m_animationGearLeverPush.StopAndHide();
        m_animationGearWrong.Stop();
        m_animationKeyCrownGlow.Stop();
        m_animationLeverPush.StopAndHide();
        m_animationLeverWithCover.Stop();
        m_animationLeverWithoutCover.StopAndHide();
        m_animationNoteAction.StopAndHide();
        m_animationResolve.StopAndHide();

        PlayKeyCrownGlow();
    }

    public override void Start()
    {
        base.Start();

        // Both inits must run before the tasks are registered. Task callbacks call StartFrameGame
        // and IfWin, which need the win positions, snap heights and grid.
        StartFrameInit();
        StartTileInit();

        AddFindToolTask("14_key_crown", m_animationKeyCrownGlow.gameObject, m_zoneTakeKeyCrown, (task) =>
        {
            if (!task.complete)
            {
                
            }
        });

        // The callback handles both the first application (task not complete, with sounds and
        // animations) and a restored visit (complete, state set directly).
        AddApplyToolTask("14_frame", m_zoneApplyFrame, (task) =>
        {
            m_zoneApplyFrame.Hide();
            m_animationNoteAction.Show();
            isNeededVisit = true;

            if (!task.complete)
            {
                GameState.Set("14_frame_applied", true);
                ShowTip("14_after_apply_frame");
                PlaySound("14/14_note_show");
                m_animationNoteAction.Play();
                PlaySound("14/14_apply_frame");
                m_animationApplyFrame.ShowAndPlay();
                // Piece 0 was hidden in StartFrameInit, so it appears only once the apply
                // animation ends, and dragging is enabled at that moment.
                m_animationApplyFrame.onFinish = (a) => {
                    m_animationApplyFrame.Hide();
                    m_layerFrame[0].Show();
                    StartFrameGame();
                };
            }
            else
            {
                // The restored path skips the note animation by rewinding it instead of playing
                // it.
                m_animationNoteAction.Rewind(true);
                m_layerFrame[0].Show();
                StartFrameGame();
            }
        }, Cursor.Type.Apply, false);

        // This zone is shown only by PuzzleCompleted, so this push is reachable only after the
        // block puzzle is solved or skipped.
        AddTriggerTask(m_zonePushLeverFirst, (task) => {
            
            m_zonePushLeverFirst.Hide();
            m_zonePushFrog1.Hide();
            m_animationLeverWithoutCover.StopAndHide();
            m_animationLeverPush.Show();
            if (!task.complete)
            {
                GameState.Set("14_balcony_2_push_lever", true);
                PlaySound("14/14_basket_come_tile");
                m_animationLeverPush.Play();
                m_animationGearLeverPush.Play();
                m_animationBasketMove.Play();
                // Each step waits on the previous one: basket arrives, then the idle loop starts,
                // then the frog jumps. The second lever and frog zones appear only after the 2.5 s
                // jump, so the second push cannot start mid-animation.
                m_animationBasketMove.onFinish = (a) => {
                    m_animationBasketMove.Hide();
                    m_animationBasketIdle.ShowAndPlay();
                    PlaySound("14/14_frog_jump");
                    AddTimer(1.25f, (t) =>
                    {
                        m_animatorFrog.SetFloat("idle", 1);
                    });
                    PlayFrogAnimation(m_animatorFrog, "jump", 2.5f, () =>
                    {
                        m_zonePushLeverSecond.Show();
                        m_zonePushFrog2.Show();
                    });

                };
            }
            else
            {
                m_animationLeverPush.Rewind(true);
                m_animationGearLeverPush.Rewind(true);
                m_animationBasketMove.Hide();
                m_animationBasketIdle.ShowAndPlay();
                m_animatorFrog.SetFloat("idle", 1);
                var pos = m_animatorFrog.transform.localPosition;
                // The restored path puts the frog at a fixed local x directly instead of animating
                // the jump.
                pos.x = 1242;    
                m_animatorFrog.transform.localPosition = pos;
                m_zonePushLeverSecond.Show();
                m_zonePushFrog2.Show();
            }
        }, Cursor.Type.HandAnimated);

        // The second push plays the basket, lever and gear animations backwards. The frog is
        // parented to the basket layer first so that it moves with the basket.
        AddTriggerTask(m_zonePushLeverSecond, (task) =>
        {
            m_zonePushLeverSecond.Hide();
            m_zonePushFrog2.Hide();
            m_animationBasketIdle.StopAndHide();
            m_animationBasketMove.Show();
            m_animationBasketMove.Rewind(true);

            if (!task.complete)
            {
                GameState.Set("14_balcony_2_basket_done", true);
                // Reparenting comes before setting the local position, so these coordinates are
                // relative to the basket layer.
                m_animatorFrog.transform.parent = m_layerBasketMove.transform;
                m_animatorFrog.transform.localPosition = new Vector3(-278, -51, -195);
                PlaySound("14/14_basket_back");
                m_animationLeverPush.Rewind(true);
                m_animationLeverPush.PlayBackwards();
                m_animationGearLeverPush.PlayBackwards();
                m_animationBasketMove.PlayBackwards();
                // The scene is disabled half a second before the basket animation ends. A restored
                // visit disables it at once.
                DisableAt(m_animationBasketMove.duration - 0.5f);
            }
            else
            {
                Disable();
            }
            

        }, Cursor.Type.HandAnimated);
    }

    public override void OnLeave()
    {
        // Frame heights and block indices are written before the base leave logic runs.
        // SetFrameStartPos and SetSavedPos read them back next time.
        SaveFramePos();
        SavePositions();
        base.OnLeave();
    }

    public override Vector2? GlobalHintCandidate()
    {
        // Only while the frame puzzle is active (frame applied, cover not yet open), the hint
        // points at the first piece that is off its win position. Otherwise the base class
        // chooses.
        if (GameState.Has("14_frame_applied") && !GameState.Has("14_balcony_2_cover_open")) {
           for (int i = 0; i < m_layerFrame.Count; i++)
            {
                if (m_layerFrame[i].pos != m_winFramePos[i])
                {
                    return m_layerFrame[i].transform.position;
                }
            }
        }
        return base.GlobalHintCandidate();
    }

    public override void OnSkip()
    {
        // Skipping writes the solved index into every block, which assumes m_winIndex has at least
        // as many entries as m_tiles. It saves those indices and then lets InitGrid move the
        // sprites and mark the grid.
        for (int i = 0; i < m_tiles.Count; i++)
        {
            var tile = m_tiles[i].GetComponent<Tile>();
            tile.index = m_winIndex[i];
        }
        SavePositions();
        InitGrid();
        GameState.Set("14_balcony_2_tile_done", true);
        PuzzleCompleted();
    }

    /// <summary>
    /// Wrong-lever feedback. The zone stays hidden until the chosen animation finishes, so clicks
    /// cannot restart it mid-play. The animation and tip depend on whether the cover is already
    /// open.
    /// </summary>
    void OnClickLever(MouseResponder m) {
        m_zoneClickLever.Hide();
        m_animationGearWrong.Play();
        PlaySound("14/14_lever_wrong");
        if (!GameState.Has("14_balcony_2_cover_open")) {
            m_animationLeverWithCover.Play();
            m_animationLeverWithCover.onFinish = (a) => {
                m_zoneClickLever.Show();
            };
            ShowTip("14_lever_frame");
        } else {
            m_animationLeverWithoutCover.Play();
            m_animationLeverWithoutCover.onFinish = (a) => {
                m_zoneClickLever.Show();
            };
            ShowTip("14_lever_tile");
        }
    }

    /// <summary>
    /// Both frog handlers hide their own zone and show it again after the given clip length, which
    /// blocks repeated clicks during the animation.
    /// </summary>
    void OnPushFrog1Click(MouseResponder m) {
        m_zonePushFrog1.Hide();
        PlaySound("14/14_frog_click");
        PlayFrogAnimation(m_animatorFrog, "click", 8.967f, ()=> {
            m_zonePushFrog1.Show();
        });
        ShowTip("14_tip_frog_2_first");
    }
    void OnPushFrog2Click(MouseResponder m) {
        m_zonePushFrog2.Hide();
        PlaySound("14/14_frog_basket");
        PlayFrogAnimation(m_animatorFrog, "korzina_click", 0.967f,()=> {
            m_zonePushFrog2.Show();
        });
        ShowTip("14_tip_frog_2_second");
    }

    #region KeyCrownGlow

    /// <summary>
    /// Self-repeating loop: play the glow, then wait Randomizer.Int(5, 15) seconds and call itself
    /// again. Each round checks the field, so the loop ends once it is null.
    /// </summary>
    void PlayKeyCrownGlow()
    {
        if (m_animationKeyCrownGlow != null)
        {
            m_animationKeyCrownGlow.Play();
            m_animationKeyCrownGlow.onFinish = (a) => {
                AddTimer(Randomizer.Int(5, 15), (t) =>
                {
                    PlayKeyCrownGlow();
                });
            };
        }
    }

    #endregion

    #region StartFrame

    void StartFrameInit()
    {
        // Piece 0 stays hidden until the frame is applied.
        m_layerFrame[0].Hide();
        m_containerFrame.transform.parent = m_layerCoverLever.transform;
        // Win positions are recorded from the authored layout before SetFrameStartPos moves the
        // pieces, so solving means restoring that layout.
        foreach (var f in m_layerFrame)
        {
            m_winFramePos.Add(f.pos);
        }
        // Example with authored heights of piece 0 = 100, piece 1 = 300 and piece 2 = 200: bottom
        // = 100, top = 300, centre = 200.
        m_topY = m_winFramePos[1].y;
        m_centerY = m_winFramePos[2].y;
        m_bottomY = m_winFramePos[0].y;
        SetFrameStartPos();
    }

    void StartFrameGame()
    {
        // Drag handlers are installed only while the puzzle is unsolved. A solved state goes
        // straight to IfWin.
        if (!GameState.Has("14_balcony_2_frame_done")) {
            foreach (var r in m_layerFrame)
            {
                r.cursor = Cursor.Type.HandAnimated;
                r.onMouseDown = (m) =>
                {
                    // m_targetFrame is the piece under the pointer, and both TrackMouse callbacks
                    // write to it. Only y changes, so each piece keeps its x and the win check
                    // reduces to heights.
                    m_targetFrame = m as Sprite;
                    PlaySound("14/14_frame_move");
                    TrackMouse((v1) =>
                    {
                        m_targetFrame.y = CheckFrameMoveOut(v1.y);
                    },
                    (v2) =>
                    {
                        // On release the height is clamped, snapped to the nearest of the three
                        // heights, and then every piece is tested.
                        m_targetFrame.y = CheckTargetPos(CheckFrameMoveOut(v2.y));
                        PlaySound("14/14_frame_move");
                        if (CheckFrameWinPos())
                        {
                            GameState.Set("14_balcony_2_frame_done", true);
                            IfWin();
                        }
                    });
                };
            }
        } else {
            IfWin();
        }
    }

    float CheckFrameMoveOut(float posY)
    {
        return Mathf.Clamp(posY, m_bottomY, m_topY);
    }

    /// <summary>
    /// Picks the nearest snap height, tested in the order top, centre, bottom. Because only a
    /// strictly smaller distance replaces the current choice, ties go to the earlier one. With top
    /// 300, centre 200 and bottom 100, an input of 250 is 50 from both top and centre and returns
    /// 300, while 230 returns 200.
    /// </summary>
    float CheckTargetPos(float posY)
    {
        float absTop = Mathf.Abs(posY - m_topY);
        float absCenter = Mathf.Abs(posY - m_centerY);
        float absBottom = Mathf.Abs(posY - m_bottomY);

        // Starting value larger than any distance expected between clamped heights, so the first
        // comparison always picks top.
        float minVal = 10000;

        if (absTop < minVal) {
            posY = m_topY;
            minVal = absTop;
        }

        if (absCenter < minVal) {
            posY = m_centerY;
            minVal = absCenter;
        }

        if (absBottom < minVal) {
            posY = m_bottomY;
            minVal = absBottom;
        }

        return posY;
    }

    /// <summary>
    /// Returns true only when every piece matches its recorded position. Snapped heights are set to
    /// exactly the recorded values, which lets equality hold.
    /// </summary>
    bool CheckFrameWinPos()
    {
        bool inWin = true;
        for (var i = 0; i < m_layerFrame.Count; i++)
        {
            if (m_layerFrame[i].pos != m_winFramePos[i])
            {
                inWin = false;
                break;
            }
        }
        return inWin;
    }

    /// <summary>
    /// On a first visit, pieces 0 and 2 go to the top and piece 1 to the bottom, moving all three
    /// off the example layout above. On later visits, each piece takes the height saved by
    /// SaveFramePos. Only key 0 is checked to choose between the two.
    /// </summary>
    void SetFrameStartPos()
    {
        if (!GameState.Has("14_balcony_2_frame_pos_0")) {
            m_layerFrame[0].y = m_topY;
            m_layerFrame[1].y = m_bottomY;
            m_layerFrame[2].y = m_topY;
        } else {
            for (int i = 0; i < m_layerFrame.Count; i++) {
                m_layerFrame[i].y = (float) GameState.Get("14_balcony_2_frame_pos_" + i);
            }
        }
    }

    void SaveFramePos()
    {
        for (var i = 0; i < m_layerFrame.Count; i++)
        {
            GameState.Set("14_balcony_2_frame_pos_" + i, m_layerFrame[i].y);
        }
    }

    #endregion

    /// <summary>
    /// Reached from a solved frame puzzle or a restored visit. In both cases the lever switches to
    /// its uncovered variant.
    /// </summary>
    void IfWin()
    {
        m_animationLeverWithCover.StopAndHide();
        m_animationLeverWithoutCover.Show();
        // First solve: lock the pieces, move the frame container under the cover layer, reverse
        // the note animation and open the cover. The block puzzle starts only when the cover
        // animation finishes.
        if (!GameState.Has("14_balcony_2_cover_open")) {
            GameState.Set("14_balcony_2_cover_open", true);
            ShowTip("14_frame_done");
            m_zoneClickLever.Hide();
            foreach( var f in m_layerFrame) {
                f.ignoreMouse = true;
            }
            m_containerFrame.transform.parent = m_layerCover.transform;
            m_animationGearWrong.StopAndHide();
            m_animationGearCoverOpen.ShowAndPlay();
            m_animationGearCoverOpen.onFinish = (a) => {
                m_animationGearCoverOpen.Hide();
                m_animationGearWrong.Show();
            };
            PlaySound("14/14_note_show");
            m_animationNoteAction.PlayBackwards();
            m_animationNoteAction.onFinish = (a) => {
                m_animationNoteAction.Hide();
            };
            PlaySound("14/14_cover_open_frame");
            m_animationCoverOpen.ShowAndPlay();
            m_animationCoverOpen.onFinish = (a) => {
                m_animationCoverOpen.Hide();
                m_zoneClickLever.Show();
                StartTileGame();
            };
        } else {
            // Restored visit: the frame container goes back under the scene, is hidden, and the
            // block puzzle starts at once.
            m_containerFrame.transform.parent = transform;
            m_containerFrame.Hide();
            m_animationNoteAction.Hide();
            StartTileGame();
        }
    }

    #region StartTile

    void StartTileInit()
    {
        // Row and column 0 and 6 are walls. The remaining 1s inside are fixed blocked cells.
        // InitGrid then marks the cells covered by the blocks.
        m_grid = new int[,]
        {
            { 1, 1, 1, 1, 1, 1, 1 },
            { 1, 1, 0, 0, 0, 0, 1 },
            { 1, 0, 0, 0, 0, 0, 1 },
            { 1, 0, 0, 0, 0, 0, 1 },
            { 1, 0, 0, 0, 0, 0, 1 },
            { 1, 0, 0, 0, 0, 1, 1 },
            { 1, 1, 1, 1, 1, 1, 1 },
        };

        // The seven 0 cells trace the path that must be left free to win.
        m_winGrid = new int[,]
        {
            { 1, 1, 1, 1, 1, 1, 1 },
            { 1, 1, 0, 1, 1, 1, 1 },
            { 1, 1, 0, 1, 1, 1, 1 },
            { 1, 1, 0, 0, 0, 1, 1 },
            { 1, 1, 1, 1, 0, 1, 1 },
            { 1, 1, 1, 1, 0, 1, 1 },
            { 1, 1, 1, 1, 1, 1, 1 },
        };
        // Saved indices are applied before InitGrid so the grid is marked from the restored
        // layout.
        SetSavedPos();
        InitGrid();
        foreach (var g in m_tileGlow) {
            g.Hide();
        }
    }

    void StartTileGame()
    {
        isMinigameZoom = true;
        if (!GameState.Has("14_balcony_2_tile_done")) {
            // currTile and currGlow are declared outside the loop, so every block's handlers share
            // them. Only one hovered glow and one dragged block are tracked at a time.
            Sprite currTile = null;
            Sprite currGlow = null;
            foreach (var r in m_tiles)
            {
                r.cursor = Cursor.Type.HandAnimated;
                r.onMouseEnter = (mr) => {
                    // IndexOf finds the hovered block's position in m_tiles, and m_tileGlow must
                    // have a glow at that same position.
                    int indexOfTile = m_tiles.IndexOf(mr as Sprite);
                    currGlow = m_tileGlow[indexOfTile];
                    currGlow.Show();
                    currGlow.ignoreMouse = true;
                };
                r.onMouseLeave = (mr) => {
                    if (currGlow != null) {
                        currGlow.Hide();
                        currGlow = null;
                    }
                };

                r.onMouseDown = (mr) =>
                {
                    currTile = mr as Sprite;
                    PlaySound("14/14_tile_move");
                    // start is where the block sits when pressed. end stays zero until a legal
                    // move is found. A non-zero tilePosAfterChange.x means a move was already
                    // committed during this drag, which assumes grid positions have positive x.
                    var start = currTile.pos;
                    Vector2 end = Vector2.zero;
                    Vector2 tilePosAfterChange = Vector2.zero;

                    m_targetTile = currTile.GetComponent<Tile>();
                    App.TrackMouse((mousePos) =>
                    {
                        // Legal moves are recalculated from the block's current index on every
                        // mouse update. After a mid-drag commit, the block can keep sliding from
                        // its new cell.
                        var candidates = GetEndPoints((int)m_targetTile.index.x, (int)m_targetTile.index.y);
                        if (candidates.Count > 0)
                        {
                            float maxDistance = 10000;
                            foreach (var item in candidates)
                            {
                                float tmpDistance = Vector2.Distance(mousePos, item.Value);

                                // The end point nearest the mouse wins. After a commit, start
                                // becomes the committed position, so the block slides out of its
                                // new cell.
                                if (tmpDistance < maxDistance)
                                {
                                    if(tilePosAfterChange.x > 0)
                                    {
                                        maxDistance = tmpDistance;
                                        start = tilePosAfterChange;
                                        end = item.Value;
                                        m_newIndex = item.Key; ;
                                    }
                                    else
                                    {
                                        maxDistance = tmpDistance;
                                        end = item.Value;
                                        m_newIndex = item.Key;
                                    }


                                }
                            }
                            // The block follows the mouse only along the straight segment between
                            // start and end.
                            currTile.pos = GetCurrentPos(start, end, mousePos);
                        }

                        // Reaching the end point exactly commits the move during the drag. The
                        // grid and index update immediately.
                        if(currTile.pos == end && m_targetTile.index != m_newIndex)
                        {
                            tilePosAfterChange = currTile.pos;
                            RecastMatrix();
                        }


                    },
                    (mp) =>
                    {
                        PlaySound("14/14_tile_move");
                        // On release the block snaps to whichever of start and end is nearer. Only
                        // a snap to end rewrites the grid.
                        if (Vector2.Distance(currTile.pos, start) < Vector2.Distance(currTile.pos, end))
                            currTile.pos = start;
                        else
                        {
                            currTile.pos = end;
                            RecastMatrix();
                        }

                        if (IsWin()) {
                            GameState.Set("14_balcony_2_tile_done", true);
                            PuzzleCompleted();
                        }
                    });
                };
            }        
        } else {
            PuzzleCompleted();
        }
    }
    /// <summary>
    /// The 2×2 block is anchored at its top-left index, and col is its right column. For each shape
    /// row, an occupied right cell needs the cell beyond it free; otherwise the left cell moves
    /// into col, so col must be free. Example with index (2,3) and shape [[1,1],[1,0]]: col is 4,
    /// and cells [2,5] and [3,4] must be 0.
    /// </summary>
    bool CanMoveRight(Vector2 oldPos)
    {
        bool canMoveFirstPart = false;
        bool canMoveSecondPart = false;
        int row = (int)oldPos.x;
        int col = (int)oldPos.y + 1;
        var shape = m_targetTile.shape;
        // col + 1 must stay within the grid. The wall column at WIDTH − 1 is non-zero, so it
        // blocks anyway.
        if (col < WIDTH - 1)
        {
            if (shape[0, 1] == 1)
            {
                if (m_grid[row, col + 1] != 1)
                    canMoveFirstPart = true;
            }
            else
            {
                if (m_grid[row, col] != 1)
                    canMoveFirstPart = true;
            }

            if (shape[1, 1] == 1)
            {
                if (m_grid[row + 1, col + 1] != 1)
                    canMoveSecondPart = true;
            }
            else
            {
                if (m_grid[row + 1, col] != 1)
                    canMoveSecondPart = true;
            }
        }
        if (canMoveFirstPart && canMoveSecondPart) return true;
        return false;
    }
    /// <summary>
    /// Mirror of CanMoveRight. An occupied left cell needs col − 1 free; otherwise the right cell
    /// moves into col. Requiring index.y &gt; 1 keeps col − 1 off the wall column.
    /// </summary>
    bool CanMoveLeft(Vector2 oldPos)
    {
        bool canMoveFirstPart = false;
        bool canMoveSecondPart = false;
        int row = (int)oldPos.x;
        int col = (int)oldPos.y;
        var shape = m_targetTile.shape;
        if ((int)oldPos.y > 1)
        {
            if (shape[0, 0] == 1)
            {
                if (m_grid[row, col - 1] != 1)
                    canMoveFirstPart = true;
            }
            else
            {
                if (m_grid[row, col] != 1)
                    canMoveFirstPart = true;
            }

            if (shape[1, 0] == 1)
            {
                if (m_grid[row + 1, col - 1] != 1)
                    canMoveSecondPart = true;
            }
            else
            {
                if (m_grid[row + 1, col] != 1)
                    canMoveSecondPart = true;
            }
        }
        if (canMoveFirstPart && canMoveSecondPart) return true;
        return false;
    }
    /// <summary>
    /// Each shape column is checked: an occupied top cell needs the cell above free; otherwise the
    /// bottom cell moves up into the block's own top row, which must be free. Requiring index.x
    /// &gt; 1 keeps row − 1 off the wall row.
    /// </summary>
    bool CanMoveUp(Vector2 oldPos)
    {
        bool canMoveFirstPart = false;
        bool canMoveSecondPart = false;

        int row = (int)oldPos.x;
        int col = (int)oldPos.y;
        var shape = m_targetTile.shape;
        if ((int)oldPos.x > 1)
        {
            if (shape[0, 0] == 1)
            {
                if (m_grid[row - 1, col] != 1)
                    canMoveFirstPart = true;
            }
            else if (m_grid[row, col] != 1)
            {
                canMoveFirstPart = true;
            }
            if (shape[0, 1] == 1)
            {
                if (m_grid[row - 1, col + 1] != 1)
                    canMoveSecondPart = true;
            }
            else if (m_grid[row, col + 1] != 1)
            {
                canMoveSecondPart = true;
            }
            // When the right shape column is empty, nothing there moves, so that column passes.
            if (shape[0, 1] == 0 && shape[1, 1] == 0)
                canMoveSecondPart = true;
        }
        if (canMoveFirstPart && canMoveSecondPart)
            return true;

        return false;
    }
    /// <summary>
    /// row is the block's bottom row. An occupied bottom cell needs the cell below free; otherwise
    /// the top cell moves into row. The empty right column passes as in CanMoveUp.
    /// </summary>
    bool CanMoveDown(Vector2 oldPos)
    {
        bool canMoveFirstPart = false;
        bool canMoveSecondPart = false;
        int row = (int)oldPos.x + 1;
        int col = (int)oldPos.y;
        var shape = m_targetTile.shape;
        if (row < HEIGHT - 1)
        {
            if (shape[1, 0] == 1)
            {
                if (m_grid[row + 1, col] != 1)
                    canMoveFirstPart = true;
            }
            else if (m_grid[row, col] != 1)
            {
                canMoveFirstPart = true;
            }
            if (shape[1, 1] == 1)
            {
                if (m_grid[row + 1, col + 1] != 1)
                    canMoveSecondPart = true;
            }
            else if (m_grid[row, col + 1] != 1)
            {
                canMoveSecondPart = true;
            }

            if (shape[0, 1] == 0 && shape[1, 1] == 0)
                canMoveSecondPart = true;
        }

        if (canMoveFirstPart && canMoveSecondPart)
            return true;

        return false;
    }

    /// <summary>
    /// Clears the old footprint before writing the new one. The footprints overlap by one row or
    /// column, so writing first and clearing second would erase shared cells.
    /// </summary>
    void RecastMatrix()
    {
        int row = (int)m_newIndex.x;
        int col = (int)m_newIndex.y;
        var oldR = (int)m_targetTile.index.x;
        var oldC = (int)m_targetTile.index.y;
        var shape = m_targetTile.shape;
        if (shape[0, 0] != 0)
            m_grid[oldR, oldC] = 0;

        if (shape[0, 1] != 0)
            m_grid[oldR, oldC + 1] = 0;

        if (shape[1, 0] != 0)
            m_grid[oldR + 1, oldC] = 0;

        if (shape[1, 1] != 0)
            m_grid[oldR + 1, oldC + 1] = 0;

        if (shape[0, 0] != 0)
            m_grid[row, col] = shape[0, 0];

        if (shape[0, 1] != 0)
            m_grid[row, col + 1] = shape[0, 1];

        if (shape[1, 0] != 0)
            m_grid[row + 1, col] = shape[1, 0];

        if (shape[1, 1] != 0)
            m_grid[row + 1, col + 1] = shape[1, 1];

        m_targetTile.index = m_newIndex;
    }

    /// <summary>
    /// Index 1 maps to m_startTile, because row and column 0 are walls. Columns step +72.5 in x and
    /// rows step −72.5 in y. Example: index (3,2) gives start + (72.5, −145). The decrements change
    /// only this copy of the struct.
    /// </summary>
    Vector2 GridPos(Vector2 index)
    {
        Vector2 start = m_startTile.pos;
        index.y--;
        index.x--;

        return new Vector2(start.x + 72.5f * index.y, start.y - 72.5f * index.x);
    }

    /// <summary>
    /// Keys are neighbouring indices and values are drag end points, CELL_OFFSET from the block's
    /// grid position. The four directions produce distinct keys, so Add never sees a duplicate.
    /// </summary>
    Dictionary<Vector2, Vector2> GetEndPoints(int row, int col)
    {
        Dictionary<Vector2, Vector2> result = new Dictionary<Vector2, Vector2>();
        Vector2 oldPos = new Vector2(row, col);
        if (CanMoveLeft(oldPos))
        {
            result.Add(oldPos - new Vector2(0, 1), (GridPos(oldPos) - new Vector2(CELL_OFFSET, 0)));
        }
        if (CanMoveUp(oldPos))
        {
            result.Add(oldPos - new Vector2(1, 0), (GridPos(oldPos) + new Vector2(0, CELL_OFFSET)));
        }
        if (CanMoveRight(oldPos))
        {
            result.Add(oldPos + new Vector2(0, 1), (GridPos(oldPos) + new Vector2(CELL_OFFSET, 0)));
        }
        if (CanMoveDown(oldPos))
        {
            result.Add(oldPos + new Vector2(1, 0), (GridPos(oldPos) - new Vector2(0, CELL_OFFSET)));
        }
        return result;
    }

    /// <summary>
    /// Projects the mouse onto the line from start to end, then clamps the point into their
    /// bounding box, which for these axis-aligned segments keeps it on the segment. Example: start
    /// (100,200), end (170,200), mouse (150,260) gives t = 3500/4900 and point (150,200). A mouse
    /// at x = 250 clamps to x = 170.
    /// </summary>
    Vector2 GetCurrentPos(Vector2 start, Vector2 end, Vector2 mp)
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float t = ((mp.x - start.x) * dx + (mp.y - start.y) * dy) / (dx * dx + dy * dy);
        Vector2 point = new Vector2(start.x + dx * t, start.y + dy * t);

        Vector2 minVector = Vector2.zero;
        Vector2 maxVector = Vector2.zero;

        if(end.x < start.x)
        {
            minVector.x = end.x;
            maxVector.x = start.x;
        }
        else
        {
            minVector.x = start.x;
            maxVector.x = end.x;
        }

        if (end.y < start.y)
        {
            minVector.y = end.y;
            maxVector.y = start.y;
        }
        else
        {
            minVector.y = start.y;
            maxVector.y = end.y;
        }

        point.x = Mathf.Clamp(point.x, minVector.x, maxVector.x);
        point.y = Mathf.Clamp(point.y, minVector.y, maxVector.y);

        return point;
    }

    /// <summary>
    /// Counts interior cells that are free in both grids. Reaching WIN_CELLS means every path cell
    /// is free. Free cells outside the path do not change the count.
    /// </summary>
    bool IsWin()
    {
        int counter = 0;
        for(int i = 1; i < WIDTH - 1; i ++)
        {
            for(int j = 1; j < HEIGHT - 1; j ++)
            {
                if (m_grid[i, j] == m_winGrid[i , j] && m_grid[i, j] == 0)
                {
                    counter++;
                }
            }
        }

        if (counter == WIN_CELLS)
            return true;
        else
            return false;

    }

    /// <summary>
    /// Snaps each sprite to its index position and marks its footprint with 1. Cells are only set,
    /// never cleared.
    /// </summary>
    void InitGrid()
    {
        foreach (var r in m_tiles)
        {
            Tile tile = r.GetComponent<Tile>();
            r.pos = GridPos(tile.index);

            int row = (int)tile.index.x;
            int col = (int)tile.index.y;
            var shape = tile.shape;
            if (shape[0, 0] != 0)
                m_grid[row, col] = 1;

            if (shape[0, 1] != 0)
                m_grid[row, col + 1] = 1;

            if (shape[1, 0] != 0)
                m_grid[row + 1, col] = 1;

            if (shape[1, 1] != 0)
                m_grid[row + 1, col + 1] = 1;
        }


    }

    /// <summary>
    /// Each saved value has the form "row_column", such as "3_2", and is split on '_' and parsed
    /// into the block's index. Only key 0 is checked to decide whether saved values exist.
    /// </summary>
    void SetSavedPos()
    {
        
        if (GameState.Has("14_balcony_2_tile_pos_0")) {
            for (var i = 0; i < m_tiles.Count; i++)
            {
                string posIndex = (string)GameState.Get("14_balcony_2_tile_pos_" + i);
                string[] result = posIndex.Split('_');
                Vector2 vec = new Vector2(float.Parse(result[0]), float.Parse(result[1]));
                
                Tile tile = m_tiles[i].GetComponent<Tile>();
                tile.index = vec;
            }
        }
    }

    void SavePositions()
    {
        for(int i = 0; i < m_tiles.Count; i++)
        {
            Tile tile = m_tiles[i].GetComponent<Tile>();
            // A float concatenated around '_' produces the "row_column" text that SetSavedPos
            // parses.
            GameState.Set("14_balcony_2_tile_pos_" + i, tile.index.x + "_" + tile.index.y);
        }
    }

    #endregion 

    /// <summary>
    /// Locks the blocks, leaves minigame mode and swaps the gear picture. The first completion
    /// plays the resolve animation before showing the first lever zone. Later visits show the zone
    /// at once.
    /// </summary>
    void PuzzleCompleted()
    {
        isMinigameZoom = false;
        foreach(var r in m_tiles) {
            r.ignoreMouse = true;
        }
        m_zoneClickLever.Hide();
        m_animationGearWrong.StopAndHide();
        m_animationGearLeverPush.Show();
        if (!GameState.Has("14_balcony_2_show_resolve")) {
            GameState.Set("14_balcony_2_show_resolve", true);
            ShowTip("14_tile_done");
            PlaySound("14/14_resolve_tile");
            m_animationResolve.ShowAndPlay();
            m_animationResolve.onFinish = (a) => {
                m_animationResolve.Hide();
                m_zonePushLeverFirst.Show();
            };
        } else {
            m_zonePushLeverFirst.Show();
        }
    }
}
