/*
 * Runs the in-game inventory bar. It loads the living tools into a fixed row of slots and slides
 * the bar open or closed from the mouse position, clicks or the saved lock state. It pages through
 * tools beyond the row's capacity and lets the player pick a tool up and return it to its slot.
 * Awake builds the slot list and wires the click handlers, Start reloads the tools and applies the
 * lock state, and DoUpdate runs each frame to track the mouse and carry a dragged icon. One spare
 * slot sits outside the row and is rotated in while scrolling, so m_slots and m_extraSlot always
 * change together. Static helpers such as DoOpen, DoClose and Reload act on the single s_instance
 * set in Awake.
 */
using System;
using System.Collections.Generic;
using Actions;
using UnityEngine;


public partial class InventoryPanel : GenericPanel<InventoryPanel>
{
    /// <summary>
    /// Height of the band at the top of the screen that counts as inside the inventory while it is
    /// open; OnUpdate tests the mouse y against App.ScreenHeight minus this value.
    /// </summary>
    public const int                INV_HEIGHT = 160;
    /// <summary>
    /// Local position of the inventory root while closed. DoOpen moves the root to zero and shifts
    /// the top scroll arrows by the negative of this offset; DoClose moves both back.
    /// </summary>
    public static Vector3           INV_OFFSET = new Vector3(0f, 94f, 0f);

    /// <summary>
    /// Spare slot kept out of the visible row. A scroll slides it in on one side while a row slot
    /// leaves on the other, then the two swap roles in ReenumerateSlotsLeft or
    /// ReenumerateSlotsRight.
    /// </summary>
    public InventorySlot            m_extraSlot;

    [SerializeField] private Button            m_buttonScrollLeft;
	[SerializeField] private Button            m_buttonScrollRight;
    [SerializeField] private Button            m_btnInventoryLocked;
    [SerializeField] private Button            m_btnInventoryUnlocked;
    [SerializeField] private GameObject        m_inventoryBag;
    [SerializeField] private GameObject        m_inventoryRoot;
    [SerializeField] private Sprite            m_invPanelShadow;

    /// <summary>
    /// When true, OnUpdate does not close the bar as the mouse leaves.
    /// </summary>
    private bool                    m_stayOpened                = false;
    private bool                    m_scrollingInProgress       = false;
    /// <summary>
    /// Number of tools scrolled past, so row slot k shows m_currentTools[m_scrollOffset + k]; it
    /// ranges from 0 up to m_toolsCount - m_capacity.
    /// </summary>
    private int                     m_scrollOffset              = 0;
    private bool                    m_mouseInsideInventory      = false;
    /// <summary>
    /// Last frame's value of m_mouseInsideInventory, so leaving the area is seen once, on the frame
    /// of the change.
    /// </summary>
    private bool                    m_mouseWasInsideInventory   = false;
    /// <summary>
    /// While true, OnUpdate skips mouse tracking and DoOpen and DoClose do nothing.
    /// </summary>
    private bool                    m_ignoreMouse               = false;
    /// <summary>
    /// Mirrors the "inventory_locked" game-state flag; while it is set DoClose refuses, so the bar
    /// stays open.
    /// </summary>
    private bool                    m_invLocked                 = false;
    /// <summary>
    /// Set by OnLoad from m_currentTools; together with the offset and capacity it decides whether
    /// more scrolling is possible.
    /// </summary>
    private int                     m_toolsCount                = 0;
    /// <summary>
    /// Set when the player closes the bar by clicking, so OnUpdate does not reopen it while the
    /// mouse is still inside; cleared once the mouse has left and the close branch runs.
    /// </summary>
    private bool                    m_invCloseByClick           = false;
    private Sprite                  m_toolBacklight;
    /// <summary>
    /// Visible row slots in the order OnAwake adds them; every scroll rebuilds this list.
    /// </summary>
    private List<InventorySlot>     m_slots;
    private Tool                    m_activeTool;
    private Sprite                  m_activeToolIcon;
    private GameObject              m_activeToolIconContainer;
    private InventorySlot           m_activeToolSlot;
    /// <summary>
    /// Tools for the whole bar, reversed by Load; slots show a window of it selected by
    /// m_scrollOffset.
    /// </summary>
    private List <Tool>             m_currentTools;
    private bool                    m_open      = false;
    private TextMesh                m_title;
    /// <summary>
    /// Set when OnSlotSingleClick picks up a tool; while true, OnUpdate keeps the bar open.
    /// </summary>
    private bool                    m_toolTakedByClick  = false;
    /// <summary>
    /// Shared timer for PrepareSlotClick; a repeat call restarts it instead of adding a second
    /// timer.
    /// </summary>
    private static Timer            s_prepareDragTimer  = null;
    /// <summary>
    /// Number of visible slots: 11, or 7 when OnAwake finds a narrow UI and skips the four
    /// wide-only slots.
    /// </summary>
    private int                     m_capacity          = 11;
    /// <summary>
    /// Seconds a returned tool icon takes to fly back into its slot.
    /// </summary>
    private float                   m_dropToolFlyTime   = 0.4f;

