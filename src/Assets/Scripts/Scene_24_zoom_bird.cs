/*
 * Handles the bird zoom: applying the screwdriver plays its animation and then reveals the
 * megaphone pickup, and taking the megaphone sets the 24_take_megaphone flag that the table scene
 * reads to hide its own megaphone layer.
 */
using UnityEngine;

public class Scene_24_zoom_bird : ZoomSceneQuadrateBig
{
	[SerializeField]
	private ActiveZone m_zoneApplyScrewdriver;

	[SerializeField]
	private ActiveZone m_zoneTakeMegaphone;

	[SerializeField]
	private Sprite m_layerMegaphone;

	[SerializeField]
	private CompositionSequence m_animationApplyScrewdriver;

	[SerializeField]
	private CompositionSequence m_animationScrewdriver;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyScrewdriver, "24_no_screwdriver");
		m_zoneTakeMegaphone.Hide();
		m_animationApplyScrewdriver.Stop();
		m_animationScrewdriver.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddApplyToolTask("21_screwdriver", m_zoneApplyScrewdriver, delegate(Task task)
		{
			m_zoneApplyScrewdriver.Hide();
			if (!task.complete)
			{
				PlaySound("24/24_apply_screwdriver");
				m_animationScrewdriver.Show();
				m_animationApplyScrewdriver.Play();
				m_animationApplyScrewdriver.onFinish = delegate
				{
					m_animationApplyScrewdriver.Hide();
					m_zoneTakeMegaphone.Show();
				};
			}
			else
			{
				m_animationApplyScrewdriver.Hide();
				m_zoneTakeMegaphone.Show();
			}
		});
		// Both branches close the zoom with Disable once the megaphone is taken; only a fresh take
		// writes the flag.
		AddFindToolTask("24_megaphone", m_layerMegaphone.gameObject, m_zoneTakeMegaphone, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set("24_take_megaphone", value: true);
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}
}
