/*
 * Mirror zoom showing the eye, with a back link, idle ambience and a clickable tip. The tip text
 * is chosen once in Awake, from whether 16_finished is set.
 */
using UnityEngine;


public class Scene_07_zoom_mirror_eye : QuestScene
{
	[SerializeField] private ActiveZone m_zoneTipEye;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "07_mirror_wh";

		AudioSystem.PlayInternoise("07/07_idle");

		CreateLevelLink("portal_back", "07_mirror_wh", Cursor.Type.MoveDown);
		ShowTipOnClick(m_zoneTipEye, GameState.Has("16_finished") ? "07_tip_eye_portrait" : "07_tip_eye");
	}

	public override void Start()
	{
		base.Start();
	}
}
