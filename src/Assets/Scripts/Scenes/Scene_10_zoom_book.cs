/*
 * Shows a book page whose layer and check marks depend on a saved step number. Awake picks the tip
 * text, makes the fade backdrop close the screen on click, hides every page layer and groups the
 * five position lists by step. Start then shows the page for the current step and clones a check
 * sprite at each position whose game-state flag is set. The step is read from GameState once and
 * cached for the rest of the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_10_zoom_book : Scene
{
	[SerializeField] ActiveZone m_zoneTakeDisk;
	[SerializeField] ActiveZone m_zoneTipBookPage;
	[SerializeField] Sprite m_layerDisk;
	[SerializeField] Sprite m_layerCheck;
	[SerializeField] List<GameElement> m_layerPage;
	[SerializeField] List<Vector2> m_checkPos1;
	[SerializeField] List<Vector2> m_checkPos2;
	[SerializeField] List<Vector2> m_checkPos3;
	[SerializeField] List<Vector2> m_checkPos4;
	[SerializeField] List<Vector2> m_checkPos5;

	List<List<Vector2>> m_checkPos;
	/// <summary>
	/// Null means the step has not been read yet; the currentStep getter fills it on first use.
	/// </summary>
	int? m_currentStep = null;

	int currentStep
	{
		get
		{
			if (!m_currentStep.HasValue)
				m_currentStep = (int)(float)GameState.Get("10_healer_table_current_step", 0f);
			return m_currentStep.Value;
		}
	}


	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTipBookPage, currentStep == 0 ? "10_tip_book_page_components" : "10_tip_book_page_use");

		m_fade.z = 1f;
		m_fade.Show();
		// Clicking anywhere on the backdrop pops this screen and unloads assets no longer
		// referenced.
		m_fade.onMouseClick = (m) =>
		{
			screenStack.Pop(this);
			Resources.UnloadUnusedAssets();
		};

		foreach (GameElement layer in m_layerPage)
		{
			layer.Hide();
		}

		// The list index equals the step, so step 2 uses m_checkPos3; currentStep must be 0 to 4
		// and within m_layerPage, or the indexing in Start throws.
		m_checkPos = new List<List<Vector2>> { m_checkPos1, m_checkPos2, m_checkPos3, m_checkPos4, m_checkPos5 };
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("10_disk", m_layerDisk.gameObject, m_zoneTakeDisk, task =>
		{
			if (!task.complete)
				GameState.Set("10_take_disk", true);
		});

		m_layerPage[currentStep].Show();
		ShowNeededCheck();
	}

	void ShowNeededCheck()
	{
		for (int i = 0; i < m_checkPos[currentStep].Count; i++)
		{
			if (GameState.Has("10_healer_table_show_check_" + currentStep + "_" + i))
			{
				Sprite check = m_layerCheck.Clone();
				// The check is offset from the stored point, so (100, 200) puts it at (190, 160);
				// the flag key for step 1, index 3 is "10_healer_table_show_check_1_3".
				check.pos = m_checkPos[currentStep][i] + new Vector2(90, -40);
			}
		}
	}

}
