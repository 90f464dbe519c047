/*
 * Shows the registered items in a horizontal strip of slots, lets the player drag a ready item
 * onto its use zone, and reports when every registered item has been used. Items register through
 * AddItem into m_registeredItems. Load copies the unused ones into m_currentItems and fills the
 * visible slots from the window m_visiblePart. Scrolling slides every slot one spot, brings
 * m_extraSlot in from one edge with the next item, and sends the slot that leaves to the other
 * edge, where it becomes the new extra slot. A successful drop marks the item used, removes it
 * from m_currentItems, reloads the slots and checks for completion.
 */
using UnityEngine;
using System.Collections.Generic;

using Actions;

using System;

public class SymbolHOPanel : GenericPanel<SymbolHOPanel>
{
	private const float MOVE_TIME = 0.5f;

	[SerializeField] private Button m_buttonScrollLeft;
	[SerializeField] private Button m_buttonScrollRight;
	[SerializeField] private List<SymbolHOSlot> m_slots;
	[SerializeField] private SymbolHOSlot m_extraSlot;

	/// <summary>
	/// Range of m_currentItems indices shown in m_slots; it starts at 0..m_capacity-1 and shifts by
	/// one per scroll.
	/// </summary>
	private Interval m_visiblePart;
	/// <summary>
	/// Number of visible slots; Awake lowers it to 5 on narrow screens, and the scroll code relies
	/// on m_slots.Count matching it.
	/// </summary>
	private int m_capacity = 8;

	/// <summary>
	/// Off-strip spots that a slot enters from or leaves to while scrolling.
	/// </summary>
	private Vector2 SLOT_LEFT_POS = new Vector2(350, 1165);
	private Vector2 SLOT_RIGHT_POS = new Vector2(1565, 1165);

	private List<SymbolHOItem> m_registeredItems = new List<SymbolHOItem>();
	/// <summary>
	/// Unused items in display order; null until Load builds it, then kept across Reloads so
	/// removals made on a drop persist.
	/// </summary>
	private List<SymbolHOItem> m_currentItems = null;

	private SymbolHOItem m_activeItem = null;
	/// <summary>
	/// Slot whose icon is being dragged; ClearSlots and Load skip it, because setting a slot's item
	/// destroys its icon.
	/// </summary>
	private SymbolHOSlot m_activeSlot = null;
	private Sprite m_activeItemIcon = null;

	public List<SymbolHOSlot> slots { get { return m_slots; } }

	public override void HideThis()
	{
		base.HideThis();

		// When hidden, the panel is parked off view, offset by half the screen width along local
		// y; ShowThis returns it to the origin.
		gameObject.transform.localPosition = new Vector3(0, App.ScreenWidth / 2, 0);
	}
	public override void ShowThis()
	{
		base.ShowThis();

		gameObject.transform.localPosition = new Vector3(0, 0, 0);
	}

	void Awake()
	{
		s_instance = this;

	    if(IngamePanel.instance != null)
        {
			transform.parent = IngamePanel.instance.transform;
			transform.localPosition = new Vector3(0, 0, 0);
        }

		Hide();
		// On narrow screens the outer slots are dropped. With 8 slots: removing index 0 leaves
		// originals 1-7, removing Count-2 takes original 6, and removing the last takes original
		// 7. That leaves originals 1-5, which then shift right by 80.
		if (!UI.wide && m_slots.Count > 2)
		{
			m_slots.RemoveAt(0);
			m_slots.RemoveAt(m_slots.Count - 2);
			m_slots.RemoveAt(m_slots.Count - 1);

			m_capacity = 5;

			foreach (var slot in m_slots)
			{
				slot.x += 80;
			}
		}

		m_visiblePart = new Interval(0, m_capacity - 1, 1);

		// Both scroll buttons move inward by half the gap between screen width and view width.
		m_buttonScrollLeft.transform.position += new Vector3() { x = (App.ScreenWidth - UI.viewSize.x) / 2 };
		m_buttonScrollRight.transform.position -= new Vector3() { x = (App.ScreenWidth - UI.viewSize.x) / 2 };

		// The left button calls ScrollRight, which reveals earlier items by sliding the slots
		// right; the right button does the opposite.
		m_buttonScrollLeft.onMouseClick += ScrollRight;
		m_buttonScrollRight.onMouseClick += ScrollLeft;

		foreach(var slot in m_slots)
        {
			slot.onMouseDown = OnSlotMouseDown;
		}
		m_extraSlot.onMouseDown = OnSlotMouseDown;
	}
    void Start()
    {
		ValidateButtons();
    }

