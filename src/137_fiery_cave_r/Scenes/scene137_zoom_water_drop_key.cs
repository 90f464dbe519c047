/*
 * Opens a lock with the drops key found in the muzzle zoom, which leads to the drops minigame. A
 * fresh use sets 137_drops_key_applied, the flag the cave's ValidateLayers reads to open the right
 * vent, and shows the minigame link after the opening animation. A completed task rewinds to the
 * last frame and shows the link immediately.
 */
using UnityEngine;

public class Scene_137_zoom_water_drop_key : ZoomSceneQuadrateBig 
{
	[SerializeField]
	private ActiveZone m_zoneApplyKey;
	[SerializeField]
	private ActiveZone m_zoneMgFireSalamanderDrop;
	[SerializeField]
	private CompositionSequence m_animOpen;

	public override void Awake ()
	{
		base.Awake();

		CreateMGLink(m_zoneMgFireSalamanderDrop, "137_mg_drops", Cursor.Type.Zoom);

		ShowTipOnClick(m_zoneApplyKey, "137_no_drops_key");

		m_zoneMgFireSalamanderDrop.Hide();
		m_animOpen.Stop();
	}

	public override void Start ()
	{
		base.Start();

		AddApplyToolTask("136_drops_key", m_zoneApplyKey, delegate(Task task)
		{
			m_zoneApplyKey.Hide();

			if(!task.complete)
			{
				GameState.Set("137_drops_key_applied", true);
				PlaySound("137/137_apply_key");

				m_animOpen.Play();
				m_animOpen.onFinish += delegate(CompositionSequence finish)
				{
					m_zoneMgFireSalamanderDrop.Show();
				};
			}
			else
			{
				m_animOpen.Rewind(false);
				m_animOpen.Rewind(true);
				m_zoneMgFireSalamanderDrop.Show();
			}
		}, Cursor.Type.Apply, false);
	}
}