    #region Properties
    public bool                     stayOpend                   { get { return m_stayOpened; } set { m_stayOpened = value; } }
    public bool                     IgnoreMouse                 { get { return m_ignoreMouse; } set { m_ignoreMouse = value; } }
    public Button                   btnInventoryLocked          { get { return m_btnInventoryLocked; } }
    public Button                   btnInventoryUnlocked        { get { return m_btnInventoryUnlocked; } }
    #endregion
    
    #region Methods Override
    /// <summary>
    /// Hides through the base panel, then moves the panel away from the origin that ShowThis
    /// restores.
    /// </summary>
    public override void HideThis()
    {
        base.HideThis();
        transform.localPosition = new Vector3(0f, App.ScreenWidth / 2, 0f);
    }
    
    public override void ShowThis()
    {
        base.ShowThis();
        transform.localPosition = new Vector3(0f, 0f, 0f);
    }
    #endregion

    #region Base Logic (Protected)
    /// <summary>
    /// Called from Awake once m_slots exists. The order of adds fixes the row order: slots 1, 2, 10
    /// and 11 exist only on wide UI, so a narrow layout gets slots 3 to 9, seven in all, matching
    /// m_capacity 7.
    /// </summary>
    private void OnAwake()
    {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = new Vector3(0f, 0f, 0f);

        if (UI.wide)
            m_slots.Add(this.GetObject<InventorySlot>("item_slot1"));

        if (UI.wide)
            m_slots.Add(this.GetObject<InventorySlot>("item_slot2"));

        m_slots.Add(this.GetObject<InventorySlot>("item_slot3"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot4"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot5"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot6"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot7"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot8"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot9"));

        if (UI.wide)
            m_slots.Add(this.GetObject<InventorySlot>("item_slot10"));

        if (UI.wide)
            m_slots.Add(this.GetObject<InventorySlot>("item_slot11"));

        if (!UI.wide)
            m_capacity = 7; 

        m_extraSlot                   = this.GetObject<InventorySlot>("item_slot_ex");
        // The spare slot gets the same handlers Awake gives row slots, since it becomes a row slot
        // after a scroll.
        m_extraSlot.onMouseClick     += OnSlotClick;
        m_extraSlot.onRightMouseDown += OnSlotRightDown;
        m_buttonScrollLeft.onMouseClick        += ScrollRight;
        m_buttonScrollRight.onMouseClick       += ScrollLeft;
        // The lock buttons use plain assignment, not +=, so each holds exactly one click handler.
        m_btnInventoryLocked.onMouseClick       = UnlockInventory;
        m_btnInventoryUnlocked.onMouseClick     = LockInventory;
        m_invPanelShadow.onMouseClick          += OpenInventoryByClick;
    }
 
    /// <summary>
    /// Runs after Reload in Start, so the lock state is applied once the tools are in place.
    /// </summary>
    private void OnStart()
    {
        ValidateLockState();
        
        m_btnInventoryLocked.parentElement.x    = UI.rightSide - 194.5f;
        m_btnInventoryUnlocked.parentElement.x  = UI.rightSide - 188.5f;
    }

    /// <summary>
    /// Applies the saved lock state at once, without animation or sound: locked places the bag and
    /// root at DoOpen's targets and marks the bar open, unlocked uses DoClose's targets. It also
    /// clears m_ignoreMouse so mouse tracking resumes.
    /// </summary>
    public void ValidateLockState()
    {
        m_invLocked                             = GameState.Has("inventory_locked");
        m_btnInventoryLocked.visible            = m_invLocked;
        m_btnInventoryLocked.parentElement.visible         = m_invLocked;
        m_btnInventoryUnlocked.visible          = !m_invLocked;
        m_btnInventoryUnlocked.parentElement.visible        = !m_invLocked;

        if (m_invLocked)
        {
            m_inventoryBag.transform.localPosition  = new Vector3(0f, 150f, 0f);
            m_inventoryRoot.transform.localPosition = Vector3.zero;
            m_open                                  = true;
        }
        else
        {
            m_inventoryBag.transform.localPosition  = Vector3.zero;
            m_inventoryRoot.transform.localPosition = INV_OFFSET;
            m_open                                  = false;
        }

        m_ignoreMouse                           = false;
    }

    /// <summary>
    /// Empty hooks, so iconSeek and titleSeek are always zero here.
    /// </summary>
    static void GetIconSeek(ref Vector2 iconSeek) { }
    static void GetTitleSeek(ref Vector3 titleSeek) { }
    
    /// <summary>
    /// Tints the floating tool title; each channel is a 0 to 255 value divided by 255.
    /// </summary>
    private void CreateToolTitleEx() 
    {
        this.m_title.renderer.material.color = new Color(151f / 255f, 211f / 255f, 246f / 255f, 255f / 255f);
    }
    #endregion

