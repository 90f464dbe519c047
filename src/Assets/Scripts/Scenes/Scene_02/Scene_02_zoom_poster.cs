/*
 * Runs the poster close-up. Breaking the poster sets 02_break_poster, shows the poster tip and
 * plays the break and centipede animations. It then reveals puzzle piece #2, and taking that sets
 * 02_take_puzzle_part and disables the zoom. The skeleton room reads both flags when this zoom
 * closes.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_poster : ZoomSceneTall
{
	[SerializeField]
	ActiveZone m_zoneBreakPoster;

	[SerializeField]
	ActiveZone m_zoneTakePuzzlePart;

	[SerializeField]
	ActiveZone m_zoneTipPoster;

	[SerializeField]
	Sprite m_layerPuzzlePart;

	[SerializeField]
	CompositionSequence m_animationBreakPoster;

	[SerializeField]
	CompositionSequence m_animationCockroach;

	[SerializeField]
	CompositionSequence m_animationScolopendra;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTipPoster, new string[] { "02_poster_info" });

		m_zoneTakePuzzlePart.Hide();
		m_zoneTipPoster.Hide();

		m_animationBreakPoster.Stop();
		m_animationScolopendra.Stop();

		// Chains the cockroach: each finish schedules another play 10 to 15 later.
		m_animationCockroach.onFinish += RandomAnimals;
		RandomAnimals(m_animationCockroach);
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneBreakPoster, (task) => {

			m_zoneBreakPoster.Hide();
			m_zoneTipPoster.Show();

			if (!task.complete)
			{
				GameState.Set("02_break_poster", true);
				ShowTip("02_poster_info");
				m_animationScolopendra.Play();

				PlaySound("02/02_break_poster");
				m_animationBreakPoster.Play();
				m_animationBreakPoster.onFinish = (a) =>
				{
					m_zoneTakePuzzlePart.Show();
				};
			}
			else
			{
				// Restore path: the poster is rewound to broken, the centipede is hidden and the
				// piece zone is shown.
				m_animationBreakPoster.Rewind(true);
				m_animationScolopendra.Hide();
				m_zoneTakePuzzlePart.Show();
			}

		}, Cursor.Type.HandAnimated);

		// Both branches call Disable(), so the zoom is disabled once the piece is taken.
		AddFindToolTask("01_triangular_puzzle#2", m_layerPuzzlePart.gameObject, m_zoneTakePuzzlePart, (task) => {
			if (!task.complete)
			{
				GameState.Set("02_take_puzzle_part", true);
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}

	void RandomAnimals(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(10, 15));
	}
}
