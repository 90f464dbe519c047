/*
 * Mirror zoom that leads to the castle. It sets the return location, the idle ambience, a back
 * link and a forward link to the castle intro. On the first visit only, it shows a tip one second
 * after start.
 */
using UnityEngine;


public class Scene_07_zoom_mirror_castle : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardCastle;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "07_mirror_wh";

		AudioSystem.PlayInternoise("07/07_idle");
		
		// Clicking the forward portal locks the vedma_tango music.
		m_portalForwardCastle.onMouseClick += a => LockMusic("vedma_tango");

		CreateLevelLink("portal_back", "07_mirror_wh", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardCastle, "08_castle_intro", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		
		if (!GameState.Has("07_mirror_castle_first"))
		{
			GameState.Set("07_mirror_castle_first", true);
			
			AddTimer(1f, t => ShowTip("07_mirror_castle_first"));
		}
	}
}
