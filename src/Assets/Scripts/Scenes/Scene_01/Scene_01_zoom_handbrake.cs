/*
 * Runs the handbrake close-up. Applying "05_handle" plays the handle animation and then reveals
 * the right lever. Pushing the right or middle lever sets its flag and closes the zoom after the
 * lever animation. Once both lever flags exist, CloseAtTime disables the zoom instead. The left
 * lever only plays and shows a tip, and the cockroach replays after random delays.
 */
using System;
using UnityEngine;

public class Scene_01_zoom_handbrake : ZoomSceneTall
{
	[SerializeField]
	ActiveZone m_zoneApplyHandle;

	[SerializeField]
	ActiveZone m_zonePushLeverLeft;

	[SerializeField]
	ActiveZone m_zonePushLeverMiddle;

	[SerializeField]
	ActiveZone m_zonePushLeverRight;

	[SerializeField]
	CompositionSequence m_animationApplyHandle;

	[SerializeField]
	CompositionSequence m_animationPushLeverLeft;

	[SerializeField]
	CompositionSequence m_animationPushLeverMiddle;

	[SerializeField]
	CompositionSequence m_animationPushLeverRight;

	[SerializeField]
	CompositionSequence m_animationCockroach;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyHandle, new string[]{ "01_no_handle_1", "01_no_handle_2" });

		m_zonePushLeverRight.Hide();
		m_animationApplyHandle.Stop();
		m_animationPushLeverLeft.Stop();
		m_animationPushLeverMiddle.Stop();
		// The right lever stays hidden until the handle task shows it together with its zone.
		m_animationPushLeverRight.StopAndHide();

		// Assigned directly rather than as a task, so the left lever saves no state and can be
		// pushed again and again.
		m_zonePushLeverLeft.onMouseClick = OnLevelLeftClick;
		m_zonePushLeverLeft.cursor = Cursor.Type.HandAnimated;

		// Each time the cockroach finishes, RandomAnimation schedules the next play, so this call
		// starts an endless loop.
		m_animationCockroach.onFinish += RandomAnimation;
		RandomAnimation(m_animationCockroach);
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("05_handle", m_zoneApplyHandle, (task) => {
			m_zoneApplyHandle.Hide();

			if (!task.complete)
			{
				GameState.Set("01_apply_handle", true);

				PlaySound("01/01_apply_handle");
				m_animationApplyHandle.Play();

				m_animationApplyHandle.onFinish = (a) => {
					m_animationApplyHandle.Hide();
					m_animationPushLeverRight.Show();
					m_zonePushLeverRight.Show();

					ShowTip("01_after_handle_apply");
				};
			}
			else
			{
				m_animationApplyHandle.Hide();
				m_animationPushLeverRight.Show();
				m_zonePushLeverRight.Show();
			}
		});

		AddTriggerTask(m_zonePushLeverRight, (task) => {

			m_zonePushLeverRight.Hide();

			if (!task.complete)
			{
				GameState.Set("01_push_right_handle", true);

				PlaySound("01/01_push_lever");
				m_animationPushLeverRight.Play();
				// Waits for the lever animation's duration before closing, so the push plays out
				// in full.
				CloseAtTime(m_animationPushLeverRight.duration);
            }
			else
            {
				m_animationPushLeverRight.Rewind(true);
			}

		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zonePushLeverMiddle, (task) => {

			m_zonePushLeverMiddle.Hide();

			if (!task.complete)
			{
				GameState.Set("01_push_middle_handle", true);

				PlaySound("01/01_push_lever");
				m_animationPushLeverMiddle.Play();
				CloseAtTime(m_animationPushLeverMiddle.duration);
			}
			else
			{
				m_animationPushLeverMiddle.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
	}

	void CloseAtTime(float time)
	{
		// Example: the right lever is pushed first, the middle flag is still missing, so CloseAt
		// runs. Pushing the middle lever later finds both flags, so DisableAt runs.
		if (GameState.Has("01_push_middle_handle") && GameState.Has("01_push_right_handle"))
			DisableAt(time);
		else
			CloseAt(time);
	}

	void OnLevelLeftClick(MouseResponder m)
	{
		m_zonePushLeverLeft.Hide();
		ShowTip("01_left_level");

		PlaySound("01/01_done_lever");
		// Rewinding before Play makes each click replay the lever from its first frame.
		m_animationPushLeverLeft.Rewind();
		m_animationPushLeverLeft.Play();

		m_animationPushLeverLeft.onFinish = a => {
			m_zonePushLeverLeft.Show();
		};
	}

	void RandomAnimation(CompositionSequence seq)
	{
		// Next cockroach play starts after a random delay between 10 and 15.
		seq.PlayAt(Randomizer.Float(10, 15));
	}
}
