/*
 * Runs the cowherd zoom. Applying the pig medal opens a door, then plays a beetle animation, and
 * only then reveals the oiler and puzzle zones. Four find-tool tasks are grouped into one
 * composite task, and the zoom is disabled when that composite completes. Taking the ostrich
 * feather sets the flag the courtyard reads to hide its own feather layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_11_zoom_cowherd : ZoomSceneTall
{
	[SerializeField] ActiveZone m_zoneApplyMedalOfPigs;
	[SerializeField] ActiveZone m_zoneTakeBrush;
	[SerializeField] ActiveZone m_zoneTakeOiler;
	[SerializeField] ActiveZone m_zoneTakeOstrichFeather;
	[SerializeField] ActiveZone m_zoneTakePuzzle;
	[SerializeField] ActiveZone m_zoneTipCowherd;

	[SerializeField] Sprite m_layerBrush;
	[SerializeField] Sprite m_layerOiler;
	[SerializeField] Sprite m_layerOstrichFeather;
	[SerializeField] Sprite m_layerPuzzle;

	[SerializeField] CompositionSequence m_animationBeetle;
	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] List<CompositionSequence> m_animRandom;

	public override void Awake()
	{
		base.Awake();

		PlaySound("11/11_cowherd_idle", true);

		ShowTipOnClick(m_zoneApplyMedalOfPigs, "11_no_medal_of_pigs");
		ShowTipOnClick(m_zoneTipCowherd, "11_tip_cowherd");

		m_zoneTakeOiler.Hide();
		m_zoneTakePuzzle.Hide();

		m_animationBeetle.Stop();
		m_animationDoorOpen.Stop();

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("11_medal_of_pigs", m_zoneApplyMedalOfPigs, task =>
		{
			m_zoneApplyMedalOfPigs.Hide();

			if (!task.complete)
			{
				PlaySound("11/11_apply_medal_of_pigs", false);

				// The beetle starts only when the door finishes opening, and hides itself when it
				// ends; the oiler and puzzle zones appear at the same moment the beetle starts.
				m_animationDoorOpen.Play();
				m_animationDoorOpen.onFinish = (a) =>
				{
					m_animationBeetle.Play();
					m_animationBeetle.onFinish = (b) =>
					{
						m_animationBeetle.Hide();
					};

					m_zoneTakeOiler.Show();
					m_zoneTakePuzzle.Show();
				};
			}
			else
			{
				// If the medal was applied before, the door is rewound instead of played and the
				// beetle is hidden, leaving both zones open.
				m_animationDoorOpen.Rewind(true);

				m_animationBeetle.Hide();
				
				m_zoneTakeOiler.Show();
				m_zoneTakePuzzle.Show();

			}
		}, Cursor.Type.Apply, false);

		// The brush zone is never hidden, but the oiler and puzzle zones exist only after the
		// medal task, so the composite cannot complete before the door opens.
		MakeCompositeTask("11_zoom_cowherd_unused", new Task[]
		{
			AddFindToolTask("11_brush", m_layerBrush.gameObject, m_zoneTakeBrush, task =>
			{
			}),
			AddFindToolTask("11_oiler", m_layerOiler.gameObject, m_zoneTakeOiler, task =>
			{
			}),
			AddFindToolTask("11_ostrich_feather#1", m_layerOstrichFeather.gameObject, m_zoneTakeOstrichFeather, task =>
			{
				if (!task.complete)
				{
					// This key must match the courtyard's check character for character, including
					// its spelling.
					GameState.Set("11_take_ostich_feather", true);
				}
			}),
			AddFindToolTask("09_puzzle#2", m_layerPuzzle.gameObject, m_zoneTakePuzzle, task =>
			{
			})
		})
		.onComplete += (a) =>
		{
			Disable();
		};
	}
}
