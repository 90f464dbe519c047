/*
 * Handles the pipeline close-up. Taking the rope and taking the dented handwheel are find-tool
 * tasks; the dented handwheel only reveals the apply zone, which accepts the 22_handwheel tool,
 * and applying that reveals a push trigger. Pushing sets 27_push_handwheel, which the boat scene
 * reads to choose its sail animation. Once the rope is taken and the handwheel pushed,
 * DisableIfNeeded disables the scene, delayed by the smoke cover's duration when the push happens
 * now.
 */
using UnityEngine;

public class Scene_27_zoom_pipeline : ZoomSceneWide {

	[SerializeField] private ActiveZone m_zoneApplyHandwheel;
	[SerializeField] private ActiveZone m_zonePushHandwheel;
	[SerializeField] private ActiveZone m_zoneTakeDentedHandwheel;
	[SerializeField] private ActiveZone m_zoneTakeRope;

	[SerializeField] private Sprite m_layerDentedHandwheel;
	[SerializeField] private Sprite m_layerRope;

	[SerializeField] private CompositionSequence m_animationApplyHandwheel;
	[SerializeField] private CompositionSequence m_animationArrowEnd;
	[SerializeField] private CompositionSequence m_animationArrowStart;
	[SerializeField] private CompositionSequence m_animationArrowTurn;
	[SerializeField] private CompositionSequence m_animationPushHandwheel;
	[SerializeField] private CompositionSequence m_animationSmoke;
	[SerializeField] private CompositionSequence m_animationSmokeCover;


	public override void Awake() {
		base.Awake();

		ShowTipOnClick(m_zoneApplyHandwheel, "27_no_handwheel_1", "27_no_handwheel_2");

		m_zoneApplyHandwheel.Hide();
		m_zonePushHandwheel.Hide();

		m_animationApplyHandwheel.StopAndHide();
		m_animationArrowEnd.StopAndHide();
		m_animationArrowTurn.StopAndHide();
		m_animationPushHandwheel.StopAndHide();
		m_animationSmokeCover.StopAndHide();
	}

	public override void Start() {
		base.Start();

		// Both branches call DisableIfNeeded, so a reload with both flags set disables the scene.
		// The flag itself is written only on the fresh take.
		AddFindToolTask("27_rope", m_layerRope.gameObject, m_zoneTakeRope, (task) => {
			if (!task.complete) {
				GameState.Set("27_take_rope", true);
				DisableIfNeeded();
			}
			else {
				DisableIfNeeded();
			}
		});
		// The apply zone is shown on both the fresh take and the restore, so it reappears after a
		// reload.
		AddFindToolTask("27_dented_handwheel", m_layerDentedHandwheel.gameObject, m_zoneTakeDentedHandwheel, (task) => {
			m_zoneApplyHandwheel.Show();
			if (!task.complete) {
				GameState.Set("27_take_dented_handwheel", true);
			}
		});

		AddApplyToolTask("22_handwheel", m_zoneApplyHandwheel, (task) => {
			m_zoneApplyHandwheel.Hide();
			if (!task.complete) {
				GameState.Set("27_handwheel_applied", true);
				PlaySound("27/27_apply_handwheel", false);
				m_animationApplyHandwheel.ShowAndPlay();
				m_animationApplyHandwheel.onFinish = (a) => {
					m_animationApplyHandwheel.Hide();
					m_animationPushHandwheel.Show();
					m_zonePushHandwheel.Show();
					ShowTip("27_after_apply_handwheel");
				};
			}
			else {
				m_animationPushHandwheel.Show();
				m_zonePushHandwheel.Show();
			}
		}, Cursor.Type.Apply);

		AddTriggerTask(m_zonePushHandwheel, (task) => {
			m_zonePushHandwheel.Hide();
			// On both paths, arrow start and smoke are stopped and the smoke cover is shown before
			// branching.
			m_animationArrowStart.StopAndHide();
			m_animationSmoke.StopAndHide();
			m_animationSmokeCover.Show();
			if (!task.complete) {
				GameState.Set("27_push_handwheel", true);
				m_animationArrowTurn.ShowAndPlay();
				// Arrow turn hands off to arrow end when it finishes.
				m_animationArrowTurn.onFinish = (a) => {
					m_animationArrowTurn.Hide();
					m_animationArrowEnd.ShowAndPlay();
				};
				PlaySound("27/27_push_handwheel", false);
				m_animationPushHandwheel.Play();
				m_animationSmokeCover.Play();
				// Disabling waits for the smoke cover's duration so it can play out; the restore
				// path disables at once.
				DisableIfNeeded(m_animationSmokeCover.duration);
			}
			else {
				m_animationArrowEnd.ShowAndPlay();
				m_animationPushHandwheel.Rewind(true);
				m_animationSmokeCover.Rewind(true);
				DisableIfNeeded();
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <summary>
	/// Applying the dented handwheel to the handwheel zone gets its own tip, and the tool is
	/// dropped instead of getting the base wrong-tool response.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		string name = GenericPanel<InventoryPanel>.instance.activeTool.name;
		if ((task.trigger == m_zoneApplyHandwheel) && (name == "27_dented_handwheel")) {
			ShowTip("27_wrong_apply_dented_handwheel");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		}
		else {
			base.OnWrongTool(task);
		}
	}

	/// <summary>
	/// Does nothing until both 27_take_rope and 27_push_handwheel are set. A positive time such as
	/// 1.5 defers the disable through DisableAt, while the default 0 disables immediately.
	/// </summary>
	private void DisableIfNeeded(float time = 0) {
		if (GameState.Has("27_take_rope") && GameState.Has("27_push_handwheel")) {
			if (time > 0) {
				DisableAt(time);
			}
			else {
				Disable();
			}
		}
	}

}
