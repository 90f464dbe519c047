/*
 * Witch mirror zoom, where the note must be taken before the crystal. Awake hides the crystal
 * zone, the second witch tip and the big note, and only the note handler shows the crystal zone.
 * Each trigger either plays the full sequence or, when its task reports complete, sets up the end
 * state directly.
 */
using UnityEngine;


public class Scene_07_zoom_mirror_witch : QuestScene
{
	[SerializeField] private ActiveZone m_zoneTakeCrystal;
	[SerializeField] private ActiveZone m_zoneTakeNote;
	[SerializeField] private ActiveZone m_zoneTipWitchFirst;
	[SerializeField] private ActiveZone m_zoneTipWitchSecond;
	[SerializeField] private Sprite m_layerNoteBig;
	[SerializeField] private Sprite m_layerNote;
	[SerializeField] private CompositionSequence m_animationTakeCrystal;
	[SerializeField] private CompositionSequence m_animationTakeNote;

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "07_mirror_wh";

		PlayMusic("vedma_tango");
		AudioSystem.PlayInternoise("07/07_idle");
		
		CreateLevelLink("portal_back", "07_mirror_wh", Cursor.Type.MoveDown);

		ShowTipOnClick(m_zoneTipWitchFirst, "07_tip_witch_first_1", "07_tip_witch_first_2");
		ShowTipOnClick(m_zoneTipWitchSecond, "07_tip_witch_second_1", "07_tip_witch_second_2");

		m_zoneTakeCrystal.Hide();
		m_zoneTipWitchSecond.Hide();
		
		// Hides the big note layer and each of its child elements, so none of it is visible before
		// the note is taken.
		m_layerNoteBig.Hide();
		foreach (var go in m_layerNoteBig.GetObjects<GameElement>(true))
			go.Hide();
		
		m_animationTakeCrystal.Stop();
		m_animationTakeNote.Stop();
	}

	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTakeNote, task =>
		{
			m_zoneTakeNote.Hide();
			
			// On a fresh take, the sound and animation play, then the tip and the postcard. Only
			// after the postcard closes does the note fly to diary page_4 and the crystal zone
			// appear.
			if (!task.complete)
			{
				PlaySound("07/07_mirror_witch_take", false);
				m_animationTakeNote.Play();
				m_animationTakeNote.onFinish = a =>
					{
						ShowTip("07_after_note");
					
						ShowPostCard(m_layerNoteBig, () =>
						                             {
						                             	FlyToDiary(m_layerNote, "page_4");
						                             	m_animationTakeNote.Hide();
						                             	m_zoneTakeCrystal.Show();
						                             });	
					};
			}
			else
			{
				// On the complete path, the small note is destroyed and page_4 is added straight
				// to the journal, skipping the fly-to-diary step.
				Destroy(m_layerNote.gameObject);
				m_layerNote = null;
				m_animationTakeNote.Hide();
				m_zoneTakeCrystal.Show();
				Profiles.current.journal.AddPage("page_4");
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTakeCrystal, task =>
		{
			m_zoneTakeCrystal.Hide();
			// Taking the crystal swaps the first witch tip zone for the second.
			m_zoneTipWitchFirst.Hide();
			m_zoneTipWitchSecond.Show();

			if (!task.complete)
			{
				PlaySound("07/07_mirror_witch_take", false);
				m_animationTakeCrystal.Play();
				m_animationTakeCrystal.onFinish = a =>
					{
						m_animationTakeCrystal.Hide();
						ToolFoundScreen.Show(Tools.Add("07_crystal_blue"), tfs => InventoryPanel.Reload(true));
					};
			}
			else
			{
				m_animationTakeCrystal.Hide();
				
				// Tools.Have keeps the crystal from being added a second time when it is already
				// held.
				if (!Tools.Have("07_crystal_blue"))
					ToolFoundScreen.Show(Tools.Add("07_crystal_blue"), tfs => InventoryPanel.Reload(true));
			}
		}, Cursor.Type.HandAnimated);
	}
}
