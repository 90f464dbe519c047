/*
 * Runs the mirrors hall, where six locks hold a door closed. Three locks open by applying the
 * blooming flower, helmet and sword here. The other three open when ValidateLayers sees GameState
 * flags set by progress in the pennant, goat and fireplace zooms. Each opening increments the
 * persisted lockDoneCount and ends in CheckLockDone, which at LOCK_COUNT opens the door, plays the
 * frog movie and reveals the tower portal. ValidateLayers runs at Start and after every zoom
 * closes, so zoom results appear as soon as the player returns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public class Scene_13_mirrors_hall_sb : QuestScene
{
	/// <summary>
	/// CheckLockDone opens the door only when lockDoneCount equals this exactly.
	/// </summary>
	const int LOCK_COUNT = 6;

	[SerializeField] ActiveZone m_portalForwardTower;
	[SerializeField] ActiveZone m_zoneApplyBloomingFlower;
	[SerializeField] ActiveZone m_zoneApplyHelmet;
	[SerializeField] ActiveZone m_zoneApplySword;
	[SerializeField] ActiveZone m_zonePushFrog;
	[SerializeField] ActiveZone m_zoneTakeFlowerpot;
	[SerializeField] ActiveZone m_zoneTakePartOfHelmet;
	[SerializeField] ActiveZone m_zoneTipArms;
	[SerializeField] ActiveZone m_zoneTipDoor;
	[SerializeField] ActiveZone m_zoneTipPicture;
	[SerializeField] ActiveZone m_zoneZoomFireplace;
	[SerializeField] ActiveZone m_zoneZoomHelp;
	[SerializeField] ActiveZone m_zoneZoomPennant;
	[SerializeField] ActiveZone m_zoneZoomStuffedGoat;
	[SerializeField] Sprite m_layerBloomingFlower;
	[SerializeField] GameContainer m_layerDoorClose;
	[SerializeField] Sprite m_layerFireSalamander;
	[SerializeField] Sprite m_layerFlowerpot;
	[SerializeField] Sprite m_layerHelmet;
	[SerializeField] Sprite m_layerHorn;
	[SerializeField] Sprite m_layerOpenMouth;
	[SerializeField] Sprite m_layerOstrichFeather;
	[SerializeField] Sprite m_layerPartOfHelmet;
	[SerializeField] Sprite m_layerPennant;
	[SerializeField] Sprite m_layerPennantPart;
	[SerializeField] Sprite m_layerShuttle;
	[SerializeField] CompositionSequence m_animationApplySword;
	[SerializeField] CompositionSequence m_animationDoorOpen;
	[SerializeField] CompositionSequence m_animationFireplace;
	[SerializeField] CompositionSequence m_animationLockOpenFireplace;
	[SerializeField] CompositionSequence m_animationLockOpenFlower;
	[SerializeField] CompositionSequence m_animationLockOpenGoat;
	[SerializeField] CompositionSequence m_animationLockOpenHelmet;
	[SerializeField] CompositionSequence m_animationLockOpenPennant;
	[SerializeField] CompositionSequence m_animationLockOpenSword;
	[SerializeField] List<CompositionSequence> m_animRandom;

	[SerializeField] UnityEngine.Animator m_animatorFrog;
	[SerializeField] UnityEngine.Animator m_animatorFrogShadow;

	/// <summary>
	/// Null means the count has not been read yet. GameState stores it as a float, which is why it
	/// is cast through float on read. The setter writes only on change.
	/// </summary>
	int? m_lockDoneCount;
	int lockDoneCount
	{
		get
		{
			if (m_lockDoneCount == null)
				m_lockDoneCount = (int)(float)GameState.Get("13_lock_done_count", 0f);
			return m_lockDoneCount.Value;
		}
		set
		{
			if (m_lockDoneCount != value)
			{
				m_lockDoneCount = value;
				GameState.Set("13_lock_done_count", (float)m_lockDoneCount.Value);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "11_castle_courtyard_sb";

		CreateLevelLink("portal_back", "11_castle_courtyard_sb", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardTower, "14_tower_sb", Cursor.Type.MoveUp);

		CreateZoomLink(m_zoneZoomFireplace, "13_zoom_fireplace");
		CreateZoomLink(m_zoneZoomHelp, "13_zoom_help");
		CreateZoomLink(m_zoneZoomPennant, "13_zoom_pennant");
		CreateZoomLink(m_zoneZoomStuffedGoat, "13_zoom_stuffed_goat");

		ShowTipOnClick(m_zoneApplyBloomingFlower, "13_no_blooming_flower");
		ShowTipOnClick(m_zoneApplyHelmet, "13_no_helmet");
		ShowTipOnClick(m_zoneApplySword, "13_no_sword");
		ShowTipOnClick(m_zoneTipArms, "13_tip_arms");
		ShowTipOnClick(m_zoneTipDoor, "13_tip_door");
		ShowTipOnClick(m_zoneTipPicture, "13_tip_picture");

		m_portalForwardTower.Hide();

		m_zoneApplyBloomingFlower.Hide();

		m_zonePushFrog.cursor = Cursor.Type.HandAnimated;
		m_zonePushFrog.onMouseClick = OnPushFrogClick;

		m_layerBloomingFlower.Hide();
		m_layerFireSalamander.Hide();
		m_layerHelmet.Hide();
		m_layerHorn.Hide();
		m_layerOpenMouth.Hide();
		m_layerPennant.Hide();

		m_animationApplySword.Stop();
		m_animationDoorOpen.StopAndHide();
		m_animationFireplace.StopAndHide();
		m_animationLockOpenFireplace.Stop();
		m_animationLockOpenFlower.Stop();
		m_animationLockOpenGoat.Stop();
		m_animationLockOpenHelmet.Stop();
		m_animationLockOpenPennant.Stop();
		m_animationLockOpenSword.Stop();

		PlayRandomAnimations(m_animRandom);

		// The frog idle sound loops only while the door is closed.
		if (!GameState.Has("13_door_open"))
			PlaySound("13/13_frog_idle", true);
	}

	public override void Start()
	{
		base.Start();

		if (!GameState.Has("13_first_in"))
		{
			GameState.Set("13_first_in", true);
			ShowTip("13_first_in");
		}

		AddFindToolTask("13_part_of_helmet", m_layerPartOfHelmet.gameObject, m_zoneTakePartOfHelmet, delegate(Task task)
		{
			if (!task.complete)
			{
			}
		});

		AddFindToolTask("13_flowerpot", m_layerFlowerpot.gameObject, m_zoneTakeFlowerpot, delegate(Task task)
		{
			m_zoneApplyBloomingFlower.Show();

			if (!task.complete)
			{
			}
		});

		AddApplyToolTask("09_blooming_flower", m_zoneApplyBloomingFlower, delegate(Task task)
		{
			m_zoneApplyBloomingFlower.Hide();

			m_layerBloomingFlower.Show();

			if (!task.complete)
			{
				// The count rises only on first application; a completed-task replay just rewinds
				// the lock animation, so nothing is counted twice.
				lockDoneCount++;

				PlaySound("13/13_apply_blooming_flower");

				m_animationLockOpenFlower.Play();
				m_animationLockOpenFlower.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationLockOpenFlower.Rewind(true);
			}
		}, Cursor.Type.Apply, false);

		AddApplyToolTask("12_helmet", m_zoneApplyHelmet, delegate(Task task)
		{
			m_zoneApplyHelmet.Hide();

			m_layerHelmet.Show();

			if (!task.complete)
			{
				lockDoneCount++;

				PlaySound("13/13_apply_helmet");

				m_animationLockOpenHelmet.Play();
				m_animationLockOpenHelmet.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationLockOpenHelmet.Rewind(true);
			}
		}, Cursor.Type.Apply, false);

		AddApplyToolTask("12_sword", m_zoneApplySword, delegate(Task task)
		{
			m_zoneApplySword.Hide();

			if (!task.complete)
			{
				lockDoneCount++;

				PlaySound("13/13_apply_sword");

				m_animationApplySword.Play();
				m_animationLockOpenSword.Play();
				m_animationLockOpenSword.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationApplySword.Rewind(false);
				m_animationApplySword.Rewind(true);
				m_animationLockOpenSword.Rewind(true);
			}
		}, Cursor.Type.Apply, false);

		ValidateLayers();
		// Calling CheckLockDone here restores an already opened door on re-entry. Its first-lock
		// tip is guarded by a flag.
		CheckLockDone();
	}

	void ValidateLayers()
	{
		if (GameState.Has("13_take_ostrich_feather"))
			m_layerOstrichFeather.Hide();

		if (GameState.Has("13_pennant_applied"))
		{
			m_layerPennantPart.Hide();
			m_layerPennant.Show();

			// A per-lock flag makes sure each zoom-driven lock is counted once, even though
			// ValidateLayers runs after every zoom close.
			if (!GameState.Has("13_lock_open_pennant"))
			{
				GameState.Set("13_lock_open_pennant", true);
				lockDoneCount++;

				PlaySound("13/13_magic");

				m_animationLockOpenPennant.Play();
				m_animationLockOpenPennant.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationLockOpenPennant.Rewind(true);
			}
		}

		if (GameState.Has("13_take_shuttle"))
			m_layerShuttle.Hide();

		if (GameState.Has("13_horn_applied"))
			m_layerHorn.Show();

		if (GameState.Has("13_take_corkscrew"))
		{
			m_layerOpenMouth.Show();
			m_zoneZoomStuffedGoat.Hide();

			if (!GameState.Has("13_lock_open_goat"))
			{
				GameState.Set("13_lock_open_goat", true);
				lockDoneCount++;

				PlaySound("13/13_magic");

				m_animationLockOpenGoat.Play();
				m_animationLockOpenGoat.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationLockOpenGoat.Rewind(true);
			}
		}

		if (GameState.Has("13_lizard_applied"))
			m_layerFireSalamander.Show();

		if (GameState.Has("13_chili_pepper_applied"))
		{
			m_animationFireplace.ShowAndPlay();
			PlaySound("13/13_fire_idle", true);
		}

		if (GameState.Has("13_take_fire_salamander"))
		{
			m_layerFireSalamander.Hide();
			m_zoneZoomFireplace.Hide();

			if (!GameState.Has("13_lock_open_fireplace"))
			{
				GameState.Set("13_lock_open_fireplace", true);
				lockDoneCount++;

				PlaySound("13/13_magic");

				m_animationLockOpenFireplace.Play();
				m_animationLockOpenFireplace.onFinish = (CompositionSequence a) => { CheckLockDone(); };
			}
			else
			{
				m_animationLockOpenFireplace.Rewind(true);
			}
		}
	}

	void CheckLockDone()
	{
		// The tip fires when exactly one lock is open and is shown only once.
		if (lockDoneCount == 1 && !GameState.Has("13_lock_done_first"))
		{
			GameState.Set("13_lock_done_first", true);
			ShowTip("13_lock_done_first");
		}

		if (lockDoneCount == LOCK_COUNT)
		{
			m_zoneTipDoor.Hide();
			m_zoneTipPicture.Hide();

			m_animationLockOpenFireplace.Hide();
			m_animationLockOpenFlower.Hide();
			m_animationLockOpenGoat.Hide();
			m_animationLockOpenHelmet.Hide();
			m_animationLockOpenPennant.Hide();
			m_animationLockOpenSword.Hide();

			m_layerDoorClose.Hide();
			m_animationDoorOpen.Show();

			m_zonePushFrog.Hide();

			// On the first opening, the door animation plays, then an opaque fade covers the
			// screen for the frog movie. When the movie ends, the fade clears, the frog is
			// destroyed and the portal appears. Later visits jump straight to that end state.
			if (!GameState.Has("13_door_open"))
			{
				GameState.Set("13_door_open", true);

				PlaySound("13/13_door_open");

				m_animationDoorOpen.Play();
				m_animationDoorOpen.onFinish = (CompositionSequence a) =>
				{
					StopSound("13/13_frog_idle");

					m_movieFade.Show();
					m_movieFade.opacity = 1f;
					Movie movie = PlayMovie("13_frog_getout", 7f, () => { PlaySound("13/13_frog_getout"); });
					movie.onFinish += () =>
					{
						m_movieFade.FadeOutAndHide();
						StopSound("13/13_frog_getout");
						Destroy(m_animatorFrog.gameObject);
						Destroy(m_animatorFrogShadow.gameObject);
						m_portalForwardTower.Show();

						// In a demo build, opening the door ends the demo.
						if (App.DEMO)
							ShowEndDemo();
					};
				};
			}
			else
			{
				m_animationDoorOpen.Rewind(true);
				Destroy(m_animatorFrog.gameObject);
				Destroy(m_animatorFrogShadow.gameObject);
				m_portalForwardTower.Show();

				if (App.DEMO)
					ShowEndDemo();
			}
		}
	}

	void OnPushFrogClick(MouseResponder m)
	{
		m_zonePushFrog.Hide();

		StopSound("13/13_frog_idle");
		// After the click sound ends, the idle loop resumes only if the door is still closed.
		PlaySound("13/13_frog_show").onFinish = (AudioItem a) =>
		{
			if (!GameState.Has("13_door_open"))
				PlaySound("13/13_frog_idle", true);
		};

		// The zone stays hidden during the click animation and comes back at its end, unless the
		// door opened meanwhile.
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 8.767f, () =>
		{
			if (!GameState.Has("13_door_open"))
				m_zonePushFrog.Show();
		});

		ShowTip("13_tip_frog_" + Randomizer.Int(1, 3));
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		string toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;
		// The flowerpot on the flower zone gets its own tip and is dropped from the cursor; any
		// other wrong tool gets the default handling.
		if (task.trigger == m_zoneApplyBloomingFlower && toolName == "13_flowerpot")
		{
			ShowTip("13_wrong_apply_flowerpot");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		}
		else
		{
			base.OnWrongTool(task);
		}
	}

	void ShowEndDemo()
	{
		// Input is blocked, and after 2 seconds a dialog appears; dismissing it loads demo_screen.
		m_inputBlocker.Show();
		AddTimer(2f, delegate(Timer a)
		{
			MessageDialog.DoShow("message_dialog", Localization.GetString("end_of_demo"), delegate(MessageDialog dialog)
			{
				App.LoadLevel("demo_screen");
			});
		});
	}
}
