/*
 * Runs the lava-cave table scene: a drag puzzle where star parts are dropped onto a drop zone to
 * fill a star preform, plus a mold, form and tap chain that ends with the liquid chess pickup.
 * Awake hides every zone that a later step reveals, and Start registers the tasks so each handler
 * shows the next step's zone. Progress is kept in GameState flags, so on re-entry InitStarPart
 * rebuilds the puzzle from the saved per-part flags, and handlers called with a complete task
 * restore end states without sound. ValidateLayers runs again on each zoom close to pick up flags
 * set inside the bird zoom, such as the taken megaphone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_24_table_lava_cave_sw : QuestScene
{
	[SerializeField]
	private ActiveZone m_zoneApplyMoldForChess;

	[SerializeField]
	private ActiveZone m_zoneDragStarPart;

	[SerializeField]
	private ActiveZone m_zoneFormClose;

	[SerializeField]
	private ActiveZone m_zonePushTap;

	[SerializeField]
	private ActiveZone m_zoneTakeLiquidChess;

	[SerializeField]
	private ActiveZone m_zoneTakePreformStar;

	[SerializeField]
	private ActiveZone m_zoneTipClock;

	[SerializeField]
	private ActiveZone m_zoneTipForm;

	[SerializeField]
	private ActiveZone m_zoneTipScheme;

	[SerializeField]
	private ActiveZone m_zoneWatchOpen;

	[SerializeField]
	private ActiveZone m_zoneZoomBird;

	[SerializeField]
	private Sprite m_layerMegaphone;

	[SerializeField]
	private Sprite m_layerMoldForChess;

	[SerializeField]
	private Sprite m_layerPreformStar;

	[SerializeField]
	private List<Sprite> m_layerPreformStarPart;

	[SerializeField]
	private List<Sprite> m_layerStarPart;

	[SerializeField]
	private List<Sprite> m_layerStarShadow;

	[SerializeField]
	private CompositionSequence m_animationFormClose;

	[SerializeField]
	private CompositionSequence m_animationFormFill;

	[SerializeField]
	private CompositionSequence m_animationLiquidChess;

	[SerializeField]
	private CompositionSequence m_animationWatchOpen;

	/// <summary>
	/// Index in m_layerStarPart of the part being dragged; set on mouse down and read later by the
	/// drop and move-back callbacks.
	/// </summary>
	private int m_targetIndex;

	/// <summary>
	/// Count of star parts placed so far, which is also the next preform slot to show. Slots fill
	/// in placement order, not by star-part index: dropping part 2 first shows slot 0.
	/// </summary>
	private int m_partIndex;

	/// <summary>
	/// Local position the dragged part slides back to when it is dropped outside the zone; local,
	/// to match the LocalMoveTo used for the return.
	/// </summary>
	private Vector3 m_startPos = Vector3.zero;

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "22_cave_lava_sw";
		CreateLevelLink("portal_back", "22_cave_lava_sw", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneZoomBird, "24_zoom_bird");
		ShowTipOnClick(m_zoneApplyMoldForChess, "24_no_mold_for_chess");
		ShowTipOnClick(m_zoneDragStarPart, "24_tip_preform_star");
		ShowTipOnClick(m_zoneTipClock, "24_tip_clock");
		ShowTipOnClick(m_zoneTipForm, "24_tip_form");
		ShowTipOnClick(m_zoneTipScheme, "24_tip_scheme");
		m_zoneFormClose.Hide();
		m_zonePushTap.Hide();
		m_zoneTakeLiquidChess.Hide();
		m_zoneTakePreformStar.Hide();
		m_zoneTipForm.Hide();
		m_layerMoldForChess.Hide();
		m_animationFormClose.Stop();
		m_animationFormFill.StopAndHide();
		m_animationWatchOpen.Stop();
	}

	public override void Start()
	{
		base.Start();
		ValidateLayers();
		GameStarPart();
		AddApplyToolTask("21_mold_for_chess", m_zoneApplyMoldForChess, delegate(Task task)
		{
			m_zoneApplyMoldForChess.Hide();
			m_zoneFormClose.Show();
			m_layerMoldForChess.Show();
			if (!task.complete)
			{
				ShowTip("24_after_apply_mold_for_chess");
				PlaySound("24/24_apply_mold_for_chess");
			}
		});
		// Closing the form reveals the tap and the form tip only after the close animation ends;
		// the restored branch jumps straight to that state.
		AddTriggerTask(m_zoneFormClose, delegate(Task task)
		{
			m_zoneFormClose.Hide();
			if (!task.complete)
			{
				PlaySound("24/24_form_close");
				m_animationFormClose.Play();
				m_animationFormClose.onFinish = delegate
				{
					m_animationFormClose.Hide();
					m_animationFormFill.Show();
					m_zonePushTap.Show();
					m_zoneTipForm.Show();
					ShowTip("24_tip_form");
				};
			}
			else
			{
				m_animationFormClose.Hide();
				m_animationFormFill.Show();
				m_zonePushTap.Show();
				m_zoneTipForm.Show();
			}
		}, Cursor.Type.HandAnimated);
		// Pushing the tap fills the form and then exposes the liquid chess pickup; on restore,
		// Rewind(complete: true) puts the fill on its last frame.
		AddTriggerTask(m_zonePushTap, delegate(Task task)
		{
			m_zonePushTap.Hide();
			m_zoneTipForm.Hide();
			if (!task.complete)
			{
				PlaySound("24/24_push_tap");
				m_animationFormFill.Play();
				m_animationFormFill.onFinish = delegate
				{
					m_zoneTakeLiquidChess.Show();
				};
			}
			else
			{
				m_animationFormFill.Rewind(complete: true);
				m_zoneTakeLiquidChess.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("24_liquid_chess", m_animationLiquidChess.gameObject, m_zoneTakeLiquidChess, delegate
		{
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	public override Vector2? GlobalHintCandidate()
	{
		// Hints only while the puzzle is open: the watch has been opened and the star is not yet
		// finished.
		if (GameState.Has("24_watch_open") && !GameState.Has("24_preform_star_done"))
		{
			// Picks the first part without a done flag; done parts were destroyed, so the sprite
			// returned here is still in the scene.
			for (int i = 0; i < m_layerStarPart.Count; i++)
			{
				if (!GameState.Has("24_star_part_done_" + i))
				{
					IngamePanel.ShowHintCircleOnObject(m_zoneDragStarPart.gameObject, Vector3.zero, null);
					return (Vector2)m_layerStarPart[i].transform.position;
				}
			}
		}
		return base.GlobalHintCandidate();
	}

	private void ValidateLayers()
	{
		// The flag is set before the tip is shown, so the first-in tip appears once per save.
		if (!GameState.Has("24_first_in"))
		{
			GameState.Set("24_first_in", value: true);
			ShowTip("24_first_in");
		}
		// Set by the bird zoom when the megaphone is taken; rechecked on zoom close so the layer
		// hides as soon as the player returns.
		if (GameState.Has("24_take_megaphone"))
		{
			m_layerMegaphone.Hide();
		}
	}

	private void GameStarPart()
	{
		AddTriggerTask(m_zoneWatchOpen, delegate(Task task)
		{
			m_zoneWatchOpen.Hide();
			// Cleared again by IfWin once every preform slot is filled.
			isNeededVisit = true;
			if (!task.complete)
			{
				GameState.Set("24_watch_open", value: true);
				PlaySound("24/24_watch_open");
				m_animationWatchOpen.Play();
				// Star part 1 accepts mouse input only once the watch is open, either when the
				// animation ends or when its end state is restored.
				m_animationWatchOpen.onFinish = delegate
				{
					m_layerStarPart[1].ignoreMouse = false;
				};
			}
			else
			{
				m_animationWatchOpen.Rewind(complete: true);
				m_layerStarPart[1].ignoreMouse = false;
			}
		}, Cursor.Type.HandAnimated);
		// InitStarPart must run before CheckWin, because CheckWin reads the preform visibility
		// that InitStarPart sets.
		InitStarPart();
		if (!CheckWin())
		{
			// Drag handlers are attached only while the puzzle is unfinished; a finished puzzle
			// goes straight to IfWin.
			foreach (Sprite starPart in m_layerStarPart)
			{
				starPart.cursor = Cursor.Type.HandAnimated;
				starPart.onMouseDown = OnStarPartDown;
			}
		}
		else
		{
			IfWin();
		}
		AddFindToolTask("24_preform_star", m_layerPreformStar.gameObject, m_zoneTakePreformStar, delegate
		{
		});
	}

	private void OnStarPartDown(MouseResponder m)
	{
		ShowTip("24_take_star_part");
		// The grabbed part stops taking clicks and its shadow hides while it is carried.
		m_targetIndex = m_layerStarPart.IndexOf(m as Sprite);
		m_layerStarPart[m_targetIndex].ignoreMouse = true;
		m_startPos = m_layerStarPart[m_targetIndex].transform.localPosition;
		if (m_layerStarShadow[m_targetIndex] != null)
		{
			m_layerStarShadow[m_targetIndex].Hide();
		}
		App.DragItem(m as Sprite, delegate(Vector2 pos)
		{
			// A drop counts only if the point lies strictly inside the drop zone's collider
			// bounds; a point exactly on an edge counts as a miss.
			if (pos.x > m_zoneDragStarPart.collider.bounds.min.x && pos.x < m_zoneDragStarPart.collider.bounds.max.x && pos.y > m_zoneDragStarPart.collider.bounds.min.y && pos.y < m_zoneDragStarPart.collider.bounds.max.y)
			{
				// Placed part: its flag survives reloads, its sprite is destroyed and the next
				// preform slot appears.
				GameState.Set("24_star_part_done_" + m_targetIndex, value: true);
				Object.Destroy(m_layerStarPart[m_targetIndex].gameObject);
				PlaySound("24/24_put_star");
				m_layerPreformStarPart[m_partIndex].Show();
				m_partIndex++;
				if (CheckWin())
				{
					IfWin();
				}
			}
			else
			{
				// Missed drop: the part slides back to m_startPos over 0.25 seconds, then its
				// clicks and shadow come back.
				Actions.LocalMoveTo moveBack = Actions.LocalMoveTo.Create(0.25f, m_startPos);
				Actions.Sequence sequence = Actions.Sequence.Create(moveBack, Actions.CallFunc.Create(delegate
				{
					m_layerStarPart[m_targetIndex].ignoreMouse = false;
					if (m_layerStarShadow[m_targetIndex] != null)
					{
						m_layerStarShadow[m_targetIndex].Show();
					}
				}));
				m_layerStarPart[m_targetIndex].RunAction(sequence);
			}
			return true;
		}, null, false);
	}

	/// <summary>
	/// Every slot starts hidden, then one slot is shown per saved done flag, so m_partIndex ends
	/// equal to the number of placed parts. Example: flags for parts 0 and 2 show slots 0 and 1 and
	/// leave m_partIndex at 2.
	/// </summary>
	private void InitStarPart()
	{
		foreach (Sprite preformPart in m_layerPreformStarPart)
		{
			preformPart.Hide();
		}
		for (int i = 0; i < m_layerStarPart.Count; i++)
		{
			if (GameState.Has("24_star_part_done_" + i))
			{
				Object.Destroy(m_layerStarPart[i].gameObject);
				m_layerPreformStarPart[m_partIndex].Show();
				m_partIndex++;
			}
		}
	}

	private bool CheckWin()
	{
		// The puzzle counts as finished when every preform slot is visible; an empty slot list
		// also returns true.
		bool win = true;
		foreach (Sprite preformPart in m_layerPreformStarPart)
		{
			if (!preformPart.visible)
			{
				win = false;
				break;
			}
		}
		return win;
	}

	private void IfWin()
	{
		// Runs on every visit after the puzzle is done; the done flag and its tip are set only the
		// first time.
		isNeededVisit = false;
		if (!GameState.Has("24_preform_star_done"))
		{
			GameState.Set("24_preform_star_done", value: true);
			ShowTip("24_preform_star_done");
		}
		m_zoneDragStarPart.Hide();
		m_zoneTakePreformStar.Show();
	}
}
