/*
 * Drives a close-up where the player applies a basket to a frog, grabs the basket back and finds a
 * chameleon. Awake hides the later-stage layers and wires the portal and the frog click. Start
 * registers the tasks; each callback either plays the full sequence or, when the task is already
 * complete, jumps straight to the end state. GameState flags carry progress between calls:
 * 136_basket_applied keeps a running frog click from reviving the click zone, and 136_push_basket
 * keeps the frog idle loop off on later visits.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_136_zoom_bridge : ZoomSceneBig 
{
	[SerializeField]
	private ActiveZone m_portalForwardIslandTower;
	[SerializeField]
	private ActiveZone m_zoneApplyBasket;
	[SerializeField]
	private ActiveZone m_zoneClickFrog;
	[SerializeField]
	private ActiveZone m_zonePushBasket;
	[SerializeField]
	private ActiveZone m_zoneTakeChameleon;
	[SerializeField]
	private Sprite m_layerChameleon;
	[SerializeField]
	private Sprite m_layerFrogIdle;
	[SerializeField]
	private Sprite m_layerFrogUp;
	[SerializeField]
	private CompositionSequence m_animationBasket;
	[SerializeField]
	private CompositionSequence m_animationHook;
	[SerializeField]
	private CompositionSequence m_animationPushBasket;
	[SerializeField]
	private UnityEngine.Animator m_animatorFrog;
	[SerializeField]
	private UnityEngine.Animator m_animatorFrogShadow;

	public override void Awake()
	{
		base.Awake();

		PlaySound("136/136_bridge_idle", true);

		// переход на остров с башней
		m_portalForwardIslandTower.onMouseClick += delegate(MouseResponder m)
		{
			LockMusic("vedma_tango");
		};
		CreateLevelLink(m_portalForwardIslandTower, "138_island_tower_r", Cursor.Type.MoveUp);

		// нет корзины
		ShowTipOnClick(m_zoneApplyBasket, "136_no_basket");

		// стук по жабе
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		// Assigned with = rather than +=, so this replaces any click handler already on the zone.
		m_zoneClickFrog.onMouseClick = OnClickFrog;

		// The push zone and both frog sprite layers stay hidden until the basket callback reveals
		// them.
		m_zonePushBasket.Hide();

		m_layerFrogIdle.Hide();
		m_layerFrogUp.Hide();

		m_animationBasket.StopAndHide();
		m_animationPushBasket.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		if(!GameState.Has("136_push_basket"))
		{
			PlaySound("136/136_bridge_frog_idle", true);
		}

		// апнуть корзинкой
		AddApplyToolTask("136_basket", m_zoneApplyBasket, delegate(Task task)
		{
			m_zoneApplyBasket.Hide();
			m_zoneClickFrog.Hide();

			m_animationBasket.ShowAndPlay();

			// On a fresh use the code records the flag, swaps the frog sounds and plays the jump.
			// After that it loops the idle sprite and opens the push zone.
			if(!task.complete)
			{
				GameState.Set("136_basket_applied", true);

				StopSound("136/136_bridge_frog_idle");
				StopSound("136/136_bridge_frog_click");

				PlaySound("136/136_apply_basket").onFinish = delegate(AudioItem a)
				{
					PlaySound("136/136_bridge_frog_idle", true);
				};

				// The shadow animator is destroyed at 2.78 s, before the 3.20 s jump callback
				// destroys the frog animator itself.
				AddTimer(2.78f, delegate(Timer t)
				{
					Destroy(m_animatorFrogShadow.gameObject);
				});

				PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "jump", 3.20f, delegate
				{
					Destroy(m_animatorFrog.gameObject);
					m_layerFrogUp.Show();

					// Frog-up plays once from start to end, and the cycled idle layer and the push
					// zone appear only when it finishes.
					m_layerFrogUp.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate
					{
						m_layerFrogUp.Hide();
						m_layerFrogIdle.Show();
						m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);

						m_zonePushBasket.Show();
					};

					ShowTip("136_after_apply_basket");
				});
			}
			else
			{
				// On replay there is no sound or animation: both animators are removed, and the
				// looping idle frog is shown with the push zone.
				Destroy(m_animatorFrog.gameObject);
				Destroy(m_animatorFrogShadow.gameObject);

				m_layerFrogIdle.Show();
				m_layerFrogIdle.PlayAnimation(ChangeType.StartToEndCycled);

				m_zonePushBasket.Show();
			}
		}, Cursor.Type.Apply, false);

		// Both tasks are collected so that one composite task can be built over them.
		List<Task> tasks = new List<Task>();

		// схватить корзину
		tasks.Add(AddTriggerTask(m_zonePushBasket, delegate(Task task)
		{
			m_zonePushBasket.Hide();
			m_layerFrogIdle.StopAnimation();
			m_layerFrogIdle.Hide();
			m_animationBasket.StopAndHide();
			m_animationHook.StopAndHide();
			m_animationPushBasket.Show();

			if(!task.complete)
			{
				GameState.Set("136_push_basket", true);

				// 138_mq_can_push_frog is set here only if 138_chameleon_resolve already exists at
				// the moment the basket is pushed.
				if(GameState.Has("138_chameleon_resolve"))
				{
					GameState.Set("138_mq_can_push_frog", true);
				}

				StopSound("136/136_bridge_frog_idle");
				PlaySound("136/136_push_basket");

				m_animationPushBasket.Play();
			}
			else
			{
				// Rewinding to the start and then to the end leaves the push animation shown on
				// its final frame without playing it.
				m_animationPushBasket.Rewind(false);
				m_animationPushBasket.Rewind(true);
			}
		}, Cursor.Type.HandAnimated));

		// найти хамелеона
		tasks.Add(AddFindToolTask("136_chameleon#2", m_layerChameleon.gameObject, m_zoneTakeChameleon, delegate(Task task)
		{
		}));

		MakeCompositeTask("136_zoom_bridge_unused", tasks.ToArray()).onComplete += delegate(Task a)
		{
			GameState.SetIfNot("136_zoom_bridge_unused", true);
		};
	}

	// стук по жабе из сцены
	private void OnClickFrog(MouseResponder m)
	{
		// The zone is hidden while the click animation runs, so clicks cannot stack.
		m_zoneClickFrog.Hide();

		StopSound("136/136_bridge_frog_idle");
		PlaySound("136/136_bridge_frog_click");

		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 6.92f, delegate
		{
			// If the basket was applied during the 6.92 s click animation, the idle loop and the
			// click zone stay off.
			if(!GameState.Has("136_basket_applied"))
			{
				PlaySound("136/136_bridge_frog_idle", true);
				m_zoneClickFrog.Show();
			}
		});

		// The tip key suffix comes from Randomizer.Int(1, 2).
		ShowTip("136_bridge_tip_frog_" + Randomizer.Int(1, 2));
	}
}
