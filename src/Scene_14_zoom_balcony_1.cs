/*
 * Runs a chain of puzzles in one zoom scene. Applying the bone item reveals a note and a
 * bone-turning puzzle. Once every bone sits at a win angle, the cover opens and a disk-dragging
 * puzzle starts. Zeroing all disks unlocks a first lever push, which carries the frog into the
 * basket, and a second push that sends the basket back and disables the scene. Each stage stores a
 * GameState flag, and its handler has a first-time branch that animates and a completed branch
 * that jumps straight to the end pose, so a revisit rebuilds the same state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_14_zoom_balcony_1 : ZoomSceneTall {

	[SerializeField]
	private Vector2 m_winAngles = Vector2.zero;
	[SerializeField]
	private ActiveZone m_zoneApplyBone;
	[SerializeField]
	private ActiveZone m_zoneClickLever;
	[SerializeField]
	private ActiveZone m_zonePushFrog1;
	[SerializeField]
	private ActiveZone m_zonePushFrog2;
	[SerializeField]
	private ActiveZone m_zonePushLeverFirst;
	[SerializeField]
	private ActiveZone m_zonePushLeverSecond;
	[SerializeField]
	private Sprite m_layerBasketIdle;
	[SerializeField]
	private Sprite m_layerBasketMove;
	[SerializeField]
	private CompositionSequence m_animationApplyBone;
	[SerializeField]
	private CompositionSequence m_animationBasketIdle;
	[SerializeField]
	private CompositionSequence m_animationBasketMove;
	[SerializeField]
	private CompositionSequence m_animationCoverOpen;
	[SerializeField]
	private CompositionSequence m_animationCoverWrong;
	[SerializeField]
	private CompositionSequence m_animationGearCoverOpen;
	[SerializeField]
	private CompositionSequence m_animationGearLeverPush;
	[SerializeField]
	private CompositionSequence m_animationGearWrong;
	[SerializeField]
	private CompositionSequence m_animationLeverPush;
	[SerializeField]
	private CompositionSequence m_animationLeverWrong;
	[SerializeField]
	private CompositionSequence m_animationNoteAction;
	[SerializeField]
	private CompositionSequence m_animationResolve;
	[SerializeField]
	private List<Sprite> m_layerDisk;
	[SerializeField]
	private List<Sprite> m_layerBone;
	[SerializeField]
	private List<Sprite> m_layerBoneMissing;
	[SerializeField]
	private UnityEngine.Animator m_animatorFrog;

	/// <summary>
	/// Counts the bones whose done flag is already stored. CheckBoneWinPos sets a bone's flag
	/// before reading this, so the count includes that bone: with bones 0 and 2 done earlier,
	/// finishing bone 1 gives 3 and the tip "14_bone_right_3".
	/// </summary>
	private int boneDoneCount {
		get {
			int result = 0;
			for (int i = 0; i < m_layerBone.Count; i++) {
				if (GameState.Has("14_bone_done_" + i))
					result ++;
			}
			return result;
		}
	}

	/// <summary>
	/// Zones for later stages start hidden and are shown by the stage before them. Animations that
	/// only get Stop stay visible as their resting pose, while StopAndHide ones appear only when a
	/// step shows them.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		// Clicking the bone spot without the item only shows a hint.
		ShowTipOnClick(m_zoneApplyBone, new string[] { "14_no_bone" });
		
		m_zonePushFrog2.Hide();
		m_zonePushLeverFirst.Hide();
		m_zonePushLeverSecond.Hide();

		m_zoneClickLever.cursor = Cursor.Type.HandAnimated;
		m_zoneClickLever.onMouseClick = OnClickLever;

		m_zonePushFrog1.cursor = Cursor.Type.HandAnimated;
		m_zonePushFrog1.onMouseClick = OnPushFrog1Click;

		m_zonePushFrog2.cursor = Cursor.Type.HandAnimated;
		m_zonePushFrog2.onMouseClick = OnPushFrog2Click;

		SetVisible(m_layerBoneMissing, false);
		m_animationApplyBone.StopAndHide();
		m_animationBasketIdle.StopAndHide();
		m_animationBasketMove.Stop();
		m_animationCoverOpen.StopAndHide();
		m_animationCoverWrong.Stop();
		m_animationGearCoverOpen.StopAndHide();
		m_animationGearLeverPush.StopAndHide();
		m_animationGearWrong.Stop();
		m_animationLeverPush.StopAndHide();
		m_animationLeverWrong.Stop();
		m_animationNoteAction.StopAndHide();
		m_animationResolve.Stop();
	}

	public override void Start()
	{
		base.Start();

		// используем кость
		AddApplyToolTask("14_bone", m_zoneApplyBone, (task) => {
			// убираем кость
			m_zoneApplyBone.Hide();
			isNeededVisit = true;

			// показать записку и диск
			if (!task.complete) {
				// On the first time, the note animation waits for the bone animation to finish,
				// and the bone game starts only after that chain.
				GameState.Set("14_bone_applied", true);

				PlaySound("14/14_apply_bone");
				m_animationApplyBone.ShowAndPlay();
				m_animationApplyBone.onFinish = a => {
					m_animationApplyBone.Hide();
					PlaySound("14/14_note_show");
					m_animationNoteAction.ShowAndPlay();

					StartBoneGame();
				};
			} else {
				// In the completed branch the note is shown at once, without the sound or the bone
				// animation.
				m_animationNoteAction.Show(); m_animationNoteAction.Rewind(true);
				StartBoneGame();
			}

		}, Cursor.Type.Apply);

		// два триггера на первой рычаге
		AddTriggerTask(m_zonePushLeverFirst, (task) => {

			// Both lever zones and both frog zones are swapped so that only the active stage's
			// lever and frog react to clicks.
			m_zonePushLeverFirst.Hide();
			m_zonePushFrog1.Hide();
			
			m_animationLeverWrong.Hide();
			m_animationLeverPush.Show();
			
			if (!task.complete) {
				GameState.Set("14_balcony_1_push_lever", true);

				PlaySound("14/14_basket_come_disk");
				m_animationLeverPush.Play();
				m_animationGearLeverPush.Play();
				m_animationBasketMove.Play();
				
				m_animationBasketMove.onFinish = a => {
					m_animationBasketMove.Hide();
					m_animationBasketIdle.ShowAndPlay();
					
					// лягает лягушку
					PlaySound("14/14_frog_jump");
					// Sets the frog's idle parameter 1.25 s into the 2.5 s jump.
					AddTimer(1.25f, t => {
						m_animatorFrog.SetFloat("idle", 1);
					});
					PlayFrogAnimation(m_animatorFrog, "jump", 2.5f, () => {
						// Reparenting to the idle basket makes the frog follow the basket layer
						// from here on.
						m_animatorFrog.transform.parent = m_layerBasketIdle.transform;
						m_zonePushLeverSecond.Show();
						m_zonePushFrog2.Show();
					});
				};

			} else {
				m_animationLeverPush.Rewind(true);
				m_animationGearLeverPush.Rewind(true);
			
				m_animationBasketMove.Hide();
				m_animationBasketIdle.ShowAndPlay();

				// установить лягушку в корзину
				m_animatorFrog.SetFloat("idle", 1);
				m_animatorFrog.transform.parent = m_layerBasketIdle.transform;
				// No jump plays on restore, so the landing x position is set directly.
				m_animatorFrog.transform.localPosition = new Vector3(-342, m_animatorFrog.transform.localPosition.y, m_animatorFrog.transform.localPosition.z);

				m_zonePushLeverSecond.Show();
				m_zonePushFrog2.Show();
			}

		});

		AddTriggerTask(m_zonePushLeverSecond, (task) => {

			m_zonePushLeverSecond.Hide();
			m_zonePushFrog2.Hide();

			m_animationBasketIdle.StopAndHide();
			m_animationBasketMove.Show(); m_animationBasketMove.Rewind(true);
			
			// выход из сцены
			if (!task.complete) {
				GameState.Set("14_balcony_1_basket_done", true);

				// ставит лягушку в корзину
				m_animatorFrog.transform.parent = m_layerBasketMove.transform;
				// The frog moves to the moving basket layer so it travels back with the reversed
				// basket animation.
				m_animatorFrog.transform.localPosition = new Vector3(m_animatorFrog.transform.localPosition.x, m_animatorFrog.transform.localPosition.y, -190);

				// возвращает рычаг
				m_animationLeverPush.Rewind(true).PlayBackwards();
				// The gear and basket reverse 0.5 s after the lever starts returning.
				AddTimer(500.0f / 1000.0f, t => {
					PlaySound("14/14_basket_back");
					m_animationGearLeverPush.PlayBackwards();
					m_animationBasketMove.PlayBackwards();
				});
				
				DisableAt(m_animationBasketMove.duration);

			} else {
				Disable();
			}
		});
	}

	public override void OnLeave()
	{
		// сохранить положение костей перед выходом из виртуальной игры
		SaveBonePos();
		// Bone angles are stored before the base leave logic runs.
		base.OnLeave();
	}

	public override Vector2? GlobalHintCandidate()
	{
		// только когда выложен скелет и не открыта крышка рычага
		if (GameState.Has("14_bone_applied") && !GameState.Has("14_balcony_1_cover_open")) {
			// первая доступная кость
			for (int i = 0; i < m_layerBone.Count; i++) {
				// Correct bones are set to ignore the mouse, so this returns the first bone still
				// needing a turn.
				if (!m_layerBone[i].ignoreMouse)
					return m_layerBone[i].transform.position;
			}
		}
		return base.GlobalHintCandidate();
	}

	public override void OnSkip()
	{
		// Skipping marks only the disk stage done and jumps to its win, which reveals the first
		// lever.
		GameState.Set("14_balcony_1_disk_done", true);
		WinDiskGame();
	}

	// клик по рычагу
	private void OnClickLever(MouseResponder m)
	{
		// The zone stays hidden until the wrong-lever animation finishes, so repeated clicks can't
		// overlap it.
		m_zoneClickLever.Hide();
		m_animationGearWrong.Play();

		if (!GameState.Has("14_balcony_1_cover_open")) {
			m_animationCoverWrong.Play();
			ShowTip("14_lever_bone");

		} else {
			ShowTip("14_lever_disk");
		}

		PlaySound("14/14_lever_wrong");
		m_animationLeverWrong.Play().onFinish = a => m_zoneClickLever.Show();
	}

	private void OnPushFrog1Click(MouseResponder m)
	{
		// Each frog zone is hidden while its animation plays and comes back in the finish
		// callback.
		m_zonePushFrog1.Hide();

		PlaySound("14/14_frog_click");
		PlayFrogAnimation(m_animatorFrog, "click", 8.967f, () => {
			m_zonePushFrog1.Show();
		});

		ShowTip("14_tip_frog_1_first");
	}

	private void OnPushFrog2Click(MouseResponder m)
	{
		m_zonePushFrog2.Hide();
		
		PlaySound("14/14_frog_basket");
		PlayFrogAnimation(m_animatorFrog, "korzina_click", 0.967f, () => {
			m_zonePushFrog2.Show();
		});

		ShowTip("14_tip_frog_1_second");
	}

	// установка костей, задача
	private void StartBoneGame()
	{
		SetVisible(m_layerBoneMissing, true);
		// Saved angles are restored before the check, so a board solved on an earlier visit goes
		// straight to the win.
		SetSavedBonePos();

		if (!CheckBoneWinPos()) {
			foreach (Sprite s in m_layerBone) {
				s.cursor = Cursor.Type.HandAnimated;

				s.onMouseClick = m => {
					Sprite ms = m as Sprite;
					// Each click turns a bone 45 degrees, which gives eight possible orientations.
					ms.transform.eulerAngles += new Vector3(0, 0, 45);
				
					// проиграть звук
					PlaySound("14/14_bone_turn");

					if (CheckBoneWinPos()) {
						// сразу открыть крышку
						WinBoneGame();
					}
				};
			}
		} else {
			WinBoneGame();
		}
	}

	// проверка положения костей
	private bool CheckBoneWinPos()
	{
		int doneCount = 0;

		for (int i = 0; i < m_layerBone.Count; i++) {	
			// Compares the truncated angle with either win angle. For example, with win angles (0,
			// 180), a bone pointing either way counts. Locking a correct bone stops further turns,
			// and every correct bone adds to doneCount, including bones done on earlier checks.
			if ((int)m_layerBone[i].transform.eulerAngles.z == (int)m_winAngles.x || (int)m_layerBone[i].transform.eulerAngles.z == (int)m_winAngles.y) {
				m_layerBone[i].ignoreMouse = true;
				// только единожды
				if (!GameState.Has("14_bone_done_" + i)) {
					GameState.Set("14_bone_done_" + i, true);
					// показать словако о собранной кости
					ShowTip("14_bone_right_" + boneDoneCount);
				}

				doneCount ++;
			}
		}
		return doneCount == m_layerBone.Count;
	}

	// польностью собрали 
	private void WinBoneGame()
	{
		// при первом решении откроется крышка
		if (!GameState.Has("14_balcony_1_cover_open")) {
			// The flag is set at the start, so a later call takes the short branch that hides the
			// cover and note without animation.
			GameState.Set("14_balcony_1_cover_open", true);
			m_zoneClickLever.Hide();

			m_animationGearWrong.StopAndHide();
			m_animationGearCoverOpen.ShowAndPlay().onFinish = a => {
				m_animationGearCoverOpen.Hide();
				m_animationGearWrong.Show();
			};

			// прячет записку
			PlaySound("14/14_note_show");
			m_animationNoteAction.PlayBackwards().onFinish = a => m_animationNoteAction.Hide();
			
			// открывает крышку
			PlaySound("14/14_cover_open_bone");
			m_animationCoverWrong.Hide();
			m_animationCoverOpen.ShowAndPlay().onFinish = a => {
				m_animationCoverOpen.Hide();
				m_zoneClickLever.Show();
				// The disk game only starts once the cover-open animation has finished.
				StartDiskGame();
			};

		} else {
			m_animationCoverWrong.Hide();
			m_animationNoteAction.Hide();
			StartDiskGame();
		}
	}
	
	private void SetSavedBonePos()
	{
		// The key for bone 0 serves as the sign that a full set was saved. The stored value is
		// unboxed as float and truncated to whole degrees.
		if (GameState.Has("14_bone_pos_0")) {
			for (int i = 0; i < m_layerBone.Count; i++) {
				Vector3 v = m_layerBone[i].transform.eulerAngles;
				v.z = (int)(float)GameState.Get("14_bone_pos_" + i);
				m_layerBone[i].transform.eulerAngles = v;
			}
		}
	}
	
	private void SaveBonePos()
	{
		for (int i = 0; i < m_layerBone.Count; i++) {
			// Saves every bone's angle on each leave, even if the bone game has not started.
			GameState.Set("14_bone_pos_" + i, m_layerBone[i].transform.eulerAngles.z);
		}
	}
	
	private void SetVisible(List<Sprite> layers, bool flag)
	{
		foreach (Sprite s in layers) {
			// Hidden layers also ignore the mouse, so invisible bones can't be clicked.
			s.renderer.enabled = flag;
			s.ignoreMouse = !flag;
		}
	}
	
	// диск
	private void StartDiskGame()
	{
		// Set while the disk puzzle is active and cleared again in WinDiskGame.
		isMinigameZoom = true;
		
		if (!GameState.Has("14_balcony_1_disk_done")) {
			// назанчить кликов
			foreach (Sprite go in m_layerDisk) {
				go.cursor = Cursor.Type.HandAnimated;

				// подсветка курсора
				if (go.mouseOver) {
					go.renderer.material.SetFloat("_Shininess", 0.8f);
				}
				
				go.onMouseEnter = m => (m as Sprite).renderer.material.SetFloat("_Shininess", 0.8f);
				go.onMouseLeave = m => (m as Sprite).renderer.material.SetFloat("_Shininess", 0.0f);
				go.onMouseDown = m => {
					Sprite currDisk = m as Sprite;
					currDisk.cursor = Cursor.Type.Hand;
					
					Vector2 start = currDisk.transform.position;
					// Dragging works on pointer angles around the disk centre: each move adds the
					// change to the disk. If the angle goes from 90 to 100, the disk turns +10
					// degrees.
					float oldAngle = GetAngle(start, App.mousePosition2D);
					
					bool playSound = false;
					
					App.TrackMouse(mp => {
						float newAngle = GetAngle(start, mp);
						
						// The looping sound starts on the first frame the angle changes and stops
						// on any frame without movement. Clearing playSound lets it restart.
						if(oldAngle != newAngle) {
							currDisk.transform.eulerAngles += new Vector3(0, 0, newAngle - oldAngle);
							oldAngle = newAngle;
							
							if (!playSound) {
								playSound = true;
								PlaySound("14/14_disk_turn", true);
							}
						} else {
							playSound = false;
							StopSound("14/14_disk_turn");
						}
					}, mp => {
						currDisk.cursor = Cursor.Type.HandAnimated;
						StopSound("14/14_disk_turn");
						
						// если близко к нулю, выравнивает до конца
						if (currDisk.transform.eulerAngles.z > 360 - 10 || currDisk.transform.eulerAngles.z <  10) {
							currDisk.transform.eulerAngles = Vector3.zero;
						}

						if (CheckWinPos()) {
							GameState.Set("14_balcony_1_disk_done", true);
							WinDiskGame();
						}
					});
				};
			}
		} else {
			WinDiskGame();
		}
	}
	
	// проверить положения дисков
	private bool CheckWinPos()
	{
		bool win = true;
		
		for (int i = 0; i < m_layerDisk.Count; i++) {
			if (m_layerDisk[i].transform.eulerAngles.z != 0) {
				win = false;
				break;
			}
		}
		
		return win;
	}
	
	// выиграл
	private void WinDiskGame()
	{
		// Used by both a real win and a skip. It forces every disk to zero and locks them, so the
		// final state is the same either way.
		isMinigameZoom = false;

		foreach (Sprite go in m_layerDisk) {
			go.transform.eulerAngles = Vector3.zero;
			go.ignoreMouse = true;
		}
		m_zoneClickLever.Hide();

		m_animationGearWrong.StopAndHide();
		m_animationGearLeverPush.Show();
		
		// анимация перекладывания шестеренки
		if (!GameState.Has("14_balcony_1_show_resolve")) {
			GameState.Set("14_balcony_1_show_resolve", true);
			ShowTip("14_disk_done");
			
			PlaySound("14/14_resolve_tile");
			// The first lever becomes clickable only after the resolve animation on the first win.
			// On later visits it is shown at once.
			m_animationResolve.Play().onFinish = a => m_zonePushLeverFirst.Show();
		} else {
			m_zonePushLeverFirst.Show();
		}
	}

	private float GetAngle(Vector2 pos, Vector2 mp)
	{
		// Vector2.Angle gives an unsigned 0–180 angle from straight up, so pointers to the right
		// are mirrored to make a 0–360 counterclockwise angle. Pointing right gives 90, then 270;
		// pointing left gives 90. Crossing straight up jumps by about 360, which leaves the disk's
		// orientation unchanged.
		float angle = Vector2.Angle(mp - pos, new Vector2(0, 1));
		if (mp.x > pos.x) {
			angle = 360 - angle;
		}
		return angle;
	}
}
