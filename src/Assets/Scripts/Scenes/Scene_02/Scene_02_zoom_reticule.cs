/*
 * Runs the reticule close-up. Opening it swaps the closed sprite for the open one, shows the
 * powder cases and puzzle piece, and reveals the powder zone. Only the first opening sets
 * 02_open_reticule, which the skeleton room reads. Taking the powder cases reveals the zone for
 * piece #3, and taking that disables the zoom.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_reticule : ZoomSceneQuadrate
{
	[SerializeField]
	ActiveZone m_zoneOpenReticule;

	[SerializeField]
	ActiveZone m_zoneTakePowderCases;

	[SerializeField]
	ActiveZone m_zoneTakePuzzlePart;

	[SerializeField]
	Sprite m_layerPowderCases;

	[SerializeField]
	Sprite m_layerPuzzlePart;

	[SerializeField]
	Sprite m_layerReticuleClose;

	[SerializeField]
	Sprite m_layerReticuleOpen;

	public override void Awake()
	{
		base.Awake();

		m_zoneTakePowderCases.Hide();
		m_zoneTakePuzzlePart.Hide();

		m_layerPowderCases.Hide();
		m_layerPuzzlePart.Hide();
		m_layerReticuleOpen.Hide();
	}

	public override void Start()
	{
		base.Start();

		// The sprite swap runs in both branches; only the flag and the sound are limited to the
		// first opening.
		AddTriggerTask(m_zoneOpenReticule, (task) => {
			m_zoneOpenReticule.Hide();
			m_zoneTakePowderCases.Show();
			m_layerReticuleClose.Hide();
			m_layerReticuleOpen.Show();
			m_layerPowderCases.Show();
			m_layerPuzzlePart.Show();

			if (!task.complete)
			{
				GameState.Set("02_open_reticule", true);

				PlaySound("02/02_open_reticule");
			}

		}, Cursor.Type.HandAnimated);

		AddFindToolTask("02_powder_cases", m_layerPowderCases.gameObject, m_zoneTakePowderCases, (task) => {
			// The puzzle zone appears only after the powder cases are taken, whatever
			// task.complete is.
			m_zoneTakePuzzlePart.Show();
			if (!task.complete)
			{
				
			}
		});

		AddFindToolTask("01_triangular_puzzle#3", m_layerPuzzlePart.gameObject, m_zoneTakePuzzlePart, (task) => {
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
}
