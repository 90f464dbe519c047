/*
 * Runs the tent scene's quest puzzles and rebuilds its look from saved GameState flags. Awake
 * wires the level, minigame and zoom links, hides the layers that flags later reveal, stops the
 * animations that tasks later play, and starts the background animations. Start adds the arrow,
 * feathers and peppers tasks and then calls ValidateLayers. ValidateLayers runs again on every
 * OnZoomClose, so flags set inside the zoom scenes (lizard pushed, pepper taken, cage and chili
 * applied, flowers grown, bottle taken) show here as soon as a zoom closes. The lizard's
 * under-shelf idle and its click reaction share the m_canPlayLizardInteractive flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_09_tent_healer_sb : QuestScene
{
	public override void Awake()
	{
		base.Awake();

		AudioSystem.PlayInternoise("09/09_idle");

		scrolled = true;
		m_returnLocationID = "08_castle_sb";

		CreateLevelLink("portal_back", "08_castle_sb", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardHealerTable, "10_healer_table_sb", Cursor.Type.MoveUp);

		CreateMGLink(m_portalMgChipsInCircle, "09_mg_chips_in_circle_sb", Cursor.Type.Zoom);

		CreateLevelLink(m_zoneZoomBottle, "09_zoom_bottle", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomFlowerpot, "09_zoom_flowerpot");
		CreateZoomLink(m_zoneZoomLizard, "09_zoom_lizard");
		CreateZoomLink(m_zoneZoomUmbrella, "09_zoom_umbrella");

		// The bottle zoom stays hidden until the minigame opens the door, and the lizard zoom
		// stays hidden until the peppers fall.
		m_zoneZoomBottle.Hide();
		m_zoneZoomLizard.Hide();

		m_layerCage.Hide();
		m_layerDisk.Hide();
		m_layerDoorOpen.Hide();
		m_layerFlowerRed.Hide();
		m_layerFlowers.Hide();
		m_layerGrass.Hide();

		m_zonePushLizard.cursor = Cursor.Type.HandAnimated;
		m_zonePushLizard.onMouseClick = OnPushLizardClick;

		m_animationLizardEatIdle.StopAndHide();
		m_animationLizardHide.StopAndHide();
		m_animationLizardInCage.StopAndHide();
		m_animationLizardRunToPeppers.StopAndHide();
		m_animationLizardShow.StopAndHide();
		m_animationPeppersFallDown.StopAndHide();
		m_animationTakeFeathers.Stop();

		PlayRandomAnimations();
	}

	public override void Start()
	{
		base.Start();

		// Centers the view on the lizard zone before ValidateZoneScrolledVisible checks which
		// zones are in view.
		ScrollTo(m_zoneZoomLizard.pos, false);
		ValidateZoneScrolledVisible();

		// The empty callback means taking the arrow changes nothing else in this scene.
		AddFindToolTask("08_arrow#2", m_layerArrow.gameObject, m_zoneTakeArrow, delegate(Task task)
		{
		});

		AddTriggerTask(m_zoneTakeFeathers, delegate(Task task)
		{
			m_zoneTakeFeathers.Hide();
			// On the first take, the feathers are granted when the pick-up animation ends. On a
			// completed task they are granted again only if Tools no longer has them.
			if (!task.complete)
			{
				m_animationTakeFeathers.Play();
				m_animationTakeFeathers.onFinish = delegate
				{
					ToolFoundScreen.Show(Tools.Add("09_feathers"), delegate
					{
						InventoryPanel.Reload(true);
					});
				};
			}
			else
			{
				m_animationTakeFeathers.Rewind(true);
				if (!Tools.Have("09_feathers"))
				{
					ToolFoundScreen.Show(Tools.Add("09_feathers"), delegate
					{
						InventoryPanel.Reload(true);
					});
				}
			}
		});

		AddTriggerTask(m_zonePushPeppers, delegate(Task task)
		{
			m_zonePushPeppers.Hide();
			// Falling peppers end the under-shelf lizard interaction. This also clears
			// m_canPlayLizardInteractive, which ShowLizardUnderShelf needs before it will act.
			HideLizardUnderShelf();
			m_animationPeppersIdle.StopAndHide();
			m_animationPeppersFallDown.Show();
			if (!task.complete)
			{
				// First push only: the camera follows the falling peppers and the lizard runs in
				// after the fall. The eating idle, tip and lizard zoom follow the run.
				ZoomOutAndScroll(m_layerPeppersDown.pos, delegate
				{
					ValidateZoneScrolledVisible();
				});
				PlaySound("09/09_push_peppers");
				m_animationPeppersFallDown.Play();
				m_animationPeppersFallDown.onFinish = delegate
				{
					AddTimer(0.75f, delegate
					{
						PlaySound("09/09_lizard_eat_far");
					});
					m_animationLizardRunToPeppers.ShowAndPlay();
					m_animationLizardRunToPeppers.onFinish = delegate
					{
						m_animationLizardRunToPeppers.Hide();
						m_animationLizardEatIdle.ShowAndPlay();
						PlaySound("09/09_lizard_eat_far", true);
						ShowTip("09_lizard_first_eat");
						m_zoneZoomLizard.Show();
					};
				};
			}
			else
			{
				m_animationPeppersFallDown.Rewind(true);
				m_animationLizardEatIdle.ShowAndPlay();
				PlaySound("09/09_lizard_eat_far", true);

				if (!GameState.Has("09_zoom_lizard_disabled"))
				{
					m_zoneZoomLizard.Show();
				}
			}
		});
		
		// Runs last so that saved flags override the defaults left by Awake and by the task
		// callbacks above.
		ValidateLayers();
	}

	/// <summary>
	/// Applies flags in a fixed order where a later check overrides an earlier one. With
	/// 09_show_flower_pink and 09_take_flower both set, m_layerFlowers is shown and then hidden.
	/// Likewise, 09_chili_papper_applied hides the cage that 09_cage_applied showed.
	/// </summary>
	void ValidateLayers()
	{
		// 09_lizard_getout is set when the lizard is pushed in the zoom. If the pepper was not
		// taken, the flag is cleared and the lizard runs back to eat. The onFinish recheck keeps
		// it from settling once 09_take_chili_papper is set.
		if (GameState.Has("09_lizard_getout"))
		{
			m_animationLizardRunToPeppers.StopAndHide();
			m_animationLizardEatIdle.StopAndHide();
			StopSound("09/09_lizard_eat_far");

			if (!GameState.Has("09_take_chili_papper"))
			{
				GameState.Remove("09_lizard_getout");

				AddTimer(0.75f, delegate
				{
					PlaySound("09/09_lizard_eat_far");
				});

				m_animationLizardRunToPeppers.ShowAndPlay();
				m_animationLizardRunToPeppers.onFinish = delegate
				{
					if (!GameState.Has("09_take_chili_papper"))
					{
						m_animationLizardRunToPeppers.Hide();
						m_animationLizardEatIdle.ShowAndPlay();
						PlaySound("09/09_lizard_eat_far", true);
					}
				};
			}
		}

		// Once the pepper is taken, the fallen-pepper layer goes and the lizard hides under the
		// shelf, clickable through OnPushLizardClick.
		if (GameState.Has("09_take_chili_papper"))
		{
			m_layerPeppersDown.Hide();
			ShowLizardUnderShelf();
		}

		if (GameState.Has("09_cage_applied"))
		{
			m_layerCage.Show();
		}

		if (GameState.Has("09_chili_papper_applied"))
		{
			HideLizardUnderShelf();
			m_layerCage.Hide();
			m_animationLizardInCage.ShowAndPlay();
		}

		if (GameState.Has("09_take_fire_salamander"))
		{
			m_animationLizardInCage.StopAndHide();
		}

		if (GameState.Has("09_take_umbrella"))
		{
			m_layerUmbrella.Hide();
		}

		if (GameState.Has("09_show_flower_pink"))
		{
			m_layerFlowers.Show();
		}

		if (GameState.Has("09_take_flower"))
		{
			m_layerFlowerLittle.Hide();
			m_layerFlowers.Hide();
		}

		if (GameState.Has("09_flowerpot_applied"))
		{
			m_layerGrass.Show();
		}
		
		if (GameState.Has("09_show_flower_red"))
		{
			m_layerFlowerRed.Show();
		}

		if (GameState.Has("09_take_blooming_flower"))
		{
			m_layerGrass.Hide();
			m_layerFlowerRed.Hide();
		}
		
		if (GameState.Has("09_disk_applied"))
		{
			m_layerDisk.Show();
		}

		if (GameState.Has("09_mg_chips_in_circle_sb_complete"))
		{
			m_portalMgChipsInCircle.Hide();

			// 09_door_open is set at once, so the delayed door opening plays only on the first
			// validation after the minigame. Later calls open the door instantly and show the
			// bottle zoom unless 09_zoom_bottle_unused is set.
			if (!GameState.Has("09_door_open"))
			{
				GameState.Set("09_door_open", true);

				AddTimer(1f, delegate
				{
					PlaySound("09/09_door_open");
					m_layerDisk.Hide();
					m_layerDoorLock.Hide();
					m_layerDoorOpen.Show();

					m_zoneZoomBottle.Show();
				});
			}
			else
			{
				m_layerDisk.Hide();
				m_layerDoorLock.Hide();
				m_layerDoorOpen.Show();
				
				if (!GameState.Has("09_zoom_bottle_unused"))
				{
					m_zoneZoomBottle.Show();
				}
			}
		}

		// Particles stay only between applying the powder cases and completing the bottle game.
		// The field is nulled after Destroy so that later validations skip it.
		if (m_particlesBottle != null)
		{
			if (!GameState.Has("09_powder_cases_applied") || GameState.Has("09_zoom_bottle_ho_complete"))
			{
				Destroy(m_particlesBottle.gameObject);
				m_particlesBottle = null;
			}
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	/// <summary>
	/// Starts true, so ShowLizardUnderShelf does nothing until HideLizardUnderShelf has cleared it.
	/// Pending click callbacks also read it.
	/// </summary>
	bool m_canPlayLizardInteractive = true;

	void ShowLizardUnderShelf()
	{
		if (!m_canPlayLizardInteractive)
		{
			m_canPlayLizardInteractive = true;
			m_zonePushLizard.Show();
			m_animationLizardUnderShelf.ShowAndPlay();
		}
	}

	void HideLizardUnderShelf()
	{
		m_canPlayLizardInteractive = false;
		m_zonePushLizard.Hide();
		m_animationLizardHide.StopAndHide();
		m_animationLizardShow.StopAndHide();
		m_animationLizardUnderShelf.StopAndHide();
	}

	/// <summary>
	/// The lizard ducks and reappears on a 1 timer. Both later steps recheck
	/// m_canPlayLizardInteractive because HideLizardUnderShelf may run meanwhile. The zone returns
	/// only after the show animation, so clicks cannot stack.
	/// </summary>
	void OnPushLizardClick(MouseResponder m)
	{
		m_zonePushLizard.Hide();
		ShowTip("09_lizard_under_shelf");
		m_animationLizardUnderShelf.StopAndHide();
		m_animationLizardHide.ShowAndPlay();
		m_animationLizardHide.onFinish = delegate
		{
			m_animationLizardHide.Hide();
			AddTimer(1f, delegate
			{
				if (m_canPlayLizardInteractive)
				{
					m_animationLizardShow.ShowAndPlay();
					m_animationLizardShow.onFinish = delegate
					{
						m_animationLizardShow.Hide();
						if (m_canPlayLizardInteractive)
						{
							m_animationLizardUnderShelf.ShowAndPlay();
							m_zonePushLizard.Show();
						}
					};
				}
			});
		};
	}

	/// <summary>
	/// Appending RandomAnimation to each onFinish makes every finish hide the sequence and schedule
	/// its next play after a Randomizer.Float delay between 5 and 20, repeating indefinitely.
	/// </summary>
	void PlayRandomAnimations()
	{
		foreach (var anim in m_animRandom)
		{
			anim.onFinish += RandomAnimation;
			RandomAnimation(anim);
		}
	}

	void RandomAnimation(CompositionSequence seq)
	{
		seq.Hide();
		AddTimer(Randomizer.Float(5f, 20f), delegate
		{
			seq.Show();
			seq.Play();
		});
	}

	[SerializeField] private ActiveZone m_portalForwardHealerTable;
	[SerializeField] private ActiveZone m_portalMgChipsInCircle;

	[SerializeField] private ActiveZone m_zonePushLizard;
	[SerializeField] private ActiveZone m_zonePushPeppers;
	[SerializeField] private ActiveZone m_zoneTakeArrow;
	[SerializeField] private ActiveZone m_zoneTakeFeathers;
	[SerializeField] private ActiveZone m_zoneZoomBottle;
	[SerializeField] private ActiveZone m_zoneZoomFlowerpot;
	[SerializeField] private ActiveZone m_zoneZoomLizard;
	[SerializeField] private ActiveZone m_zoneZoomUmbrella;

	[SerializeField] private Sprite m_layerArrow;
	[SerializeField] private Sprite m_layerCage;
	[SerializeField] private Sprite m_layerDisk;
	[SerializeField] private Sprite m_layerDoorLock;
	[SerializeField] private Sprite m_layerDoorOpen;
	[SerializeField] private Sprite m_layerFlowerLittle;
	[SerializeField] private Sprite m_layerFlowerRed;
	[SerializeField] private Sprite m_layerFlowers;
	[SerializeField] private Sprite m_layerGrass;
	[SerializeField] private Sprite m_layerPeppersDown;
	[SerializeField] private Sprite m_layerUmbrella;
	[SerializeField] private CompositionSequence m_animationLizardEatIdle;
	[SerializeField] private CompositionSequence m_animationLizardHide;
	[SerializeField] private CompositionSequence m_animationLizardInCage;
	[SerializeField] private CompositionSequence m_animationLizardRunToPeppers;
	[SerializeField] private CompositionSequence m_animationLizardShow;
	[SerializeField] private CompositionSequence m_animationLizardUnderShelf;
	[SerializeField] private CompositionSequence m_animationPeppersFallDown;
	[SerializeField] private CompositionSequence m_animationPeppersIdle;
	[SerializeField] private CompositionSequence m_animationTakeFeathers;

	[SerializeField] private List<CompositionSequence> m_animRandom;

	[SerializeField] private ZonalContainer m_particlesBottle;
}
