/*
 * Castle intro. On the first visit it records a flag and plays the intro movie with its sound;
 * when the movie ends, it stops the sound, hides the in-game panel and loads 08_castle_sb. Later
 * visits load that scene at once.
 */
using UnityEngine;

public class Scene_08_castle_intro : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardCastle;

	public override void Awake()
	{
		base.Awake();
		
		CreateLevelLink(m_portalForwardCastle, "08_castle_sb", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		
		if (!GameState.Has("08_castle_intro"))
		{
			GameState.Set("08_castle_intro", true);
			
			Movie movie = PlayMovie("08_intro", 9.66f, () => PlaySound("08/08_intro", false));
			movie.onFinish += () =>
				{
					StopSound("08/08_intro");
					IngamePanel.Hide();
					App.LoadLevel("08_castle_sb");
				};
		}
		else
			App.LoadLevel("08_castle_sb"); 
	}
}
