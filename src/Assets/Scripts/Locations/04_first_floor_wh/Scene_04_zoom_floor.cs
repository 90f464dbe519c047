/*
 * Runs the floor close-up opened from the first floor. Awake hides the pickup zones, big views and
 * glow animations. Start registers a chain of tasks: taking the paper reveals the pink crystal,
 * applying the emblem reveals the note, and taking the note reveals the green crystal and the key.
 * Each callback has a first-time branch (task.complete false) that sets GameState flags and plays
 * postcards or animations, and a restore branch that jumps straight to the end state. When the
 * three pickup tasks are done, the composite task completes and the zoom calls Disable.
 */
using System;
using UnityEngine;

public class Scene_04_zoom_floor : ZoomSceneWide
{
	[SerializeField] private ActiveZone      m_zoneApplyEmblem;
	[SerializeField] private ActiveZone      m_zoneTakeCrystalGreen;
	[SerializeField] private ActiveZone      m_zoneTakeCrystalPink;
	[SerializeField] private ActiveZone      m_zoneTakeKeyFromBroom;
	[SerializeField] private ActiveZone      m_zoneTakeNote;
	[SerializeField] private ActiveZone      m_zoneTakePaper;
	[SerializeField] private Sprite          m_layerCrystalGreen;
	[SerializeField] private Sprite          m_layerCrystalPink;
	[SerializeField] private Sprite          m_layerKeyFromBroom;
	[SerializeField] private Sprite          m_layerNote;
	[SerializeField] private Sprite          m_layerNoteBig;
	[SerializeField] private Sprite          m_layerPaper;
	[SerializeField] private Sprite          m_layerPaperBig;
	[SerializeField] private CompositionSequence m_animationApplyEmblem;
	[SerializeField] private CompositionSequence m_animationCrystalGreenGlow;
	[SerializeField] private CompositionSequence m_animationCrystalLight;
	[SerializeField] private CompositionSequence m_animationCrystalPinkGlow;
	[SerializeField] private CompositionSequence m_animationScolopendra;