    private void ValidateButtons()
    {
		// Left shows only when items exist before the window and right only when items exist after
		// it; this re-evaluates both buttons after the Disable calls made at the start of a
		// scroll.
		m_buttonScrollLeft.enabled = m_buttonScrollLeft.visible = (m_visiblePart.Min > 0);
		m_buttonScrollRight.enabled = m_buttonScrollRight.visible = (m_visiblePart.Max < m_currentItems.Count - 1);
	}

    private void ScrollRight(MouseResponder m)
	{
		PlayScrollAnimRight();
	}
	private void ScrollLeft(MouseResponder m)
	{
		PlayScrollAnimLeft();
	}
	private void FastScrollRight()
	{
		PlayScrollAnimRight(0.0f);
	}
	private void FastScrollLeft()
	{
		PlayScrollAnimLeft(0.0f);
	}

    private void ReenumerateSlotsLeft()
	{
		// After a left scroll the first slot has gone to SLOT_LEFT_POS and becomes the extra slot,
		// and the incoming extra slot is appended; this requires m_slots.Count == m_capacity.
		SymbolHOSlot firstSlot = m_slots[0];
		m_slots = new List<SymbolHOSlot>(m_slots.GetRange(1, m_capacity - 1));
		m_slots.Add(m_extraSlot);
		m_extraSlot = firstSlot;	
	}
	private void ReenumerateSlotsRight()
	{
		SymbolHOSlot lastSlot = m_slots[m_capacity - 1];
		m_slots = new List<SymbolHOSlot>(m_slots.GetRange(0, m_capacity - 1));
		m_slots.Insert(0, m_extraSlot);
		m_extraSlot = lastSlot;
	}

	private void MoveSlot(SymbolHOSlot slot, Vector2 newPos, float time)
    {
		// An animated move keeps the slot's current z and cancels any LocalMoveTo still running,
		// so rapid scrolls do not stack moves; a zero time snaps the slot instead.
		if(time > 0.0f)
        {
			Vector3 targetPos = newPos;
			targetPos.z = slot.z;

			slot.actionManager.RemoveAllActionByType<LocalMoveTo>();
			slot.RunAction(LocalMoveTo.Create(time, targetPos));
		}
		else
        {
			slot.pos = newPos;
		}
	}
	/// <summary>
	/// Needs m_visiblePart.Min &gt; 0, because the extra slot gets item Min-1. Example with
	/// capacity 5 and window 2..6: item 1 enters from SLOT_LEFT_POS into slot 0's spot, slots 0-3
	/// shift one spot right, slot 4 exits to SLOT_RIGHT_POS, and the window becomes 1..5.
	/// </summary>
	private void PlayScrollAnimRight(float time = MOVE_TIME)
	{
		m_buttonScrollLeft.Disable();
		m_buttonScrollRight.Disable();

		// Target spots are read before any move starts, so each slot lands exactly where its
		// neighbour stood.
		List<Vector2> positions = new List<Vector2>();
		for (int i = 0; i < m_capacity; i++)
		{
			positions.Add(m_slots[i].pos);
		}

		m_extraSlot.item = m_currentItems[m_visiblePart.Min - 1];
		m_extraSlot.pos = SLOT_LEFT_POS;

		MoveSlot(m_extraSlot, positions[0], time);

		for (int i = 0; i < m_capacity - 1; i++)
        {
			MoveSlot(m_slots[i], positions[i + 1], time);
		}

		MoveSlot(m_slots[m_capacity - 1], SLOT_RIGHT_POS, time);

		m_visiblePart--;
		ReenumerateSlotsRight();

		// The buttons stay disabled until the slide ends, which blocks a second scroll
		// mid-animation.
		if(time > 0.0f)
        {
			AddTimer(time, t => ValidateButtons());
		}
		else
        {
			ValidateButtons();
		}
	}
	/// <summary>
	/// Needs Max+1 to be a valid index in m_currentItems. The extra slot enters from SLOT_RIGHT_POS
	/// into the last spot, the others shift one spot left, and slot 0 exits to SLOT_LEFT_POS.
	/// </summary>
	private void PlayScrollAnimLeft(float time = MOVE_TIME)
	{
		m_buttonScrollLeft.Disable();
		m_buttonScrollRight.Disable();

		List<Vector2> positions = new List<Vector2>();
		for (int i = 0; i < m_capacity; i++)
		{
			positions.Add(m_slots[i].pos);
		}

		m_extraSlot.item = m_currentItems[m_visiblePart.Max + 1];
		m_extraSlot.pos = SLOT_RIGHT_POS;

		MoveSlot(m_extraSlot, positions[m_capacity - 1], time);

		for (int i = 1; i < m_capacity; i++)
		{
			MoveSlot(m_slots[i], positions[i - 1], time);
		}

		MoveSlot(m_slots[0], SLOT_LEFT_POS, time);

		m_visiblePart++;
		ReenumerateSlotsLeft();

		if(time > 0.0f)
        {
			AddTimer(time, t => ValidateButtons());
		}
		else
        {
			ValidateButtons();
		}
	}

