/*
 * Holds a metal paw to find and a lock for the snowflake key. Applying the key hides its zone. On
 * a fresh use it sets 137_snowflake_key_applied and plays the opening, showing the minigame link
 * when the animation finishes. When the task is already complete, it rewinds to the end frame and
 * shows the link at once.
 */
using UnityEngine;

public class Scene_137_zoom_snowflake_key : ZoomSceneWide 
{
	[SerializeField]
	private ActiveZone m_zoneApplyKey;
	[SerializeField]
	private ActiveZone m_zoneFindMetalPaw;
	[SerializeField]
	private ActiveZone m_zoneMgSnowflake;
	[SerializeField]
	private Sprite m_layerMetalPaw;
	[SerializeField]
	private CompositionSequence m_animOpen;

	public override void Awake ()
	{
		base.Awake();

		CreateMGLink(m_zoneMgSnowflake, "137_mg_snowflakes", Cursor.Type.Zoom);

		ShowTipOnClick(m_zoneApplyKey, "137_no_snowflake_key");

		m_zoneMgSnowflake.Hide();
		m_animOpen.Stop();
	}

	public override void Start ()
	{
		base.Start();

		AddFindToolTask("137_metal_paw", m_layerMetalPaw.gameObject, m_zoneFindMetalPaw, delegate(Task task)
		{
		});

		AddApplyToolTask("138_snowflake_key", m_zoneApplyKey, delegate(Task task)
		{
			m_zoneApplyKey.Hide();

			if(!task.complete)
			{
				GameState.Set("137_snowflake_key_applied", true);
				PlaySound("137/137_apply_key");
				m_animOpen.Play();
				// onFinish is assigned with =, which replaces any earlier finish handler.
				m_animOpen.onFinish = delegate(CompositionSequence finish)
				{
					m_zoneMgSnowflake.Show();
				};
			}
			else
			{
				m_animOpen.Rewind(false);
				m_animOpen.Rewind(true);
				m_zoneMgSnowflake.Show();
			}
		}, Cursor.Type.Apply, false);
	}
}
