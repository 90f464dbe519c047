/*
 * Holds a drops key to find and a slot for the metal paw. Clicking the slot without the paw shows
 * one of two tips. Applying the paw hides the slot and the steps tip. A fresh use then plays the
 * paw animation and closes the zoom after it, while an already complete task disables the zoom at
 * once.
 */
using UnityEngine;

public class Scene_136_zoom_muzzle : ZoomSceneBig 
{
	[SerializeField]
	private ActiveZone m_zoneApplyMetalPaw;
	[SerializeField]
	private ActiveZone m_zoneTakeDropsKey;
	[SerializeField]
	private ActiveZone m_zoneTipSteps;
	[SerializeField]
	private Sprite m_layerDropsKey;
	[SerializeField]
	private CompositionSequence m_animationApplyMetalPaw;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyMetalPaw, "136_no_metal_paw_1", "136_no_metal_paw_2");

		ShowTipOnClick(m_zoneTipSteps, "136_tip_steps");

		m_animationApplyMetalPaw.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("136_drops_key", m_layerDropsKey.gameObject, m_zoneTakeDropsKey, delegate(Task task) 
		{
		});

		AddApplyToolTask("137_metal_paw", m_zoneApplyMetalPaw, delegate(Task task)
		{
			m_zoneApplyMetalPaw.Hide();
			m_zoneTipSteps.Hide();

			if(!task.complete)
			{
				GameState.Set("136_metal_paw_applied", true);
				PlaySound("136/136_apply_metal_paw");

				m_animationApplyMetalPaw.Play();
				// DisableAt takes the animation's own duration, so changing the sequence length
				// moves the close time with it.
				DisableAt(m_animationApplyMetalPaw.duration);
			}
			else
			{
				Disable();
			}
		}, Cursor.Type.Apply, false);
	}
}
