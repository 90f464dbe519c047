/*
 * Shows a zoom where applying "133_circle" starts a rotation puzzle. Each sprite in m_layerCircle
 * is dragged around its own centre, and the puzzle is won when every ring's z angle is exactly 0.
 * SavePos stores the angles under "135_circle_pos_<index>" on leave, and StartGame restores them,
 * so progress survives leaving the zoom. Winning sets "135_tent_open" and disables the zoom.
 * OnSkip zeroes every ring and wins directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_135_zoom_anchor : ZoomSceneTall {
	// Prefabs
	[SerializeField] private ActiveZone m_zoneApplyCircle;
	[SerializeField] private List<Sprite> m_layerCircle;
	[SerializeField] private Sprite m_layerCircleMissing;
	[SerializeField] private CompositionSequence m_animationApplyCircle;
	[SerializeField] private CompositionSequence m_animationTentOpen;

	// Methods: public
	override public void Awake() {
		base.Awake();

		ShowTipOnClick(m_zoneApplyCircle, "135_no_circle");
		// The missing-circle layer is faded by opacity instead of being hidden. The apply callback
		// sets it back to 1.
		m_layerCircleMissing.opacity = 0;
		m_animationApplyCircle.StopAndHide();
		// Only stopped, not hidden, unlike the apply animation. IfWin plays it on the first win.
		m_animationTentOpen.Stop();
	}

	override public void Start() {
		base.Start();

		AddApplyToolTask("133_circle", m_zoneApplyCircle, task => {
			m_zoneApplyCircle.Hide();
			m_layerCircleMissing.opacity = 1f;
			// isMinigameZoom stays true while the rings are interactive. IfWin clears it.
			isMinigameZoom = true;
			if (!task.complete) {
				GameState.Set("135_circle_applied", true);
				PlaySound("135/135_apply_circle");
				m_animationApplyCircle.ShowAndPlay();
				m_animationApplyCircle.onFinish = (a) => {
					m_animationApplyCircle.Hide();
					StartGame();
					ShowTip("135_after_apply_circle");
				};
			} else {
				StartGame();
			}
		}, Cursor.Type.Apply, false);
	}

	override public void OnLeave() {
		SavePos();
		base.OnLeave();
	}

	override public void OnSkip() {
		for (int num = 0; num < m_layerCircle.Count; num++) {
			m_layerCircle[num].transform.eulerAngles = Vector3.zero;
		}
		IfWin();
	}

	// Methods: private
	private void StartGame() {
		// Only the key for index 0 is tested as a marker, since SavePos always writes every index
		// together.
		if (GameState.Has("135_circle_pos_0")) {
			for (int num = 0; num < m_layerCircle.Count; num++) {
				float num2 = (float)GameState.Get("135_circle_pos_" + num);
				m_layerCircle[num].transform.eulerAngles = new Vector3(0f, 0f, num2);
			}
		}

		// If the restored angles already solve the puzzle, it is won at once and no drag handlers
		// are attached.
		if (!CheckWinPos()) {
			foreach (Sprite sprite in m_layerCircle) {
				sprite.cursor = Cursor.Type.HandAnimated;
				sprite.onMouseEnter = ShowLight;
				sprite.onMouseLeave = HideLight;
				sprite.onMouseDown = OnCircleDown;
			}
		} else {
			IfWin();
		}
	}

	private void SavePos() {
		for (int num = 0; num < m_layerCircle.Count; num++) {
			GameState.Set("135_circle_pos_" + num, m_layerCircle[num].transform.eulerAngles.z);
		}
	}

	private void ShowLight(MouseResponder m) {
		((Sprite)m).renderer.material.SetFloat("_Shininess", 0.8f);
	}

	private void HideLight(MouseResponder m) {
		((Sprite)m).renderer.material.SetFloat("_Shininess", 0f);
	}

	/// <summary>
	/// The mouse angle around the ring's centre is recorded on press. Each move rotates the ring by
	/// the change in that angle, so the ring follows the cursor: moving from 90 to 100 degrees adds
	/// 10. The turn sound starts on the first change and stops on any update with no change.
	/// </summary>
	private void OnCircleDown(MouseResponder m) {
		App.OverrideCursor(Cursor.Type.Hand);
		Sprite target = m as Sprite;
		Vector2 start = target.transform.position;
		float oldAngle = GetAngle(start, App.mousePosition2D);
		bool playSound = false;
		App.TrackMouse(delegate(Vector2 mp) {
			float angle = GetAngle(start, mp);
			if (oldAngle != angle) {
				target.transform.eulerAngles += new Vector3(0f, 0f, angle - oldAngle);
				oldAngle = angle;
				if (!playSound) {
					playSound = true;
					PlaySound("135/135_circle_turn", true);
				}
			} else {
				playSound = false;
				StopSound("135/135_circle_turn");
			}
		}, delegate {
			App.OverrideCursor();
			StopSound("135/135_circle_turn");
			// eulerAngles.z reads back in [0, 360), so a release within 20 degrees of zero snaps
			// to exactly 0. For example, 15 or 345 snaps to 0, but 25 does not. Without this snap,
			// the exact comparison in CheckWinPos could hardly be met by dragging.
			if (target.transform.eulerAngles.z < 20f || target.transform.eulerAngles.z > 340f) {
				target.transform.eulerAngles = Vector3.zero;
			}
			if (CheckWinPos()) {
				IfWin();
			}
		});
	}

	private bool CheckWinPos() {
		bool result = true;
		for (int num = 0; num < m_layerCircle.Count; num++) {
			if (m_layerCircle[num].transform.eulerAngles.z != 0f) {
				result = false;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Rings stop taking input. The first win records the flag, plays the tent animation and
	/// disables the zoom after the animation's duration. Later wins disable it at once.
	/// </summary>
	private void IfWin() {
		isMinigameZoom = false;
		foreach (Sprite sprite in m_layerCircle) {
			sprite.ignoreMouse = true;
		}
		if (!GameState.Has("135_tent_open")) {
			GameState.Set("135_tent_open", true);
			PlaySound("135/135_tent_open");
			m_animationTentOpen.Play();
			DisableAt(m_animationTentOpen.duration);
		} else {
			Disable();
		}
	}

	/// <summary>
	/// Vector2.Angle returns an unsigned 0 to 180 angle from straight up. Points right of centre
	/// are mapped to 360 minus that angle, giving 0 to 360 counterclockwise from up. For example, a
	/// cursor directly right gives 270 and directly left gives 90.
	/// </summary>
	private float GetAngle(Vector2 pos, Vector2 mp) {
		float num = Vector2.Angle(mp - pos, new Vector2(0f, 1f));
		if (mp.x > pos.x) {
			num = 360f - num;
		}
		return num;
	}
}
