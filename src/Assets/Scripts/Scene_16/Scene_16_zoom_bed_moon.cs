/*
 * Runs a zoomed bed view where the player pushes a sleeping dog, takes the medal this exposes and
 * finds two tools. Awake hides the later-stage zones and animations and starts the looping idle
 * sound. Start registers tasks whose callbacks drive each stage: the push-dog callback reveals the
 * medal zone, and the medal callback reveals the dog tip zone. Each callback has two branches. A
 * task that is not yet complete plays sounds, tips and animations, while one already marked
 * complete jumps straight to the end state. PlayAnimDogSleep then keeps cycling the sleep
 * animations while the view is open.
 */
using System.Collections.Generic;
using UnityEngine;
public class Scene_16_zoom_bed_moon : ZoomSceneBig
{
	[SerializeField]
	private ActiveZone m_zonePushDog;
	[SerializeField]
	private ActiveZone m_zoneTakeDogMedal;
	[SerializeField]
	private ActiveZone m_zoneTakeNotes;
	[SerializeField]
	private ActiveZone m_zoneTakePreciousBird;
	[SerializeField]
	private ActiveZone m_zoneTipDog;
	[SerializeField]
	private ActiveZone m_zoneTipPrincess;
	[SerializeField]
	private Sprite m_layerNotes;
	[SerializeField]
	private List<CompositionSequence> m_animationDogSleep;
	[SerializeField]
	private List<CompositionSequence> m_animationMedalEnd;
	[SerializeField]
	private List<CompositionSequence> m_animationMedalStart;
	[SerializeField]
	private CompositionSequence m_animationPreciousBird;
	[SerializeField]
	private CompositionSequence m_animationPushDog;
	[SerializeField]
	private List<CompositionSequence> m_animRandom;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneTipDog, "16_tip_dog_1", "16_tip_dog_2");
		ShowTipOnClick(m_zoneTipPrincess, "16_tip_princess_1", "16_tip_princess_2");
		m_zoneTakeDogMedal.Hide();
		m_zoneTipDog.Hide();
		m_animationDogSleep[0].StopAndHide();
		m_animationMedalEnd[1].StopAndHide();
		m_animationPushDog.StopAndHide();
		PlayRandomAnimations(m_animRandom);
		// The scene-wide ambient noise is stopped here and restarted in OnLeave, so it is off
		// while this view is open.
		AudioSystem.StopInternoise();
		PlaySound("16/16_bed_idle", true);
	}

	public override void Start()
	{
		base.Start();
		// The flag is set before the achievement is granted, so the achievement and the
		// first-visit tip happen once per game state.
		if (!GameState.Has("16_bed_first_in"))
		{
			GameState.Set("16_bed_first_in", true);
			AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.pink, 0, delegate
			{
				ShowTip("16_bed_first_in");
			});
		}
		AddTriggerTask(m_zonePushDog, delegate(Task task)
		{
			m_zonePushDog.Hide();
			foreach (CompositionSequence animationMedalStart in m_animationMedalStart)
			{
				Destroy(animationMedalStart.gameObject);
			}
			m_animationDogSleep[1].StopAndHide();
			// Clearing cyclic stops this sequence from looping by itself; from here on,
			// PlayAnimDogSleep drives the sleep animations.
			m_animationDogSleep[1].cyclic = false;
			if (!task.complete)
			{
				StopSound("16/16_bed_idle");
				// The idle loop is stopped for the push sound and restarted from the push sound's
				// onFinish.
				PlaySound("16/16_push_dog", false).onFinish = delegate
				{
					PlaySound("16/16_bed_idle", true);
				};
				m_animationPushDog.ShowAndPlay();
				m_animationPushDog.onFinish = delegate
				{
					m_animationPushDog.Hide();
					PlayAnimDogSleep();
					ShowTip("16_show_dog_medal");
					m_zoneTakeDogMedal.Show();
				};
			}
			else
			{
				PlayAnimDogSleep();
				m_zoneTakeDogMedal.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTakeDogMedal, delegate(Task task)
		{
			m_zoneTakeDogMedal.Hide();
			m_zoneTipDog.Show();
			foreach (CompositionSequence animationMedalEnd in m_animationMedalEnd)
			{
				Destroy(animationMedalEnd.gameObject);
			}
			if (!task.complete)
			{
				GameState.Set("16_take_dog_medal", true);
				ToolFoundScreen.Show(Tools.Add("16_dog_medal"), delegate(ToolFoundScreen tfs)
				{
					InventoryPanel.Reload(true);
				});
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("16_notes", m_layerNotes.gameObject, m_zoneTakeNotes, delegate(Task task)
		{
		});
		AddFindToolTask("16_precious_bird", m_animationPreciousBird.gameObject, m_zoneTakePreciousBird, delegate(Task task)
		{
		});
	}

	public override void OnLeave()
	{
		AudioSystem.PlayInternoise("16/16_idle");
		base.OnLeave();
	}

	private void PlayAnimDogSleep()
	{
		// Picks one of the sleep sequences at random. Its onFinish hides it and calls this method
		// again, so sleep animations chain indefinitely. onFinish is reassigned on every pass,
		// replacing the previous handler on that sequence.
		int index = Randomizer.Int(0, 1);
		m_animationDogSleep[index].ShowAndPlay();
		m_animationDogSleep[index].onFinish = delegate
		{
			m_animationDogSleep[index].Hide();
			PlayAnimDogSleep();
		};
	}
}
