/*
 * Flower zoom where the casket collects pollen. Applying the casket reveals the back-flower push
 * zone, and pushing it fills the casket and reveals the pollen. When both the pollen and the arrow
 * are taken, the composite task disables the zoom. The 08_flower_action flag marks a back-flower
 * animation started by an empty-handed casket click.
 */
using UnityEngine;

public class Scene_08_zoom_flowers : ZoomSceneQuadrateBig
{
	[SerializeField] private ActiveZone m_zoneApplyCasket;
	[SerializeField] private ActiveZone m_zonePushFlowerBack;
	[SerializeField] private ActiveZone m_zonePushFlowerTop;
	[SerializeField] private ActiveZone m_zoneTakeArrow;
	[SerializeField] private ActiveZone m_zoneTakePollen;
	[SerializeField] private Sprite m_layerArrow;
	[SerializeField] private CompositionSequence m_animationCasketFilling;
	[SerializeField] private CompositionSequence m_animationFlowerBackAction;
	[SerializeField] private CompositionSequence m_animationFlowerBackIdle;
	[SerializeField] private CompositionSequence m_animationFlowerTopAction;
	[SerializeField] private CompositionSequence m_animationFlowerTopIdle;

	public override void Awake()
	{
		base.Awake();

		m_zonePushFlowerBack.Hide();
		m_zoneTakePollen.Hide();

		m_zoneApplyCasket.onMouseClick += OnApplyCasketClick;
		
		m_zonePushFlowerTop.cursor = Cursor.Type.HandAnimated;
		m_zonePushFlowerTop.onMouseClick = OnPushFlowerTopClick;
		
		m_animationCasketFilling.StopAndHide();
		m_animationFlowerBackAction.StopAndHide();
		m_animationFlowerTopAction.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("10_casket",
					m_zoneApplyCasket, 
					task =>
						{
							m_zoneApplyCasket.Hide();
							m_animationCasketFilling.Show();
							
							if (!task.complete)
							{
								GameState.Set("08_casket_applied", true);

								// While a back-flower animation from an empty-handed click is
								// playing, the push zone waits for it to end through a one-shot
								// onFinish handler. Otherwise the zone appears at once.
								if ((bool)GameState.Get("08_flower_action", false))
									m_animationFlowerBackAction.onFinish += ShowFlowerBackZone;
								else
									m_zonePushFlowerBack.Show();
	
								ShowTip("08_after_casket");
							}
							else
								m_zonePushFlowerBack.Show();
						}, Cursor.Type.Apply, false);

		AddTriggerTask(m_zonePushFlowerBack,
					task =>
						{
							m_zonePushFlowerBack.Hide();
							
							if (!task.complete)
							{
								m_animationCasketFilling.Play();
								PlayAnimFlowerAction(m_animationFlowerBackIdle, m_animationFlowerBackAction, m_zoneTakePollen);
							}
							else
							{
								m_animationCasketFilling.Rewind(true);
								m_zoneTakePollen.Show();
							}
						},
					Cursor.Type.HandAnimated);
		
		MakeCompositeTask("08_zoom_flowers_unused", new Task[]
		{
			AddFindToolTask("08_pollen",
				m_animationCasketFilling.gameObject,
				m_zoneTakePollen,
				task =>
				{
					// These flags let the main castle screen hide its casket and flower arrow
					// layers.
					if (!task.complete) GameState.Set("08_take_pollen", true);
				}),
			
			AddFindToolTask("08_arrow#3",
				m_layerArrow.gameObject,
				m_zoneTakeArrow,
				task =>
				{
					if (!task.complete) GameState.Set("08_take_arrow_flowers", true);
				})
		}).onComplete += a => Disable();
	}
	
	public override void OnLeave()
	{
		base.OnLeave();

		// Clearing the flag on leaving means an animation cut short cannot leave it set for the
		// next visit.
		GameState.Set("08_flower_action", false);
	}

	private void ShowFlowerBackZone(CompositionSequence seq)
	{
		m_zonePushFlowerBack.Show();
		m_animationFlowerBackAction.onFinish -= ShowFlowerBackZone;
	}

	private void OnApplyCasketClick(MouseResponder m)
	{
		// An empty-handed click wiggles the back flower and tips that a casket is needed. Passing
		// null makes PlayAnimFlowerAction set 08_flower_action instead of hiding a zone.
		if (InventoryPanel.instance.activeTool == null)
		{
			PlayAnimFlowerAction(m_animationFlowerBackIdle, m_animationFlowerBackAction, null);		
			ShowTip("08_no_casket");
		}
	}
	
	private void OnPushFlowerTopClick(MouseResponder m)
	{
		PlayAnimFlowerAction(m_animationFlowerTopIdle, m_animationFlowerTopAction, m_zonePushFlowerTop);
	}
	
	private void PlayAnimFlowerAction(CompositionSequence animIdle, CompositionSequence animAction, ActiveZone zoneAction)
	{
		// With a zone, the zone is hidden during the action and shown again at the end; without
		// one, the 08_flower_action flag is set for the same span.
		if (zoneAction != null)
			zoneAction.Hide();
		else
			GameState.Set("08_flower_action", true);
		
		PlaySound("08/08_push_flower", false);
		animIdle.StopAndHide();
		animAction.ShowAndPlay();
		
		// This is assigned rather than added, so it replaces earlier onFinish handlers; a +=
		// subscription made after this call still runs as well.
		animAction.onFinish = a =>
								{
									animAction.Hide();
									animIdle.ShowAndPlay();
	
									if (zoneAction != null)
										zoneAction.Show();
									else
										GameState.Set("08_flower_action", false);
								};
	}
}
