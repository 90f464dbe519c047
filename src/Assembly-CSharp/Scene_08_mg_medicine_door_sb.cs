/*
 * Runs a door puzzle that starts once the winged heart item is applied: parts sit in slots, the
 * player swaps two parts by clicking each in turn and moves a slot's part up or down with that
 * slot's paired buttons. GetWinPos records every part's authored position as the target before
 * SetStartPos moves the parts into their starting or saved layout. After each swap or button
 * press, CheckWinPos counts how many slots in a row from slot 0 hold their own part at its
 * authored height. Each time that run grows, a chain of animations plays. When the chain ends at
 * the index m_animationPart.Count - 2, IfWin marks the puzzle complete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_08_mg_medicine_door_sb : MinigameScene 
{
	private const float FADE_TIME = 0.25f;
	/// <summary>
	/// Heights run from 447 to 595, which is 148 units or exactly four steps of 37, so a part at
	/// 447 reaches the top after four up clicks.
	/// </summary>
	private const float BOUND_TOP = 595f;
	private const float BOUND_BOTTOM = 447f;
	private const float STEP_SIZE = 37f;
	[SerializeField] private ActiveZone m_zoneApplyWingedHeart;
	[SerializeField] private CompositionSequence m_animationApplyWingedHeart;
	[SerializeField] private CompositionSequence m_animationDoorOpen;
	[SerializeField] private CompositionSequence m_animationResolve;
	[SerializeField] private GameContainer m_containerAnimPart;
	/// <summary>
	/// Element 0 plays first, and element i + 1 belongs to slot i in both the timing sum and the
	/// animation chain.
	/// </summary>
	[SerializeField] private List<CompositionSequence> m_animationPart;
	[SerializeField] private List<Sprite> m_layerPart;
	[SerializeField] private Sprite m_layerPartLight;
	[SerializeField] private List<Button> m_buttonDown;
	[SerializeField] private List<Button> m_buttonUp;
	/// <summary>
	/// x is an index into m_layerPart and y is that part's starting height; entry i describes slot
	/// i.
	/// </summary>
	[SerializeField] private List<Vector2> m_startPos;
	
	/// <summary>
	/// The part chosen by the first click of a swap; it is null while nothing is selected.
	/// </summary>
	private Sprite m_target;
	/// <summary>
	/// A second highlight for the hovered part, so the main light can stay on the selected part.
	/// </summary>
	private Sprite m_layerPartLightClone;
	/// <summary>
	/// The number of consecutive correct slots counted from slot 0; m_oldWinCount holds the
	/// previous count so that only growth starts the animations.
	/// </summary>
	private int m_winCount;
	private int m_oldWinCount;
	/// <summary>
	/// Indexed by m_layerPart; entry i is also the x position of slot i.
	/// </summary>
	private List<Vector2> m_winPos = new List<Vector2> ();
	/// <summary>
	/// Slot order: m_parts[i] is the part now in slot i and matches m_buttonUp[i] and
	/// m_buttonDown[i].
	/// </summary>
	private List<Sprite> m_parts = new List<Sprite> ();
	
	public override void Awake ()
	{
		base.Awake ();
		
		m_returnLocationID = "08_castle_sb";
		ShowTipOnClick (m_zoneApplyWingedHeart, "08_no_winged_heart");
		
		m_animationApplyWingedHeart.Stop ();
		m_animationDoorOpen.Stop ();
		m_animationResolve.StopAndHide ();
		
		m_layerPartLight.Hide ();
		m_layerPartLightClone = m_layerPartLight.Clone ();
		m_layerPartLightClone.Hide ();
		StopAnimationPart ();
	}
	
	public override void Start ()
	{
		base.Start ();
		
		// Input stays off until the tool task callback runs.
		readyToPlay = false;
		
		GenericPanel<MinigamePanel>.Hide ();
		GenericPanel<InventoryPanel>.Show ();
		
		// Lays out the parts before the heart is applied, so the saved or starting order shows
		// behind the closed door.
		StartInit ();
		AddApplyToolTask ("08_winged_heart", m_zoneApplyWingedHeart, task => {
			
			m_zoneApplyWingedHeart.Hide ();
			
			readyToPlay = true;
			
			GenericPanel<InventoryPanel>.Hide ();
			GenericPanel<MinigamePanel>.Show ();
			
			// On the first application the intro animations play before the game starts; on a
			// revisit both sequences are rewound and the game starts at once.
			if (!task.complete) {
				GameState.Set ("08_winged_heart_applied", true);
				PlaySound ("08_mg/08_mg_apply_winged_heart");
				
				m_animationApplyWingedHeart.Play ();
				m_animationApplyWingedHeart.onFinish = a => {
					PlaySound ("08_mg/08_mg_door_open");
					m_animationDoorOpen.Play ();
					m_animationDoorOpen.onFinish = b => {
												
						StartGame ();
					};
				};
			} else {
				m_animationApplyWingedHeart.Rewind (false);
				m_animationApplyWingedHeart.Rewind (true);
				
				m_animationDoorOpen.Rewind (false);
				m_animationDoorOpen.Rewind (true);
				
				StartGame ();
			}
		});
	}
	
	public override void OnSkip ()
	{
		m_layerPartLight.Hide ();
		
		for (int i  = 0; i < m_layerPart.Count; i++)
			m_layerPart [i].pos = m_winPos [i];

		// IfWin does not check positions itself; it only finishes the puzzle.
		IfWin ();
	}

	public override void OnLeave ()
	{
		SavePartPos ();
		
		base.OnLeave ();
	}
	
	private void StartInit ()
	{
		GetWinPos ();
		SetStartPos ();
	}
	
	private void StartGame ()
	{
		// Sets the buttons' enabled state and any lock from already-correct slots before the click
		// handlers are attached.
		ValidateButtons ();
		CheckWinPos ();
		AddPartsLogic ();
		AddButtonsLogic ();
	}
	
	private void SavePartPos ()
	{
		for (int i = 0; i < m_parts.Count; i++) {
			// For example, slot 2 holding m_layerPart[4] at height 521 stores "4_521" under key
			// suffix 2.
			GameState.Set ("08_mg_medicine_door_part_pos_" + i, m_layerPart.IndexOf(m_parts[i]) + "_" + m_parts[i].y);
		}
	}
	
	private void SetStartPos ()
	{
		if (!GameState.Has ("08_mg_medicine_door_first_in")) {
			GameState.Set ("08_mg_medicine_door_first_in", true);
			for (int i = 0; i < m_startPos.Count; i++) {
				// The slot's win position gives the x coordinate, and the start data then
				// overrides only the height.
				var index = (int)m_startPos [i].x;
				m_parts.Add (m_layerPart [index]);
				m_layerPart [index].pos = m_winPos [i];
				m_layerPart [index].y = m_startPos [i].y;
			}
		} else {
			for (int i = 0; i < m_layerPart.Count; i++) {
				// Reads the entry that SavePartPos wrote for slot i and splits it into the part
				// index and the height.
				var posStr = (string)GameState.Get ("08_mg_medicine_door_part_pos_" + i);
				var arr = posStr.Split ('_');
				var index =  int.Parse (arr [0]);
				m_parts.Add (m_layerPart [index]);
				m_layerPart [index].pos = m_winPos [i];
				m_layerPart [index].y = float.Parse (arr [1]);
			}
		}
	}
	
	private void GetWinPos ()
	{
		foreach (var p in m_layerPart) {
			m_winPos.Add (p.pos);
		}
	}
	
	private void AddPartsLogic ()
	{
		foreach (var p in m_parts) {
			
			p.cursor = Cursor.Type.HandAnimated;
			p.onMouseEnter = m => {
				// With no selection the main light follows the hovered part; once a part is
				// selected, other hovered parts get the clone light.
				if (m_target == null) {
					ShowPartLight (m_layerPartLight, m as Sprite);
				} else if (m_target != m as Sprite) {
					ShowPartLight (m_layerPartLightClone, m as Sprite);
				}
			};
			
			p.onMouseLeave = m => {
				if (m_target == null) {
					m_layerPartLight.Hide ();
				} else if (m_target != m as Sprite) {
					m_layerPartLightClone.Hide ();
				}
			};
			
			p.onMouseClick = m => {
				// The first click selects a part. A second click on another part swaps the two,
				// and a second click on the same part only deselects it.
				if (m_target == null) {
					m_target = m as Sprite;
					PlaySound ("08_mg/08_mg_part_click");
				} else {
					var current = m as Sprite;
					if (current != m_target) {
						m_layerPartLightClone.Hide ();
						PlaySound ("08_mg/08_mg_change_parts");
						ChangeParts (m_target, current, () => {
							CheckWinPos ();
						});
					} else {
						PlaySound ("08_mg/08_mg_part_click");	
					}
					
					m_target = null;
				}
			};
		}
	}
	
	private void ChangeParts (Sprite first, Sprite second, Action onFinish)
	{
		// Input stays blocked for both fades, 0.5 seconds in total.
		m_inputBlocker.Show ();
		
		var fadeOut = Actions.FadeOut.Create (FADE_TIME);
		var fadeIn = Actions.FadeIn.Create (FADE_TIME);
		
		first.RunAction (fadeOut);
		// Each sprite gets its own copy of the fade action.
		second.RunAction (fadeOut.Clone ());
		
		AddTimer (FADE_TIME, t => {
			var indexFirst = m_parts.IndexOf (first);
			var indexSecond = m_parts.IndexOf (second);
			
			// Both x and height are exchanged, so each part takes over the other's slot and
			// height, and the two slot entries are swapped to match.
			var pos = first.pos;
			first.pos = second.pos;
			second.pos = pos;
			
			m_parts [indexFirst] = second;
			m_parts [indexSecond] = first;
			
			first.RunAction (fadeIn);
			second.RunAction (fadeIn.Clone ());
			
			AddTimer (FADE_TIME, tt => {
				m_inputBlocker.Hide ();
				if (onFinish != null) 
					onFinish.Invoke ();
			});
		});
	}
	
	private void ShowPartLight (Sprite layerLight, Sprite current)
	{
		layerLight.transform.localPosition = current.transform.localPosition;
		layerLight.z = -10;
		layerLight.Show ();
		// Keeps the light from taking the mouse events meant for the part under it.
		layerLight.ignoreMouse = true;
		PlaySound ("08_mg/08_mg_part_enter");
	}
	
	private void AddButtonsLogic ()
	{
		foreach (var b in m_buttonDown) {
			b.onMouseClick = MovePartByClick;
			b.onMouseEnter = OnButtonEnter;
		}
		
		foreach (var b in m_buttonUp) {
			b.onMouseClick = MovePartByClick;
			b.onMouseEnter = OnButtonEnter;
		}
	}
	
	private void OnButtonEnter (MouseResponder m)
	{
		if ((m as Button).enabled) 
			PlaySound ("08_mg/08_mg_button_enter");
	}
	
	private void MovePartByClick (MouseResponder m)
	{
		// Pressing a height button cancels any pending swap selection.
		if (m_target != null) {
			m_layerPartLight.Hide ();
			m_target = null;
		}
		
		int index;
		int step;
		
		var but = m as Button;
		// The index of the button in its list is the slot whose part it moves; down buttons
		// subtract 37 and up buttons add 37.
		if (m_buttonDown.Contains (but)) {
			index = m_buttonDown.IndexOf (but);
			step = -1;
		} else {
			index = m_buttonUp.IndexOf (but);
			step = 1;
		}
		
		PlaySound ("08_mg/08_mg_button_click");

		m_parts[index].y += step * STEP_SIZE;
		
		ValidateButtons ();
		CheckWinPos ();
	}
	
	private void ValidateButtons ()
	{
		for (int i = 0; i < m_parts.Count; i++) {
			// Uses >= and <= so that a height past a bound also disables the button.
			if (m_parts [i].y >= BOUND_TOP) {
				m_buttonUp [i].Disable ();
				m_buttonUp [i].cursor = Cursor.Type.None;
				m_buttonUp [i].ignoreMouse = true;
			} else {
				m_buttonUp [i].Enable ();
				m_buttonUp [i].cursor = Cursor.Type.HandAnimated;
				m_buttonUp [i].ignoreMouse = false;
			}
			
			if (m_parts [i].y <= BOUND_BOTTOM) {
				m_buttonDown [i].Disable ();
				m_buttonDown [i].cursor = Cursor.Type.None;
				m_buttonDown [i].ignoreMouse = true;
			} else {
				m_buttonDown [i].Enable ();
				m_buttonDown [i].cursor = Cursor.Type.HandAnimated;
				m_buttonDown [i].ignoreMouse = false;
			}
		}
	}
	
	private void CheckWinPos ()
	{
		m_winCount = 0;
		// The wait time is the play time of element 0 plus the play time of each matched slot's
		// element; two correct slots add elements 1 and 2.
		var time = m_animationPart [0].duration / m_animationPart [0].speed;
		for (int i = 0; i < m_layerPart.Count; i++) {
			if (m_layerPart [i].pos == m_winPos [i]) {
				m_winCount++;
				time += m_animationPart [i + 1].duration / m_animationPart [i + 1].speed;
			} else {
				// Counting stops at the first wrong slot, so correct parts further along earn
				// nothing until every earlier slot is right.
				break;
			}
		}
		
		// A run that shrinks or stays the same only updates m_oldWinCount.
		if (m_winCount > 0 && m_winCount > m_oldWinCount) {
			// With every slot correct the items stay locked for good; otherwise they unlock once
			// the animation chain's time has passed.
			if (m_winCount == m_parts.Count) {
				SetItemsIgnoreMouse (true);
			} else {
				LockItemsForAWhile (time);
			}
			
			StopAnimationPart ();
			PlaySound ("08_mg/08_right_pos");
			m_animationPart [0].ShowAndPlay ();
			m_animationPart [0].onFinish = a => {
				PlayAnimationPart (1);
			};
		}
		
		m_oldWinCount = m_winCount;
	}
	
	private void LockItemsForAWhile (float time)
	{
		SetItemsIgnoreMouse (true);
		AddTimer (time, t => {
			SetItemsIgnoreMouse (false);
		});
	}
	
	private void SetItemsIgnoreMouse (bool flag)
	{
		// Only the slots inside the correct run are locked or unlocked.
		for (int i = 0; i < m_winCount; i++) {
			m_buttonDown [i].ignoreMouse = flag;
			m_buttonUp [i].ignoreMouse = flag;
			m_parts [i].ignoreMouse = flag;
		}
	}
	
	private void PlayAnimationPart (int index)
	{
		m_animationPart [index].ShowAndPlay ();
		m_animationPart [index].onFinish = a => {
			// Keeps playing the next element while it is still within the correct run; the chain
			// stops after element m_winCount.
			if (index < m_winCount) {
				PlayAnimationPart (index + 1);
			} else {
				m_containerAnimPart.Hide ();	
				if (index == m_animationPart.Count - 2)
					IfWin ();
			}
		};
	}
	
	private void StopAnimationPart ()
	{
		foreach (var c in m_animationPart) {
			c.StopAndHide ();
		}
	}
	
	private void IfWin ()
	{
		GameState.Set (this.name + "_complete", true);
		
		foreach (var p in m_parts) 
			p.ignoreMouse = true;
		
		foreach (var b in m_buttonDown) 
			b.ignoreMouse = true;
		
		foreach (var b in m_buttonUp) 
			b.ignoreMouse = true;
		
		m_animationApplyWingedHeart.Hide ();
		
		PlaySound ("08_mg/08_mg_resolve");
		m_animationResolve.ShowAndPlay ();
		m_animationResolve.onFinish = a => {			
			OnComplete ();
		};
	}
}
