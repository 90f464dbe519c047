/*
 * Handles arrival at the volcanic island. The first visit sets "136_volcanic_island_intro", plays
 * the "136_intro" movie with its sound, and loads "136_volcanic_island_r" when the movie finishes.
 * Later visits load that level immediately.
 */
using UnityEngine;

public class Scene_136_volcanic_island_intro : QuestScene {
	// Prefabs
	[SerializeField] private ActiveZone m_portalForwardVolcanicIsland;

	// Methods: public
	override public void Awake() {
		base.Awake();

		CreateLevelLink(m_portalForwardVolcanicIsland, "136_volcanic_island_r", Cursor.Type.MoveUp);
	}

	override public void Start() {
		base.Start();

		if (!GameState.Has("136_volcanic_island_intro")) {
			GameState.Set("136_volcanic_island_intro", true);			
			Movie movie = PlayMovie("136_intro", 14.33f, delegate {
				PlaySound("136/136_intro");
			});
			movie.onFinish += delegate {
				StopSound("136/136_intro");
				IngamePanel.Hide();
				App.LoadLevel("136_volcanic_island_r");
			};
		} else {
			App.LoadLevel("136_volcanic_island_r");
		}
	}
}
