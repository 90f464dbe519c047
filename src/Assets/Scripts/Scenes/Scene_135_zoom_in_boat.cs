/*
 * Shows the zoom inside the boat, which holds two pickups, "135_rope_loop" and "135_seine", plus a
 * tip-only basket zone. Taking the seine sets "135_take_seine", which the boat scene's
 * ValidateLayers reads to hide its seine layer.
 */
using UnityEngine;

public class Scene_135_zoom_in_boat : ZoomSceneBig {
	// Prefabs
	[SerializeField] private ActiveZone m_zoneTakeRopeLoop;
	[SerializeField] private ActiveZone m_zoneTakeSeine;
	[SerializeField] private ActiveZone m_zoneTipBasket;
	[SerializeField] private Sprite m_layerRopeLoop;
	[SerializeField] private Sprite m_layerSeine;

	// Methods: public
	override public void Awake() {
		base.Awake();

		ShowTipOnClick(m_zoneTipBasket, "135_tip_basket");
		m_zoneTipBasket.cursor = Cursor.Type.Apply;
	}

	override public void Start() {
		base.Start();

		AddFindToolTask("135_rope_loop", m_layerRopeLoop.gameObject, m_zoneTakeRopeLoop, task => {
		});
		AddFindToolTask("135_seine", m_layerSeine.gameObject, m_zoneTakeSeine, task => {
			if (!task.complete) {
				GameState.Set("135_take_seine", true);
			}
		});
	}
}
