using UnityEngine;

/// <summary>
/// Handles the dog picture zoom as a chain of tasks. Taking the note files page 8 in the journal
/// and reveals the bone. Applying the dog medal opens the lock and the picture and then reveals the
/// lenses. Taking the lenses disables the zoom. Each callback has two branches: the first time
/// (task.complete false), it sets flags and plays sound and animation; for a task that is already
/// done, it jumps straight to the end state.
/// </summary>
public class Scene_14_zoom_picture_dogs : ZoomSceneWide
{
	// -------------------------------------------
	// Inspector

	[SerializeField] ActiveZone m_zoneApplyDogMedal       = null;
	[SerializeField] ActiveZone m_zoneTakeBone            = null;
	[SerializeField] ActiveZone m_zoneTakeLenses          = null;
	[SerializeField] ActiveZone m_zoneTakeNote            = null;
	[SerializeField] ActiveZone m_zoneTipPicture          = null;

	[SerializeField] Sprite m_layerBone                   = null;
	[SerializeField] Sprite m_layerLenses                 = null;
	[SerializeField] Sprite m_layerNote                   = null;
	[SerializeField] Sprite m_layerNoteBig                = null;

	[SerializeField] CompositionSequence m_animationLockOpen    = null;
	[SerializeField] CompositionSequence m_animationPictureOpen = null;

	[SerializeField] System.Collections.Generic.List<CompositionSequence> m_animRandom = null;

	public override void Awake()
	{
		base.Awake();

		// The tip key is chosen once, at Awake, from whether "16_take_dog_medal" is set.
		ShowTipOnClick (m_zoneApplyDogMedal, GameState.Has ("16_take_dog_medal") ? "14_have_dog_medal" : "14_no_dog_medal");
		ShowTipOnClick (m_zoneTipPicture, "14_tip_picture_dogs");

		// The bone and lenses zones stay hidden until the task before each one reveals them.
		m_zoneTakeBone.Hide ();
		m_zoneTakeLenses.Hide ();
		m_layerNoteBig.Hide ();

		m_animationLockOpen.Stop ();
		m_animationPictureOpen.Stop ();

		PlayRandomAnimations (m_animRandom);
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask (m_zoneTakeNote, new System.Action<Task> ((Task task) => {
			m_zoneTakeNote.Hide ();

			if (!task.complete) {
				GameState.Set ("14_take_note", true);

				ShowTip ("14_note_dog");
				ShowPostCard (m_layerNoteBig, () => {
					FlyToDiary (m_layerNote, "page_8");
					m_zoneTakeBone.Show ();
				});
			} else {
				// On replay, the small note sprite is destroyed and page 8 is added directly
				// instead of flying to the diary. The field is nulled so the destroyed sprite is
				// not used again.
				Destroy (m_layerNote.gameObject);

				m_layerNote = null;

				Profiles.current.journal.AddPage( "page_8" );
				m_zoneTakeBone.Show ();
			}
		}), Cursor.Type.HandAnimated);
		AddFindToolTask ("14_bone", m_layerBone.gameObject, m_zoneTakeBone, new System.Action<Task> ((Task task) => {
			if (!task.complete) {
				GameState.Set ("14_take_bone", true);
			}
		}));
		AddApplyToolTask ("16_dog_medal", m_zoneApplyDogMedal, new System.Action<Task> ((Task task) => {
			m_zoneApplyDogMedal.Hide ();
			m_zoneTipPicture.Hide ();

			if (!task.complete) {
				GameState.Set ("14_dog_medal_applied", true);
				// isNeededVisit stays true only while the picture-open animation runs, and it is
				// cleared in that animation's onFinish.
				isNeededVisit = true;

				PlaySound ("14/14_apply_dog_medal", false);

				m_animationLockOpen.Play ();
				m_animationPictureOpen.Play ();

				m_animationPictureOpen.onFinish = new System.Action<CompositionSequence>((CompositionSequence a) => {
					isNeededVisit = false;
					m_zoneTakeLenses.Show ();
				});
			} else {
				// On replay, both animations are rewound instead of played, and the lenses are
				// shown at once.
				m_animationLockOpen.Rewind (true);
				m_animationPictureOpen.Rewind (true);

				m_zoneTakeLenses.Show ();
			}
		}), Cursor.Type.Apply);
		AddFindToolTask ("14_lenses", m_layerLenses.gameObject, m_zoneTakeLenses, new System.Action<Task> ((Task task) => {
			// Both branches disable the zoom, so taking the lenses always ends it.
			if (task.complete) {
				Disable ();
			} else {
				Disable ();
			}
		}));
	}
}
