/*
 * Runs a door puzzle made of two strands, both set up from Start. RopeLogic lets the player hang a
 * rope and take back a rope with a hook. FigureLogic requires three figure tools applied to one
 * zone plus a star map. When both are done, StartGame makes the figures draggable; each figure
 * dropped inside its own target zone snaps there and switches its marker from wrong to right. When
 * every right marker shows, IfWin opens the door and disables the view. Figure progress is stored
 * per index as "16_figure_done_" flags, which StartGame uses to restore figures already placed.
 */
using System.Collections.Generic;
using UnityEngine;
public class Scene_16_zoom_door : ZoomSceneBig
{
	[SerializeField]
	private ActiveZone m_zoneApplyFigures;
	[SerializeField]
	private ActiveZone m_zoneApplyRope;
	[SerializeField]
	private ActiveZone m_zoneApplyStarMap;
	[SerializeField]
	private ActiveZone m_zonePushHandle;
	[SerializeField]
	private ActiveZone m_zoneTakeRopeWithHook;
	[SerializeField]
	private Sprite m_layerRope;
	[SerializeField]
	private CompositionSequence m_animationPreciousBird;
	[SerializeField]
	private CompositionSequence m_animationPreciousCat;
	[SerializeField]
	private CompositionSequence m_animationPreciousFish;
	[SerializeField]
	private CompositionSequence m_animationApplyPreciousBird;
	[SerializeField]
	private CompositionSequence m_animationApplyPreciousCat;
	[SerializeField]
	private CompositionSequence m_animationApplyPreciousFish;
	[SerializeField]
	private CompositionSequence m_animationApplyStarMap;
	[SerializeField]
	private CompositionSequence m_animationPushHandle;
	[SerializeField]
	private CompositionSequence m_animationResolve;
	[SerializeField]
	private CompositionSequence m_animationTakeRopeWithHook;
	[SerializeField]
	private List<Sprite> m_layerFigure;
	[SerializeField]
	private List<Sprite> m_layerLight;
	[SerializeField]
	private List<Sprite> m_layerRight;
	[SerializeField]
	private List<Sprite> m_layerWrong;
	[SerializeField]
	private List<ActiveZone> m_zoneFigure;
	/// <summary>
	/// Indexes into m_layerFigure and m_layerLight for the figure each tool reveals; by default the
	/// cat is 0, the fish 1 and the bird 2.
	/// </summary>
	[SerializeField]
	private int m_layerBirdIndex = 2;
	[SerializeField]
	private int m_layerCatIndex;
	[SerializeField]
	private int m_layerFishIndex = 1;
	/// <summary>
	/// Index of the figure being dragged; it is set on mouse down and read by CheckTargetPos on
	/// release.
	/// </summary>
	private int m_targetIndex;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyFigures, "16_no_figures");
		ShowTipOnClick(m_zoneApplyRope, "16_no_rope");
		ShowTipOnClick(m_zoneApplyStarMap, "16_no_star_map");
		m_zoneTakeRopeWithHook.Hide();
		m_zonePushHandle.cursor = Cursor.Type.HandAnimated;
		// The handle only plays a hint animation and tip. It is hidden while the animation runs,
		// so clicks cannot restart it.
		m_zonePushHandle.onMouseClick = OnPushHandleClick;
		m_layerRope.Hide();
		m_animationApplyPreciousBird.Stop();
		m_animationApplyPreciousCat.Stop();
		m_animationApplyPreciousFish.Stop();
		m_animationPreciousBird.Hide();
		m_animationPreciousCat.Hide();
		m_animationPreciousFish.Hide();
		m_animationApplyStarMap.StopAndHide();
		m_animationPushHandle.Stop();
		m_animationResolve.StopAndHide();
		m_animationTakeRopeWithHook.Stop();
	}

	public override void Start()
	{
		base.Start();
		RopeLogic();
		FigureLogic();
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		string name = GenericPanel<InventoryPanel>.instance.activeTool.name;
		// When one of the three figure tools is used on the figure zone, the wrong-tool response
		// is suppressed, and the apply task whose tool name matches the active tool is marked
		// complete. All other cases fall through to the base handling.
		if (task.trigger == m_zoneApplyFigures && (name == "16_precious_bird" || name == "16_precious_cat" || name == "16_precious_fish"))
		{
			if (task.toolName == name)
			{
				task.complete = true;
			}
		}
		else
		{
			base.OnWrongTool(task);
		}
	}

	public override void OnSkip()
	{
		// Places every figure on its target as if it had been dragged there, then wins.
		for (int i = 0; i < m_layerFigure.Count; i++)
		{
			GameState.Set("16_figure_done_" + i);
			m_layerFigure[i].pos = m_zoneFigure[i].pos;
			m_layerFigure[i].ignoreMouse = true;
			m_layerWrong[i].Hide();
			m_layerRight[i].Show();
		}
		IfWin();
	}

	private void OnPushHandleClick(MouseResponder m)
	{
		m_zonePushHandle.Hide();
		PlaySound("16/16_push_handle");
		m_animationPushHandle.Play();
		m_animationPushHandle.onFinish = delegate
		{
			m_zonePushHandle.Show();
		};
		ShowTip("16_tip_handle");
	}

	private void RopeLogic()
	{
		AddApplyToolTask("16_rope", m_zoneApplyRope, delegate(Task task)
		{
			m_zoneApplyRope.Hide();
			m_zoneTakeRopeWithHook.Show();
			m_layerRope.Show();
			if (!task.complete)
			{
				GameState.Set("16_rope_applied", true);
				PlaySound("16/16_apply_rope");
			}
		});
		AddTriggerTask(m_zoneTakeRopeWithHook, delegate(Task task)
		{
			m_zoneTakeRopeWithHook.Hide();
			if (!task.complete)
			{
				GameState.Set("16_take_rope_with_hook", true);
				m_animationTakeRopeWithHook.Play();
				m_animationTakeRopeWithHook.onFinish = delegate
				{
					m_animationTakeRopeWithHook.Hide();
					ToolFoundScreen.Show(Tools.Add("16_rope_with_hook"), delegate(ToolFoundScreen tfs)
					{
						InventoryPanel.Reload(true);
					});
				};
			}
			else
			{
				m_animationTakeRopeWithHook.Hide();
				// The tool is added again only if the inventory lacks it.
				if (!Tools.Have("16_rope_with_hook"))
				{
					ToolFoundScreen.Show(Tools.Add("16_rope_with_hook"), delegate(ToolFoundScreen tfs)
					{
						InventoryPanel.Reload(true);
					});
				}
			}
		}, Cursor.Type.HandAnimated);
	}

	private void FigureLogic()
	{
		// The three figures start hidden and appear as each matching tool is applied.
		StartGameInit();
		// All three apply tasks share m_zoneApplyFigures; the composite completes once each figure
		// tool has been applied, in any order.
		Task figuresTask = MakeCompositeTask("16_figures_applied", AddApplyToolTask("16_precious_bird", m_zoneApplyFigures, delegate(Task task)
		{
			if (!task.complete)
			{
				PlaySound("16/16_apply_precious_figure");
				m_animationPreciousBird.Show();
				m_animationApplyPreciousBird.Play();
				m_animationApplyPreciousBird.onFinish = delegate
				{
					m_animationApplyPreciousBird.Hide();
					// The figure becomes visible only after the apply animation ends.
					SetFigureVisible(m_layerFigure[m_layerBirdIndex], true);
					m_layerLight[m_layerBirdIndex].Hide();
				};
			}
			else
			{
				m_animationApplyPreciousBird.Hide();
				SetFigureVisible(m_layerFigure[m_layerBirdIndex], true);
				m_layerLight[m_layerBirdIndex].Hide();
			}
		}), AddApplyToolTask("16_precious_cat", m_zoneApplyFigures, delegate(Task task)
		{
			if (!task.complete)
			{
				PlaySound("16/16_apply_precious_figure");
				m_animationPreciousCat.Show();
				m_animationApplyPreciousCat.Play();
				m_animationApplyPreciousCat.onFinish = delegate
				{
					m_animationApplyPreciousCat.Hide();
					SetFigureVisible(m_layerFigure[m_layerCatIndex], true);
					m_layerLight[m_layerCatIndex].Hide();
				};
			}
			else
			{
				m_animationApplyPreciousCat.Hide();
				SetFigureVisible(m_layerFigure[m_layerCatIndex], true);
				m_layerLight[m_layerCatIndex].Hide();
			}
		}), AddApplyToolTask("16_precious_fish", m_zoneApplyFigures, delegate(Task task)
		{
			if (!task.complete)
			{
				PlaySound("16/16_apply_precious_figure");
				m_animationPreciousFish.Show();
				m_animationApplyPreciousFish.Play();
				m_animationApplyPreciousFish.onFinish = delegate
				{
					m_animationApplyPreciousFish.Hide();
					SetFigureVisible(m_layerFigure[m_layerFishIndex], true);
					m_layerLight[m_layerFishIndex].Hide();
				};
			}
			else
			{
				m_animationApplyPreciousFish.Hide();
				SetFigureVisible(m_layerFigure[m_layerFishIndex], true);
				m_layerLight[m_layerFishIndex].Hide();
			}
		}));
		figuresTask.onComplete += delegate
		{
			m_zoneApplyFigures.Hide();
			// Every wrong marker is shown once the figures are in; placing a figure later swaps
			// its wrong marker for its right one.
			foreach (Sprite item in m_layerWrong)
			{
				item.Show();
			}
			// The sound and tip play once; the tip appears only if the star map is still missing.
			if (!GameState.Has("16_precious_figures_applied"))
			{
				GameState.Set("16_precious_figures_applied", true);
				PlaySound("16/16_figures_applied");
				if (!GameState.Has("16_star_map_applied"))
				{
					ShowTip("16_after_apply_figures_no_star_map");
				}
			}
		};
		// Both the figures composite and the star map must be complete before the minigame starts.
		MakeCompositeTask("16_can_start_game", figuresTask, AddApplyToolTask("16_star_map", m_zoneApplyStarMap, delegate(Task task)
		{
			m_zoneApplyStarMap.Hide();
			m_animationApplyStarMap.Show();
			if (!task.complete)
			{
				GameState.Set("16_star_map_applied", true);
				PlaySound("16/16_apply_star_map");
				m_animationApplyStarMap.Play();
				ShowTip("16_after_apply_star_map");
			}
			else
			{
				m_animationApplyStarMap.Rewind(true);
			}
		})).onComplete += delegate
		{
			StartGame();
		};
	}

	private void StartGame()
	{
		isMinigameZoom = true;
		// Figures placed earlier are put back on their targets and made unclickable before the
		// drag handlers are attached.
		for (int i = 0; i < m_layerFigure.Count; i++)
		{
			if (GameState.Has("16_figure_done_" + i))
			{
				m_layerFigure[i].pos = m_zoneFigure[i].pos;
				m_layerFigure[i].ignoreMouse = true;
				m_layerWrong[i].Hide();
				m_layerRight[i].Show();
			}
		}
		foreach (Sprite item in m_layerFigure)
		{
			item.cursor = Cursor.Type.HandAnimated;
			item.onMouseEnter = delegate(MouseResponder m)
			{
				SetLightVisible(m as Sprite, true);
			};
			item.onMouseLeave = delegate(MouseResponder m)
			{
				SetLightVisible(m as Sprite, false);
			};
			item.onMouseDown = delegate(MouseResponder m)
			{
				Sprite target = m as Sprite;
				m_targetIndex = m_layerFigure.IndexOf(target);
				// The figure's z drops by 300 while it is dragged and is restored on release. The
				// drag position is clamped through CheckMoveOut on each move and on release.
				target.z -= 300f;
				PlaySound("16/16_take_figure", false);
				TrackMouse(delegate(Vector2 v1)
				{
					target.pos = CheckMoveOut(v1);
				}, delegate(Vector2 v2)
				{
					target.z += 300f;
					CheckTargetPos(CheckMoveOut(v2));
					if (CheckWinPos())
					{
						IfWin();
					}
				});
			};
		}
	}

	private Vector2 CheckMoveOut(Vector2 pos)
	{
		Vector2 vector = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		Vector2 vector2 = new Vector2(zoomSize.x / 2f, zoomSize.y / 2);
		// Clamps around the screen centre: x runs from 180 left of centre to 60 short of the
		// zoom's right edge, and y stays 70 inside the zoom's top and bottom edges. Example with a
		// 1024x768 screen and a zoom size of 800x600: x is limited to 332..852 and y to 154..614.
		pos.x = Mathf.Clamp(pos.x, vector.x - 180f, vector.x + vector2.x - 60f);
		pos.y = Mathf.Clamp(pos.y, vector.y - vector2.y + 70f, vector.y + vector2.y - 70f);
		return pos;
	}

	private void CheckTargetPos(Vector2 pos)
	{
		// A figure counts as placed only when the release point lies strictly inside the bounds of
		// the zone with the same index. Dropped anywhere else, it stays where it was released and
		// can be dragged again.
		if (pos.x > m_zoneFigure[m_targetIndex].collider.bounds.min.x && pos.x < m_zoneFigure[m_targetIndex].collider.bounds.max.x && pos.y > m_zoneFigure[m_targetIndex].collider.bounds.min.y && pos.y < m_zoneFigure[m_targetIndex].collider.bounds.max.y)
		{
			GameState.Set("16_figure_done_" + m_targetIndex, true);
			PlaySound("16/16_figure_done");
			m_layerFigure[m_targetIndex].pos = m_zoneFigure[m_targetIndex].pos;
			m_layerFigure[m_targetIndex].ignoreMouse = true;
			m_layerWrong[m_targetIndex].Hide();
			m_layerRight[m_targetIndex].Show();
		}
	}

	private bool CheckWinPos()
	{
		// True only when every right marker is visible; an empty list also gives true.
		bool result = true;
		for (int i = 0; i < m_layerRight.Count; i++)
		{
			if (!m_layerRight[i].visible)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private void IfWin()
	{
		isMinigameZoom = false;
		GameState.Set("16_door_open", true);
		m_zonePushHandle.Hide();
		m_animationPushHandle.StopAndHide();
		PlaySound("16/16_handle_done");
		m_animationResolve.ShowAndPlay();
		// The view is disabled one second after the resolve animation's duration.
		DisableAt(m_animationResolve.duration + 1f);
	}

	private void StartGameInit()
	{
		// Only the three tool figures are hidden here. The loop then hides lights, markers and
		// target zones for every index, so m_layerLight, m_layerRight, m_layerWrong and
		// m_zoneFigure need at least as many entries as m_layerFigure.
		SetFigureVisible(m_layerFigure[m_layerBirdIndex], false);
		SetFigureVisible(m_layerFigure[m_layerCatIndex], false);
		SetFigureVisible(m_layerFigure[m_layerFishIndex], false);
		for (int i = 0; i < m_layerFigure.Count; i++)
		{
			m_layerLight[i].Hide();
			m_layerRight[i].Hide();
			m_layerWrong[i].Hide();
			m_zoneFigure[i].Hide();
		}
	}

	private void SetLightVisible(Sprite figure, bool flag)
	{
		// A light's index matches its figure's position in m_layerFigure; hovering shows the light
		// and leaving hides it.
		int index = m_layerFigure.IndexOf(figure);
		m_layerLight[index].visible = flag;
		m_layerLight[index].ignoreMouse = true;
	}

	private void SetFigureVisible(Sprite figure, bool flag)
	{
		// Visibility changes only when it differs, and the same value is applied to every child
		// GameElement returned by GetObjects(true).
		if (figure.visible != flag)
		{
			figure.visible = flag;
			foreach (GameElement @object in figure.GetObjects<GameElement>(true))
			{
				@object.visible = flag;
			}
		}
	}
}
