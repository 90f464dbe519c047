/*
 * Runs the owl-door zoom. A trigger on the puzzle plays the ram animation, sets the flag the
 * courtyard uses to show its puzzle layer, and reveals the puzzle. Taking the puzzle opens the
 * toy-sheep and sun zones. Applying the toy sheep sets the 11_toy_sheep_applied flag, which makes
 * the courtyard open the owl door and play the frog movie. PlayAnimRam is shared by the puzzle
 * trigger and the sun push.
 */
using UnityEngine;
using System;

public class Scene_11_zoom_door_owl : ZoomSceneTall
{
	[SerializeField] ActiveZone m_zoneApplyToySheep;
	[SerializeField] ActiveZone m_zonePushSun;
	[SerializeField] ActiveZone m_zoneShowPuzzle;
	[SerializeField] ActiveZone m_zoneTakePuzzle;
	[SerializeField] ActiveZone m_zoneTipOwl;

	[SerializeField] Sprite m_layerDoorLeft;
	[SerializeField] Sprite m_layerPuzzle;

	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] CompositionSequence m_animationOwlFullSleep;
	[SerializeField] CompositionSequence m_animationOwlStartSleep;
	[SerializeField] CompositionSequence m_animationRam;
	[SerializeField] CompositionSequence m_animationSheep;
	[SerializeField] CompositionSequence m_animationSun;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyToySheep, "11_no_toy_sheep");
		ShowTipOnClick(m_zoneTipOwl, "11_tip_owl_1", "11_tip_owl_2" );

		// Both the toy-sheep and sun zones stay hidden until the puzzle is taken.
		m_zoneApplyToySheep.Hide();
		m_zonePushSun.Hide();
		m_zoneTakePuzzle.Hide();

		m_zonePushSun.cursor = Cursor.Type.HandAnimated;
		m_zonePushSun.onMouseClick = OnPushSunClick;

		m_animationDoorOpen.StopAndHide();
		m_animationOwlFullSleep.StopAndHide();

		m_animationOwlStartSleep.Stop();
		m_animationRam.Stop();
		m_animationSheep.StopAndHide();
		m_animationSun.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneShowPuzzle, (task) =>
		{
			m_zoneShowPuzzle.Hide();
			if (!task.complete)
			{
				GameState.Set("11_show_puzzle", true);
				
				PlayAnimRam(() =>
				{
					m_zoneTakePuzzle.Show();
				});

				ShowTip("11_push_sun_first");
			}
			else
			{
				// On a completed trigger, the ram animation is rewound instead of played, so the
				// puzzle is reachable without the animation.
				m_animationRam.Rewind(false);
				m_animationRam.Rewind(true);
				m_zoneTakePuzzle.Show();
			}
		},
		Cursor.Type.HandAnimated);

		AddFindToolTask("09_puzzle#4", m_layerPuzzle.gameObject, m_zoneTakePuzzle, task =>
		{
			// The zones are shown in both branches, so they also reappear when the task was
			// already complete.
			m_zoneApplyToySheep.Show();
			m_zonePushSun.Show();

			if (!task.complete)
			{
				GameState.Set("11_take_puzzle", true);
			}
		});

		AddApplyToolTask("12_toy_sheep", m_zoneApplyToySheep, task =>
		{
			m_zoneApplyToySheep.Hide();
			m_zonePushSun.Hide();
			m_zoneTipOwl.Hide();

			m_animationRam.Hide();
			m_animationOwlStartSleep.Hide();

			if (!task.complete)
			{
				// This flag is what the courtyard's ValidateLayers checks to open the owl door and
				// hide the frog.
				GameState.Set("11_toy_sheep_applied");

				ShowTip("11_after_apply_toy_sheep");

				PlaySound("11/11_apply_toy_sheep", false);

				m_animationSun.Play();
				m_animationSheep.ShowAndPlay();
				m_animationOwlFullSleep.ShowAndPlay();
				m_animationOwlFullSleep.onFinish = (a) => {
					m_layerDoorLeft.Hide ();
					m_animationDoorOpen.ShowAndPlay ();
				};

				// The delay is the real play time of the owl animation plus 1 second; for example,
				// duration 4 at speed 2 disables the zoom at 3.
				DisableAt((m_animationOwlFullSleep.duration / m_animationOwlFullSleep.speed) + 1f);
			}
			else
			{
				Disable();
			}
		},
		Cursor.Type.Apply, false);
	}

	void OnPushSunClick(MouseResponder m)
	{
		// Input stays blocked until the owl's start-sleep animation ends, which is when
		// PlayAnimRam's callback runs.
		m_inputBlocker.Show();
		
		PlayAnimRam(() =>
		{
			m_inputBlocker.Hide();
		});
		ShowTip("11_click_sun");
	}

	void PlayAnimRam(Action onFinish)
	{
		PlaySound("11/11_ram_move", false);

		m_animationSun.Play();

		m_animationRam.Play();

		m_animationOwlStartSleep.Play();
		// The handler is assigned rather than added, so each call replaces the previous one. The
		// callback fires when the owl animation ends, not the ram.
		m_animationOwlStartSleep.onFinish = (a) =>
		{
			if (onFinish != null)
			{
				onFinish();
			}
		};
	}

}