	public Scene_04_zoom_floor()
	{
	}

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyEmblem, new string[2] { "04_no_emblem_1", "04_no_emblem_2" });
		m_zoneTakeCrystalGreen.Hide();
		m_zoneTakeCrystalPink.Hide();
		m_zoneTakeKeyFromBroom.Hide();
		m_zoneTakeNote.Hide();
		m_layerNoteBig.Hide();
		// The big note's child GameElements are hidden one by one as well as the layer itself.
		foreach (GameElement obj in m_layerNoteBig.GetObjects<GameElement>(true))
		{
			obj.Hide();
		}
		m_layerPaperBig.Hide();
		m_animationApplyEmblem.Stop();
		m_animationCrystalGreenGlow.StopAndHide();
		m_animationCrystalLight.StopAndHide();
		m_animationCrystalPinkGlow.StopAndHide();
		m_animationScolopendra.Stop();
	}

	public override void Start()
	{
		base.Start();

		// On the first pass, the big paper is shown, and closing it sends the small paper to diary
		// page_13 and starts the pink crystal glow. On restore, the floor paper is removed and the
		// page is added directly.
		AddTriggerTask(m_zoneTakePaper, delegate(Task task)
		{
			m_zoneTakePaper.Hide();
			if (task.complete == false)
			{
				GameState.Set("04_take_paper", true);
				ShowPostCard(m_layerPaperBig, delegate
				{
					FlyToDiary(m_layerPaper, "page_13");
					PlayAnimCrystalGlow(m_animationCrystalPinkGlow, "04_take_crystal_pink");
					m_zoneTakeCrystalPink.Show();
				});
				ShowTip("04_tip_paper");
			}
			else
			{
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;
				Profiles.current.journal.AddPage("page_13");
				PlayAnimCrystalGlow(m_animationCrystalPinkGlow, "04_take_crystal_pink");
				m_zoneTakeCrystalPink.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddApplyToolTask("17_emblem", m_zoneApplyEmblem, delegate(Task task)
		{
			m_zoneApplyEmblem.Hide();
			if (task.complete == false)
			{
				GameState.Set("04_emblem_applied", true);
				PlaySound("04/04_apply_emblem", false);
				m_animationApplyEmblem.Play();
				// onFinish is assigned, replacing any earlier handler, so the emblem animation
				// hands off to the scolopendra animation and then to the note zone.
				m_animationApplyEmblem.onFinish = delegate
				{
					m_animationScolopendra.Play();
					m_animationScolopendra.onFinish = delegate
					{
						m_animationScolopendra.Hide();
					};
					m_zoneTakeNote.Show();
				};
			}
			else
			{
				// Restore path: the emblem animation is rewound, the scolopendra is hidden, and
				// the note zone is offered again.
				m_animationApplyEmblem.Rewind(true);
				m_animationScolopendra.Hide();
				m_zoneTakeNote.Show();
			}
		}, Cursor.Type.Apply, false);
		AddTriggerTask(m_zoneTakeNote, delegate(Task task)
		{
			m_zoneTakeNote.Hide();
			if (task.complete == false)
			{
				GameState.Set("04_take_note", true);
				// After the note postcard closes, the light animation plays once and then starts
				// the green crystal's glow loop.
				ShowPostCard(m_layerNoteBig, delegate
				{
					FlyToDiary(m_layerNote, "page_16");
					m_animationCrystalLight.ShowAndPlay();
					m_animationCrystalLight.onFinish = delegate
					{
						m_animationCrystalLight.Hide();
						PlayAnimCrystalGlow(m_animationCrystalGreenGlow, "04_take_crystal_green");
					};
					m_zoneTakeCrystalGreen.Show();
					m_zoneTakeKeyFromBroom.Show();
				});
			}
			else
			{
				Destroy(m_layerNote.gameObject);
				m_layerNote = null;
				Profiles.current.journal.AddPage("page_16");
				PlayAnimCrystalGlow(m_animationCrystalGreenGlow, "04_take_crystal_green");
				m_zoneTakeCrystalGreen.Show();
				m_zoneTakeKeyFromBroom.Show();
			}
		}, Cursor.Type.HandAnimated);

		// Only the two crystal tasks set flags, which the first-floor scene reads to hide its
		// crystal layers. The key task's callback does nothing.
		MakeCompositeTask("04_zoom_floor_unused", AddFindToolTask("04_key_from_broom", m_layerKeyFromBroom.gameObject, m_zoneTakeKeyFromBroom, delegate(Task task)
		{
		}), AddFindToolTask("17_crystal_green#1", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, delegate(Task task)
		{
			if (task.complete == false)
			{
				GameState.Set("04_take_crystal_green", true);
			}
		}), AddFindToolTask("04_crystal_pink", m_layerCrystalPink.gameObject, m_zoneTakeCrystalPink, delegate(Task task)
		{
			if (task.complete == false)
			{
				GameState.Set("04_take_crystal_pink", true);
			}
		})).onComplete += delegate
		{
			Disable();
		};
	}

	/// <summary>
	/// Waits a random 7 to 12 seconds, then plays the glow once if the state flag is still unset.
	/// On finish it hides the glow and schedules itself again, so the loop ends at the first check
	/// after the crystal is taken. For example, once "04_take_crystal_pink" is set, the pending
	/// timer plays nothing and schedules nothing.
	/// </summary>
	private void PlayAnimCrystalGlow(CompositionSequence animGlow, string state)
	{
		AddTimer(Randomizer.Int(7, 12), delegate
		{
			if (!GameState.Has(state))
			{
				animGlow.ShowAndPlay();
				animGlow.onFinish = delegate
				{
					animGlow.Hide();
					PlayAnimCrystalGlow(animGlow, state);
				};
			}
		});
	}
}