	/// <summary>
	/// Returns the world position where the named item is, or will be, shown, scrolling instantly
	/// when needed; an unknown name logs and returns zero.
	/// </summary>
	public Vector3 GetPosForItem(string itemName)
	{
		SymbolHOItem item = null;
		foreach(var it in m_currentItems)
		{
			if(it.name == itemName)
			{
				item = it;
				break;
			}
		}

		if(item == null)
		{
			Debug.Log("no item");
			return Vector3.zero;
		}

		Vector3 result = Vector3.zero;

		int index = m_currentItems.IndexOf(item);
		// The position is captured before scrolling; a snapped scroll leaves a slot on the same
		// spot, so that is where the item lands. Example: window 3..7 and index 1 give two fast
		// right scrolls, leaving window 1..5 with the item in the first slot.
		if (index < m_visiblePart.Min)
		{
			result = m_slots[0].transform.position;
			for(int i = 0; i < m_visiblePart.Min - index; i++)
			{
				FastScrollRight();
			}
		}
		else if (index <= m_visiblePart.Max)
		{
			foreach (var slot in m_slots)
			{
				if (slot.item == item)
				{
					result = slot.transform.position;
					break;
				}
			}
		}
		else
		{
			// Scrolling left index-Max times brings the item to the last visible spot, whose
			// position was captured just above.
			result = m_slots[m_capacity - 1].transform.position;
			for (int i = 0; i < index - m_visiblePart.Max; i++)
			{
				FastScrollLeft();
			}
		}

		return result;
	}
	/// <summary>
	/// Shows a hint circle on the icon of a random slot holding a ready item and returns the world
	/// position of its use zone; returns null when there is no panel or no such slot.
	/// </summary>
	public static Vector2? GetPosForHint()
	{
		if(instance != null)
		{
			SymbolHOSlot slot = Randomizer.Select<SymbolHOSlot>(instance.m_slots, s => s.item != null && s.item.readyToUse);
			if (slot != null)
			{
				IngamePanel.ShowHintCircleOnObject(slot.itemIcon.gameObject, new Vector3(0, 0, -10), null);
				return slot.item.zoneUse.transform.position;
			}
		}
		return null;
	}

