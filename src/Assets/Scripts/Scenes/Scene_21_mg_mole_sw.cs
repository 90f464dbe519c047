/*
 * Runs a minigame in which a mole, turned to one of positions 0–8, lifts two neighbouring crystals
 * from a row of slots and sets them down on an empty pair. The goal is every crystal 4–7 in slots
 * 0–3 and every crystal 0–3 in slots 6–9. Start waits for the energy crystal before StartGame
 * wires the buttons: left and right change m_molePostion, and the central button picks
 * TakeCrystals or InsertCrystals. A crystal belongs to whichever slot it is parented under, and
 * every check reads slot children. SaveCrystalsPos and LoadCrystalsPos keep that layout in
 * GameState between visits.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_21_mg_mole_sw : MinigameScene {
	#region Layers
	/// <summary>
	/// Indexed by slot 0–3: a red lightning plays while its slot holds a crystal with index 4 or
	/// higher.
	/// </summary>
	[SerializeField] CompositionSequence[] m_redLightnings;
	/// <summary>
	/// Indexed by slot minus six, covering slots 6–9: a blue lightning plays while its slot holds a
	/// crystal with index 0–3.
	/// </summary>
	[SerializeField] CompositionSequence[] m_blueLightnings;
	#endregion

	#region Animations
	[SerializeField] CompositionSequence m_crystalsInsert;
	[SerializeField] CompositionSequence m_failInsert;
	[SerializeField] CompositionSequence m_failTake;
	[SerializeField] CompositionSequence m_insertCrystal;
	[SerializeField] CompositionSequence m_takeCrystal;
	[SerializeField] CompositionSequence m_finalAnimation;
	#endregion

	/// <summary>
	/// A crystal's identity is its index in this list: 0–3 belong in slots 6–9 and 4–7 in slots
	/// 0–3. m_startRot, m_index1/m_index2 and the saved layout all use these indices.
	/// </summary>
	[SerializeField] List<Sprite> m_crystals;
	/// <summary>
	/// The mole at position p works on slots p and p+1, so position 8 reaches slot 9.
	/// </summary>
	[SerializeField] List<GameObject> m_slots;
	/// <summary>
	/// Per-crystal copies drawn inside the mole animations, indexed like m_crystals. RecastMole
	/// activates the Left entry for m_index1 and the Right entry for m_index2, and HideCrystals
	/// deactivates them all.
	/// </summary>
	[SerializeField] CompositionElement[] m_failInsertingCrystalLeft;
	[SerializeField] CompositionElement[] m_failInsertingCrystalRight;
	[SerializeField] CompositionElement[] m_insertingCrystalLeft;
	[SerializeField] CompositionElement[] m_insertingCrystalRight;
	[SerializeField] CompositionElement[] m_takingCrystalsLeft;
	[SerializeField] CompositionElement[] m_takingCrystalsRight;
	/// <summary>
	/// Button images indexed 0 = left, 1 = right, 2 = central. m_neutralButtons covers only left
	/// and right, shown while that direction is blocked.
	/// </summary>
	[SerializeField] CompositionElement[] m_brightButtons;
	[SerializeField] CompositionElement[] m_normalButtons;
	[SerializeField] CompositionElement[] m_pressedButtons;
	[SerializeField] CompositionElement[] m_neutralButtons;
	[SerializeField] ActiveZone m_leftZone;
	[SerializeField] ActiveZone m_rightZone;
	[SerializeField] ActiveZone m_centralZone;
	[SerializeField] ActiveZone m_applyCrystalsZone;

	/// <summary>
	/// True from the end of the take animation until the end of the insert animation, while the
	/// pair is being carried.
	/// </summary>
	bool			  m_hasCrystals;
	/// <summary>
	/// m_crystals indices of the crystals lifted from slot p (m_index1) and slot p+1 (m_index2).
	/// TakeCrystals sets them, and InsertCrystals and SaveCrystalsPos read them.
	/// </summary>
	int				  m_index1;
	int				  m_index2;
	private List<float> m_startRot =
		new List<float>(); // Начальные углы поворота кристаллов
	/// <summary>
	/// Position 4 is the unrotated middle; RotateAnimations turns the mole by ROT_ANGLE for each
	/// step away from it.
	/// </summary>
	int			  m_molePostion = 4; // Позиция крота [0 - 8]
	const float ROT_ANGLE = 11; // Угол поворота крота
	const int MAX_MOLE_POS = 8;

	public override void Awake() {
		base.Awake();
		m_returnLocationID = "21_cave_trolly_sw";
		ShowTipOnClick(m_applyCrystalsZone, "21_no_energy_crystal_1",
					   "21_no_energy_crystal_2");
		foreach (Sprite crystal in m_crystals) {
			crystal.Hide();
		}

		// Red lightning 3 is left running. Every other lightning starts stopped and hidden until
		// AddLightningsLogic turns it on from the layout.
		for (int i = 0; i < m_redLightnings.Length; i++) {
			if (i != 3) {
				m_redLightnings[i].StopAndHide();
			}
			m_blueLightnings[i].StopAndHide();
		}

		m_leftZone.Hide();
		m_rightZone.Hide();
		m_centralZone.Hide();

		m_crystalsInsert.Stop();
		m_failTake.StopAndHide();
		m_failInsert.StopAndHide();
		m_insertCrystal.StopAndHide();
		m_takeCrystal.StopAndHide();
		m_finalAnimation.StopAndHide();

		// Angles are captured before any crystal is reparented, so ResetCrystals can restore each
		// crystal's starting angle by index.
		m_startRot = StartCrystalRot();
		HideCrystals();

		PlaySound("21_mg/21_mg_electic", true);
	}

	public override void Start() {
		base.Start();
		// Play waits for the energy crystal; until then the inventory panel replaces the minigame
		// panel so the crystal can be applied.
		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		AddApplyToolTask("21_energy_crystal", m_applyCrystalsZone,
						 (Task task) => {
							 m_applyCrystalsZone.Hide();
							 m_returnPortal.Hide();
							 m_leftZone.Show();
							 m_rightZone.Show();
							 m_centralZone.Show();
							 readyToPlay = true;
							 GenericPanel<MinigamePanel>.Show();
							 GenericPanel<InventoryPanel>.Hide();
							 // On first application the insertion plays and the game starts when
							 // it ends. On a completed task the animation is skipped and a saved
							 // layout is restored if slot 0's key exists.
							 if (!task.complete) {
								 PlaySound(
									 "21_mg/21_mg_apply_energy_crystal");
								 m_crystalsInsert.ShowAndPlay();
								 m_crystalsInsert.onFinish =
									 (CompositionSequence a) => {
										 GameState.Set(
											 "21_mg_crystal_applied", true);
										 m_failTake.Show();
										 m_crystalsInsert.Hide();
										 InitDefaulPositions();
										 StartGame();
									 };
							 }
							 else {
								 GameState.Set("21_mg_crystal_applied", true);
								 m_failTake.Show();
								 m_crystalsInsert.Hide();
								 if (GameState.Has("21_mg_crystal_pos_0")) {
									 LoadCrystalsPos();
								 }
								 else {
									 InitDefaulPositions();
								 }
								 StartGame();
							 }
						 },
						 Cursor.Type.Apply, false);
	}

	public override void DoUpdate(float timeDelta) {
		base.DoUpdate(timeDelta);

		// Once the crystal is applied, position 0 swaps the left button for its neutral image and
		// MAX_MOLE_POS does the same for the right. Hiding these zones is what keeps m_molePostion
		// within 0–8.
		if (GameState.Has("21_mg_crystal_applied")) {
			if (m_molePostion == 0) {
				m_leftZone.Hide();
				m_neutralButtons[0].Show();
			}
			else {
				m_leftZone.Show();
				m_neutralButtons[0].Hide();
			}
			if (m_molePostion == MAX_MOLE_POS) {
				m_rightZone.Hide();
				m_neutralButtons[1].Show();
			}
			else {
				m_rightZone.Show();
				m_neutralButtons[1].Hide();
			}
		}
	}

	public override void OnLeave() {
		GameState.Set("21_leave_mg_mole", true);
		// Any carried pair is put back into a free slot pair and the layout is stored before the
		// base leave logic runs.
		SaveCrystalsPos();
		base.OnLeave();
	}

	public override void OnSkip() {
		// Input is blocked and everything fades; after one second the winning layout is built
		// directly and IfWin runs.
		m_inputBlocker.Show();
		for (int i = 0; i < m_takingCrystalsLeft.Length; i++) {
			m_takingCrystalsLeft[i].FadeOut();
			m_takingCrystalsRight[i].FadeOut();
			m_failInsertingCrystalLeft[i].FadeOut();
			m_failInsertingCrystalRight[i].FadeOut();
		}

		foreach (Sprite crystal in m_crystals) {
			crystal.FadeOut();
		}

		for (int i = 0; i < m_redLightnings.Length; i++) {
			m_redLightnings[i].FadeOut();
			m_blueLightnings[i].FadeOut();
		}

		AddTimer(1, (Timer timer) => {
			// Crystals 0–3 go to slots 6–9 and crystals 4–7 to slots 0–3, which is the layout
			// CheckWinPos accepts; slots 4 and 5 end up empty.
			m_crystals[0].transform.parent = m_slots[6].transform;
			m_crystals[1].transform.parent = m_slots[7].transform;
			m_crystals[2].transform.parent = m_slots[8].transform;
			m_crystals[3].transform.parent = m_slots[9].transform;
			m_crystals[4].transform.parent = m_slots[0].transform;
			m_crystals[5].transform.parent = m_slots[1].transform;
			m_crystals[6].transform.parent = m_slots[2].transform;
			m_crystals[7].transform.parent = m_slots[3].transform;
			ResetCrystals();

			foreach (Sprite crystal in m_crystals) {
				crystal.ShowAndFadeIn();
			}

			for (int i = 0; i < m_redLightnings.Length; i++) {
				m_redLightnings[i].Play();
				m_redLightnings[i].ShowAndFadeIn();
				m_blueLightnings[i].Play();
				m_blueLightnings[i].ShowAndFadeIn();
			}

			Invoke("IfWin", 0);
		});
	}

	/// <summary>
	/// Called from the apply-crystal task callback. AddButtonsLogic adds its handlers with += each
	/// time it runs.
	/// </summary>
	void StartGame() {
		foreach (CompositionElement neutrBtn in m_neutralButtons) {
			neutrBtn.Hide();
		}
		foreach (Sprite crystal in m_crystals) {
			crystal.Show();
		}

		AddButtonsLogic();
		AddLightningsLogic();
	}

	/// <summary>
	/// An empty goal slot stops its lightning and a crystal from the right group starts it. A
	/// crystal from the other group leaves the lightning as it is. Example: crystal 5 in slot 3
	/// starts red lightning 3, and crystal 2 in slot 7 starts blue lightning 1.
	/// </summary>
	void AddLightningsLogic() {
		for (int i = 0; i < 4; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				int index = m_crystals.IndexOf(
					m_slots[i].GetComponentInChildren<Sprite>());
				if (index >= 4) {
					m_redLightnings[i].ShowAndPlay();
				}
			}
			else {
				m_redLightnings[i].StopAndHide();
			}
		}
		for (int i = 6; i < 10; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				int index = m_crystals.IndexOf(
					m_slots[i].GetComponentInChildren<Sprite>());
				if (index <= 3) {
					m_blueLightnings[i - 6].ShowAndPlay();
				}
			}
			else {
				m_blueLightnings[i - 6].StopAndHide();
			}
		}
	}

	/// <summary>
	/// Each button goes normal → bright on hover → pressed on mouse down → bright on release. Only
	/// the release moves the mole or acts.
	/// </summary>
	void AddButtonsLogic() {
		m_leftZone.onMouseEnter += (MouseResponder mr) => {
			m_normalButtons[0].Hide();
			m_brightButtons[0].Show();
		};
		m_rightZone.onMouseEnter += (MouseResponder mr) => {
			m_normalButtons[1].Hide();
			m_brightButtons[1].Show();
		};
		m_centralZone.onMouseEnter += (MouseResponder mr) => {
			m_normalButtons[2].Hide();
			m_brightButtons[2].Show();
		};

		m_leftZone.onMouseLeave += (MouseResponder mr) => {
			m_brightButtons[0].Hide();
			m_normalButtons[0].Show();
		};
		m_rightZone.onMouseLeave += (MouseResponder mr) => {
			m_brightButtons[1].Hide();
			m_normalButtons[1].Show();
		};
		m_centralZone.onMouseLeave += (MouseResponder mr) => {
			m_brightButtons[2].Hide();
			m_normalButtons[2].Show();
		};

		m_leftZone.onMouseDown += (MouseResponder mr) => {
			m_brightButtons[0].Hide();
			m_pressedButtons[0].Show();
			PlaySound("21_mg/21_mg_btn_move");
		};
		m_rightZone.onMouseDown += (MouseResponder mr) => {
			m_brightButtons[1].Hide();
			m_pressedButtons[1].Show();
			PlaySound("21_mg/21_mg_btn_move");
		};
		m_centralZone.onMouseDown += (MouseResponder mr) => {
			m_brightButtons[2].Hide();
			m_pressedButtons[2].Show();
			PlaySound("21_mg/21_mg_btn_use");
		};

		m_leftZone.onMouseUp += (MouseResponder mr) => {
			m_pressedButtons[0].Hide();
			m_brightButtons[0].Show();

			// This handler has no bounds check of its own; DoUpdate hides the zone at position 0.
			m_molePostion--;
			RotateAnimations();
		};
		m_rightZone.onMouseUp += (MouseResponder mr) => {
			m_pressedButtons[1].Hide();
			m_brightButtons[1].Show();

			m_molePostion++;
			RotateAnimations();
		};
		m_centralZone.onMouseUp += (MouseResponder mr) => {
			m_pressedButtons[2].Hide();
			m_brightButtons[2].Show();

			// The four checks below are read in one pass, yet only one fires per click.
			// TakeCrystals and InsertCrystals change m_hasCrystals and the slot contents only in
			// later timers and onFinish callbacks, so the later checks still see the old state.
			HideAnimations();

		  // Зашёл на слот с кристаллами //
			if (!m_hasCrystals && CanTake()) {
				TakeCrystals();
			}
			if (!m_hasCrystals && !CanTake()) {
				m_failTake.ShowAndPlay();
			}
		  // Зашёл на пустой слот //
			if (m_hasCrystals && CanInsert()) {
				InsertCrystals();
			}
			if (m_hasCrystals && !CanInsert()) {
				m_failInsert.ShowAndPlay();
			}
		};
	}

	/// <summary>
	/// The target angle is (4 - position) * ROT_ANGLE: position 0 gives 44, 4 gives 0 and 8 gives
	/// -44. Each of the four mole animations gets its own clone of the 0.2 s RotateTo.
	/// </summary>
	void RotateAnimations() {
		float a = 0;
		a = (4 - m_molePostion) * ROT_ANGLE;
		Actions.RotateTo rAnim = Actions.RotateTo.Create(0.2f, a);

		m_failInsert.RunAction(rAnim.Clone());
		m_failTake.RunAction(rAnim.Clone());
		m_insertCrystal.RunAction(rAnim.Clone());
		m_takeCrystal.RunAction(rAnim.Clone());
	}

	void HideAnimations() {
		m_failInsert.Hide();
		m_failTake.Hide();
		m_insertCrystal.Hide();
		m_takeCrystal.Hide();
	}

	/// <summary>
	/// Input stays blocked until onFinish, so the delayed callbacks read the same m_molePostion as
	/// the click.
	/// </summary>
	void TakeCrystals() {
		PlaySound("21_mg/21_mg_take_crystal");
		m_inputBlocker.Show();

		m_index1 =
			m_crystals.IndexOf(m_slots[m_molePostion].GetComponentInChildren<Sprite>());
		m_index2 =
			m_crystals.IndexOf(m_slots[m_molePostion + 1].GetComponentInChildren<Sprite>());

		// Activates the copies that match the two lifted crystals, so the mole animations show the
		// right ones.
		RecastMole();

		// Hides the slot sprites partway through the take animation; they remain slot children
		// until onFinish.
		AddTimer(0.567f, (Timer timer) => {
			m_slots[m_molePostion].GetComponentInChildren<Sprite>().Hide();
			m_slots[m_molePostion + 1].GetComponentInChildren<Sprite>().Hide();
		});

		m_takeCrystal.ShowAndPlay();
		// When the take ends, the pair is marked as carried and both slot sprites are detached.
		// Lightning and transforms are then refreshed before input is released.
		m_takeCrystal.onFinish = (CompositionSequence a) => {
			m_hasCrystals = true;
			m_slots[m_molePostion].GetComponentInChildren<Sprite>().Detach();
			m_slots[m_molePostion + 1].GetComponentInChildren<Sprite>().Detach();
			AddLightningsLogic();
			ResetCrystals();
			m_inputBlocker.Hide();
		};
	}

	/// <summary>
	/// At 0.533 s the carried pair is parented under slots p and p+1, snapped into place, shown and
	/// used to refresh lightning. When the animation ends, the carried copies are deactivated and
	/// the layout is checked for a win.
	/// </summary>
	void InsertCrystals() {
		PlaySound("21_mg/21_mg_put_crystal");
		m_inputBlocker.Show();

		AddTimer(0.533f, (Timer timer) => {
			m_crystals[m_index1].transform.parent =
				m_slots[m_molePostion].transform;
			m_crystals[m_index2].transform.parent =
				m_slots[m_molePostion + 1].transform;
			ResetCrystals();
			m_crystals[m_index1].Show();
			m_crystals[m_index2].Show();
			AddLightningsLogic();
		});

		m_insertCrystal.ShowAndPlay();
		m_insertCrystal.onFinish = (CompositionSequence a) => {
			m_hasCrystals = false;
			HideCrystals();
			// On a win, input stays blocked and IfWin takes over. Otherwise the take animation is
			// rewound and shown in place of the insert animation.
			if (CheckWinPos()) {
				IfWin();
			}
			else {
				m_insertCrystal.Hide();
				m_takeCrystal.Rewind();
				m_takeCrystal.Show();
				m_inputBlocker.Hide();
			}
		};
	}

	/// <summary>
	/// Both slots under the mole must be filled. With one slot filled and one empty, neither
	/// CanTake nor CanInsert holds, so the central button plays a fail animation.
	/// </summary>
	bool CanTake() {
		if (m_slots[m_molePostion].GetComponentInChildren<Sprite>() != null &&
			m_slots[m_molePostion + 1].GetComponentInChildren<Sprite>() != null) {
			return true;
		}
		return false;
	}

	bool CanInsert() {
		if (m_slots[m_molePostion].GetComponentInChildren<Sprite>() == null &&
			m_slots[m_molePostion + 1].GetComponentInChildren<Sprite>() == null) {
			return true;
		}
		return false;
	}

	void RecastMole() {
		m_failInsertingCrystalLeft[m_index1].gameObject.SetActive(true);
		m_failInsertingCrystalRight[m_index2].gameObject.SetActive(true);
		m_insertingCrystalLeft[m_index1].gameObject.SetActive(true);
		m_insertingCrystalRight[m_index2].gameObject.SetActive(true);
		m_takingCrystalsLeft[m_index1].gameObject.SetActive(true);
		m_takingCrystalsRight[m_index2].gameObject.SetActive(true);
	}

	void HideCrystals() {
		for (int i = 0; i < m_failInsertingCrystalLeft.Length; i++) {
			m_failInsertingCrystalLeft[i].gameObject.SetActive(false);
			m_failInsertingCrystalRight[i].gameObject.SetActive(false);
			m_insertingCrystalLeft[i].gameObject.SetActive(false);
			m_insertingCrystalRight[i].gameObject.SetActive(false);
			m_takingCrystalsLeft[i].gameObject.SetActive(false);
			m_takingCrystalsRight[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the fixed start layout: slots 2–9 receive crystals 0,5,1,4,2,6,3,7 and slots 0–1 stay
	/// empty. So slot 2 holds crystal 0 and slot 3 holds crystal 5. The table has eight entries, so
	/// m_slots is expected to hold ten.
	/// </summary>
	void InitDefaulPositions() {
		int[] index = new int[] {0, 5, 1, 4, 2, 6, 3, 7};
		for (int i = 2; i < m_slots.Count; i++) {
			m_crystals[index[i - 2]].transform.parent = m_slots[i].transform;
		}
		ResetCrystals();

		for (int i = 0; i < m_slots.Count; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				int crystalNum = m_crystals.IndexOf(
					m_slots[i].GetComponentInChildren<Sprite>());
				m_slots[i]
					.GetComponentInChildren<Sprite>()
					.transform.localEulerAngles =
					new Vector3(0, 0, m_startRot[crystalNum]);
			}
		}
	}

	/// <summary>
	/// Snaps every slotted crystal onto its slot's origin. It also restores every crystal's start
	/// angle, whether slotted or carried.
	/// </summary>
	void ResetCrystals() {
		for (int i = 0; i < m_slots.Count; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				m_slots[i]
					.GetComponentInChildren<Sprite>()
					.transform.localPosition = Vector3.zero;
			}
		}
		for (int i = 0; i < m_crystals.Count; i++) {
			  m_crystals[i].transform.localEulerAngles =
				  new Vector3(0, 0, m_startRot[i]);
		}
	}

	/// <summary>
	/// Counts crystals that sit in their goal region, at most four in slots 0–3 and four in slots
	/// 6–9. A win needs the count to equal m_crystals.Count, so with eight crystals every one must
	/// be home.
	/// </summary>
	bool CheckWinPos() {
		int	index = 0;

		for (int i = 0; i < 4; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				int crystalNum = m_crystals.IndexOf(
					m_slots[i].GetComponentInChildren<Sprite>());
				if (crystalNum >= 4) {
					index++;
				}
			}
		}
		for (int i = 6; i < 10; i++) {
			if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
				int crystalNum = m_crystals.IndexOf(
					m_slots[i].GetComponentInChildren<Sprite>());
				if (crystalNum <= 3) {
					index++;
				}
			}
		}
		if (index == m_crystals.Count) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Marks completion and turns the insert animation back to 0 degrees over one second. It then
	/// hides the mole animations, plays the final one and calls OnComplete when that ends.
	/// </summary>
	void IfWin() {
		GameState.Set("21_mg_mole_sw_complete", true);
		Actions.RotateTo rAnim = Actions.RotateTo.Create(1, 0);

		Actions.SingleAction sequence = Actions.Sequence.Create(rAnim, Actions.CallFunc.Create(delegate {
			HideAnimations();
			m_finalAnimation.ShowAndPlay();
			m_finalAnimation.onFinish =
				(CompositionSequence a) => { OnComplete(); };
		}));

		m_insertCrystal.RunAction(sequence);
	}

	/// <summary>
	/// A carried pair is put back first. The loop tests the current position, then positions 0, 1,
	/// … and stops at the first whose two slots are empty. Example: carrying at position 5 with
	/// slots 5–6 full and slots 0–1 empty, it settles on position 0.
	/// </summary>
	void SaveCrystalsPos() {
		if (GameState.Has("21_mg_crystal_applied")) {
			if (m_hasCrystals) {
				for (int i = 0; !CanInsert() && i <= MAX_MOLE_POS; i++) {
					m_molePostion = i;
				}
				m_crystals[m_index1].transform.parent =
					m_slots[m_molePostion].transform;
				m_crystals[m_index2].transform.parent =
					m_slots[m_molePostion + 1].transform;
			}
			// Each slot stores its crystal's index as a float, or -1 when the slot is empty.
			for (int i = 0; i < m_slots.Count; i++) {
				if (m_slots[i].GetComponentInChildren<Sprite>() != null) {
					int crystalNum = m_crystals.IndexOf(
						m_slots[i].GetComponentInChildren<Sprite>());
					GameState.Set("21_mg_crystal_pos_" + i,
								  (float)crystalNum);
				}
				else {
					GameState.Set("21_mg_crystal_pos_" + i, -1f);
				}
			}
		}
	}

	/// <summary>
	/// Reads every slot key, reparenting the crystal whose index is stored and leaving slots marked
	/// -1 empty. The keys are written together by SaveCrystalsPos.
	/// </summary>
	void LoadCrystalsPos() {
		for (int i = 0; i < m_slots.Count; i++) {
			float f = (float)GameState.Get("21_mg_crystal_pos_" + i);
			int index = (int)f;
			if (index >= 0) {
				m_crystals[index].transform.parent = m_slots[i].transform;
			}
		}
		ResetCrystals();
	}

	/// <summary>
	/// Entries line up with m_crystals indices and are read by ResetCrystals and
	/// InitDefaulPositions.
	/// </summary>
	List<float> StartCrystalRot() {
		List<float> rot = new List<float>();
		foreach (Sprite crystal in m_crystals) {
			rot.Add(crystal.transform.localEulerAngles.z);
		}
		return rot;
	}
}
