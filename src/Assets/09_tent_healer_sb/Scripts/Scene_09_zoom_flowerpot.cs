/*
 * Runs the flowerpot close-up as a chain of steps: push the pink teapot to grow the pink flower,
 * take it, apply the flowerpot, push the red teapot, and take the blooming flower. Each step's
 * callback reveals the next step's zone. On its first run, each step writes a GameState flag
 * (09_show_flower_pink, 09_take_flower, 09_flowerpot_applied, 09_show_flower_red,
 * 09_take_blooming_flower) that the tent scene reads to show or hide its flower and grass layers.
 * A separate paper toggle swaps open and closed layers and zones.
 */
using System;
using UnityEngine;

public class Scene_09_zoom_flowerpot : ZoomSceneTall
{
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyFlowerpot, new [] {"09_no_flowerpot"});
		ShowTipOnClick(m_zoneTipFlower, new [] {"09_flower_need_water"});
		ShowTipOnClick(m_zoneTipFlowerRed, new [] {"09_tip_flower_red"});

		// Only the start of the chain is clickable at first. Later zones appear from task
		// callbacks.
		m_zoneApplyFlowerpot.Hide();
		m_zonePaperClose.Hide();
		m_zonePushTeapotRed.Hide();
		m_zoneTakeBloomingFlower.Hide();
		m_zoneTakeFlower.Hide();
		m_zoneTipFlowerRed.Hide();

		// The two paper zones swap each other. With the close zone and open layer hidden here, the
		// paper starts closed and only opening can be clicked.
		m_zonePaperClose.cursor = Cursor.Type.HandAnimated;
		m_zonePaperClose.onMouseClick = OnPaperCloseClick;
		m_zonePaperOpen.cursor = Cursor.Type.Zoom;
		m_zonePaperOpen.onMouseClick = OnPaperOpenClick;

		m_animationFlowerPink.Stop();
		m_animationFlowerRed.StopAndHide();
		m_animationTeapotAction.Stop();

		m_layerPaperOpen.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zonePushTeapotPink, delegate(Task task)
		{
			m_zonePushTeapotPink.Hide();
			m_zoneTipFlower.Hide();

			// The first run plays the teapot and flower together and offers the flower only after
			// the flower animation ends. On restore the animation is rewound and the flower
			// offered at once.
			if (!task.complete)
			{
				GameState.Set("09_show_flower_pink");

				PlaySound("09/09_push_teapot");
				m_animationTeapotAction.Play();
				m_animationFlowerPink.Play();

				m_animationFlowerPink.onFinish = delegate(CompositionSequence a)
				{
					m_zoneTakeFlower.Show();
					ShowTip("09_after_push_teapot_pink");
				};
			}
			else
			{
				m_animationFlowerPink.Rewind();
				m_zoneTakeFlower.Show();
			}
		});

		AddFindToolTask("09_flower", m_animationFlowerPink.gameObject, m_zoneTakeFlower, delegate(Task task)
		{
			// Shown in both cases, so the flowerpot can also be applied after a restore.
			m_zoneApplyFlowerpot.Show();

			if (!task.complete)
			{
				GameState.Set("09_take_flower");
			}
		});

		AddApplyToolTask("13_flowerpot", m_zoneApplyFlowerpot, delegate(Task task)
		{
			m_zoneApplyFlowerpot.Hide();
			m_zonePushTeapotRed.Show();
			m_zoneTipFlowerRed.Show();
			// The red flower is shown but not played until the red teapot is pushed.
			m_animationFlowerRed.Show();

			if (!task.complete)
			{
				GameState.Set("09_flowerpot_applied");

				PlaySound("12/12_apply_cloth_pennants");
			}
		}, Cursor.Type.Apply, false);

		AddTriggerTask(m_zonePushTeapotRed, delegate(Task task)
		{
			m_zonePushTeapotRed.Hide();
			m_zoneTipFlowerRed.Hide();

			if (!task.complete)
			{
				GameState.Set("09_show_flower_red");

				PlaySound("09/09_push_teapot");
				m_animationTeapotAction.Play();
				m_animationFlowerRed.Play();

				m_animationFlowerRed.onFinish = delegate(CompositionSequence a)
				{
					m_zoneTakeBloomingFlower.Show();
				};
			}
			else
			{
				m_animationFlowerRed.Rewind();
				m_zoneTakeBloomingFlower.Show();
			}
		});

		AddFindToolTask("09_blooming_flower", m_animationFlowerRed.gameObject, m_zoneTakeBloomingFlower, delegate(Task task)
		{
			// Disable runs either way; on the first run the flag is saved before it.
			if (!task.complete)
			{
				GameState.Set("09_take_blooming_flower");
				Disable();
			}
			else
			{
				Disable();
			}
		});
	}
	
	/// <summary>
	/// Switches back to the closed paper and offers the open zone again.
	/// </summary>
	void OnPaperCloseClick(MouseResponder m)
	{
		m_zonePaperClose.Hide();
		m_zonePaperOpen.Show();

		m_layerPaperOpen.Hide();
		m_layerPaperClose.Show();

		PlaySound("09/09_paper_close");
	}
	
	void OnPaperOpenClick(MouseResponder m)
	{
		m_zonePaperOpen.Hide();
		m_zonePaperClose.Show();

		m_layerPaperClose.Hide();
		m_layerPaperOpen.Show();

		PlaySound("09/09_paper_open");
	}

	[SerializeField] private ActiveZone m_zoneApplyFlowerpot;
	[SerializeField] private ActiveZone m_zonePaperClose;
	[SerializeField] private ActiveZone m_zonePaperOpen;
	[SerializeField] private ActiveZone m_zonePushTeapotPink;
	[SerializeField] private ActiveZone m_zonePushTeapotRed;
	[SerializeField] private ActiveZone m_zoneTakeBloomingFlower;
	[SerializeField] private ActiveZone m_zoneTakeFlower;
	[SerializeField] private ActiveZone m_zoneTipFlower;
	[SerializeField] private ActiveZone m_zoneTipFlowerRed;

	[SerializeField] private CompositionSequence m_animationFlowerPink;
	[SerializeField] private CompositionSequence m_animationFlowerRed;
	[SerializeField] private CompositionSequence m_animationTeapotAction;
	[SerializeField] private CompositionSequence m_layerPaperClose;
	[SerializeField] private GameContainer m_layerPaperOpen;
}
