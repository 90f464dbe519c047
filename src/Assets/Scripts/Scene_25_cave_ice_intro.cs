/*
 * Plays the ice-cave intro movie on the first visit only, marking it as seen before it plays; when
 * the movie finishes, or on any later visit, it loads 25_cave_ice_sw.
 */
using UnityEngine;

public class Scene_25_cave_ice_intro : QuestScene
{
	[SerializeField]
	private ActiveZone m_portalForwardCaveIce;

	public override void Awake()
	{
		base.Awake();
		CreateLevelLink(m_portalForwardCaveIce, "25_cave_ice_sw", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		if (!GameState.Has("25_cave_ice_intro"))
		{
			GameState.Set("25_cave_ice_intro", value: true);
			Movie movie = PlayMovie("25_intro", 7f, delegate
			{
				PlaySound("25/25_intro");
			});
			movie.onFinish = delegate
			{
				StopSound("25/25_intro");
				IngamePanel.Hide();
				App.LoadLevel("25_cave_ice_sw");
			};
		}
		else
		{
			App.LoadLevel("25_cave_ice_sw");
		}
	}
}
