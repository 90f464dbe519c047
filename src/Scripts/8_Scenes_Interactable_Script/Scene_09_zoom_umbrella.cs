/*
 * Runs the zoomed umbrella scene as a chain of tasks. Applying the arrow swaps the broken umbrella
 * for the whole one and opens its take zone. Taking the umbrella opens the puzzle zone, and taking
 * the puzzle disables the scene.
 */
using UnityEngine;

public class Scene_09_zoom_umbrella : ZoomSceneTall
{
	[SerializeField]
	private ActiveZone m_zoneApplyArrow;
	[SerializeField]
	private ActiveZone m_zoneTakePuzzle;
	[SerializeField]
	private ActiveZone m_zoneTakeUmbrella;
	[SerializeField]
	private Sprite m_layerPuzzle;
	[SerializeField]
	private Sprite m_layerUmbrella;
	[SerializeField]
	private Sprite m_layerUmbrellaBroken;

	public override void Awake()
	{
		base.Awake();
		// Until the arrow task hides this zone, clicking it shows one of these two tips.
		ShowTipOnClick(m_zoneApplyArrow, "09_no_arrow_1", "09_no_arrow_2");
		m_zoneTakePuzzle.Hide();
		m_zoneTakeUmbrella.Hide();
		m_layerUmbrella.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddApplyToolTask("08_arrow", m_zoneApplyArrow, delegate(Task task)
		{
			m_zoneApplyArrow.Hide();
			m_zoneTakeUmbrella.Show();
			m_layerUmbrellaBroken.Hide();
			m_layerUmbrella.Show();
		});
		AddFindToolTask("09_umbrella", m_layerUmbrella.gameObject, m_zoneTakeUmbrella, delegate(Task task)
		{
			m_zoneTakePuzzle.Show();
			// The take flag is set only when the task is not already complete.
			if (!task.complete)
			{
				GameState.Set("09_take_umbrella", value: true);
			}
		});
		AddFindToolTask("09_puzzle#3", m_layerPuzzle.gameObject, m_zoneTakePuzzle, delegate(Task task)
		{
			Disable();
		});
	}
}