	private void OnSlotMouseDown(MouseResponder m)
	{
		// Ready items that are not flying start a drag; any other item shows the incomplete-tool
		// tip and clears the active state.
		m_activeSlot = m as SymbolHOSlot;

		m_activeItem = m_activeSlot.item;
		if(m_activeItem != null)
        {
			if (m_activeItem.readyToUse && !m_activeItem.isFlying)
            {
				OnActiveItemMouseDown();
				m_activeItemIcon = m_activeSlot.itemIcon;

				Vector3 startPos = Vector3.zero;
				startPos.z -= 1;

				App.DragItem(m_activeItemIcon, pos =>
				{
					// The index comes from m_registeredItems, which a drop does not change, so it
					// still identifies the item after the removal below.
					int itemIndex = m_registeredItems.IndexOf(m_activeItem);
					bool isPointInside = IsPointInside(m_activeItem.zoneUse, pos);

					// Cleared before Reload so that the dropped item's slot is refilled too.
					m_activeSlot = null;
					if (isPointInside)
                    {
						m_activeItem.alreadyUsed = true;
						m_currentItems.Remove(m_activeItem);
						Reload();

						CheckComplete();
					}
					else
                    {
						// On a missed drop the icon slides back over 0.25 s to the slot's local
						// origin, one unit in front.
						m_activeItemIcon.actionManager.RemoveAllActionByType<LocalMoveTo>();
						m_activeItemIcon.RunAction(LocalMoveTo.Create(0.25f, startPos));
					}

					m_activeItem.onUseFinish(isPointInside, itemIndex);
					m_activeItem = null;
					m_activeItemIcon = null;

					return true;
				});
			}
			else
            {
				OnIncompleteItemMouseDown();

				m_activeItem = null;
				m_activeSlot = null;
			}
		}
	}
	private bool IsPointInside(MouseResponder obj, Vector2 pos)
    {
		// Strict x/y test against the collider bounds; z is ignored, and a point on an edge counts
		// as outside.
		return (pos.x > obj.collider.bounds.min.x && pos.x < obj.collider.bounds.max.x &&
			    pos.y > obj.collider.bounds.min.y && pos.y < obj.collider.bounds.max.y);
	}

	private void OnActiveItemMouseDown()
	{
		AudioSystem.PlaySound("common/take_item_from_inv");
	}
	private void OnIncompleteItemMouseDown()
	{
		IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
	}

	public static void AddItem(SymbolHOItem item)
    {
		if(instance != null)
        {
			instance.m_registeredItems.Add(item);
        }
    }
	/// <summary>
	/// Posts CurrentHOComplete once every registered item is used; an empty registration list also
	/// counts as complete.
	/// </summary>
	private void CheckComplete()
    {
		bool foundAll = true;
		foreach (var item in m_registeredItems)
		{
			if (!item.alreadyUsed)
            {
				foundAll = false;
				break;
            }
		}

		if (foundAll)
		{
			NotificationCenter.Post("CurrentHOComplete", this, null);
		}
	}

	public static void Reload()
	{
		if (instance != null)
		{
			instance.ClearSlots();
			instance.Load();
		}
	}
	/// <summary>
	/// Full reset; setting m_currentItems to null makes the next Load rebuild it from the
	/// registered items.
	/// </summary>
	public static void Clear()
	{
		if (instance != null)
		{
			instance.ClearSlots();
			instance.m_registeredItems.Clear();
			if(instance.m_currentItems != null)
            {
				instance.m_currentItems.Clear();
				instance.m_currentItems = null;
            }
		}
	}
	private void ClearSlots()
    {
		foreach(var slot in m_slots)
        {
			if(slot != m_activeSlot)
            {
				slot.item = null;
            }
        }
    }
	private void Load()
	{
		if(m_registeredItems.Count > 0)
        {
			if(m_currentItems == null)
            {
				m_currentItems = new List<SymbolHOItem>();
				foreach(var item in m_registeredItems)
                {
					if(!item.alreadyUsed)
                    {
						m_currentItems.Add(item);
                    }
                }
            }

			// After removals, the window shifts back so that its end is the last item. Example:
			// capacity 8, window 2..9 and 9 items left; Max 9 exceeds 8, so the window moves back
			// by 1 to 1..8.
			if (m_currentItems.Count >= m_capacity)
            {
				if (m_visiblePart.Max > m_currentItems.Count - 1)
				{
					m_visiblePart -= m_visiblePart.Max - (m_currentItems.Count - 1);
				}
			}

			int slotIndex = 0;
			// Fills at most m_capacity slots with items starting at Min; slots past the item count
			// stay empty after ClearSlots.
			for (int i = 0; i < m_currentItems.Count; i++)
			{
				if (slotIndex == m_capacity)
				{
					break;
				}

				if (m_slots[slotIndex] != m_activeSlot)
				{
					m_slots[slotIndex].item = m_currentItems[i + m_visiblePart.Min];
				}

				slotIndex++;
			}

			ValidateButtons();
		}
	}

	/// <summary>
	/// Draws the outline of the screen rectangle in blue in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
	}
}
