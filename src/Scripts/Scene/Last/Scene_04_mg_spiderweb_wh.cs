/*
 * Runs a drag-and-drop puzzle in which spider sprites must be placed on cells so that the links
 * between spiders match a figure's adjacency graph, for three figures in turn (crown, star,
 * butterfly). Awake and Start restore saved progress and lay out the current figure, but the
 * spiders only become draggable once the "06_spiderweb" tool is applied to m_zoneApplySpiderweb
 * and StartGame runs. Each drop snaps a spider to a free cell and recolors its webs, and
 * CheckWinPos compares every cell's neighbors with its spider's. On a match, IfWin plays the
 * resolve and lock animations, advances the persisted step, and InitObjects lays out the next
 * figure, flying spiders in from the previous figure's node positions. Pools of 15 cells, 15
 * spiders and 19 webs are created once and reused through ResetObjects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_04_mg_spiderweb_wh : MinigameScene {
    
    /// <summary>
    /// Tint CheckWebs gives a web whose two spiders are not on neighboring cells; a correct web is
    /// white.
    /// </summary>
    [SerializeField] private Color m_wrongPosColor = Color.red;
    [SerializeField] private ActiveZone m_zoneApplySpiderweb;
    [SerializeField] private Sprite m_layerDefaultSpider;
    [SerializeField] private Sprite m_layerDefaultSpiderweb;
    [SerializeField] private CompositionElement m_layerSpyderweb;
    [SerializeField] private CompositionSequence m_animationDoorOpen;
    [SerializeField] private List<CompositionSequence> m_animationLockIdle;
    [SerializeField] private List<CompositionSequence> m_animationLockOpen;
    [SerializeField] private List<CompositionSequence> m_animationResolve;
    [SerializeField] private List<CompositionSequence> m_animationSign;
    [SerializeField] private GameObject m_containerSpider;
    [SerializeField] private GameObject m_containerSpiderweb;
    [SerializeField] private GameObject m_containerZone;
    [SerializeField] private List<CompositionSequence> m_animSpiderButterfly;
    [SerializeField] private List<CompositionSequence> m_animSpiderCrown;
    [SerializeField] private List<CompositionSequence> m_animSpiderStar;
    [SerializeField] private List<Vector2> m_startPosButterfly;
    [SerializeField] private List<Vector2> m_startPosCrown;
    [SerializeField] private List<Vector2> m_startPosStar;

    /// <summary>
    /// Duration of the fly-in LocalMoveTo; the web-building timer in InitNeededObjects waits the
    /// same time.
    /// </summary>
    private const float MOVING_TIME = 1f;
    /// <summary>
    /// Radius of the circle around CENTRAL_POS inside which CheckMoveOut keeps dragged spiders.
    /// </summary>
    private const float RADIUS = 400f;
    
    /// <summary>
    /// Pool sizes match the largest figure, the butterfly table, which has 15 nodes and 19 distinct
    /// links.
    /// </summary>
    private const int OBJ_COUNT = 15;
    private const int WEB_COUNT = 19;

    private Vector2 CENTRAL_POS = new Vector2(746,511);
    /// <summary>
    /// Parking spot ResetObjects uses for every pooled cell, spider and web that is not in the
    /// current figure.
    /// </summary>
    private Vector3 DEFAULT_POS = new Vector3(2100,600,0);

    private List<SItem> m_items = new List<SItem>();
    private List<SCell> m_cells = new List<SCell>();
    private List<Spring> m_webs = new List<Spring>();

    /// <summary>
    /// One adjacency table per figure, indexed like m_animSpider and m_startPos (0 crown, 1 star, 2
    /// butterfly); each key is a node and its list holds that node's neighbors.
    /// </summary>
    private List<Dictionary<int, List<int>>> m_links;
    private List<List<CompositionSequence>> m_animSpider;
    private List<List<Vector2>> m_startPos;

    /// <summary>
    /// Node positions of the previous figure, used as starting points when spiders fly to their new
    /// start positions.
    /// </summary>
    private List<Vector2> m_movingPos  = new List<Vector2>();
    private SItem m_targetItem;

    /// <summary>
    /// Set true only by IfWin before the next figure is laid out, so a step restored from saved
    /// state is laid out without a fly-in.
    /// </summary>
    private bool m_canMoving;
    /// <summary>
    /// Node count of the active figure; only the first CURRENT_COUNT cells and items take part.
    /// </summary>
    private int CURRENT_COUNT;
    private int? m_currentStep;
    
    /// <summary>
    /// Figure index stored in GameState as a float and cached on first read; a missing key reads as
    /// 0.
    /// </summary>
    private int currenStep {
        set {
            GameState.Set("04_mg_spiderweb_wh_current_step", (float)value);
            m_currentStep = value;
        }
        get {
            if(m_currentStep == null)
                m_currentStep = (int)(float)GameState.Get("04_mg_spiderweb_wh_current_step", 0f);
            return (int)m_currentStep;
        }
    }

    public override void Awake() {
        base.Awake();
        m_returnLocationID = "04_first_floor_wh";
        ShowTipOnClick(m_zoneApplySpiderweb, "04_no_spiderweb");
        m_layerSpyderweb.Hide();
        m_animationDoorOpen.Stop();

        // AnimInit reads the persisted currenStep, so lock progress from earlier sessions is shown
        // before Start.
        AnimInit();
    }

    public override void Start() {
        base.Start();

        // Pieces are laid out here but get no mouse handlers until StartGame runs from the apply
        // task.
        m_returnPortal.Hide();
        readyToPlay = false;
        MinigamePanel.Hide();
        InventoryPanel.Show();

        StartInit();

        AddApplyToolTask("06_spiderweb", m_zoneApplySpiderweb, task => {
            m_zoneApplySpiderweb.Hide();
            readyToPlay = true;
            InventoryPanel.Hide();
            MinigamePanel.Show();
            // When the task is not yet complete, the applied flag is persisted and the door opens
            // before play; otherwise the door is hidden and play starts at once.
            if(task.complete == false) {
                GameState.Set("04_spiderweb_applied", true);
                PlaySound("04_mg/04_mg_apply_spiderweb", false);
                m_layerSpyderweb.Show();
                m_animationDoorOpen.Play();
                m_animationDoorOpen.onFinish = anim => {
                    m_animationDoorOpen.Hide();
                    StartGame();
                };
            }
            else {
                m_animationDoorOpen.Hide();
                StartGame();
            }
        }, Cursor.Type.Apply, false);
    }

    /// <summary>
    /// Skipping finishes the current step and every later one: the puzzle containers are destroyed,
    /// each remaining visible lock is jumped to two seconds before its end, and the base skip runs
    /// after two seconds.
    /// </summary>
    public override void OnSkip() {
        GameState.Set( name + "_complete", true);
        m_animationSign[currenStep].Hide();
        m_animationResolve[currenStep].onFinish = null;
        m_animationResolve[currenStep].StopAndHide();
        Destroy(m_containerSpider.gameObject);
        Destroy(m_containerSpiderweb.gameObject);
        Destroy(m_containerZone.gameObject);
        
        for(int step = currenStep; step < m_animationLockOpen.Count; ++step) {
            // Copies the loop variable so each onFinish closure keeps its own index, because the
            // for variable is shared across iterations.
            int i = step;
            // Two seconds before the end is where IfWin's timer plays the lock sound, so the sound
            // played here lines up with it.
            float time = m_animationLockOpen[i].duration - 2f;
            if(m_animationLockOpen[i].visible) {
                // Locks still playing and already past that point are left to finish on their own.
                if(m_animationLockOpen[i].paused
                || m_animationLockOpen[i].currentTime < time) {
                    PlaySound("04_mg/04_mg_lock_open", false);
                    m_animationLockOpen[i].PlayFrom(time);
                    m_animationLockOpen[i].onFinish =
                    (anim) => {
                        m_animationLockOpen[i].Hide();
                        m_animationLockIdle[i].ShowAndPlay();
                    };
                }
            }
        }
        
        AddTimer(2f, timer => {
            base.OnSkip();
        });
    }

    #region Links_init

    /// <summary>
    /// Every list here is symmetric and in ascending order, and CheckWebs relies on that to pair
    /// closeinItems and closeinWebs by index. The crown has 7 nodes and 7 links forming one cycle,
    /// the star 10 nodes and 13 links, and the butterfly 15 nodes and 19 links.
    /// </summary>
    private void LinksInit() {
        m_links = new List<Dictionary<int, List<int>>>
        {
            // корона
            new Dictionary<int, List<int>>
            {
                { 0, new List<int>
                    {
                        1, 4
                    }
                },
                { 1, new List<int>
                    {
                        0, 6
                    }
                },
                { 2, new List<int>
                    {
                        5, 6
                    }
                },
                { 3, new List<int>
                    {
                        4, 5
                    }
                },
                { 4, new List<int>
                    {
                        0, 3
                    }
                },
                { 5, new List<int>
                    {
                        2, 3
                    }
                },
                { 6, new List<int>
                    {
                        1, 2
                    }
                }
            },

            // звезда
            new Dictionary<int, List<int>>
            {
                { 0, new List<int>
                    {
                        1, 6
                    }
                },
                { 1, new List<int>
                    {
                        0, 2
                    }
                },
                { 2, new List<int>
                    {
                        1, 3
                    }
                },
                { 3, new List<int>
                    {
                        2, 4, 9
                    }
                },
                { 4, new List<int>
                    {
                        3, 5, 8, 9
                    }
                },
                { 5, new List<int>
                    {
                        4, 6, 7, 8
                    }
                },
                { 6, new List<int>
                    {
                        0, 5, 7
                    }
                },
                { 7, new List<int>
                    {
                        5, 6
                    }
                },
                { 8, new List<int>
                    {
                        4, 5
                    }
                },
                { 9, new List<int>
                    {
                        3, 4
                    }
                }
            },

            // бабочка
            new Dictionary<int, List<int>>
            {
                { 0, new List<int>
                    {
                        4, 8
                    }
                },
                { 1, new List<int>
                    {
                        2, 5, 14
                    }
                },
                { 2, new List<int>
                    {
                        1, 4, 7
                    }
                },
                { 3, new List<int>
                    {
                        4, 6, 8
                    }
                },
                { 4, new List<int>
                    {
                        0, 2, 3, 5
                    }
                },
                { 5, new List<int>
                    {
                        1, 4
                    }
                },
                { 6, new List<int>
                    {
                        3, 9, 10
                    }
                },
                { 7, new List<int>
                    {
                        2, 11, 14
                    }
                },
                { 8, new List<int>
                    {
                        0, 3, 9
                    }
                },
                { 9, new List<int>
                    {
                        6, 8
                    }
                },
                { 10, new List<int>
                    {
                        6, 11, 13
                    }
                },
                { 11, new List<int>
                    {
                        7, 10, 12
                    }
                },
                { 12, new List<int>
                    {
                        11
                    }
                },
                { 13, new List<int>
                    {
                        10
                    }
                },
                { 14, new List<int>
                    {
                        1, 7
                    }
                },
            }
        };
    }

    #endregion

    #region Start_init

    /// <summary>
    /// Groups the per-figure serialized lists in the same crown, star, butterfly order as m_links,
    /// then builds the pools and lays out the current step's figure.
    /// </summary>
    private void StartInit() {
        m_animSpider = new List<List<CompositionSequence>>()
        {
            m_animSpiderCrown,
            m_animSpiderStar,
            m_animSpiderButterfly
        };

        m_startPos = new List<List<Vector2>>()
        {
            m_startPosCrown,
            m_startPosStar,
            m_startPosButterfly
        };

        LinksInit();

        GenerateObjects();
        InitObjects();
    }

    #endregion

    #region Game_regime

    private void StartGame() {
        AddMovingLogic();
    }

    /// <summary>
    /// Adds a drag handler to every pooled spider. Lifting a spider frees its cell, dragging
    /// follows the mouse within the circle, and dropping snaps it to a free cell under it, rechecks
    /// its webs and tests for a win.
    /// </summary>
    private void AddMovingLogic() {
        foreach(var item in m_items) {
            item.selfSprite.cursor = Cursor.Type.HandAnimated;
            item.selfSprite.onMouseDown = mouse => {
                PlaySound("04_mg/04_mg_take_spider", false);
                m_targetItem = mouse.gameObject.GetComponent<SItem>();
                if(m_targetItem.occupiedCell != null) {
                    m_targetItem.occupiedCell.currentItem = null;
                    m_targetItem.occupiedCell = null;
                    // Undoes the +20 that CheckTargetPos adds when a spider is seated, just as the
                    // -100 below is undone on release.
                    m_targetItem.selfSprite.z -= 20;
                }

                // The item has no cell at this point, so CheckWebs marks all its webs wrong.
                CheckWebs(m_targetItem);
                m_targetItem.selfSprite.PlayAnimation(ChangeType.StartToEndCycled);
                m_targetItem.selfSprite.z -= 100;

                App.TrackMouse(v1 => {
                    m_targetItem.selfSprite.pos = CheckMoveOut(v1);
                }, v2 => {
                    PlaySound("04_mg/04_mg_set_spider", false);
                    m_targetItem.selfSprite.pos = CheckTargetPos(CheckMoveOut(v2));
                    m_targetItem.selfSprite.StopAnimation();
                    m_targetItem.selfSprite.z += 100;

                    CheckWebs(m_targetItem);

                    // Cleared before the win check, which reads only the cells.
                    m_targetItem = null;
                    if(CheckWinPos())
                        IfWin();
                });
            };
        }

    }
    
    /// <summary>
    /// Clamps a point to the circle. For example, (1246,511) is 500 from (746,511), so the offset
    /// (500,0) is shortened to (400,0) and (1146,511) is returned.
    /// </summary>
    private Vector2 CheckMoveOut(Vector2 pos) {
        if (Vector2.Distance(pos, CENTRAL_POS) > RADIUS)
            return Vector2.ClampMagnitude(pos - CENTRAL_POS, RADIUS) + CENTRAL_POS;

        return pos;
    }

    /// <summary>
    /// Seats the item in the first empty cell whose collider bounds strictly contain the sprite's
    /// current position, not pos. It links cell and item both ways and returns the cell's position;
    /// if no cell matches, pos is returned and the item stays unseated.
    /// </summary>
    private Vector2 CheckTargetPos(Vector2 pos) {
        for(int i = 0; i < m_cells.Count; ++i) {
            if(m_cells[i].currentItem == null) {
                if(m_targetItem.selfSprite.pos.x > m_cells[i].selfZone.collider.bounds.min.x) {
                    if(m_targetItem.selfSprite.pos.x < m_cells[i].selfZone.collider.bounds.max.x) {
                        if(m_targetItem.selfSprite.pos.y > m_cells[i].selfZone.collider.bounds.min.y) {
                            if(m_targetItem.selfSprite.pos.y < m_cells[i].selfZone.collider.bounds.max.y) {
                                m_targetItem.occupiedCell = m_cells[i];
                                m_targetItem.selfSprite.z += 20;
                                m_cells[i].currentItem = m_targetItem;
                                return m_cells[i].selfZone.pos;
                            }
                        }
                    }
                }
            }
        }
        return pos;
    }

    /// <summary>
    /// The figure is solved when each active cell holds a spider whose required neighbors are
    /// exactly the spiders on that cell's neighbor cells. Spider i need not sit on cell i: shifting
    /// every crown spider one place along its seven-link cycle also wins.
    /// </summary>
    private bool CheckWinPos() {
        for(int i = 0; i < CURRENT_COUNT; ++i) {
            if(m_cells[i].currentItem == null)  return false;
            // The count check plus the containment loop amount to set equality, because neither
            // list holds duplicates.
            if(m_cells[i].closeinCells.Count != m_cells[i].currentItem.closeinItems.Count) return false;
            var closeinCell = m_cells[i].closeinCells;
            for (int j = 0; j < closeinCell.Count; j++) {
                if(closeinCell[j].currentItem == null) return false;
                if(!m_cells[i].currentItem.closeinItems.Contains(closeinCell[j].currentItem)) return false;
            }
        } 

        return true;
    }

    /// <summary>
    /// For a seated item, each web turns white when the partner's cell is among this item's cell
    /// neighbors, otherwise it turns m_wrongPosColor. An unseated partner has a null cell, which is
    /// never in that list, so its web is marked wrong.
    /// </summary>
    private void CheckWebs(SItem item) {
        SCell itemOccupiedCell = item.occupiedCell;
        if(itemOccupiedCell != null) {
            // closeinItems[i] and closeinWebs[i] describe the same link because the link tables
            // are ascending and symmetric (see LinksInit).
            var itemCloseinItems = item.closeinItems;
            var itemCloseinWebs = item.closeinWebs;
            for(int i = 0; i < itemCloseinItems.Count; ++i) {
                if(itemOccupiedCell.closeinCells.Contains(itemCloseinItems[i].occupiedCell)) {
                    itemCloseinWebs[i].selfSprite.color = Color.white;
                }
                else {
                    itemCloseinWebs[i].selfSprite.color = m_wrongPosColor;
                }
            }
        }
        else {
            foreach(var web in item.closeinWebs) {
                web.selfSprite.color = m_wrongPosColor;
            }
        }
    }

    /// <summary>
    /// The step is copied because the deferred callbacks run after afterAction itself increments
    /// currenStep.
    /// </summary>
    private void IfWin() {
        var tempCurrStep = currenStep;
        Action afterAction = null;
        // Every step but the last queues the next figure for when the resolve animation ends; the
        // last step persists completion and calls OnComplete at that point.
        if(tempCurrStep < m_animationResolve.Count - 1) {
            afterAction = () => {
                m_animationResolve[tempCurrStep + 1].Show();
                m_animationSign[tempCurrStep + 1].Hide();
                // The solved figure's node positions become the fly-in starting points for the
                // next figure.
                SetMovingPos(m_animSpider[tempCurrStep]);
                currenStep += 1;
                // Makes InitObjects pass withMoving true for the new step.
                m_canMoving = true;
                InitObjects();
            };
        }
        else {
            afterAction = () => { OnComplete(); };
            GameState.Set(name + "_complete", true);
        }

        // Empties and parks the pools at once, so the board is clear while the resolve and lock
        // animations play.
        ResetObjects();

        PlaySound("04_mg/04_mg_resolve", false);
        m_animationSign[tempCurrStep].Show();
        m_animationResolve[tempCurrStep].Play();
        m_animationResolve[tempCurrStep].onFinish = anim => {
            m_animationResolve[tempCurrStep].Hide();
            if(afterAction != null)
                afterAction();

        };
        // Plays the lock sound two seconds before the lock animation ends.
        AddTimer(m_animationLockOpen[tempCurrStep].duration - 2f, timer => {
            PlaySound("04_mg/04_mg_lock_open", false);
        }); 
        m_animationLockOpen[tempCurrStep].Play();
        m_animationLockOpen[tempCurrStep].onFinish =
        (anim) => {
            m_animationLockOpen[tempCurrStep].Hide();
            m_animationLockIdle[tempCurrStep].ShowAndPlay();
        };
    }

    #endregion

    #region Anim_init

    /// <summary>
    /// Restores the lock animations from the saved step: solved steps show their idle loop, and the
    /// current step's resolve sequence is shown with its sign hidden. After the last step
    /// currenStep equals the list count, so only the locks are restored.
    /// </summary>
    private void AnimInit() {
        foreach(var anim in m_animationLockIdle)
            anim.StopAndHide();

        foreach(var anim in m_animationLockOpen)
            anim.Stop();

        for(int i = 0; i < currenStep; ++i) {
            m_animationLockOpen[i].Hide();
            m_animationLockIdle[i].ShowAndPlay();
        }

        foreach(var anim in m_animationResolve)
            anim.StopAndHide();

        if(currenStep < m_animationResolve.Count) {
            m_animationResolve[currenStep].Show();
            m_animationSign[currenStep].Hide();
        }
    }

    #endregion

    #region  Objects_generation

    /// <summary>
    /// Builds the pools once. Each of 15 cells is a new GameObject under m_containerZone with an
    /// ActiveZone, a 100 by 100 BoxCollider and an SCell; each spider is a clone of
    /// m_layerDefaultSpider, and each of 19 webs is a clone of m_layerDefaultSpiderweb with a
    /// Spring. A pool index equals the figure node index.
    /// </summary>
    private void GenerateObjects() {
        for(int i = 0; i < OBJ_COUNT; ++i) {
            GameObject zone = new GameObject("zone_" + i);
            zone.transform.parent = m_containerZone.transform;

            ActiveZone selfZone = zone.AddComponent<ActiveZone>();
            BoxCollider boxCollider = zone.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(100f, 100f);

            SCell sceneCell = zone.AddComponent<SCell>();
            m_cells.Add(sceneCell);

            Sprite sprite = m_layerDefaultSpider.Clone();
            sprite.name = "item_" + i;
            sprite.transform.parent = m_containerSpider.transform;
            SItem itemSpider = sprite.gameObject.AddComponent<SItem>();
            m_items.Add(itemSpider);

            if (camera != null) {
                selfZone.gameObject.layer = OBJ_COUNT;
                sprite.gameObject.layer = OBJ_COUNT;
            }
        }

        for(int i = 0; i < WEB_COUNT; ++i) {
            Sprite spriteWeb = m_layerDefaultSpiderweb.Clone();
            spriteWeb.name = "web_" + i;
            spriteWeb.transform.parent = m_containerSpiderweb.transform;
            var itemSpiderWeb = spriteWeb.gameObject.AddComponent<Spring>();
            m_webs.Add(itemSpiderWeb);

            if (camera != null) {
                spriteWeb.gameObject.layer = OBJ_COUNT;
            }
        }

        ResetObjects();
    }

    /// <summary>
    /// Returns every pooled object to DEFAULT_POS and clears all links, seats and web edges.
    /// InitNeededObjects depends on this, since it only appends to the neighbor lists.
    /// </summary>
    private void ResetObjects() {
        for(int i = 0; i < OBJ_COUNT; ++i) {
            m_cells[i].transform.localPosition = DEFAULT_POS;
            m_cells[i].closeinCells.Clear();
            m_cells[i].currentItem = null;
            m_items[i].transform.localPosition = DEFAULT_POS;
            m_items[i].closeinItems.Clear();
            m_items[i].closeinWebs.Clear();
            m_items[i].occupiedCell = null;
        }

        for(int i = 0; i < WEB_COUNT; ++i) {
            m_webs[i].transform.localPosition = DEFAULT_POS;
            m_webs[i].ResetEdges();
            m_webs[i].isStretchable = false;
            m_webs[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// The first figure never flies in; later figures do only when IfWin has set m_canMoving.
    /// </summary>
    private void InitObjects() {
        InitNeededObjects(m_animSpider[currenStep], m_links[currenStep], m_startPos[currenStep],(currenStep == 0) ? false : m_canMoving);
    }

    /// <summary>
    /// Places cell i on node i of the figure's animation and spider i at startPos[i], and fills
    /// both neighbor lists from the table. After the fly-in delay it assigns one web per undirected
    /// link. links needs keys 0 to CURRENT_COUNT-1, and startPos needs at least CURRENT_COUNT
    /// entries.
    /// </summary>
    private void InitNeededObjects(List<CompositionSequence> animPrototype, Dictionary<int, List<int>> links, List<Vector2> startPos, bool withMoving) {
        CURRENT_COUNT = animPrototype.Count;
        int movingPosIndex = 0;
        for(int i = 0; i < CURRENT_COUNT; ++i) {
            // The world position, with z dropped, becomes the cell's local position.
            Vector3 pos = animPrototype[i].transform.position;
            pos.z = 0;
            m_cells[i].transform.localPosition = pos;
            SetStartPos(m_items[i], startPos[i], movingPosIndex, withMoving);

            // Starting points are reused in turn and wrap to 0: with 7 points and 10 spiders,
            // spiders 7, 8 and 9 start from points 0, 1 and 2.
            if(withMoving) {
                if(movingPosIndex == m_movingPos.Count - 1)
                    movingPosIndex = 0;
                else
                    movingPosIndex++;
            }

            foreach(var cell in links[i]) {
                m_cells[i].closeinCells.Add(m_cells[cell]);
                m_items[i].closeinItems.Add(m_items[cell]);
            }
        }
        if(withMoving) {
            PlaySound("04_mg/04_mg_figure_start", false);
        }
        // The delay equals MOVING_TIME when spiders fly in, so webs are attached once they arrive;
        // otherwise it is 0.
        AddTimer((withMoving) ? MOVING_TIME : 0f, timer => {
            // Records both orientations of each link that already has a web, so crown link 0-1
            // gets its web at i=0 and is skipped at i=1.
            List<KeyValuePair<int, int>> conFlowers = new List<KeyValuePair<int, int>>();
            var currWebIndex = 0;
            for(int i = 0; i < CURRENT_COUNT; ++i) {
                for(int j = 0; j < links[i].Count; ++j) {
                    int temp = links[i][j];
                    if(!conFlowers.Contains(new KeyValuePair<int, int>(i, temp))) {
                        conFlowers.Add(new KeyValuePair<int, int>(i, temp));
                        conFlowers.Add(new KeyValuePair<int, int>(temp, i));
                        m_webs[currWebIndex].SetEdges(m_items[i].gameObject, m_items[temp].gameObject);
                        m_webs[currWebIndex].isStretchable = true;
                        m_items[i].closeinWebs.Add(m_webs[currWebIndex]);
                        m_items[temp].closeinWebs.Add(m_webs[currWebIndex]);
                        currWebIndex++;
                    }
                }
            }

            // Colors every web now that webs exist; an unseated spider shows all its webs in
            // m_wrongPosColor.
            foreach(var item in m_items)
                CheckWebs(item);
        });
    }

    /// <summary>
    /// Without moving, the spider is placed directly. With moving, it starts at its starting point,
    /// turned to face along its path, slides to startPos over MOVING_TIME, and then has its
    /// rotation reset.
    /// </summary>
    private void SetStartPos(SItem item, Vector2 startPos, int movingPosIndex, bool withMoving) {
        if(withMoving == false) {
            item.transform.localPosition = startPos;
        }
        else {
            // Takes the unsigned angle between the up axis and the direction from startPos to the
            // starting point; adding 180, with the sign chosen by the x comparison, turns local up
            // toward the travel direction. For example, a starting point straight above startPos
            // gives angle 0 and rotation 180, so up points down toward startPos.
            float turnangle = Vector2.Angle(m_movingPos[movingPosIndex] - startPos, new Vector2(0,1));
            turnangle = 180f + ((m_movingPos[movingPosIndex].x <= startPos.x) ? turnangle : -turnangle);
            item.transform.eulerAngles = new Vector3(0,0,turnangle);
            item.transform.localPosition = m_movingPos[movingPosIndex];
            // Keeps the sprite's current local z, so the move changes only x and y.
            var action = Actions.LocalMoveTo.Create(MOVING_TIME, new Vector3(startPos.x, startPos.y, item.selfSprite.transform.localPosition.z));
            item.selfSprite.RunAction(Actions.Sequence.Create(action, Actions.CallFunc.Create(() =>
            {
                item.transform.eulerAngles = Vector3.zero;
            })));
        }
    }

    /// <summary>
    /// Stores the world positions of the given figure's node animations; a null list leaves
    /// m_movingPos empty.
    /// </summary>
    private void SetMovingPos(List<CompositionSequence> animPrototype) {
        m_movingPos.Clear();
        if(animPrototype != null) {
            foreach(var anim in animPrototype)
                m_movingPos.Add(anim.transform.position);
        }
    }
    #endregion
}
