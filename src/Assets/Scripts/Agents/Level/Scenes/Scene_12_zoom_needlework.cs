/*
 * Runs the needlework close-up: applying cloth pennants, then the drawing emblem, which adds diary
 * page_6 and opens the fancywork zoom, and fleece, which starts a wool-dragging minigame. In the
 * minigame, each drop of the wool on the target zone reveals the next sheep's wool and plays that
 * sheep's animation. Progress is a persisted count cached in a nullable field. When every sheep
 * wool layer is visible, IfWin shows the toy sheep zone. ValidateLayer runs at Start and after
 * each zoom closes, and disables the scene once the pennant has been taken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public class Scene_12_zoom_needlework : ZoomSceneBig
{
	[SerializeField] ActiveZone m_zoneApplyClothPennants;
	[SerializeField] ActiveZone m_zoneApplyDrawingEmblem;
	[SerializeField] ActiveZone m_zoneApplyFleece;
	[SerializeField] ActiveZone m_zoneDragWool;
	[SerializeField] ActiveZone m_zoneTakeToySheep;
	[SerializeField] ActiveZone m_zoneTakeWool;
	[SerializeField] ActiveZone m_zoneZoomFancywork;
	[SerializeField] Sprite m_layerClothPennants;
	[SerializeField] Sprite m_layerWool;
	[SerializeField] CompositionSequence m_animationApplyDrawingEmblem;
	[SerializeField] CompositionSequence m_animationSheet;
	[SerializeField] CompositionSequence m_animationApplyFleece;
	[SerializeField] GameContainer m_layerToySheep;
	[SerializeField] List<CompositionSequence> m_animationSheep;
	[SerializeField] List<CompositionElement> m_layerSheepWool;
	[SerializeField] List<CompositionSequence> m_animRandom;

	Vector3 m_woolStartPos = Vector3.zero;

	/// <summary>
	/// Null means the count has not been read from GameState yet. The value is stored there as a
	/// float, so the getter unboxes a float and truncates it to int. The setter writes only when
	/// the value changes.
	/// </summary>
	int? m_sheepDoneCount;
	int sheepDoneCount
	{
		get
		{
			if (m_sheepDoneCount == null)
				m_sheepDoneCount = (int)(float)GameState.Get("12_needlework_sheep_done_count", 0f);
			return m_sheepDoneCount.Value;
		}
		set
		{
			if (m_sheepDoneCount != value)
			{
				m_sheepDoneCount = value;
				GameState.Set("12_needlework_sheep_done_count", (float)m_sheepDoneCount.Value);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();

		CreateZoomLink(m_zoneZoomFancywork, "12_zoom_fancywork");

		ShowTipOnClick(m_zoneApplyClothPennants, "12_no_cloth_pennants");
		ShowTipOnClick(m_zoneApplyDrawingEmblem, "12_no_drawing_emblem");
		ShowTipOnClick(m_zoneApplyFleece, "12_no_fleece_1", "12_no_fleece_2");

		// These zones and layers stay hidden until the task callbacks or the minigame reveal them.
		m_zoneApplyDrawingEmblem.Hide();
		m_zoneDragWool.Hide();
		m_zoneTakeToySheep.Hide();
		m_zoneTakeWool.Hide();
		m_zoneZoomFancywork.Hide();

		m_layerClothPennants.Hide();
		m_layerWool.Hide();

		m_animationApplyDrawingEmblem.StopAndHide();
		m_animationApplyFleece.StopAndHide();

		PlayRandomAnimations(m_animRandom);
	}

	public override void Start()
	{
		base.Start();
		SheepLogic();

		AddApplyToolTask("12_cloth_pennants", m_zoneApplyClothPennants, delegate(Task task)
		{
			m_zoneApplyClothPennants.Hide();

			m_zoneApplyDrawingEmblem.Show();

			m_layerClothPennants.Show();

			if (!task.complete)
			{
				GameState.Set("12_cloth_pennants_applied", true);

				PlaySound("12/12_apply_cloth_pennants");
			}
		}, Cursor.Type.Apply, false);

		AddApplyToolTask("13_drawing_emblem", m_zoneApplyDrawingEmblem, delegate(Task task)
		{
			m_zoneApplyDrawingEmblem.Hide();

			m_animationApplyDrawingEmblem.Show();

			if (!task.complete)
			{
				GameState.Set("12_mq_can_take_needle", true);

				PlaySound("12/12_apply_drawing_emblem");

				m_animationApplyDrawingEmblem.Play();
				m_animationApplyDrawingEmblem.onFinish = (CompositionSequence) =>
				{
					FlyToDiary(m_animationSheet, "page_6");
					m_zoneZoomFancywork.Show();
				};
			}
			else
			{
				// When restoring a completed task, the sheet is removed and the page is added
				// straight to the journal instead of flying to the diary. The fancywork zoom
				// returns only if it has not been flagged disabled.
				m_animationApplyDrawingEmblem.Rewind(true);
				Destroy(m_animationSheet.gameObject);
				m_animationSheet = null;
				Profiles.current.journal.AddPage("page_6");
				if (!GameState.Has("12_zoom_fancywork_disabled"))
					m_zoneZoomFancywork.Show();
			}
		}, Cursor.Type.Apply, false);

		ValidateLayer();
	}

	void ValidateLayer()
	{
		if (GameState.Has("12_take_pennant"))
			Disable();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayer();
	}

	public override Vector2? GlobalHintCandidate()
	{
		// While the minigame is in progress, between fleece applied and sheep done, the hint
		// points at the wool.
		if (GameState.Has("12_fleece_applied") && !GameState.Has("12_after_sheep_done"))
			return m_zoneTakeWool.transform.position;
		return base.GlobalHintCandidate();
	}

	#region Sheep
	void SheepLogic()
	{
		StartSheepInit();

		AddApplyToolTask("11_fleece", m_zoneApplyFleece, delegate(Task task)
		{
			m_zoneApplyFleece.Hide();

			m_animationApplyFleece.Show();

			// isNeededVisit stays set until IfWin clears it.
			isNeededVisit = true;

			if (!task.complete)
			{
				GameState.Set("12_fleece_applied", true);

				m_animationApplyFleece.Play();
				m_animationApplyFleece.onFinish = (CompositionSequence a) => { ShowTip("12_after_apply_fleece"); StartSheepLogic(); };
			}
			else
			{
				m_animationApplyFleece.Rewind(true);
				StartSheepLogic();
			}
		}, Cursor.Type.Apply, false);

		AddFindToolTask("12_toy_sheep", m_layerToySheep.gameObject, m_zoneTakeToySheep, delegate(Task task)
		{
			if (!task.complete)
			{
			}
		});
	}

	void StartSheepInit()
	{
		// Sheep below the saved count are rewound, and the rest are stopped with their wool
		// hidden. With a count of 2 and four sheep, 0 and 1 are rewound, and 2 and 3 are stopped
		// and hidden.
		for (int i = 0; i < sheepDoneCount; i++)
			m_animationSheep[i].Rewind(true);

		for (int i = sheepDoneCount; i < m_animationSheep.Count; i++)
		{
			m_animationSheep[i].Stop();
			m_layerSheepWool[i].Hide();
		}
	}

	void StartSheepLogic()
	{
		if (!GameState.Has("12_needlework_sheep_done"))
		{
			// The start position is saved so that a missed or successful drop can put the wool
			// back.
			m_woolStartPos = m_layerWool.transform.localPosition;

			m_zoneDragWool.Show();
			m_zoneTakeWool.Show();
			m_zoneTakeWool.cursor = Cursor.Type.HandAnimated;
			// Pressing the wool shows it and tracks the mouse: the first callback moves the wool,
			// and the release callback tests the drop and then the win.
			m_zoneTakeWool.onMouseDown = delegate(MouseResponder a)
			{
				PlaySound("12/12_take_wool");

				m_layerWool.Show();

				TrackMouse(delegate(Vector2 v1)
				{
					m_layerWool.pos = CheckMoveOut(v1);
				},
				delegate(Vector2 v2)
				{
					CheckTargetPos(CheckMoveOut(v2));
					if (CheckWinPos())
					{
						GameState.Set("12_needlework_sheep_done", true);
						IfWin();
					}
				});
			};
		}
		else
		{
			IfWin();
		}
	}

	Vector2 CheckMoveOut(Vector2 pos)
	{
		// Clamps the point to a zoomSize rectangle centred on the screen. On a 1024x768 screen
		// with zoomSize 800x600, x is limited to 112..912 and y to 84..684.
		Vector2 startPos = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		Vector2 _zoomSize = new Vector2(zoomSize.x / 2, zoomSize.y / 2);
		pos.x = Mathf.Clamp(pos.x, startPos.x - _zoomSize.x, startPos.x + _zoomSize.x);
		pos.y = Mathf.Clamp(pos.y, startPos.y - _zoomSize.y, startPos.y + _zoomSize.y);
		return pos;
	}

	void CheckTargetPos(Vector2 pos)
	{
		// This is a strict inside test on the collider bounds in x and y only; a point on an edge
		// counts as a miss.
		if (pos.x > m_zoneDragWool.collider.bounds.min.x && pos.x < m_zoneDragWool.collider.bounds.max.x && pos.y > m_zoneDragWool.collider.bounds.min.y && pos.y < m_zoneDragWool.collider.bounds.max.y)
		{
			m_layerWool.Hide();
			m_layerWool.pos = m_woolStartPos;

			PlaySound("12/12_show_wool");

			// sheepDoneCount indexes the next sheep to fill. The increment happens after use,
			// which both persists the count and moves to the following sheep.
			m_layerSheepWool[sheepDoneCount].Show();
			m_animationSheep[sheepDoneCount].Play();
			sheepDoneCount++;
		}
		else
		{
			// On a miss, the wool slides back over 0.25 s and is then hidden.
			Sequence a = Sequence.Create(LocalMoveTo.Create(0.25f, m_woolStartPos), CallFunc.Create(() => { m_layerWool.Hide(); }));
			m_layerWool.RunAction(a);
		}
	}

	bool CheckWinPos()
	{
		// Returns true only when every wool layer is visible; an empty list also yields true.
		bool a = true;
		for (int i = 0; i < m_layerSheepWool.Count; i++)
			if (!m_layerSheepWool[i].visible)
			{
				a = false;
				break;
			}
		return a;
	}

	void IfWin()
	{
		isNeededVisit = false;
		m_zoneDragWool.Hide();
		m_zoneTakeWool.Hide();
		m_zoneTakeToySheep.Show();

		// The completion tip is shown only the first time.
		if (!GameState.Has("12_after_sheep_done"))
		{
			GameState.Set("12_after_sheep_done", true);
			ShowTip("12_after_sheep_done");
		}
	}
	#endregion
}
