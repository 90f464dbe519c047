/*
 * Runs the dog close-up. Applying the fork sets 01_push_dog, plays the push animation and opens
 * the collar zone. Taking the collar sets 01_take_collar and disables the zoom, and the prison
 * scene reads both flags when the zoom closes. A glow loops until the dog is pushed, and the
 * caterpillar replays at random delays.
 */
using UnityEngine;

public class Scene_01_zoom_dog : ZoomSceneBig {
	[SerializeField] ActiveZone m_zoneApplyFork;
	[SerializeField] ActiveZone m_zoneTakeCollar;
	[SerializeField] Sprite m_layerCollar;
	[SerializeField] CompositionSequence m_animationApplyFork;
	[SerializeField] CompositionSequence m_animationGlowLight;
	[SerializeField] CompositionSequence m_animationCaterpillar;

	public override void Awake() {
		base.Awake();
		ShowTipOnClick(m_zoneApplyFork, "01_no_fork");
		m_zoneTakeCollar.Hide();
		m_animationApplyFork.Stop();
		m_animationGlowLight.StopAndHide();
		// Starts the glow loop and the caterpillar cycle; subscribing RandomAnimation to onFinish
		// makes each finish schedule the next play.
		RandomGlow();
		m_animationCaterpillar.onFinish += RandomAnimation;
		RandomAnimation(m_animationCaterpillar);
	}

	public override void Start() {
		base.Start();
		AddApplyToolTask("01_fork", m_zoneApplyFork, task => {
			m_zoneApplyFork.Hide();
			if (!task.complete) {
				GameState.Set("01_push_dog", true);
				m_animationGlowLight.StopAndHide();
				PlaySound("01/01_apply_fork", false);
				m_animationApplyFork.Play();
				m_animationApplyFork.onFinish = a => {
					m_zoneTakeCollar.Show();
					ShowTip("01_after_push_dog");
				};
			} else {
				m_animationApplyFork.Rewind(true);
				m_zoneTakeCollar.Show();
			}
		}, Cursor.Type.Apply, false);
		// Both branches disable the zoom; only a fresh take sets the flag that the prison scene
		// reads.
		AddFindToolTask("01_collar", m_layerCollar.gameObject, m_zoneTakeCollar, task => {
			if (!task.complete) {
				GameState.Set("01_take_collar", true);
				Disable();
			} else {
				Disable();
			}
		});
	}

	public override void OnWrongTool(ApplyToolTask task) {
		if (task.trigger == m_zoneApplyFork && GenericPanel<InventoryPanel>.instance.activeTool.name == "01_spoon") {
			ShowTip("01_wrong_spoon");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		} else base.OnWrongTool(task);
	}

	/// <summary>
	/// Each pass hides the glow when it finishes and waits 2–4 seconds before calling itself again;
	/// once 01_push_dog is set the check fails and the loop ends.
	/// </summary>
	void RandomGlow() {
		if (!GameState.Has("01_push_dog")) {
			m_animationGlowLight.ShowAndPlay();
			m_animationGlowLight.onFinish = a => {
				m_animationGlowLight.Hide();
				AddTimer(Randomizer.Int(2, 4), t => {
					RandomGlow();
				});
			};
		}
	}

	/// <summary>
	/// Uses PlayAt with a random 10–20 value, so successive caterpillar plays are spread out.
	/// </summary>
	void RandomAnimation(CompositionSequence seq) {
		seq.PlayAt(Randomizer.Float(10f, 20f));
	}
}
