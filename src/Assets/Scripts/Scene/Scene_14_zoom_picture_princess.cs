using UnityEngine;

/// <summary>
/// Handles the princess picture zoom. The sun can be taken on its own. The other steps run in
/// order: applying the key crown plays its animation and then shows the picture and the lock zone.
/// Pushing the lock opens the picture and reveals the note. Taking the note files page 9 and
/// reveals the frame. Taking the frame disables the zoom. Each callback either plays the first-time
/// effects and sets flags, or, when the task is already complete, jumps straight to the same end
/// state.
/// </summary>
public class Scene_14_zoom_picture_princess : ZoomSceneTall
{
	// -------------------------------------------
	// Inspector

	[SerializeField] ActiveZone m_zoneApplyKeyCrown = null;
	[SerializeField] ActiveZone m_zonePushLock      = null;
	[SerializeField] ActiveZone m_zoneTakeFrame     = null;
	[SerializeField] ActiveZone m_zoneTakeNote      = null;
	[SerializeField] ActiveZone m_zoneTakeSun       = null;
	[SerializeField] ActiveZone m_zoneTipPicture    = null;

	[SerializeField] Sprite m_layerFrame            = null;
	[SerializeField] Sprite m_layerNote             = null;
	[SerializeField] Sprite m_layerNoteBig          = null;
	[SerializeField] Sprite m_layerSun              = null;

	[SerializeField] CompositionSequence m_animationApplyKeyCrown    = null;
	[SerializeField] CompositionSequence m_animationPictureOpen      = null;

	public override void Awake()
	{
		base.Awake();

		// This tip key is fixed, unlike the dog picture's tip, which depends on state.
		ShowTipOnClick (m_zoneApplyKeyCrown, "14_no_key_crown");
		ShowTipOnClick (m_zoneTipPicture, "14_tip_picture_princess");

		// The lock, frame and note zones are hidden because each one is revealed by the step
		// before it.
		m_zonePushLock.Hide ();
		m_zoneTakeFrame.Hide ();
		m_zoneTakeNote.Hide ();
		m_layerNoteBig.Hide ();

		m_animationApplyKeyCrown.Stop ();
		// The picture animation starts hidden and is shown only after the crown animation ends.
		m_animationPictureOpen.StopAndHide ();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask ("14_sun", m_layerSun.gameObject, m_zoneTakeSun, new System.Action<Task> ((Task task) => {
			if (!task.complete) {
				GameState.Set ("14_take_sun", true);
			}
		}));
		AddApplyToolTask ("14_key_crown", m_zoneApplyKeyCrown, new System.Action<Task> ((Task task) => {
			m_zoneApplyKeyCrown.Hide ();

			if (!task.complete) {
				GameState.Set ("14_key_crown_applied", true);

				PlaySound ("14/14_apply_key_crown", false);

				m_animationApplyKeyCrown.Play ();
				// When the crown animation ends, it is swapped for the picture, and the lock
				// becomes clickable.
				m_animationApplyKeyCrown.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_animationApplyKeyCrown.Hide ();
					m_animationPictureOpen.Show ();

					m_zonePushLock.Show ();
				});
			} else {
				// On replay, the crown step skips its animation and reaches the same state at
				// once.
				m_animationApplyKeyCrown.Hide ();
				m_animationPictureOpen.Show ();

				m_zonePushLock.Show ();
			}
		}), Cursor.Type.Apply);
		AddTriggerTask (m_zonePushLock, new System.Action<Task> ((Task task) => {
			m_zonePushLock.Hide ();

			m_zoneTipPicture.Hide ();

			if (!task.complete) {
				GameState.Set ("14_open_picture_princess", true);

				PlaySound ("14/14_push_lock", false);

				m_animationPictureOpen.Play ();
				m_animationPictureOpen.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					m_zoneTakeNote.Show ();
				});
			} else {
				// On replay, the picture is rewound instead of played, and the note is shown at
				// once.
				m_animationPictureOpen.Rewind (true);
				m_zoneTakeNote.Show ();
			}
		}), Cursor.Type.HandAnimated);

		AddTriggerTask (m_zoneTakeNote, new System.Action<Task> ((Task task) => {
			m_zoneTakeNote.Hide ();

			// Unlike the dog note, this branch sets no GameState flag itself.
			if (!task.complete) {
				ShowTip ("14_note_princess");
				ShowPostCard (m_layerNoteBig, () => {
					FlyToDiary (m_layerNote, "page_9");
					m_zoneTakeFrame.Show ();
				});
			} else {
				// The small note sprite is destroyed and page 9 is added directly, and the field
				// is nulled so it is not used again.
				Destroy (m_layerNote.gameObject);

				m_layerNote = null;

				Profiles.current.journal.AddPage( "page_9" );

				m_zoneTakeFrame.Show ();
			}
		}), Cursor.Type.HandAnimated);
		AddFindToolTask ("14_frame", m_layerFrame.gameObject, m_zoneTakeFrame, new System.Action<Task> ((Task task) => {
			// Both branches disable the zoom, so taking the frame always ends it.
			if (task.complete) {
				Disable ();
			} else {
				Disable ();
			}
		}));
	}
}
