/*
 * Runs the loom close-up: the clippers are found, the shuttle is applied, the shuttle is pushed
 * through a chain of zones, and scissors then cut the woven cloth into cloth pennants.
 * m_zonePushShuttle and m_animationLoomAction are parallel lists that share an index, and
 * LoomActionFinish moves from one index to the next. When a task callback runs with task.complete
 * true, it restores the visible state without sounds, tips or playback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public class Scene_12_zoom_loom : ZoomSceneBig
{
	[SerializeField] ActiveZone m_zoneApplyScissors;
	[SerializeField] ActiveZone m_zoneApplyShuttle;
	[SerializeField] ActiveZone m_zoneTakeClippers;
	[SerializeField] Sprite m_layerClippers;
	[SerializeField] Sprite m_layerThread;
	[SerializeField] Sprite m_layerThreadShadow;
	[SerializeField] CompositionSequence m_animationApplyScissors;
	[SerializeField] CompositionSequence m_animationShuttle;
	[SerializeField] List<ActiveZone> m_zonePushShuttle;
	[SerializeField] List<CompositionSequence> m_animationLoomAction;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyScissors, "12_no_scissors");
		ShowTipOnClick(m_zoneApplyShuttle, "12_no_shuttle_1", "12_no_shuttle_2");

		m_zoneApplyScissors.Hide();
		foreach (ActiveZone zone in m_zonePushShuttle)
			zone.Hide();

		// Only the first loom animation stays visible, stopped; the others are hidden until
		// LoomActionFinish reveals them one at a time.
		m_animationLoomAction[0].Stop();
		for (int i = 1; i < m_animationLoomAction.Count; i++)
			m_animationLoomAction[i].StopAndHide();
		m_animationApplyScissors.StopAndHide();
		m_animationShuttle.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("12_clippers", m_layerClippers.gameObject, m_zoneTakeClippers, delegate(Task task)
		{
			if (!task.complete)
			{
			}
		});

		AddApplyToolTask("13_shuttle", m_zoneApplyShuttle, delegate(Task task)
		{
			m_zoneApplyShuttle.Hide();
			m_zonePushShuttle[0].Show();

			m_layerThread.Hide();
			m_layerThreadShadow.Hide();
			m_animationShuttle.Show();

			if (!task.complete)
			{
				PlaySound("12/12_apply_shuttle");
				ShowTip("12_after_apply_shuttle");
			}
		}, Cursor.Type.Apply, false);

		for (int i = 0; i < m_zonePushShuttle.Count; i++)
		{
			// A per-iteration copy, so each closure keeps its own index instead of the shared loop
			// variable.
			int index = i;
			AddTriggerTask(m_zonePushShuttle[index], delegate(Task task)
			{
				m_zonePushShuttle[index].Hide();

				if (!task.complete)
				{
					PlaySound("12/12_loom_move");

					m_animationLoomAction[index].Play();
					m_animationLoomAction[index].onFinish = (CompositionSequence a) =>
					{
						// The first-push tip is guarded by its own GameState flag, so it appears
						// once no matter which push finishes first.
						LoomActionFinish(index);
						if (!GameState.Has("12_push_shuttle_first"))
						{
							GameState.Set("12_push_shuttle_first", true);
							ShowTip("12_push_shuttle_first");
						}
					};
				}
				else
				{
					// For an already completed push, skip the animation and go straight to the
					// hand-off so the chain rebuilds in order.
					LoomActionFinish(index);
				}
			}, Cursor.Type.HandAnimated);
		}

		AddApplyToolTask("13_scissors", m_zoneApplyScissors, delegate(Task task)
		{
			m_zoneApplyScissors.Hide();

			if (!task.complete)
			{
				// The last loom frame is hidden so the scissors animation takes its place.
				m_animationLoomAction[m_animationLoomAction.Count - 1].Hide();
				PlaySound("12/12_apply_scissors");
				m_animationApplyScissors.ShowAndPlay();
				m_animationApplyScissors.onFinish = (CompositionSequence a) =>
				{
					ToolFoundScreen.Show(Tools.Add("12_cloth_pennants"), delegate(ToolFoundScreen tfs) { InventoryPanel.Reload(true); });
				};
				DisableAt(m_animationApplyScissors.duration);
			}
		}, Cursor.Type.Apply, false);
	}

	void LoomActionFinish(int index)
	{
		// The last push keeps its animation and opens the scissors zone; any other push swaps its
		// animation for the next and shows the next push zone. With three push zones, finishing
		// index 0 shows animation 1 and zone 1, while finishing index 2 shows the scissors zone.
		if (index == m_zonePushShuttle.Count - 1)
		{
			m_animationLoomAction[index].Rewind(true);
			m_zoneApplyScissors.Show();

		}
		else
		{
			m_animationLoomAction[index].Hide();
			m_animationLoomAction[index + 1].Show();
			m_zonePushShuttle[index + 1].Show();
		}
	}
}