    #region Methods (Private)
    /// <summary>
    /// Clears any earlier title and backlight first, so only one highlight exists. It then builds a
    /// backlight sprite centred on its own middle, parents it to the slot at the slot's origin with
    /// z -10, and makes it ignore the mouse so clicks still reach the slot. Phones get it 1.3 times
    /// larger.
    /// </summary>
    private void IlluminateToolOn(InventorySlot slot)
    {
        IlluminateToolOff();

        m_toolBacklight                     = Sprite.Create("backlight", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/common/light"));
        m_toolBacklight.hotSpot             = new Vector2(m_toolBacklight.width / 2f, m_toolBacklight.height / 2f);
        m_toolBacklight.Resize();
        m_toolBacklight.transform.parent    = slot.transform;
        m_toolBacklight.pos                 = Vector2.zero;
        m_toolBacklight.z                   = -10;
        m_toolBacklight.ignoreMouse         = true;

        if (App.isPhone)
            m_toolBacklight.transform.localScale *= 1.3f;
    }

    /// <summary>
    /// Destroys the floating title and the backlight when present; both IlluminateToolOn and
    /// DropActiveTool use it to clear the highlight.
    /// </summary>
    private void IlluminateToolOff()
    {
        if (m_title != null)
            UnityEngine.Object.DestroyObject(m_title);

        if (m_toolBacklight != null)
            m_toolBacklight.Destroy();
    }

    /// <summary>
    /// Per-frame mouse logic, called from DoUpdate; nothing runs while the panel is hidden.
    /// </summary>
    private void OnUpdate(float timeDelta)
    {
        if (!visible)
            return;

        var mousePos = App.mousePosition;
        
        if (!m_ignoreMouse)
        {
            var scrW        = App.ScreenWidth / 2f;
            var mouseX      = mousePos.x > scrW - 775 && mousePos.x < scrW + 775;
            var mouseY_45   = mousePos.y > App.ScreenHeight - 45;
            var mouseY_160  = mousePos.y > App.ScreenHeight - INV_HEIGHT;
            // Inside means x within 775 of the screen centre and y in the top strip: the 45-unit
            // strip always, the INV_HEIGHT band only while open. With ScreenHeight 1000, y 980
            // opens the bar, while y 900 counts only once it is open, as 900 is above 840.
            m_mouseInsideInventory = mouseX && (mouseY_45 || mouseY_160 && m_open);

            // Hovering opens the bar unless the player just closed it by clicking.
            if (m_mouseInsideInventory && !m_invCloseByClick)
            {
                DoOpen();
            }
            else if (!m_invCloseByClick && m_mouseWasInsideInventory || m_invCloseByClick && !m_mouseInsideInventory)
            {
                // Closes when the mouse has just left after a hover-open, or, after a click-close,
                // once the mouse is out; a tool taken by click or stayOpend keeps it open.
                if (!toolTakedByClick && !stayOpend)
                {
                    // Resets the click-close mode so the next hover opens the bar again.
                    m_invCloseByClick = false;
                    DoClose();
                }
            }

            // Stored only while mouse tracking is on, so a frame with m_ignoreMouse set leaves the
            // last value in place.
            m_mouseWasInsideInventory = m_mouseInsideInventory;
        }

        // A dragged icon's container follows the mouse at z -9990 every frame, even while mouse
        // tracking is off.
        if (m_activeToolIconContainer != null)
            m_activeToolIconContainer.transform.position = new Vector3(mousePos.x, mousePos.y, -9990);
    }
    #endregion

    #region Props
    public bool opened
    {
        get { return m_open; }
    }

    /// <summary>
    /// Repeat calls are no-ops while already open. Running LocalMoveTo actions are removed before
    /// the new ones start, so opening during a close animation does not fight it; both moves and
    /// the arrow shift take 0.25 seconds.
    /// </summary>
    public static void DoOpen()
    {
        if (null != s_instance && !s_instance.m_open && !s_instance.m_ignoreMouse)
        {
            s_instance.m_open = true;
            s_instance.m_inventoryBag.transform.GetActionManager().RemoveAllActionByType<LocalMoveTo>();
            s_instance.m_inventoryRoot.transform.GetActionManager().RemoveAllActionByType<LocalMoveTo>();
            s_instance.m_inventoryBag.transform.GetActionManager().RunAction(LocalMoveTo.Create(0.25f, new Vector3(0f, 150f, 0f)));
            s_instance.m_inventoryRoot.transform.GetActionManager().RunAction(LocalMoveTo.Create(0.25f, Vector3.zero));
            Scene.MoveArrowScroll(Scene.ZoneScrollType.Top, 0.25f, -INV_OFFSET);
            AudioSystem.PlaySound("common/inventory_move_up");
        }
    }

    /// <summary>
    /// Like DoOpen in reverse, but it also refuses while the inventory is locked.
    /// </summary>
    public static void DoClose()
    {
        if (null != s_instance && s_instance.m_open && !s_instance.m_invLocked && !s_instance.m_ignoreMouse)
        {
            s_instance.m_open = false;
            s_instance.m_inventoryBag.transform.GetActionManager().RemoveAllActionByType<LocalMoveTo>();
            s_instance.m_inventoryRoot.transform.GetActionManager().RemoveAllActionByType<LocalMoveTo>();
            s_instance.m_inventoryBag.transform.GetActionManager().RunAction(LocalMoveTo.Create(0.25f, Vector3.zero));
            s_instance.m_inventoryRoot.transform.GetActionManager().RunAction(LocalMoveTo.Create(0.25f, INV_OFFSET));
            Scene.MoveArrowScroll(Scene.ZoneScrollType.Top, 0.25f, Vector3.zero);
            AudioSystem.PlaySound("common/inventory_move_down");
        }
    }

    /// <summary>
    /// True only when a held tool existed and was returned; false with no instance or nothing held.
    /// </summary>
    public static bool ReturnOnActiveTool()
    {
        return (instance != null) && instance.DropActiveTool();

    }

    /// <summary>
    /// When a button click calls it while a tool is held, that click only returns the tool.
    /// Otherwise it saves the lock flag, opens the bar and swaps the lock buttons; DoOpen may do
    /// nothing if the bar is already open, but the lock is still saved.
    /// </summary>
    public void LockInventory(MouseResponder responder = null)
    {
        if (responder != null && ReturnOnActiveTool())
            return;

        GameState.Set("inventory_locked", true);
        AudioSystem.PlaySound("common/inventory_lock");
        DoOpen();
        m_invLocked = true;
        btnInventoryUnlocked.Hide();
        btnInventoryUnlocked.parentElement.Hide();
        btnInventoryLocked.Show();
        btnInventoryLocked.parentElement.Show();
    }

    /// <summary>
    /// Same held-tool rule as LockInventory. It leaves the bar open; a later close comes from
    /// OnUpdate or a click.
    /// </summary>
    public void UnlockInventory(MouseResponder responder = null) 
    {
        if (responder != null && ReturnOnActiveTool())
            return;

        GameState.Remove("inventory_locked");
        AudioSystem.PlaySound("common/inventory_unlock");
        m_invLocked = false;
        btnInventoryUnlocked.Show();
        btnInventoryUnlocked.parentElement.Show();
        btnInventoryLocked.Hide();
        btnInventoryLocked.parentElement.Hide();
    }

    /// <summary>
    /// Toggles the bar; a close made here sets m_invCloseByClick so hovering does not reopen it at
    /// once.
    /// </summary>
    private void OpenInventoryByClick(MouseResponder sender)
    {
        if (m_open)
        {
            m_invCloseByClick = true;
            DoClose();
        }
        else
            DoOpen();
    }

    /// <summary>
    /// Shows one more tool on the right. Slots 1 to capacity-1 slide into the places of slots 0 to
    /// capacity-2, slot 0 leaves to a fixed off-row spot, and the spare enters from a fixed spot
    /// into the last place with tool m_capacity + offset - 1. With 7 slots and 10 tools, offset 0
    /// becomes 1 and the spare gets tool 7; scrolling stops at offset 3, since 10 - 3 is not more
    /// than 7.
    /// </summary>
    private void ScrollLeft(MouseResponder button = null)
    {
        if (m_scrollingInProgress || m_toolsCount - m_scrollOffset <= m_capacity)
            return;

        // Both buttons stay disabled for the 0.5 second animation; StopScrolling re-validates them
        // against the new offset.
        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollingInProgress = true;
        m_scrollOffset++;
        List<Vector2> newPositions = new List<Vector2>();
        
        // Positions are read before any slot moves: newPositions[k] is the place of m_slots[k].
        for (int i = 1; i < m_capacity + 1; i++)
            newPositions.Add(m_slots[i - 1].pos);

        for (int i = 1; i < m_capacity; i++)
        {
            var slot = m_slots[i];
            var pos  = newPositions[i - 1];
            slot.MoveTo(pos, -50f, 0.5f);
        }

        // The first slot leaves the row and becomes the new spare after renumbering.
        var firstSlot = m_slots[0];
        firstSlot.RunAction(LocalMoveTo.Create(0.5f, new Vector3(294f + App.ScreenOffset.x, 1136f, firstSlot.z)));

        m_extraSlot.pos     = new Vector2(1626f - App.ScreenOffset.x, 1136f);
        m_extraSlot.MoveTo(newPositions[m_capacity - 1], -50f, 0.5f);
        m_extraSlot.tool    = m_currentTools[m_capacity + m_scrollOffset - 1];
        // Must follow the moves, since it reorders m_slots, which the indices above refer to.
        ReenumerateSlotsLeft();
        // Invoked by name after 0.5 seconds, the same length as the slide.
        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// Instant form of ScrollLeft: positions are set directly, m_scrollingInProgress is never set
    /// and the buttons are validated at once. Returns false when no further scroll is possible, so
    /// a caller can repeat it until the end is reached.
    /// </summary>
    public bool FastScrollLeft()
    {
        if (m_scrollingInProgress || m_toolsCount - m_scrollOffset <= m_capacity)
            return false;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollOffset++;
        List<Vector2> newPositions = new List<Vector2>();

        for (int i = 1; i < m_capacity + 1; i++)
            newPositions.Add(m_slots[i - 1].pos);

        for (int i = 1; i < m_capacity; i++)
        {
            var slot = m_slots[i];
            var pos  = newPositions[i - 1];
            slot.transform.localPosition = new Vector3(pos.x, pos.y, -50f);
        }
        
        var firstSlot = m_slots[0];
        firstSlot.transform.localPosition = new Vector3(294f + App.ScreenOffset.x, 1136f, firstSlot.z);
        m_extraSlot.pos = new Vector2(1626f - App.ScreenOffset.x, 1136f);
        m_extraSlot.transform.localPosition = new Vector3(newPositions[m_capacity - 1].x, newPositions[m_capacity - 1].y, -50f);
        m_extraSlot.tool = m_currentTools[m_capacity + m_scrollOffset - 1];
        ReenumerateSlotsLeft();
        ValidateScrollButtons();

        return true;
    }

    /// <summary>
    /// Shows one earlier tool on the left. The offset drops by one and the spare enters from a
    /// fixed spot into slot 0's place with tool m_currentTools[offset]. The other slots shift one
    /// place right and the last slot leaves to a fixed spot. From offset 1, the spare gets tool 0
    /// and the offset becomes 0, after which the guard blocks further calls.
    /// </summary>
    private void ScrollRight(MouseResponder button = null)
    {
        if (m_scrollingInProgress || m_scrollOffset < 1)
            return;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollingInProgress  = true;
        m_scrollOffset--;
        List<Vector2> newPositions = new List<Vector2>();

        for (int i = 0; i < m_capacity; i++)
            newPositions.Add(m_slots[i].pos);
        
        m_extraSlot.pos    = new Vector2(294f + App.ScreenOffset.x, 1136f);
        m_extraSlot.MoveTo(newPositions[0], -50f, 0.5f);
        m_extraSlot.tool   = m_currentTools[m_scrollOffset];

        for (int i = 0; i < m_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var pos  = newPositions[i + 1];
            slot.MoveTo(pos, -50f, 0.5f);
        }

        var lastSlot = m_slots[m_capacity - 1];
        lastSlot.RunAction(LocalMoveTo.Create(0.5f, new Vector3(1626f - App.ScreenOffset.x, 1136f, lastSlot.z)));
        ReenumerateSlotsRight();
        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// Instant form of ScrollRight, with the same return rule as FastScrollLeft.
    /// </summary>
    public bool FastScrollRight()
    {
        if (m_scrollingInProgress || m_scrollOffset < 1)
            return false;

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollOffset--;
        List<Vector2> newPositions = new List<Vector2>();

        for (int i = 0; i < m_capacity; i++)
            newPositions.Add(m_slots[i].pos);

        m_extraSlot.pos    = new Vector2(294f + App.ScreenOffset.x, 1136f);
        m_extraSlot.transform.localPosition = new Vector3(newPositions[0].x, newPositions[0].y, -50f);
        m_extraSlot.tool   = m_currentTools[m_scrollOffset];

        for (int i = 0; i < m_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var pos  = newPositions[i + 1];
            slot.transform.localPosition = new Vector3(pos.x, pos.y, -50f);
        }
        
        var lastSlot = m_slots[m_capacity - 1];
        lastSlot.transform.localPosition = new Vector3(1626f - App.ScreenOffset.x, 1136f, lastSlot.z);
        ReenumerateSlotsRight();
        ValidateScrollButtons();

        return true;
    }

    /// <summary>
    /// Drops the first slot, appends the spare and makes the dropped slot the spare. With capacity
    /// 3: row [A, B, C] and spare E become [B, C, E] and spare A. Needs at least m_capacity slots
    /// in m_slots.
    /// </summary>
    private void ReenumerateSlotsLeft()
    {
        var firstSlot = m_slots[0];
        m_slots = new List<InventorySlot>(m_slots.GetRange(1, m_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_extraSlot = firstSlot;
    }

    /// <summary>
    /// Mirror of ReenumerateSlotsLeft: row [A, B, C] and spare E become [E, A, B] and spare C.
    /// </summary>
    private void ReenumerateSlotsRight()
    {
        var lastSlot = m_slots[m_capacity - 1];
        m_slots = new List<InventorySlot>(m_slots.GetRange(0, m_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_extraSlot = lastSlot;
    }

    /// <summary>
    /// Shifts every slot one place right and brings in the spare, emptied, at the left, without
    /// changing the offset or any row slot's tool. A slot still moving uses its destination, so the
    /// new targets are final places rather than mid-slide positions.
    /// </summary>
    public void PlayScrollingAnimation()
    {
        m_scrollingInProgress  = true;
        List<Vector2> newPositions = new List<Vector2>();

        for (int i = 0; i < m_capacity; i++)
        {
            var slot = m_slots[i];
            newPositions.Add(slot.destination != null ? slot.destination.Value : slot.pos);
        }

        m_extraSlot.pos    = new Vector2(244f + App.ScreenOffset.x, 1136f);
        m_extraSlot.MoveTo(newPositions[0], -50f, 0.5f);
        m_extraSlot.tool   = null;

        for (int i = 0; i < m_capacity - 1; i++)
        {
            var slot = m_slots[i];
            var pos  = newPositions[i + 1];
            slot.MoveTo(pos, -50f, 0.5f);
        }
        
        var lastSlot = m_slots[m_capacity - 1];
        lastSlot.MoveTo(new Vector2(1676f - App.ScreenOffset.x, 1136f), 0.5f);
        ReenumerateSlotsRight();
        Invoke("StopScrolling", 0.5f);
    }

    /// <summary>
    /// The left button shows when offset &gt; 0, the guard ScrollRight uses; the right button shows
    /// when more than m_capacity tools remain from the offset, the guard ScrollLeft uses. Each
    /// parent element follows its button's visibility.
    /// </summary>
    private void ValidateScrollButtons()
    {
        m_buttonScrollLeft.enabled  = m_scrollOffset > 0;
        m_buttonScrollRight.enabled = m_toolsCount - m_scrollOffset > m_capacity;
        m_buttonScrollLeft.visible  = m_scrollOffset > 0;
        m_buttonScrollRight.visible = m_toolsCount - m_scrollOffset > m_capacity;
        m_buttonScrollLeft.parentElement.visible  = m_buttonScrollLeft.visible;
        m_buttonScrollRight.parentElement.visible = m_buttonScrollRight.visible;
    }

    /// <summary>
    /// Called by name through Invoke once a slide ends.
    /// </summary>
    private void StopScrolling()
    {
        ValidateScrollButtons();
        m_scrollingInProgress = false;
    }

    /// <summary>
    /// Clear empties only the row, so the spare's tool and the offset are reset here.
    /// </summary>
    private void OnClear()
    {
        m_scrollOffset = 0;
        m_extraSlot.tool = null;
    }

    /// <summary>
    /// Records the tool count Load just gathered and refreshes the scroll buttons to match.
    /// </summary>
    private void OnLoad()
    {
        m_toolsCount = m_currentTools.Count;
        ValidateScrollButtons();
    }

    private void OnActiveToolClick()
    {
        AudioSystem.PlaySound("common/take_item_from_inv");
    }

    /// <summary>
    /// Shown when a multi-piece tool is clicked before all of its pieces are found.
    /// </summary>
    private void OnIncompleteToolClick()
    {
        IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
    }
    #endregion

    #region Properties

    public InventorySlot activeToolSlot
    {
        get
        {
            return m_activeToolSlot;
        }
    }

    /// <summary>
    /// Always zero while GetIconSeek stays empty.
    /// </summary>
    public static Vector2 iconSeek
    {
        get
        {
            Vector2 seek = Vector2.zero;
            GetIconSeek(ref seek);
            return seek;
        }
    }

    public static Vector3 titleSeek
    {
        get
        {
            Vector3 seek = Vector3.zero;
            GetTitleSeek(ref seek);
            return seek;
        }
    }

    public Tool activeTool
    {
        get
        {
            return m_activeTool;
        }
    }
    
    public Sprite activeToolIcon
    {
        get
        {
            return m_activeToolIcon;
        }
    }

    public List<InventorySlot> slots
    {
        get
        {
            return m_slots;
        }
    }
    
    public bool open
    {
        get
        {
            return m_open;
        }
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// s_instance is set first so the static helpers work. Row slots get their handlers after
    /// OnAwake has filled m_slots; OnAwake wires the spare itself.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        m_slots = new List<InventorySlot>();

        OnAwake();

        foreach (var slot in m_slots)
        {
            slot.onMouseClick += OnSlotClick;
            slot.onRightMouseDown += OnSlotRightDown;
        }
    }

    /// <summary>
    /// Tools are loaded before OnStart applies the lock state and places the lock buttons.
    /// </summary>
    void Start()
    {
        Reload();
        OnStart();
    }

    /// <summary>
    /// Removes a drag container whose icon has gone, for example after DropActiveTool has cleared
    /// m_activeToolIcon, then runs the mouse logic.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (m_activeToolIconContainer != null && m_activeToolIcon == null)
        {
            UnityEngine.Object.DestroyObject(m_activeToolIconContainer);
            m_activeToolIconContainer = null;
        }

        OnUpdate(timeDelta);
    }
    #endregion

    #region Actions
    /// <summary>
    /// Clones the slot's title as a separate TextMesh under the given parent. It copies text, font,
    /// anchor, size, scale, texture and shader, then applies the colour from CreateToolTitleEx.
    /// </summary>
    private void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek)
    {
        var title = slot.title;
        m_title                 = new GameObject("toolTitle").AddComponent<TextMesh>();
        m_title.gameObject.AddComponent<MonoBehaviourEx>();
        m_title.transform.parent= parent;
        // The cast to Vector2 keeps only the x and y offset of the title from its slot; the depth
        // comes from the icon plus titleSeek.z.
        var titleFromSlot       = (Vector2)(slot.title.transform.position - slot.transform.position);
        m_title.transform.position     = slot.toolIcon.transform.position + new Vector3(titleFromSlot.x + titleSeek.x, titleFromSlot.y + titleSeek.y, titleSeek.z);
        m_title.text            = title.text;
        m_title.font            = title.font;
        m_title.anchor          = title.anchor;
        m_title.characterSize   = title.characterSize;
        m_title.transform.localScale      = title.transform.localScale;
 
        var render = m_title.gameObject.AddComponent<MeshRenderer>();
        render.castShadows = false;
        render.receiveShadows = false;
        render.material = m_title.font.material;
        render.material.mainTexture = title.renderer.material.mainTexture;
        render.material.shader = title.renderer.material.shader;
        CreateToolTitleEx();
    }

    private void CreateToolTitle(InventorySlot slot, Transform parent)
    {
        CreateToolTitle(slot, parent, Vector3.zero);
    }
    #endregion

    #region User Input
    /// <summary>
    /// Right-clicking any slot returns a held tool.
    /// </summary>
    private void OnSlotRightDown(MouseResponder slot)
    {
        DropActiveTool();
    }

    public bool toolTakedByClick
    {
        get
        {
            return m_toolTakedByClick;
        }
    }

    /// <summary>
    /// Click-to-pick mode. A click while holding a tool only returns it. Otherwise an incomplete
    /// multi-piece tool shows a tip and nothing is held. A complete tool is highlighted, its title
    /// cloned and marked as taken by click, which keeps the bar open. An empty slot clears the
    /// highlight.
    /// </summary>
    public void OnSlotSingleClick(MouseResponder slotObject)
    {
        if (DropActiveTool()) return;

        if (m_activeTool == null || m_activeTool != (slotObject as InventorySlot).tool)
        {
            var auraSlot        = (InventorySlot)slotObject;
            m_activeTool        = auraSlot.tool;

            if (m_activeTool != null)
            {
                // Holds only for tools with several pieces still missing some, for example 3
                // pieces with 2 found; a single-piece tool always passes.
                if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
                {
                    OnIncompleteToolClick();
                    m_activeTool = null;
                }
                else
                {
                    IlluminateToolOn(auraSlot);
                    OnActiveToolClick();
                    m_toolTakedByClick          = true;
                    m_activeToolSlot = auraSlot;
                    m_activeToolIcon = auraSlot.toolIcon;
                    Scene.s_dontDropTool = true;

                    CreateToolTitle(auraSlot, auraSlot.transform.parent, titleSeek);
                }
            }
            else
            {
                IlluminateToolOff();
                m_toolTakedByClick = false;
            }
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, restarting the timer on repeat calls. If the left button is still down
    /// when it fires, a click-held tool is returned and the slot enters drag mode through
    /// OnSlotClick.
    /// </summary>
    private void PrepareSlotClick(MouseResponder slotObject)
    {
        if (s_prepareDragTimer != null)
            s_prepareDragTimer.timeToFire = 0.2f;
        else
            s_prepareDragTimer = AddTimer(0.2f, delegate(Timer t) 
                                                {
                                                    s_prepareDragTimer = null;

                                                    if (slotObject != null && Input.GetMouseButton(0))
                                                    {
                                                        if (toolTakedByClick)
                                                            DropActiveTool();
                                                        OnSlotClick(slotObject);
                                                    }
                                                });
    }

    /// <summary>
    /// Drag mode. A click while holding only returns the tool; an incomplete tool shows the tip.
    /// Otherwise the icon moves into a new container that OnUpdate carries with the mouse, and the
    /// cursor changes to a hand.
    /// </summary>
    private void OnSlotClick(MouseResponder slotObject)
    {
        if (DropActiveTool()) return;

        InventorySlot slot = (InventorySlot)slotObject;
        m_activeTool = slot.tool;

        if (m_activeTool != null)
        {
            if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces)
            {
                OnIncompleteToolClick();
                m_activeTool = null;
            }
            else
            {
                OnActiveToolClick();
                m_activeToolSlot = slot;
                m_activeToolIcon = slot.toolIcon;
                m_activeToolIconContainer = new GameObject("activeToolIconContainer");
                // The container starts at the icon's world position, so reparenting the icon at
                // local zero leaves it where it was on screen.
                m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;

                // Stops any running actions, such as an unfinished fly-back, so they do not fight
                // the drag.
                m_activeToolIcon.actionManager.RemoveAllActions();
                m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
                m_activeToolIcon.transform.localPosition = Vector3.zero;

                App.OverrideCursor(Cursor.Type.Hand);
                Scene.s_dontDropTool = true;
            }
        }
    }

    /// <summary>
    /// Returns true only when a tool was held. With goBack and an icon, the icon is put back under
    /// its slot, its rotation reset and its actions stopped, then it flies or snaps to local (0, 0,
    /// -25). Otherwise a complete tool triggers a full Reload. All held-tool state, the highlight
    /// and the cursor are cleared in every true case.
    /// </summary>
    public bool DropActiveTool(bool goBack = true, bool dynamically = true)
    {
        if (m_activeTool != null)
        {
            if (goBack && m_activeToolIcon != null)
            {
                m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
                m_activeToolIcon.transform.localRotation = Quaternion.identity;
                ActionManager am;

                am = m_activeToolIcon.GetComponent<ActionManager>();
              
                if (am != null)
                   am.RemoveAllActions();
               
                if (dynamically)
                {
                    // Local copy for the callback, since m_activeTool is set to null below before
                    // the flight ends; the tool stays flagged as flying until it lands.
                    var tool = m_activeTool;
                    tool.flying = true;

                    m_activeToolIcon.RunAction(
                        Sequence.Create(
                                        LocalMoveTo.Create(m_dropToolFlyTime, new Vector3(0f, 0f, -25f)),
                                        CallFunc.Create(() => tool.flying = false)
                                        )
                                               );
                }
                else
                    m_activeToolIcon.transform.localPosition = new Vector3(0f, 0f, -25f);
            }
            else if (m_activeTool.pieces <= 1 || m_activeTool.piecesFound >= m_activeTool.pieces)
                Reload();

            // When the icon went back to its slot this is skipped; DoUpdate destroys the emptied
            // container on the next frame, once m_activeToolIcon is null.
            if (m_activeToolIconContainer != null && m_activeToolIcon == null)
            {
                UnityEngine.Object.DestroyObject(m_activeToolIconContainer);
                m_activeToolIconContainer = null;
            }

			m_activeTool     = null;
			m_activeToolIcon = null;
            m_activeToolSlot = null;
            m_toolTakedByClick  = false;
			IlluminateToolOff();
			App.OverrideCursor();
            return true;
        }

        return false;
    }
    #endregion

    #region Public
    /// <summary>
    /// Returns a held tool without animation first, so its icon is home before the slots are
    /// emptied.
    /// </summary>
    public void Clear()
    {
        DropActiveTool(true, false);

        foreach (var slot in m_slots)
            slot.tool = null;
       
        OnClear();
    }

    /// <summary>
    /// Does nothing until OnAwake has filled the slots. With withFlyingTools false, it skips tools
    /// still flying unless they have several pieces and more than one found.
    /// </summary>
    public void Load(bool withFlyingTools = true)
    {
        if (m_slots.Count == 0)
        {
            Debug.Log("slots not ready");
            return;
        }

        if (withFlyingTools)
            m_currentTools = Tools.GetAllAlive();
        else
        {
            m_currentTools.Clear();

            foreach (var t in Tools.GetAllAlive())
            {
                if (!t.flying || t.pieces > 1 && t.piecesFound > 1)
                    m_currentTools.Add(t);
            }
        }

        // Slots are filled from the start of the reversed list, so the last tool from
        // Tools.GetAllAlive goes into slot 0.
        m_currentTools.Reverse();
        int i = 0;

        foreach (var tool in m_currentTools)
        {
            // Fills at most one tool per row slot; with 10 tools and 7 slots, tools 0 to 6 are
            // shown and the rest are reached by scrolling.
            if (i == m_slots.Count)
                break;

            m_slots[i].tool = tool;
            i ++;
        }

        OnLoad();
    }

    /// <summary>
    /// Clears the flying flag on every living tool, so a later Load(false) includes them all.
    /// </summary>
    public void ResetToolsFlyingState()
    {
        foreach (var t in Tools.GetAllAlive())
            t.flying = false;
    }

    /// <summary>
    /// Empties and refills the row on the single instance; with no instance it does nothing.
    /// </summary>
    public static void Reload(bool withFlyingTools = true)
    {
        if (s_instance)
        {
            s_instance.Clear();
            s_instance.Load(withFlyingTools);
        }
    }

    public Vector3 getFirstSlot()
    {
        return getPosForSlot(m_slots[0]);
    }

    /// <summary>
    /// World position of the first empty row slot, or a fixed fallback when every slot is full.
    /// </summary>
    public Vector3 getFreeSlot()
    {
        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool == null)
                return getPosForSlot(slot);
        }
       
        return new Vector3(512f, 25f, -5750f);
    }

    /// <summary>
    /// Finds the first row slot whose tool has this name; pos stays zero and false is returned when
    /// none matches, including tools scrolled out of view.
    /// </summary>
    public bool getSlotForTool(string toolName, out Vector3 pos)
    {
        pos = Vector3.zero;

        foreach (InventorySlot slot in m_slots)
        {
            if (slot.tool != null && slot.tool.name == toolName)
            {
                pos = getPosForSlot(slot);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Slot position with z lowered by 25, the same depth offset a returned icon gets within its
    /// slot.
    /// </summary>
    private Vector3 getPosForSlot(InventorySlot slot)
    {
        Vector3 pos = slot.transform.position;
        pos.z -= 25f;
        return pos;
    }
    #endregion

    /// <summary>
    /// Draws the screen bounds as a blue rectangle in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0f));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0f, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0f, App.ScreenHeight), Vector2.zero);
    }
}
