/*
 * Drives the ice-cave scene: pouring the bucket of water removes the frog and, after a movie,
 * opens the portal to the ice head, while the slitting saws break the icicles to reveal the
 * picture zoom. Start registers the tool tasks, and ValidateLayers, which also runs on every zoom
 * close, hides items and swaps layers according to GameState flags. Taking the ice squirrel in the
 * chess table zoom makes ValidateLayers swap the table for the tube and play the tube and dwarf
 * sequence once. Until the bucket is applied, the frog loops an idle sound and reacts to clicks.
 */
using UnityEngine;

public class Scene_25_cave_ice_sw : QuestScene
{
	[SerializeField]
	private ActiveZone m_portalForwardIceHead;

	[SerializeField]
	private ActiveZone m_zoneApplyBucketOfWater;

	[SerializeField]
	private ActiveZone m_zoneApplySlittingSaws;

	[SerializeField]
	private ActiveZone m_zoneClickFrog;

	[SerializeField]
	private ActiveZone m_zoneTipCave;

	[SerializeField]
	private ActiveZone m_zoneZoomChessTable;

	[SerializeField]
	private ActiveZone m_zoneZoomDwarf;

	[SerializeField]
	private ActiveZone m_zoneZoomPictureCave;

	[SerializeField]
	private Sprite m_layerBarrelEnd;

	[SerializeField]
	private Sprite m_layerBarrelStart;

	[SerializeField]
	private Sprite m_layerBucketOfIce;

	[SerializeField]
	private Sprite m_layerChessTable;

	[SerializeField]
	private Sprite m_layerGemstoneApple;

	[SerializeField]
	private Sprite m_layerMoldForChess;

	[SerializeField]
	private Sprite m_layerSteeringWheel;

	[SerializeField]
	private CompositionSequence m_animationApplyBucketOfWater;

	[SerializeField]
	private CompositionSequence m_animationApplySlittingSaws;

	[SerializeField]
	private CompositionSequence m_animationBreakIcicles;

	[SerializeField]
	private CompositionSequence m_animationBridgeWrong;

	[SerializeField]
	private CompositionSequence m_animationDwarf;

	[SerializeField]
	private CompositionSequence m_animationTube;

	[SerializeField]
	private UnityEngine.Animator m_animatorFrog;

	[SerializeField]
	private UnityEngine.Animator m_animatorFrogShadow;

	public override void Awake()
	{
		base.Awake();
		AudioSystem.PlayInternoise("25/25_idle");
		m_returnLocationID = "21_cave_trolly_sw";
		CreateLevelLink("portal_back", "21_cave_trolly_sw", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForwardIceHead, "26_ice_head_intro", Cursor.Type.MoveRightUp);
		CreateZoomLink(m_zoneZoomChessTable, "25_zoom_chess_table");
		CreateZoomLink(m_zoneZoomDwarf, "25_zoom_dwarf");
		CreateZoomLink(m_zoneZoomPictureCave, "25_zoom_picture_cave");
		ShowTipOnClick(m_zoneApplyBucketOfWater, "25_no_bucket_of_water_1", "25_no_bucket_of_water_2");
		ShowTipOnClick(m_zoneApplySlittingSaws, "25_no_slitting_saws_1", "25_no_slitting_saws_2");
		ShowTipOnClick(m_zoneTipCave, "25_tip_cave");
		// Added with += alongside the tip handler, so a click on this zone also reaches
		// OnBridgeWrongClick.
		m_zoneApplyBucketOfWater.onMouseClick += OnBridgeWrongClick;
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnClickFrog;
		m_portalForwardIceHead.Hide();
		m_zoneZoomPictureCave.Hide();
		m_layerBarrelEnd.Hide();
		m_animationApplyBucketOfWater.StopAndHide();
		m_animationApplySlittingSaws.Stop();
		m_animationBreakIcicles.Stop();
		m_animationBridgeWrong.Stop();
		m_animationDwarf.Stop();
		m_animationTube.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		// The looping frog idle sound starts on the first visit, and on later visits until the
		// bucket has been applied.
		if (!GameState.Has("25_first_in"))
		{
			GameState.Set("25_first_in", value: true);
			PlaySound("25/25_frog_blue_idle", loop: true);
			ShowTip("25_first_in");
		}
		else if (!GameState.Has("25_bucket_of_water_applied"))
		{
			PlaySound("25/25_frog_blue_idle", loop: true);
		}
		AddApplyToolTask("23_bucket_of_water", m_zoneApplyBucketOfWater, delegate(Task task)
		{
			m_zoneApplyBucketOfWater.Hide();
			m_zoneClickFrog.Hide();
			m_animationBridgeWrong.StopAndHide();
			m_animationApplyBucketOfWater.Show();
			if (!task.complete)
			{
				GameState.Set("25_bucket_of_water_applied", value: true);
				PlaySound("25/25_apply_bucket_of_water");
				m_animationApplyBucketOfWater.Play();
				// After the pour animation the frog sounds stop and the bridge movie plays behind
				// a fully opaque fade; when the movie ends, the fade clears, the frog objects are
				// destroyed and the ice-head portal appears.
				m_animationApplyBucketOfWater.onFinish = delegate
				{
					StopSound("25/25_frog_blue_idle");
					StopSound("25/25_frog_blue_click");
					m_movieFade.Show();
					m_movieFade.opacity = 1f;
					Movie movie = PlayMovie("25_bridge_ice", 6.93f, delegate
					{
						PlaySound("25/25_bridge_ice");
					});
					movie.onFinish = delegate
					{
						m_movieFade.FadeOutAndHide();
						StopSound("25/25_bridge_ice");
						Object.Destroy(m_animatorFrog.gameObject);
						Object.Destroy(m_animatorFrogShadow.gameObject);
						m_portalForwardIceHead.Show();
						ShowTip("25_after_apply_bucket_of_water");
					};
				};
			}
			else
			{
				// Restored state: the movie is skipped and the scene goes straight to the
				// destroyed frog and the open portal.
				m_animationApplyBucketOfWater.Rewind(complete: true);
				Object.Destroy(m_animatorFrog.gameObject);
				Object.Destroy(m_animatorFrogShadow.gameObject);
				m_portalForwardIceHead.Show();
			}
		});
		AddApplyToolTask("27_slitting_saws", m_zoneApplySlittingSaws, delegate(Task task)
		{
			m_zoneApplySlittingSaws.Hide();
			m_zoneTipCave.Hide();
			if (!task.complete)
			{
				GameState.Set("25_slitting_saws_applied", value: true);
				// Drops the active tool before the animations start; if 27_slitting_saws_applied
				// is also set, the tool's state is reset to 0 and the inventory is reloaded.
				CheckApplySlittingSaws();
				PlaySound("25/25_apply_slitting_saws");
				m_animationApplySlittingSaws.Play();
				m_animationBreakIcicles.Play();
				m_animationBreakIcicles.onFinish = delegate
				{
					m_zoneZoomPictureCave.Show();
					ShowTip("25_after_apply_slitting_saws");
				};
			}
			else
			{
				m_animationApplySlittingSaws.Rewind(complete: true);
				m_animationBreakIcicles.Rewind(complete: true);
				// The picture zoom stays hidden once 25_zoom_picture_cave_disabled is set.
				if (!GameState.Has("25_zoom_picture_cave_disabled"))
				{
					m_zoneZoomPictureCave.Show();
				}
			}
		}, Cursor.Type.Apply, multiuse: true);
		ValidateLayers();
	}

