/*
 * Runs a swap puzzle on a grid of cells, where each cell remembers the type and color of the item
 * first placed in it, and the player restores a shuffled layout by swapping an item with a
 * neighbouring item that shares its type or color. Start calls Init, which builds the grid, links
 * every cell to its up to eight neighbours and records each item's solved screen position. On the
 * first visit Init then shuffles the items and saves the layout; on later visits it restores each
 * item's saved row and column. Clicks are wired only after the required chip is applied. Each swap
 * reruns the per-row check, which slides that row's pin animation in or out; when all rows match,
 * the win animation runs and completion is written to GameState, and the layout is saved on leave.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_139_mg_vegetables_r : MinigameScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyItems;
    [SerializeField]
    private List<BisadePair> m_bisade;
    /// <summary>
    /// Items of grid rows 0, 1 and 2, indexed by column. Each array needs at least m_fieldWidth
    /// items, and their authored placement and look define the solved layout.
    /// </summary>
    [SerializeField]
    private Item[] m_fieldVisualPart1;
    [SerializeField]
    private Item[] m_fieldVisualPart2;
    [SerializeField]
    private Item[] m_fieldVisualPart3;
    [SerializeField]
    private List<Sprite> m_arrowGlow;
    /// <summary>
    /// Receives the two clicked objects of a swap; Awake creates it with a 0.2 second exchange
    /// time.
    /// </summary>
    private PositionExchanger m_exchanger;
    /// <summary>
    /// m_animPin1 to m_animPin3 show whether rows 1 to 3 are solved; m_animWin plays on the full
    /// solution.
    /// </summary>
    [SerializeField] private CompositionSequence m_animWin, m_animPin1, m_animPin2, m_animPin3;

    /// <summary>
    /// Indexed [row, column]. Each cell keeps its target type and color while items move between
    /// cells.
    /// </summary>
    private Cell[,] m_field;
    /// <summary>
    /// Item picked by the first click; cleared after a swap.
    /// </summary>
    private Item m_tempItem;
    /// <summary>
    /// Whether each row's pin currently stands at its solved end, so pin sounds and animations fire
    /// only when a row changes state.
    /// </summary>
    private bool m_animEnd_1, m_animEnd_2, m_animEnd_3;

    /// <summary>
    /// Only rows 0 to 2 are filled from the item arrays, and the neighbour setup indexes across
    /// rows and columns, so the grid needs at least two rows and two columns.
    /// </summary>
    [SerializeField] private int m_fieldHeight = 1;
    [SerializeField] private int m_fieldWidth = 1;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "139_tower_r";

        ShowTipOnClick(m_zoneApplyItems, "139_no_vegetable_chip");

        m_exchanger                 = new PositionExchanger();
        m_exchanger.TimeOfExchange  = 0.2f;
    }

    public override void Start()
    {
        base.Start();

        // Shifts the return portal by 80 along the negative y axis from its inherited position.
        m_returnPortal.pos -= new Vector2(0, 80);

        Init();

        // Input stays off until the vegetable chip is applied.
        readyToPlay = false;

        MinigamePanel.Hide();
        InventoryPanel.Show();

        // These middle-row items stay hidden until StartGame shows them.
        m_fieldVisualPart2[0].Hide();
        m_fieldVisualPart2[1].Hide();
        m_fieldVisualPart2[3].Hide();

        // Applying the chip swaps the inventory panel for the minigame panel and starts play. The
        // sound plays only when task.complete is false, so rerunning the callback for an already
        // finished task stays silent.
        AddApplyToolTask("138_vegetable_chip", m_zoneApplyItems, (task) =>
        {
            m_zoneApplyItems.Hide();
            readyToPlay = true;
            InventoryPanel.Hide();
            MinigamePanel.Show();
            StartGame();

            if (!task.complete)
                PlaySound("139_mg/139_mg_apply_vegetable_chip");
        });
    }

    /// <summary>
    /// Links each cell to the cells around it, diagonals included, with separate cases for corners,
    /// edges and the interior. On a 3 by 4 grid, cell [0,0] gets 3 neighbours, cell [0,1] gets 5
    /// and cell [1,1] gets 8. These lists decide which items a selected item may swap with.
    /// </summary>
    private void SetBisadesAndArrow()
    {
        #region ForBisadeFieldVisualPart1

        for (int i = 0; i < m_fieldHeight; i++)
        {
            for (int j = 0; j < m_fieldWidth; j++)
            {
                // Top row: neighbours exist only beside and below.
                if (i==0)
                {
                    if(j==0)
                    {
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j + 1]);
                    }
                    if (j>0&&j< m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j + 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j - 1]);
                    }

                    if (j == m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j - 1]);
                    }
                }

                // Middle rows: neighbours exist above, below and beside.
                if (i > 0&& i < m_fieldHeight - 1)
                {
                    if (j == 0)
                    {
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j + 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j + 1]);
                    }
                    if (j > 0 && j < m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j - 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j + 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j - 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j + 1]);
                    }

                    if (j == m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i + 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j - 1]);
                        m_field[i, j].AddBisade(m_field[i + 1, j - 1]);
                    }
                }

                // Bottom row: neighbours exist only beside and above.
                if (i == m_fieldHeight - 1)
                {
                    if (j == 0)
                    {
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j + 1]);
                    }
                    if (j > 0 && j < m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i, j + 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j - 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j + 1]);
                    }

                    if (j == m_fieldWidth - 1)
                    {
                        m_field[i, j].AddBisade(m_field[i, j - 1]);
                        m_field[i, j].AddBisade(m_field[i - 1, j]);
                        m_field[i, j].AddBisade(m_field[i - 1, j - 1]);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Resets the animations and arrows, then builds the grid. SetItemsAndType must bind cells
    /// before the shuffle or restore swaps them, and SetWinPos must run before either moves items,
    /// or the recorded solved positions would be shuffled ones.
    /// </summary>
    private void Init()
    {
        m_animPin1.Stop();
        m_animPin2.Stop();
        m_animPin3.Stop();

        HideArrowGlow();
        m_animWin.StopAndHide();

        m_field = new Cell[m_fieldHeight, m_fieldWidth];
        for (int i = 0; i < m_fieldHeight; ++i)
        {
            for (int j = 0; j < m_fieldWidth; ++j)
            {
                m_field[i, j] = new Cell();
            }
        }
        SetBisadesAndArrow();

        SetItemsAndType();

        SetWinPos(m_fieldVisualPart1);
        SetWinPos(m_fieldVisualPart2);
        SetWinPos(m_fieldVisualPart3);

        // Arrow pairs are initialised only after the cells and their neighbour links exist.
        foreach (var b in m_bisade)
        {
            b.InitCell();
        }

        // The first visit shuffles and saves the layout at once; later visits rebuild the saved
        // layout and set each row's pin without playing it.
        if (GameState.SetIfNot(name+"_first_visit"))
         {
            Mix();
            SetRovAndColum(m_fieldVisualPart1);
            SetRovAndColum(m_fieldVisualPart2);
            SetRovAndColum(m_fieldVisualPart3);
        }
        else
        {
            GetRowAndColum(m_fieldVisualPart1, ref m_animEnd_1, m_animPin1);
            GetRowAndColum(m_fieldVisualPart2, ref m_animEnd_2, m_animPin2);
            GetRowAndColum(m_fieldVisualPart3, ref m_animEnd_3, m_animPin3);
        }
    }

    /// <summary>
    /// Binds grid row i to item array i, column by column, and copies each item's own type and
    /// color into its cell as the target. Because this runs before any shuffle, the authored
    /// placement is the solution CheckRow tests against.
    /// </summary>
    private void SetItemsAndType()
    {
        for (int i = 0; i < m_fieldHeight; i++)
        {
            for (int j = 0; j < m_fieldWidth; j++)
            {
                if (i==0)
                {
                    m_field[i, j].Item = m_fieldVisualPart1[j];
                    m_fieldVisualPart1[j].Cell = m_field[i, j];
                    m_field[i, j].TypeCell = m_fieldVisualPart1[j].ItemType;
                    m_field[i, j].ColorCell = m_fieldVisualPart1[j].ItemColor;

                    m_fieldVisualPart1[j].Rov = i;
                    m_fieldVisualPart1[j].Colum = j;
                }

                if (i == 1)
                {
                    m_field[i, j].Item = m_fieldVisualPart2[j];
                    m_fieldVisualPart2[j].Cell = m_field[i, j];
                    m_field[i, j].TypeCell = m_fieldVisualPart2[j].ItemType;
                    m_field[i, j].ColorCell = m_fieldVisualPart2[j].ItemColor;

                    m_fieldVisualPart2[j].Rov = i;
                    m_fieldVisualPart2[j].Colum = j;
                }

                if (i == 2)
                {
                    m_field[i, j].Item = m_fieldVisualPart3[j];
                    m_fieldVisualPart3[j].Cell = m_field[i, j];
                    m_field[i, j].TypeCell = m_fieldVisualPart3[j].ItemType;
                    m_field[i, j].ColorCell = m_fieldVisualPart3[j].ItemColor;

                    m_fieldVisualPart3[j].Rov = i;
                    m_fieldVisualPart3[j].Colum = j;
                }

            }
        }
    }


    /// <summary>
    /// Hooks hover and click handlers on each item. The hover highlight shows only while the item
    /// is clickable, and every click goes to MechanicsOfMovement.
    /// </summary>
    private void SetDeligate(Item[] items)
    {
        foreach (var item in items)
        {
            var it = item;

            it.Element.onMouseEnter += (mr) =>
            {
                if (it.IsClick)
                    it.EnableElement();
            };

            it.Element.onMouseLeave += (mr) => { it.DisableElement(); };

            it.Element.onMouseClick += (click) =>
            {
                MechanicsOfMovement(it);
            };
        }
    }

    private void SetIsClickForItem(Item[] items, bool value)
    {
        foreach (var item in items)
        {
            item.IsClick = value;
        }
    }

    /// <summary>
    /// Handles a two-click swap. The first click selects an item, locks every item, then unlocks
    /// only neighbours whose item shares the selected item's type or color, showing an arrow to
    /// each. The second click swaps with an unlocked neighbour. Clicking any other item cancels the
    /// selection, and the selected item itself stays locked, so clicking it again also cancels.
    /// </summary>
    private void MechanicsOfMovement(Item i)
    {
        if (!m_exchanger.HaveFirstObject)
        {
            m_tempItem = i;
            i.IsEnable = true;
            i.EnableElement();
            SetIsClickForItem(m_fieldVisualPart1, false);
            SetIsClickForItem(m_fieldVisualPart2, false);
            SetIsClickForItem(m_fieldVisualPart3, false);
            m_exchanger.Add(i.gameObject);
            bool play = false;
            // Example: neighbours that share only the color still unlock; a neighbour that matches
            // neither type nor color stays locked.
            foreach (var b in i.Cell.Bisades)
            {
                if (i.ItemType == b.Item.ItemType || i.ItemColor == b.Item.ItemColor)
                {
                    play = true;
                    b.Item.IsClick = true;
                    ShowArrowBisade(i.Cell,b);
                }
            }
            if(play)
                PlaySound("139_mg/139_mg_arrow_move");
        }
        else if (m_tempItem != null)
        {
            // Only neighbours unlocked by the first click pass this test.
            if (i.IsClick)
            {
                PlaySound("139_mg/139_mg_change");
                m_exchanger.Add(i.gameObject);

                m_tempItem.IsEnable = false;
                m_tempItem.DisableElement();

                // Swaps cells and grid coordinates in both directions and points each cell at its
                // new item, so the cell targets stay put while the items move.
                var tempCell = m_tempItem.Cell;
                m_tempItem.Cell = i.Cell;
                i.Cell = tempCell;
                i.Cell.Item = i;
                m_tempItem.Cell.Item = m_tempItem;

                int rov = m_tempItem.Rov;
                int colum = m_tempItem.Colum;
                m_tempItem.Rov = i.Rov;
                m_tempItem.Colum = i.Colum;

                i.Colum = colum;
                i.Rov = rov;

                m_tempItem = null;

                SetIsClickForItem(m_fieldVisualPart1, true);
                SetIsClickForItem(m_fieldVisualPart2, true);
                SetIsClickForItem(m_fieldVisualPart3, true);

                HideArrowBisade();

                // Every swap rechecks all rows so the pins react at once. On a full solution,
                // input is blocked and completion runs when the win animation finishes.
                if (OnWin())
                {
                    m_inputBlocker.Show();
                    ShowArrowGlow();
                    PlaySound("139_mg/139_mg_resolve");
                    m_animWin.ShowAndPlay();
                    m_animWin.onFinish += (finish) =>
                    {
                        OnComplete();
                    };
                }
            }
            else
            {
                // Cancels the selection: the pending first object is dropped without an exchange.
                m_exchanger.ReIniFirstObj();
                m_tempItem.IsEnable = false;
                m_tempItem.DisableElement();
                SetIsClickForItem(m_fieldVisualPart1, true);
                SetIsClickForItem(m_fieldVisualPart2, true);
                SetIsClickForItem(m_fieldVisualPart3, true);
                HideArrowBisade();
            }


        }
    }

    private void ShowArrowGlow()
    {
        foreach (var a in m_arrowGlow)
        {
            a.Show();
        }
    }

    private void HideArrowGlow()
    {
        foreach (var a in m_arrowGlow)
        {
            a.Hide();
        }
    }

    /// <summary>
    /// Shuffles by random pair swaps. Each item in turn trades places with a random item of a
    /// randomly chosen row, so items can cross rows and may end where they started.
    /// </summary>
    private void Mix()
    {
        MixRow(m_fieldVisualPart1);
        MixRow(m_fieldVisualPart2);
        MixRow(m_fieldVisualPart3);
    }

    private void MixRow(Item[] arr)
    {
        foreach (var item in arr)
        {
            var it = item;
            // The values 0, 1 and 2 pick rows 1 to 3; any other value leaves this item in place.
            int random = Randomizer.Int(0, 2);
            switch (random)
            {
                case 0:
                    {
                        int ranIndex = Randomizer.Int(0, m_fieldWidth - 1);
                        MoveForMix(it, m_fieldVisualPart1[ranIndex]);
                        break;
                    }
                case 1:
                    {
                        int ranIndex = Randomizer.Int(0, m_fieldWidth - 1);
                        MoveForMix(it, m_fieldVisualPart2[ranIndex]);
                        break;
                    }
                case 2:
                    {
                        int ranIndex = Randomizer.Int(0, m_fieldWidth - 1);
                        MoveForMix(it, m_fieldVisualPart3[ranIndex]);
                        break;
                    }
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Swaps two items completely: screen position, stored row and column, and cell, then points
    /// each cell back at its new item. The cells' target type and color do not move, which is why a
    /// swap can change whether a row is solved.
    /// </summary>
    private void MoveForMix(Item a, Item b)
    {
        var aPos = a.pos;
        int aRow = a.Rov;
        int aColum = a.Colum;
        a.pos = b.pos;
        b.pos = aPos;
        
        a.Rov = b.Rov;
        a.Colum = b.Colum;
        b.Rov = aRow;
        b.Colum = aColum;

        var aCells = a.Cell;
        a.Cell = b.Cell;
        b.Cell = aCells;

        a.Cell.Item = a;
        b.Cell.Item = b;

    }

    /// <summary>
    /// Returns true only when all three rows match their cells' targets, and then sets the
    /// completion flag that the tower scene reads to open its door.
    /// </summary>
    private bool OnWin()
    {
        // The chained || stops at the first failing row, leaving later pins stale, so rows 2 and 3
        // are checked again below. Example: if row 1 fails, rows 2 and 3 are checked here for the
        // first time. If only row 2 fails, rechecking it changes nothing because its pin already
        // moved, and row 3 is checked for the first time.
        if (!CheckRow(m_fieldVisualPart1, ref m_animEnd_1, m_animPin1) ||
            !CheckRow(m_fieldVisualPart2, ref m_animEnd_2, m_animPin2) ||
            !CheckRow(m_fieldVisualPart3, ref m_animEnd_3, m_animPin3))
        {
            CheckRow(m_fieldVisualPart2, ref m_animEnd_2, m_animPin2);
            CheckRow(m_fieldVisualPart3, ref m_animEnd_3, m_animPin3);

            return false;
        }

        GameState.Set("139_mg_vegetables_r_complite");


        return true;
    }

    /// <summary>
    /// A row is solved when every item's type and color equal its current cell's target. animEnd
    /// holds the pin's last state, so the sound and animation fire only on a change: forward when
    /// the row becomes solved, backwards when it stops being solved.
    /// </summary>
    private bool CheckRow(Item[] items, ref bool animEnd, CompositionSequence animRow)
    {
        foreach (var item in items)
        {
            if (item.ItemColor != item.Cell.ColorCell || item.ItemType != item.Cell.TypeCell)
            {
                if (animEnd)
                {
                    animEnd = false;
                    PlaySound("139_mg/139_mg_pin_move");
                    animRow.PlayBackwards();
                }

                return false;
            }
        }
        if (!animEnd)
        {
            animEnd = true;
            PlaySound("139_mg/139_mg_pin_move");
            animRow.Play();
        }

        return true;
    }

    public override void OnComplete()
    {
        // Makes sure the completion flag is set before the base completion runs.
        GameState.SetIfNot("139_mg_vegetables_r_complite", true);
        base.OnComplete();
    }

    /// <summary>
    /// Records each item's solved screen position; Init calls this before any shuffle or restore
    /// moves items.
    /// </summary>
    private void SetWinPos(Item[] items)
    {
        foreach (var item in items)
        {
            item.WinPos = item.pos;
        }
    }

    /// <summary>
    /// Puts every item back into the cell SetItemsAndType bound it to and moves it to its recorded
    /// WinPos, so every row matches its targets when OnWin runs.
    /// </summary>
    private void Scip()
    {
        for (int i = 0; i < m_fieldWidth; i++)
        {
            m_field[0, i].Item = m_fieldVisualPart1[i];
            m_fieldVisualPart1[i].Cell = m_field[0, i];
            m_fieldVisualPart1[i].pos = m_fieldVisualPart1[i].WinPos;
        }
        for (int i = 0; i < m_fieldWidth; i++)
        {
            m_field[1, i].Item = m_fieldVisualPart2[i];
            m_fieldVisualPart2[i].Cell = m_field[1, i];
            m_fieldVisualPart2[i].pos = m_fieldVisualPart2[i].WinPos;
        }
        for (int i = 0; i < m_fieldWidth; i++)
        {
            m_field[2, i].Item = m_fieldVisualPart3[i];
            m_fieldVisualPart3[i].Cell = m_field[2, i];
            m_fieldVisualPart3[i].pos = m_fieldVisualPart3[i].WinPos;
        }

    }

    /// <summary>
    /// Solves the puzzle directly, plays the same win sequence as a real solution, and runs the
    /// base skip only after the win animation ends.
    /// </summary>
    public override void OnSkip()
    {
        Scip();
        if (OnWin())
        {
            m_inputBlocker.Show();
            ShowArrowGlow();
            PlaySound("139_mg/139_mg_resolve");
            m_animWin.ShowAndPlay();
            m_animWin.onFinish += (finish) =>
            {
                base.OnSkip();
            };
        }
    }

    /// <summary>
    /// Passes the selected cell and the candidate neighbour to every arrow pair.
    /// </summary>
    private void ShowArrowBisade(Cell a, Cell b)
    {
        foreach (var c in m_bisade)
        {
            c.EnableArrow(a,b);
        }
    }

    private void HideArrowBisade()
    {
        foreach (var c in m_bisade)
        {
            c.DisableArrow();
        }
    }

    /// <summary>
    /// Shows the items hidden in Start and wires input on all three rows; the chip task callback
    /// calls this.
    /// </summary>
    private void StartGame()
    {
        m_fieldVisualPart2[0].Show();
        m_fieldVisualPart2[1].Show();
        m_fieldVisualPart2[3].Show();
        SetDeligate(m_fieldVisualPart1);
        SetDeligate(m_fieldVisualPart2);
        SetDeligate(m_fieldVisualPart3);
    }
    /// <summary>
    /// Saves each item's row and column as floats under keys built from the item's name;
    /// GetRowAndColum reads them back.
    /// </summary>
    public void SetRovAndColum(Item[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            GameState.Set(items[i].name + "_rov",((float)items[i].Rov));
            GameState.Set(items[i].name + "_colum", ((float)items[i].Colum));          
        }
    }

    /// <summary>
    /// Moves each item to its saved cell by swapping it with whichever item is there now. When the
    /// saved cells are distinct, an item already placed sits in its own saved cell and is not
    /// displaced by later swaps. A displaced item waits in the mover's old cell until its own turn.
    /// </summary>
    public void GetRowAndColum(Item[] items, ref bool animEnd, CompositionSequence animRow)
    {
        int rov = 0;
        int colum = 0;
        for (int i = 0; i < items.Length; i++)
        {
            rov = System.Convert.ToInt32(GameState.Get(items[i].name + "_rov", -1));
            colum = System.Convert.ToInt32(GameState.Get(items[i].name + "_colum", -1));

            Item temp = m_field[rov,colum].Item;
            MoveForMix(items[i], temp);
        }
        // Sets this row's pin from the restored layout.
        CheckRowForStart(items, ref animEnd, animRow);
    }

    /// <summary>
    /// Uses the same test as CheckRow. For a solved row it sets animEnd and calls Rewind(true) on
    /// the pin without any sound; unsolved rows keep the stopped state Init gave them.
    /// </summary>
    private void CheckRowForStart(Item[] items, ref bool animEnd, CompositionSequence animRow)
    {
        foreach (var item in items)
        {
            if (item.ItemColor != item.Cell.ColorCell || item.ItemType != item.Cell.TypeCell)
            {
                return;
            }

            
        }
        animEnd = true;
        animRow.Rewind(true);
        return;
    }

    private void MoveForStart(Item a, Item b, int rov, int colum)
    {
        var aPos = a.pos;
        a.pos = b.pos;
        b.pos = aPos;
        a.Rov = rov;
        a.Colum = colum;

        m_field[rov, colum].Item = a;
        a.Cell = m_field[rov, colum];
    }

    /// <summary>
    /// Saves the current layout before leaving so the next Init restores it.
    /// </summary>
    public override void OnLeave()
    {
        SetRovAndColum(m_fieldVisualPart1);
        SetRovAndColum(m_fieldVisualPart2);
        SetRovAndColum(m_fieldVisualPart3);
        base.OnLeave();
    }
}
