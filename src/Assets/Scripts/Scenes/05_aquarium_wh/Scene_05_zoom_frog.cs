/*
 * Zoomed frog view where the diamond is applied: a fresh application sets 05_diamond_applied,
 * which the aquarium's ValidateLayers reads to release the frog, then disables this zoom after the
 * animation, while a restored task disables it at once.
 */
using UnityEngine;

public class Scene_05_zoom_frog : ZoomSceneQuadrateBig
{
	#region Zone
	[SerializeField]
	ActiveZone m_zoneApplyDiamond;
	#endregion

	#region Animation
	[SerializeField]
	CompositionSequence m_animationApplyDiamond;
	[SerializeField]
	UnityEngine.Animator m_animatorFrog;
	#endregion

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyDiamond, "05_no_diamond_1", "05_no_diamond_2", "05_no_diamond_3");
		m_zoneApplyDiamond.onMouseClick += OnApplyDiamondClick;
		m_animationApplyDiamond.Stop();
		PlaySound("05/05_frog_idle", true);
	}

	public override void Start()
	{
		base.Start();
		AddApplyToolTask("02_diamond", m_zoneApplyDiamond,
			delegate (Task task)
			{
				m_zoneApplyDiamond.Hide();
				if (!task.complete)
				{
					GameState.Set("05_diamond_applied", true);
					PlaySound("05/05_apply_diamond", false);
					m_animationApplyDiamond.Play();
					DisableAt(m_animationApplyDiamond.duration);
				}
				else
				{
					Disable();
				}
			}
		, Cursor.Type.Apply, false);
	}

	void OnApplyDiamondClick(MouseResponder m)
	{
		// Without a selected tool the frog gestures for help, and the zone is hidden until that
		// ends so clicks don't stack.
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			m_zoneApplyDiamond.Hide();
			StopSound("05/05_frog_idle");
			PlaySound("05/05_frog_help", false);
			PlayFrogAnimation(m_animatorFrog, "help", 1.72f, delegate ()
			{
				PlaySound("05/05_frog_idle", true);
				m_zoneApplyDiamond.Show();
			});
		}
	}
}
