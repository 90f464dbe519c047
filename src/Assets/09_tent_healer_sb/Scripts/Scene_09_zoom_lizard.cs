/*
 * Runs the lizard close-up: push the eating lizard away, take the chili pepper, apply the cage,
 * apply the pepper, then take the fire salamander. Each task callback shows the next zone, and on
 * its first run sets a GameState flag that the tent scene reads in ValidateLayers. The push task
 * is kept in m_pushLizardTask because OnLeave replaces it when the pepper has not been taken. The
 * lizard must then be pushed again on the next visit, matching the tent scene clearing
 * 09_lizard_getout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_09_zoom_lizard : ZoomSceneWide
{
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyCage, new [] {"09_no_cage"});
		ShowTipOnClick(m_zoneApplyChiliPepper, new [] {"09_no_chili_pepper"});

		m_zoneApplyCage.Hide();
		m_zoneApplyChiliPepper.Hide();
		m_zoneTakeChiliPepper.Hide();
		m_zoneTakeFireSalamander.Hide();

		m_layerCageBack.Hide();

		m_animationCageClose.StopAndHide();
		m_animationLizardActionInCage.StopAndHide();
		m_animationLizardInCageIdle.StopAndHide();
		m_animationLizardRunAway.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// The eating sound runs from entry until the push task stops it, on both first and
		// restored pushes.
		PlaySound("09/09_lizard_eat_close", true);

		AddPushLizardTask();

		AddFindToolTask("09_chili_pepper", m_layerPeppersDown.gameObject, m_zoneTakeChiliPepper, delegate(Task task)
		{
			m_zoneApplyCage.Show();

			if (!task.complete)
			{
				// OnLeave checks this flag before resetting the push.
				GameState.Set("09_take_chili_papper");
			}
		});

		AddApplyToolTask("10_cage", m_zoneApplyCage, delegate(Task task)
		{
			m_zoneApplyCage.Hide();
			m_zoneApplyChiliPepper.Show();

			m_layerCageBack.Show();
			// The cage-close animation is only shown here; applying the pepper is what plays it.
			m_animationCageClose.Show();
			m_animationCageClose.Rewind(false);

			if (!task.complete)
			{
				GameState.Set("09_cage_applied");
			}
		}, Cursor.Type.Apply, false);

		AddApplyToolTask("09_chili_pepper", m_zoneApplyChiliPepper, delegate(Task task)
		{
			m_zoneApplyChiliPepper.Hide();

			if (!task.complete)
			{
				GameState.Set("09_chili_papper_applied");

				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);

				PlaySound("09/09_apply_chili_pepper");

				m_animationLizardActionInCage.ShowAndPlay();

				m_animationLizardActionInCage.onFinish = delegate(CompositionSequence a)
				{
					m_animationLizardActionInCage.Hide();
					m_animationLizardInCageIdle.ShowAndPlay();
				};

				// Cage closing and the lizard's cage animations run side by side. The salamander
				// can be taken only once the cage has closed.
				m_animationCageClose.Play();

				m_animationCageClose.onFinish = delegate(CompositionSequence a)
				{
					m_zoneTakeFireSalamander.Show();
				};
			}
			else
			{
				m_animationLizardInCageIdle.ShowAndPlay();
				m_animationCageClose.Rewind();

				m_zoneTakeFireSalamander.Show();
			}
		}, Cursor.Type.Apply, true);

		AddFindToolTask("09_fire_salamander", m_animationLizardInCageIdle.gameObject, m_zoneTakeFireSalamander, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set("09_take_fire_salamander");
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}

	/// <summary>
	/// Kept so that OnLeave can unregister and recreate the push task.
	/// </summary>
	TriggerTask m_pushLizardTask;

	void AddPushLizardTask()
	{
		m_pushLizardTask = AddTriggerTask(m_zonePushLizard, delegate(Task task)
		{
			m_zonePushLizard.Hide();
			m_animationLizardEatIdle.StopAndHide();

			if (!task.complete)
			{
				GameState.Set("09_lizard_getout");

				ShowTip("09_push_lizard");
				StopSound("09/09_lizard_eat_close");
				PlaySound("09/09_push_lizard");

				m_animationLizardRunAway.ShowAndPlay();

				m_animationLizardRunAway.onFinish = delegate(CompositionSequence a)
				{
					m_animationLizardRunAway.Hide();
					m_zoneTakeChiliPepper.Show();
				};
			}
			else
			{
				m_zoneTakeChiliPepper.Show();
				StopSound("09/09_lizard_eat_close");
			}
		});
	}
	
	public override void OnLeave()
	{
		// If the pepper is still there, several steps run before AddPushLizardTask registers a
		// fresh task: the GameState entry under the task's name is removed, its activeTasks entry
		// keyed by trigger name is dropped, and the zone's click handler is cleared. A return
		// visit then starts with the lizard eating again.
		if (!GameState.Has("09_take_chili_papper"))
		{
			GameState.Remove(m_pushLizardTask.name);
			activeTasks.Remove(m_pushLizardTask.trigger.name);
			m_pushLizardTask.trigger.onMouseClick = null;
			AddPushLizardTask();
		}

		base.OnLeave();
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;

		// The chili pepper used on the cage zone gets its own tip and the tool is dropped. Any
		// other wrong tool falls to the base handler.
		if (task.trigger == m_zoneApplyCage && toolName == "09_chili_pepper")
		{
			ShowTip("09_wrong_apply_chili_pepper");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		}
		else
		{
			base.OnWrongTool(task);
		}
	}

	[SerializeField] private ActiveZone m_zoneApplyCage;
	[SerializeField] private ActiveZone m_zoneApplyChiliPepper;
	[SerializeField] private ActiveZone m_zonePushLizard;
	[SerializeField] private ActiveZone m_zoneTakeChiliPepper;
	[SerializeField] private ActiveZone m_zoneTakeFireSalamander;

	[SerializeField] private Sprite m_layerCageBack;
	[SerializeField] private Sprite m_layerPeppersDown;
	[SerializeField] private CompositionSequence m_animationCageClose;
	[SerializeField] private CompositionSequence m_animationLizardActionInCage;
	[SerializeField] private CompositionSequence m_animationLizardEatIdle;
	[SerializeField] private CompositionSequence m_animationLizardInCageIdle;
	[SerializeField] private CompositionSequence m_animationLizardRunAway;
}
