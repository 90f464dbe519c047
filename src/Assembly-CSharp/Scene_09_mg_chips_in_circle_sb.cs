/*
 * Runs a ring puzzle that starts once the disk item is applied: the player drags a chip two slots
 * around the ring, and it rotates places with the chip in the destination slot and the chip
 * between them. m_chips maps each slot to its current chip, and the slot positions are the chips'
 * authored positions. While the player drags, the chip follows a curve towards the nearer of its
 * two destination slots. When it comes within DISTANCE of that slot, the other two chips are
 * animated aside, and they are animated back if the drag retreats. On release, RecastChips either
 * commits the three-way rotation or restores the previous layout, then saves the order.
 * CheckWinPos lights each slot that holds its own chip and reports a win when every slot does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_09_mg_chips_in_circle_sb : MinigameScene 
{
	/// <summary>
	/// A chip jumps two slots, so exactly one slot lies between its start and its destination.
	/// </summary>
	private const int STEP = 2;
	/// <summary>
	/// The distance at which a dragged chip counts as reaching a slot, or as back at its start.
	/// </summary>
	private const float DISTANCE = 157f;
	/// <summary>
	/// The default length and angle for the control points of the drag curve.
	/// </summary>
	private const float ANGLE = 1.480136f;
	private const float LENGHT = 386.58765f;
	/// <summary>
	/// The smaller length and angle used for the curves of chips that move on their own, each tween
	/// lasting MOVING_TIME.
	/// </summary>
	private const float MOVING_ANGLE = 0.785398f;
	private const float MOVING_LENGHT = 51.224995f;
	private const float MOVING_TIME = 0.25f;

	[SerializeField] private ActiveZone m_zoneApplyDisk;
	[SerializeField] private Sprite m_layerDisk;
	[SerializeField] private CompositionSequence m_animationApplyDisk;
	[SerializeField] private CompositionSequence m_animationLockOpen;
	[SerializeField] private CompositionSequence m_animationSparks;
	[SerializeField] private List<Sprite> m_layerChip;
	[SerializeField] private List<Sprite> m_layerLight;
	/// <summary>
	/// Entry i is the m_layerChip index of the chip that starts in slot i; saved progress
	/// overwrites it.
	/// </summary>
	[SerializeField] private List<int> m_chipStartIndex;
	[SerializeField] private List<float> m_sparksAngle;

	private Sprite m_target;
	private int m_targetIndex = -1;
	private int m_newIndex = -1;
	/// <summary>
	/// Set while the destination and middle chips have been moved aside during the current drag.
	/// </summary>
	private bool m_isMoveDone;
	/// <summary>
	/// The destination used on the last drag update, kept so that its move can be undone if the
	/// nearest destination changes.
	/// </summary>
	private KeyValuePair<int, Vector2> m_oldEndPos = new KeyValuePair<int, Vector2>(-1, Vector2.zero);
	private Vector2 m_start = Vector2.zero;
	private Vector2 m_end = Vector2.zero;
	private List<Vector2> m_winPos = new List<Vector2>();
	/// <summary>
	/// A copy of m_winPos that serves as the fixed slot positions.
	/// </summary>
	private List<Vector2> m_startPos = new List<Vector2>();
	private List<Sprite> m_chips = new List<Sprite>();

	
	public override void Awake ()
	{
		base.Awake ();

		m_returnLocationID = "09_tent_healer_sb";
		ShowTipOnClick(m_zoneApplyDisk, "09_no_disk");

		m_layerDisk.Hide ();

		m_animationApplyDisk.StopAndHide ();
		m_animationLockOpen.Stop ();
		m_animationSparks.StopAndHide ();

		foreach (var l in m_layerLight) 
			l.Hide ();
	}
	
	public override void Start ()
	{
		base.Start ();

		readyToPlay = false;

		GenericPanel<MinigamePanel>.Hide ();
		GenericPanel<InventoryPanel>.Show ();

		StartInit ();
		AddApplyToolTask ("10_disk", m_zoneApplyDisk, task => {
			
			m_zoneApplyDisk.Hide ();

			readyToPlay = true;

			GenericPanel<InventoryPanel>.Hide ();
			GenericPanel<MinigamePanel>.Show ();

			if (!task.complete) {
				GameState.Set ("09_disk_applied", true);
				PlaySound ("09_mg/09_mg_apply_disk");
				m_animationApplyDisk.ShowAndPlay ();
				m_animationApplyDisk.onFinish = a => {
					m_animationApplyDisk.Hide ();
					m_layerDisk.Show ();
					
					StartGame ();
				};
			} else {
				m_layerDisk.Show ();
				
				StartGame ();
			}
		});
	}

	public override void OnSkip ()
	{
		for (int i  = 0; i < m_layerChip.Count; i++)
			m_layerChip [i].pos = m_winPos [i];

		IfWin ();
	}

	private void StartInit ()
	{
		GetWinPos ();
		SetStartPos ();
	}

	private void StartGame ()
	{
		AddChipMoving ();
	}

	private void AddChipMoving ()
	{
		// A layout that was already solved, whether saved or authored, ends the puzzle at once
		// without attaching any handlers.
		if (!CheckWinPos ()) {
			foreach (var c in m_chips) {
				c.cursor = Cursor.Type.HandAnimated;
				c.onMouseEnter = m => (m as Sprite).renderer.material.SetFloat ("_Shininess", 0.8f);
				c.onMouseLeave = m => (m as Sprite).renderer.material.SetFloat ("_Shininess", 0f);
				c.onMouseDown = m => {
					App.OverrideCursor(Cursor.Type.Hand);
					
					m_target = m as Sprite;
					m_targetIndex = m_chips.IndexOf (m_target);
					m_start = m_target.pos;
					ShowSparks (m_targetIndex);

					// The first callback receives the mouse position on each move, and the second
					// ends the drag.
					App.TrackMouse (v1 => {
						var endPoints = GetEndPoints (m_targetIndex);
						// Picks whichever of the two destination slots is nearer to the mouse.
						float min = 10000f;
						foreach (var e in endPoints) {
							var d = Vector2.Distance (v1, e.Value);
							if (d < min) {
								min = d;
								m_end = e.Value;
								m_newIndex = e.Key;
							}
						}
						
						// The curve's start and end are swapped for the other direction, so the
						// chip bends to the matching side of the ring.
						var pos = IsRightDirection (m_newIndex) ? GetCurrentPos (m_start, m_end, v1) : GetCurrentPos (m_end, m_start, v1);
						if (pos != m_target.pos) 
							PlaySound ("09_mg/09_mg_chip_move");
						m_target.pos = pos;
						MoveCloseinChipsIfNeeded ();
					}, v2 => {
						App.OverrideCursor (null);
						
						RecastChips ();
						
						m_target = null;
						
						if (CheckWinPos ()) 
							IfWin ();
					});
				};
			}
		} else {
			IfWin ();
		}
	}
	
	private void RecastChips ()
	{
		// Commits a three-way rotation; with a chip dragged from slot 2 to slot 4, slot 2 takes
		// the chip from slot 3, slot 3 takes the chip from slot 4, and slot 4 takes the dragged
		// chip.
		if (Vector2.Distance (m_target.pos, m_startPos [m_newIndex]) <= DISTANCE) {
			m_target.pos = m_startPos [m_newIndex];
			
			var index = GetMiddleIndex (m_targetIndex, m_newIndex);
			m_chips [m_targetIndex] = m_chips [index];
			m_chips [index] = m_chips [m_newIndex];
			m_chips [m_newIndex] = m_target;
		} else {
			m_target.pos = m_start;
			
			// Releasing short of the destination after the other chips were moved aside sends them
			// back.
			if (m_isMoveDone) {	
				var index = GetMiddleIndex (m_targetIndex, m_newIndex);
				var isRight = IsRightDirection (m_newIndex);
				MoveChip (index, m_startPos [index], !isRight);
				MoveChip (m_newIndex, m_end, !isRight);
			}
		}
		
		m_isMoveDone = false;
		m_oldEndPos = new KeyValuePair<int, Vector2>(-1, Vector2.zero);
		
		SaveChipPos ();
	}
	
	private void MoveCloseinChipsIfNeeded ()
	{
		// The nearest destination changed while chips were moved aside, so the old move is
		// reversed first.
		if (m_isMoveDone && m_oldEndPos.Key != m_newIndex) {
			m_isMoveDone = false;
			var index = GetMiddleIndex (m_targetIndex, m_oldEndPos.Key);
			var isRight = IsRightDirection (m_oldEndPos.Key);
			MoveChip (index, m_startPos [index], !isRight);
			MoveChip (m_oldEndPos.Key, m_oldEndPos.Value, !isRight);
		}
		
		m_oldEndPos = new KeyValuePair<int, Vector2>(m_newIndex, m_end);

		if (!m_isMoveDone) {
			// Reaching the destination moves its chip into the middle slot and the middle chip
			// into the dragged chip's start.
			if (Vector2.Distance (m_target.pos, m_startPos [m_newIndex]) <= DISTANCE) {
				m_isMoveDone = true;
				
				var index = GetMiddleIndex (m_targetIndex, m_newIndex);
				var isRight = IsRightDirection (m_newIndex);
				MoveChip (m_newIndex, m_startPos [index], isRight);
				MoveChip (index, m_start, isRight);
			}
		} else {
			if (Vector2.Distance (m_target.pos, m_start) <= DISTANCE) {
				m_isMoveDone = false;
				
				var index = GetMiddleIndex (m_targetIndex, m_newIndex);
				var isRight = IsRightDirection (m_newIndex);
				MoveChip (index, m_startPos [index], !isRight);
				MoveChip (m_newIndex, m_end, !isRight);
			}
		}
	}
	
	private void MoveChip (int chipIndex,  Vector2 position, bool isRightDirection)
	{
		object moving;
		// A chip asked to move again mid-tween stops and jumps to the new position instead of
		// starting a second tween.
		if (m_chips [chipIndex].userInfo.TryGetValue ("chipMoving", out moving) && (bool)moving) {
			m_chips [chipIndex].userInfo ["chipMoving"] = false;
			m_chips [chipIndex].actionManager.RemoveAllActions ();		
			m_chips [chipIndex].pos = position;
		} else {
			m_chips [chipIndex].userInfo ["chipMoving"] = true;
			var p1 = m_chips [chipIndex].transform.localPosition;
			// The two control points bend the Bezier tween to the side given by the direction.
			var pC1 = (Vector3)GetNormalPoint (p1, position, !isRightDirection, MOVING_LENGHT, MOVING_ANGLE);
			var pC2 = (Vector3)GetNormalPoint (position, p1, isRightDirection, MOVING_LENGHT, MOVING_ANGLE);
			// The tween keeps the chip's current z and changes only x and y.
			pC1.z = p1.z;
			pC2.z = p1.z;
			var pos = (Vector3)position;
			pos.z = p1.z;
			var motion = Actions.BezierTo.Create (MOVING_TIME, pos, pC1, pC2);
			var seq = Actions.Sequence.Create (motion, Actions.CallFunc.Create (() => {
				m_chips [chipIndex].userInfo ["chipMoving"] = false;
			}));
			m_chips [chipIndex].actionManager.RemoveAllActions ();	
			m_chips [chipIndex].RunAction (seq);
		}
	}
	
	private Vector2 GetCurrentPos (Vector2 start, Vector2 end, Vector2 mp)
	{
		var projectPoint = MathHelper.PointOnLine (start, end, mp);
		// The fraction of the way along the curve comes from the mouse projected onto the straight
		// line; a projection 60 units along a 200-unit line gives 0.3.
		var procent = Vector2.Distance (start, projectPoint) / Vector2.Distance (start, end);
		var pC1 = GetNormalPoint (start,end, true);
		var pC2 = GetNormalPoint (end, start, false);
		
		return (Vector2)Util.PointOnCubicCurve (start, end, pC1, pC2, procent);
	}
	
	private Vector2 GetNormalPoint (Vector2 start, Vector2 end, bool normalDirection, float lenght = LENGHT, float angle = ANGLE)
	{
		// Clamps the vector to the given length and rotates it by the angle about start;
		// normalDirection picks a counterclockwise turn and false a clockwise turn.
		var res = Vector2.ClampMagnitude (end - start, lenght);
		var s1 = -1;
		var s2 = 1;
		if (normalDirection) {
			s2 = -s2;
			s1 = -s1;
		}
		
		var p = Vector2.zero;
		p.x = Mathf.Cos (angle) * res.x + s2 * Mathf.Sin (angle) * res.y;
		p.y = s1 * Mathf.Sin (angle) * res.x + Mathf.Cos (angle) * res.y;
		p += start;
		
		return p;
	}
	
	private Dictionary<int, Vector2> GetEndPoints (int index)
	{
		var res = new Dictionary<int, Vector2> ();	
		
		// Wraps once past either end; with eight chips, index 7 reaches 1 on the right and index 1
		// reaches 7 on the left.
		var right = CheckIndexRight(index + STEP);
		res.Add (right, m_startPos [right]);
		
		var left = CheckIndexLeft (index - STEP);
		res.Add (left, m_startPos [left]);
		
		return res;
	}
	
	private int CheckIndexRight (int index)
	{
		if (index >= m_chips.Count)
			index -= m_chips.Count;

		return index;
	}
	
	private int CheckIndexLeft (int index)
	{
		if (index < 0)
			index = m_chips.Count + index;
		
		return index;
	}
	
	private int GetMiddleIndex (int targetIndex, int newIndex)
	{
		int middleIndex;
		// A gap of exactly STEP means no wrap, so the middle slot lies between the two. Otherwise
		// the move wraps; with eight chips, 7 to 1 gives middle slot 0, and 0 to 6 gives middle
		// slot 7.
		if (Mathf.Abs (newIndex - targetIndex) == STEP) {
			middleIndex = (newIndex > targetIndex) ? targetIndex + 1 : targetIndex - 1;
		} else {
			middleIndex = (targetIndex > newIndex) ? CheckIndexRight (targetIndex + 1) : CheckIndexLeft (targetIndex - 1);
		}
		
		return middleIndex;
	}
	
	private bool IsRightDirection (int newIndex)
	{
		// Without a wrap the direction is right when the index rises; with a wrap it is right when
		// the index drops.
		if (Mathf.Abs (newIndex - m_targetIndex) == STEP) 
			return newIndex > m_targetIndex;
		else
			return m_targetIndex > newIndex;
	}
	
	private bool CheckWinPos ()
	{
		var isWin = true;
		for (int i = 0; i < m_layerChip.Count; i++) {
			if (m_layerChip [i] != m_chips [i]) {
				isWin = false;

				m_layerLight [i].Hide ();
			} else {
				m_layerLight [i].Show ();
				m_layerLight [i].ignoreMouse = true;
			}
		}
		
		return isWin;
	}
	
	private void IfWin ()
	{
		foreach (var c in m_layerChip) 
			c.ignoreMouse = true;
		
		foreach (var l in m_layerLight) 
			l.Hide ();

		GameState.Set (this.name + "_complete", true);

		// The lock animation plays only the first time; later visits rewind it and complete at
		// once.
		if (!GameState.Has ("09_mg_lock_open")) {
			GameState.Set ("09_mg_lock_open", true);
			PlaySound ("09_mg/09_mg_resolve");
			
			m_animationLockOpen.Play();
			m_animationLockOpen.onFinish = a => {
				
				OnComplete ();
			};
		} else {
			m_animationLockOpen.Rewind (false);
			m_animationLockOpen.Rewind (true);
			
			OnComplete ();
		}
	}
	
	private void ShowSparks (int chipIndex)
	{
		PlaySound ("09_mg/09_mg_sparks");
		// Turns the sparks by the angle set for the slot the drag started from.
		m_animationSparks.transform.eulerAngles = new Vector3 (0, 0, m_sparksAngle [chipIndex]);
		m_animationSparks.ShowAndPlay ();
		m_animationSparks.onFinish = a => {
			m_animationSparks.Hide ();
		};
	}
	
	private void SetStartPos ()
	{
		if (GameState.Has ("09_mg_chip_index_0")) {
			for (int i = 0; i < m_layerChip.Count; i++) {
				// The index is stored as a float, so it is unboxed as a float before the cast to
				// int.
				m_chipStartIndex [i] = (int)(float)GameState.Get ("09_mg_chip_index_" + i);
			}
		}
		
		for (int i = 0; i < m_layerChip.Count; i++) {
			m_chips.Add (m_layerChip [m_chipStartIndex [i]]);
			// Each chip is placed on the position of the slot it now fills.
			m_chips [i].pos = m_winPos [i];
			
			m_startPos.Add (m_winPos [i]);
		}
	}
	
	private void GetWinPos ()
	{
		foreach (var c in m_layerChip) {
			m_winPos.Add (c.pos);
		}
	}
	
	private void SaveChipPos ()
	{
		for (int i = 0; i < m_chips.Count; i++) {
			GameState.Set ("09_mg_chip_index_" + i, (float)m_layerChip.IndexOf (m_chips [i]));
		}
	}
}
