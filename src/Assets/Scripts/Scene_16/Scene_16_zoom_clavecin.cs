/*
 * Runs a harpsichord puzzle in which opening the cover and applying notes together start a
 * key-sequence minigame, and solving it reveals a paper page and then a crystal. Awake hides every
 * later-stage element. Start chains tasks: the cover reveals the cat figure, the rope and the
 * locked keys; the cat reveals the rope zone; the win reveals the paper; the paper reveals the
 * crystal. m_currentKey counts correct presses and is shared by the key click handlers and the win
 * logic. The "16_clavecin_show_crystal" flag records a solved puzzle, so StartGame and IfWin go
 * straight to the solved state.
 */
using System.Collections.Generic;
using UnityEngine;
public class Scene_16_zoom_clavecin : ZoomSceneBig
{
	[SerializeField]
	private ActiveZone m_zoneApplyNotes;
	[SerializeField]
	private ActiveZone m_zoneCoverOpen;
	[SerializeField]
	private ActiveZone m_zoneTakeCrystal;
	[SerializeField]
	private ActiveZone m_zoneTakePaper;
	[SerializeField]
	private ActiveZone m_zoneTakePreciousCat;
	[SerializeField]
	private ActiveZone m_zoneTakeRope;
	[SerializeField]
	private ActiveZone m_zoneTipNotes;
	[SerializeField]
	private Sprite m_layerCoverOpen;
	[SerializeField]
	private Sprite m_layerCrystal;
	[SerializeField]
	private Sprite m_layerNotes;
	[SerializeField]
	private Sprite m_layerPaper;
	[SerializeField]
	private Sprite m_layerPaperBig;
	[SerializeField]
	private Sprite m_layerPreciousCat;
	[SerializeField]
	private Sprite m_layerRope;
	[SerializeField]
	private CompositionSequence m_animationRight;
	[SerializeField]
	private CompositionSequence m_animationWrong;
	[SerializeField]
	private List<CompositionSequence> m_animRandom;
	[SerializeField]
	private List<Button> m_layerKey;
	[SerializeField]
	private List<Sprite> m_layerLight;
	[SerializeField]
	private List<int> m_rightKeyOrder;
	/// <summary>
	/// Position in m_rightKeyOrder of the next expected key, which is also the number of lights
	/// currently lit.
	/// </summary>
	private int m_currentKey;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyNotes, "16_no_notes");
		ShowTipOnClick(m_zoneTipNotes, "16_after_apply_notes");
		m_zoneTakeCrystal.Hide();
		m_zoneTakePaper.Hide();
		m_zoneTakePreciousCat.Hide();
		m_zoneTakeRope.Hide();
		m_zoneTipNotes.Hide();
		m_layerCoverOpen.Hide();
		m_layerNotes.Hide();
		m_layerPaperBig.Hide();
		m_layerPreciousCat.Hide();
		m_layerRope.Hide();
		m_animationRight.Stop();
		m_animationWrong.StopAndHide();
		foreach (Button item in m_layerKey)
		{
			item.Hide();
		}
		HideLight();
		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();
		// The composite task completes only when both the cover trigger and the notes application
		// have completed, and only then does StartGame run.
		MakeCompositeTask("16_clavecin_start_game", AddTriggerTask(m_zoneCoverOpen, delegate(Task task)
		{
			m_zoneCoverOpen.Hide();
			m_zoneTakePreciousCat.Show();
			m_layerCoverOpen.Show();
			foreach (Button item in m_layerKey)
			{
				item.Show();
				item.Disable();
				// Until the notes are applied, the keys stay disabled and a click on one shows a
				// hint; StartGame later clears this handler.
				item.onDisabledClick = delegate
				{
					ShowTip("16_key_no_notes");
				};
			}
			m_layerPreciousCat.Show();
			m_layerRope.Show();
			if (!task.complete)
			{
				GameState.Set("16_open_clavecin", true);
				PlaySound("16/16_cover_open");
				ShowTip("16_after_cover_open");
			}
		}, Cursor.Type.HandAnimated), AddApplyToolTask("16_notes", m_zoneApplyNotes, delegate(Task task)
		{
			m_zoneApplyNotes.Hide();
			m_zoneTipNotes.Show();
			m_layerNotes.Show();
			if (!task.complete)
			{
				GameState.Set("16_notes_applied", true);
				PlaySound("16/16_apply_notes");
				ShowTip("16_after_apply_notes");
			}
		})).onComplete += delegate
		{
			StartGame();
		};
		AddFindToolTask("16_precious_cat", m_layerPreciousCat.gameObject, m_zoneTakePreciousCat, delegate(Task task)
		{
			m_zoneTakeRope.Show();
		});
		AddFindToolTask("16_rope", m_layerRope.gameObject, m_zoneTakeRope, delegate(Task task)
		{
		});
		AddTriggerTask(m_zoneTakePaper, delegate(Task task)
		{
			m_zoneTakePaper.Hide();
			if (!task.complete)
			{
				// The large paper is shown first; after it closes, the small paper flies to the
				// journal as page_10 and the crystal zone appears. The complete branch instead
				// adds the page directly and destroys the small layer.
				ShowPostCard(m_layerPaperBig, delegate
				{
					FlyToDiary(m_layerPaper, "page_10");
					m_zoneTakeCrystal.Show();
				});
				ShowTip("16_tip_paper");
			}
			else
			{
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;
				Profiles.current.journal.AddPage("page_10");
				m_zoneTakeCrystal.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("16_crystal", m_layerCrystal.gameObject, m_zoneTakeCrystal, delegate(Task task)
		{
			if (!task.complete)
			{
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}

	/// <summary>
	/// Skipping takes the same win path as solving, including setting the solved flag.
	/// </summary>
	public override void OnSkip()
	{
		IfWin();
	}

	private void StartGame()
	{
		isMinigameZoom = true;
		// Once the puzzle is solved, the keys are not rearmed and the solved state is shown at
		// once.
		if (!GameState.Has("16_clavecin_show_crystal"))
		{
			foreach (Button item in m_layerKey)
			{
				item.onDisabledClick = null;
				item.Enable();
				item.cursor = Cursor.Type.HandAnimated;
				item.onMouseClick = delegate(MouseResponder m)
				{
					// A key's position in m_layerKey is its number, used both for its sound and
					// for comparison with the expected entry. Example with m_rightKeyOrder
					// [3,1,...]: pressing key 3 first lights m_layerLight[0] and advances
					// m_currentKey to 1. Pressing any other key resets progress and hides all
					// lights.
					int num = m_layerKey.IndexOf(m as Button);
					PlaySound("16/16_key_" + num);
					if (num == m_rightKeyOrder[m_currentKey])
					{
						m_layerLight[m_currentKey].Show();
						m_currentKey++;
						// The win is declared when the count of correct presses reaches the number
						// of keys.
						if (m_currentKey == m_layerKey.Count)
						{
							IfWin();
						}
					}
					else
					{
						m_currentKey = 0;
						HideLight();
						m_animationWrong.ShowAndPlay();
						m_animationWrong.onFinish = delegate
						{
							m_animationWrong.Hide();
						};
						ShowTip("16_wrong_key_" + Randomizer.Int(1, 2));
					}
				};
			}
		}
		else
		{
			IfWin();
		}
	}

	private void HideLight()
	{
		foreach (Sprite item in m_layerLight)
		{
			item.Hide();
		}
	}

	private void IfWin()
	{
		isMinigameZoom = false;
		foreach (Button item in m_layerKey)
		{
			item.Disable();
			item.cursor = Cursor.Type.Default;
			item.onDisabledClick = null;
		}
		m_zoneTipNotes.Hide();
		if (!GameState.Has("16_clavecin_show_crystal"))
		{
			GameState.Set("16_clavecin_show_crystal", true);
			// Replays the solution. After 0.5 s the lights clear, then entry i sounds and lights
			// at i*0.5 s, so the fourth entry plays at 1.5 s. At 4.5 s the lights clear again and
			// the finishing sound and animation start together; the end of the animation reveals
			// the paper.
			AddTimer(0.5f, delegate
			{
				HideLight();
				for (int c = 0; c < m_rightKeyOrder.Count; c++)
				{
					int i = c;
					AddTimer(i * 0.5f, delegate
					{
						PlaySound("16/16_key_" + m_rightKeyOrder[i]);
						m_layerLight[i].Show();
					});
				}
				float num = 4.5f;
				AddTimer(num, delegate
				{
					HideLight();
				});
				PlaySoundAt("16/16_clavecin_done", num);
				m_animationRight.PlayAt(num);
				m_animationRight.onFinish = delegate
				{
					ShowTip("16_key_done");
					m_zoneTakePaper.Show();
				};
			});
		}
		else
		{
			// On an already solved puzzle there is no replay: the right animation is rewound and
			// the paper zone is shown immediately.
			m_animationRight.Rewind(true);
			m_zoneTakePaper.Show();
		}
	}
}
