/*
 * Lets the player repair a broken basket with willow twigs and then pick it up. Applying the twigs
 * swaps the broken layer for the whole one and opens the take zone. Taking the basket disables the
 * zoom, whether the task is fresh or already complete.
 */
using UnityEngine;

public class Scene_136_zoom_in_boat : ZoomSceneBig 
{
	[SerializeField]
	private ActiveZone m_zoneApplyWillowTwigs;
	[SerializeField]
	private ActiveZone m_zoneTakeBasket;
	[SerializeField]
	private Sprite m_layerBasket;
	[SerializeField]
	private Sprite m_layerBasketBroken;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyWillowTwigs, "136_no_willow_twigs");

		m_zoneTakeBasket.Hide();
		m_layerBasket.Hide();
	}
	
	public override void Start() 
	{
		base.Start();
		
		AddApplyToolTask("138_willow_twigs", m_zoneApplyWillowTwigs, delegate(Task task)
		{
			m_zoneApplyWillowTwigs.Hide();
			m_zoneTakeBasket.Show();

			m_layerBasketBroken.Hide();
			m_layerBasket.Show();

			// Only a fresh use records 136_willow_twigs_applied and shows the tip; a replay just
			// restores the layers.
			if(!task.complete)
			{
				GameState.Set("136_willow_twigs_applied", true);
				ShowTip("136_after_apply_willow_twigs");
			}
		}, Cursor.Type.Apply, false);

		AddFindToolTask("136_basket", m_layerBasket.gameObject, m_zoneTakeBasket, delegate(Task task) 
		{
			if(!task.complete)
            {
				GameState.Set("136_take_basket", true);
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}
}
