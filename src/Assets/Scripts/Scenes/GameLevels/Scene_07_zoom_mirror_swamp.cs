/*
 * Mirror zoom that leads to the swamp. It has a back link, idle ambience and a forward link to the
 * swamp intro that locks the music on click, and it shows a tip at once on the first visit.
 */
using UnityEngine;


public class Scene_07_zoom_mirror_swamp : QuestScene
{
	[SerializeField] private ActiveZone m_portalForwardSwamp;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "07_mirror_wh";

		AudioSystem.PlayInternoise("07/07_idle");

		m_portalForwardSwamp.onMouseClick += a => LockMusic("vedma_tango");

		CreateLevelLink("portal_back", "07_mirror_wh", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardSwamp, "18_swamp_intro", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();

		if (!GameState.Has("07_swamp_first_in"))
		{
			GameState.Set("07_swamp_first_in", true);

			ShowTip("07_swamp_first_in");
		}
	}
}