	private void ValidateLayers()
	{
		if (GameState.Has("25_take_bucket_of_ice"))
		{
			m_layerBucketOfIce.Hide();
		}
		if (GameState.Has("25_take_mold_for_chess"))
		{
			m_layerMoldForChess.Hide();
		}
		// After the squirrel is taken, the table layer gives way to the tube. The first time, the
		// dwarf zoom hides while the tube plays, the dwarf animation starts 1.5 seconds later, and
		// the zoom returns with a tip when it ends; later calls just rewind both animations to
		// their end frames.
		if (GameState.Has("25_take_ice_squirrel"))
		{
			m_layerChessTable.Hide();
			m_animationTube.Show();
			if (!GameState.Has("25_tube_sound"))
			{
				GameState.Set("25_tube_sound", value: true);
				m_zoneZoomDwarf.Hide();
				PlaySound("25/25_tube_sound");
				m_animationTube.Play();
				AddTimer(1.5f, delegate
				{
					m_animationDwarf.Play();
					m_animationDwarf.onFinish = delegate
					{
						m_zoneZoomDwarf.Show();
						ShowTip("25_tube_sound");
					};
				});
			}
			else
			{
				m_animationTube.Rewind(complete: true);
				m_animationDwarf.Rewind(complete: true);
			}
		}
		if (GameState.Has("25_take_gemstone_apple"))
		{
			m_layerGemstoneApple.Hide();
		}
		if (GameState.Has("25_take_steering_wheel"))
		{
			m_layerSteeringWheel.Hide();
		}
		// Once the hoop is taken, the barrel start layer is swapped for the end layer.
		if (GameState.Has("26_take_hoop"))
		{
			m_layerBarrelStart.Hide();
			m_layerBarrelEnd.Show();
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	private void OnBridgeWrongClick(MouseResponder m)
	{
		// Plays only when no inventory tool is active.
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			m_animationBridgeWrong.Play();
		}
	}

	private void CheckApplySlittingSaws()
	{
		GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
		if (GameState.Has("27_slitting_saws_applied"))
		{
			Tools.Get("27_slitting_saws").state = 0;
			InventoryPanel.Reload(true);
		}
	}

	private void OnClickFrog(MouseResponder m)
	{
		// The zone hides for the 3.4 second click animation and comes back with the idle loop only
		// while the bucket has not been applied.
		m_zoneClickFrog.Hide();
		StopSound("25/25_frog_blue_idle");
		PlaySound("25/25_frog_blue_click");
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 3.4f, delegate
		{
			if (!GameState.Has("25_bucket_of_water_applied"))
			{
				PlaySound("25/25_frog_blue_idle", loop: true);
				m_zoneClickFrog.Show();
			}
		});
		// The suffix from Randomizer.Int(1, 2) picks between the numbered frog tips.
		ShowTip("25_tip_frog_" + Randomizer.Int(1, 2));
	}
}
