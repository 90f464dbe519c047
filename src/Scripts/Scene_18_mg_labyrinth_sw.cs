/*
 * Runs a sliding-stone labyrinth on a 4×7 grid. Rotatable chip tiles set which sides of each cell
 * are open, and stones are dragged along open, matching edges into free neighbouring cells until
 * every stone sits on its own win cell. StartInit builds the grid first; StartGame wires the chip
 * and stone mouse handlers only after the missing chip has been applied from the inventory. Cell
 * openness, occupancy and each stone's cellIndex are shared by dragging, rotating, win checks and
 * saving. The layout is written to GameState on leave and rebuilt from it on later loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_18_mg_labyrinth_sw : MinigameScene
{
	/// <summary>
	/// One grid cell: its open sides as a four-entry list in left, up, right, down order (1 means
	/// open), the world position a stone snaps to, and the chip sprite when the cell holds a
	/// rotatable chip.
	/// </summary>
	private class ChipCell
	{
		public Sprite selfSprite;
		public List<int> canMoveLURD = new List<int>();
		public Vector2 itemPos = Vector2.zero;

		private bool isOccupied;
		public bool occupied
		{
			get
			{
				return isOccupied;
			}
			// Also toggles mouse input on the cell's chip sprite, so a chip with a stone on it
			// cannot be clicked and rotated; static and unused cells have no sprite.
			set
			{
				isOccupied = value;

				if (selfSprite != null)
					selfSprite.ignoreMouse = value;
			}
		}
	}

	/// <summary>
	/// Length of the short stub a stone can be pulled toward a closed or blocked side before it
	/// springs back.
	/// </summary>
	private const float CELL_OFFSET = 88f;
	/// <summary>
	/// The 28 cells split into 3 unused, 6 static and 19 chip cells, matching the 19 entries of the
	/// default chip table.
	/// </summary>
	private const int c_gridRow = 4;
	private const int c_gridCol = 7;

	[SerializeField] private ActiveZone m_zoneApplyChip;

	[SerializeField] private List<Sprite> m_layerChip;
	[SerializeField] private List<Sprite> m_layerChipMissing;
	[SerializeField] private List<Sprite> m_layerStone;
	[SerializeField] private List<Sprite> m_layerStoneLight;

	[SerializeField] private CompositionSequence m_animationApplyChip;
	[SerializeField] private CompositionSequence m_animationResolve;
	[SerializeField] private List<CompositionSequence> m_animationPawOpen;
	[SerializeField] private List<CompositionSequence> m_layerStonePawOpen;

	[SerializeField] private List<Sprite> m_animRandom;

	/// <summary>
	/// Start cell of each stone, parallel to m_layerStone; replaced by saved positions when IsSaved
	/// is true.
	/// </summary>
	[SerializeField] private List<Vector2> m_stoneCellIndex;
	/// <summary>
	/// Win cell of each stone, in the same order as m_layerStone.
	/// </summary>
	[SerializeField] private List<Vector2> m_stoneCellIndexWin;
	/// <summary>
	/// Supply the positions of the 6 static cells, in the row-major order CellGridInit meets them.
	/// </summary>
	[SerializeField] private List<Sprite> m_objForStaticCellPos;

	private ChipCell[][] m_grid;

	/// <summary>
	/// Side tables consumed in row-major order of chip cells; m_cellLURDStatic does the same for
	/// static cells.
	/// </summary>
	private List<List<int>> m_cellLURD;
	private List<List<int>> m_cellLURDStatic;
	/// <summary>
	/// Stone being dragged, or null when no drag is in progress; hover effects are skipped while it
	/// is set.
	/// </summary>
	private ChipItem m_target;
	private ChipCell m_targetCell;
	private Vector2 m_newIndex = Vector2.zero;
	private int m_targetIndex;
	/// <summary>
	/// Delay before the resolve animation, taken from the last paw animation CheckWinPos started;
	/// it stays 0 until one starts.
	/// </summary>
	private float m_timeWait;

	private bool? m_isSaved;
	/// <summary>
	/// Read once and cached, so setting the flag during the apply animation does not change it for
	/// the rest of this scene; it switches later loads to the saved layout.
	/// </summary>
	private bool IsSaved
	{
		get
		{
			if (m_isSaved == null)
				m_isSaved = GameState.Has("18_mg_chip_applied");
			return (bool)m_isSaved;
		}
	}

	/// <summary>
	/// Saved chip angles in m_layerChip order, filled by TableLURDInit and read by CellGridInit.
	/// </summary>
	private List<int> m_chipRotation = new List<int>();

	public override void Awake()
    {
		base.Awake();

		m_returnLocationID = "18_swamp_sw";

		ShowTipOnClick(m_zoneApplyChip, "18_no_part_of_labyrinth");
		// Missing-chip layers stay hidden until the chip is applied; the apply animation's
		// onFinish shows them.
		if (!IsSaved)
        {
			foreach (var spr in m_layerChipMissing)
				spr.Hide();
		}

		foreach (var spr in m_layerStoneLight)
			spr.Hide();

		m_animationApplyChip.StopAndHide();
		m_animationResolve.StopAndHide();

		foreach (var anim in m_animationPawOpen)
			anim.Stop();

		foreach (var spr in m_layerStonePawOpen)
			spr.Hide();

		PlayRandomAnimation();
	}

    public override void Start()
    {
		base.Start();

		// Input stays off until the chip is applied.
		readyToPlay = false;

		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		// The grid is built before the apply task, so a restored, already solved layout triggers
		// the win at once.
		StartInit();

		AddApplyToolTask("19_part_of_labyrinth", m_zoneApplyChip, task =>
		{
			m_zoneApplyChip.Hide();
			readyToPlay = true;

			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();

			m_returnPortal.Hide();

			// When task.complete is false the chip is being applied now: the flag is saved, stones
			// are hidden during the apply animation, and the game starts when it ends.
			if (!task.complete)
			{
				GameState.Set("18_mg_chip_applied", true);

				foreach (var spr in m_layerStone) spr.Hide();

				PlaySound("18_mg/18_mg_apply_part_of_labyrinth").onFinish = a => PlaySound("18_mg/18_mg_start_glow");

				m_animationApplyChip.ShowAndPlay();

				m_animationApplyChip.onFinish = a =>
				{
					m_animationApplyChip.Hide();

					foreach (var spr in m_layerStone) spr.Show();
					foreach (var spr in m_layerChipMissing) spr.Show();

					StartGame();
				};
			}
			else
			{
				StartGame();
			}
		}, Cursor.Type.Apply);
	}

	public override void OnSkip ()
	{
		foreach(var spr in m_layerStone) {
			spr.Hide();
		}
		// Skipping hides the stones and runs the win sequence without moving anything.
		IfWin();
	}

	public override void OnLeave()
	{
		GameState.Set("18_leave_mg_labyrinth", true);

		// Saved before base.OnLeave so GameState holds the layout as it was when leaving.
		SavePos();

		base.OnLeave();
	}

	private void StartInit()
	{
		TableLURDInit();
		CellGridInit();

		if (CheckWinPos())
			IfWin();
	}

	private void StartGame()
	{
		AddChipLogic();
		AddStoneLogic();
	}

	private void AddStoneLogic()
    {
		foreach(var spr in m_layerStone)
        {
			spr.cursor = Cursor.Type.HandAnimated;

			// Highlight layers match m_layerStone by index and ignore the mouse so they don't take
			// the hover from the stone beneath.
			spr.onMouseEnter = m =>
			{
				if (m_target == null)
				{
					int index = m_layerStone.IndexOf(m as Sprite);

					m_layerStoneLight[index].Show();
					m_layerStoneLight[index].ignoreMouse = true;
				}
			};
			spr.onMouseLeave = m =>
			{
				if (m_target == null)
				{
					int index = m_layerStone.IndexOf(m as Sprite);

					m_layerStoneLight[index].Hide();
				}
			};

			spr.onMouseDown = m =>
			{
				m_target = m.gameObject.GetComponent<ChipItem>();
				m_targetCell = GetCell(m_target.cellIndex);
				m_targetIndex = m_layerStone.IndexOf(m as Sprite);

				// The stone's win cell is marked free for the drag so this stone may enter it even
				// when marked occupied, as row-0 static cells are; it is marked occupied again on
				// release.
				SetCellOccupied(m_stoneCellIndexWin[m_targetIndex], false);

				var oldPos = Vector2.zero;
				var playSound = false;

				// The first callback runs on each mouse move, the second on release.
				App.TrackMouse(v1 =>
				{
					Vector2 start = Vector2.zero;
					Vector2 end = Vector2.zero;

					// Candidates are recomputed from the stone's current cell each move, so after
					// it enters a neighbour the following moves start from there.
					Dictionary<Vector2, Vector2> points = GetEndPoints((int)m_target.cellIndex.x, (int)m_target.cellIndex.y);
					// dir is only a large starting distance; the loop keeps the end point nearest
					// the mouse.
					float dir = 10000;

					foreach(var point in points)
                    {
						float cur = Vector2.Distance(v1, point.Key);
						if(cur < dir)
                        {
							dir = cur;
							start = m_targetCell.itemPos;
							end = point.Key;
							m_newIndex = point.Value;
						}
                    }

					// The stone slides only along the segment from its cell centre to the chosen
					// end point.
					Vector2 currentPoint = GetCurrentPos(start, end, v1);

					if (oldPos != currentPoint)
					{
						m_target.selfSprite.pos = currentPoint;
						// Reaching an end point that belongs to another cell commits the move; a
						// stub end keeps the current index, so nothing changes.
						if (m_target.selfSprite.pos == end && m_target.cellIndex != m_newIndex)
						{
							RecastTargetCell();
						}

						oldPos = currentPoint;

						// The looping move sound starts when the stone moves and stops on the
						// first move event that leaves it in place.
						if (!playSound)
						{
							playSound = true;
							PlaySound("18_mg/18_mg_stone_move", true);
						}
					}
					else
					if (playSound)
					{
						playSound = false;
						StopSound("18_mg/18_mg_stone_move");
					}
				}, v2 =>
				{
					StopSound("18_mg/18_mg_stone_move");

					ChipCell newCell = GetCell(m_newIndex);
					Vector2 curPosition = m_target.selfSprite.pos;

					// The stone joins the candidate cell only if it is closer to it than to its
					// own cell, then snaps to its cell's centre; when m_newIndex is its own cell
					// both distances match and it stays.
					if (Vector2.Distance(curPosition, newCell.itemPos) < Vector2.Distance(curPosition, m_targetCell.itemPos))
					{
						RecastTargetCell();
					}
					m_target.selfSprite.pos = m_targetCell.itemPos;
					m_target = null;

					SetCellOccupied(m_stoneCellIndexWin[m_targetIndex], true);

					if (CheckWinPos())
						IfWin();
				});
			};
		}
	}

	/// <summary>
	/// Marks the minigame complete at once, then after m_timeWait hides the paw animations, plays
	/// the resolve animation and calls OnComplete when it ends.
	/// </summary>
	private void IfWin()
	{
		GameState.Set(name + "_complete", true);
		AddTimer(m_timeWait, t =>
		{
			foreach (var anim in m_animationPawOpen)
				anim.Hide();
			
			PlaySound("18_mg/18_mg_resolve", false);

			m_animationResolve.ShowAndPlay();
			m_animationResolve.onFinish = a => OnComplete();

		});
	}

	/// <summary>
	/// Returns true only if every stone is on its win cell. A stone newly there gets a done flag,
	/// swaps to its paw-open layer and plays its paw animation; one already done just shows the
	/// open layer and rewinds its animation. A mismatch only clears the result, so later stones are
	/// still processed.
	/// </summary>
	private bool CheckWinPos()
	{
		var IsWin = true;

		for (int i = 0; i < m_layerStone.Count; i++)
		{
			var chip = m_layerStone[i].gameObject.GetComponent<ChipItem>();
			if (chip.cellIndex == m_stoneCellIndexWin[i])
			{
				if (!GameState.Has("18_mg_labyrinth_stone_done_" + i))
				{
					GameState.Set("18_mg_labyrinth_stone_done_" + i, true);

					m_layerStone[i].Hide();
					m_layerStonePawOpen[i].Show();

					m_timeWait = m_animationPawOpen[i].duration;

					PlaySound("18_mg/18_mg_paw_open", false);

					m_animationPawOpen[i].Play();
				}
				else
				{
					m_layerStone[i].Hide();
					m_layerStonePawOpen[i].Show();

					m_animationPawOpen[i].Rewind(false);
					m_animationPawOpen[i].Rewind(true);
				}
				
			}
			else
			{
				IsWin = false;
			}
		}

		return IsWin;
	}

	private void SetCellOccupied(Vector2 index, bool flag)
	{
		ChipCell cell = GetCell(index);
		cell.occupied = flag;
	}

	/// <summary>
	/// Moves the dragged stone's occupancy from m_targetCell to the m_newIndex cell and updates its
	/// cellIndex; its sprite position is set by the caller.
	/// </summary>
	private void RecastTargetCell()
	{
		m_targetCell.occupied = false;
		m_targetCell = GetCell(m_newIndex);
		m_targetCell.occupied = true;

		m_target.cellIndex = m_newIndex; 
	} 	

	/// <summary>
	/// Projects the mouse onto the line from start to end, then clamps to the box spanned by the
	/// two points, keeping it on the segment. Example: start (0,0), end (88,0), mouse (50,30) gives
	/// t = 4400/7744 ≈ 0.57 and point (50,0); mouse (120,30) gives (120,0), clamped to (88,0).
	/// </summary>
	private Vector2 GetCurrentPos(Vector2 start,Vector2 end,Vector2 mp)
    {
		float dx = end.x - start.x;
		float dy = end.y - start.y;

		float t = ((mp.x - start.x) * dx + (mp.y - start.y) * dy) / (dx * dx + dy * dy);

		Vector2 cp = new Vector2(start.x + dx * t, start.y + dy * t);

		Vector2 min = Vector2.zero;
		Vector2 max = Vector2.zero;

		if(end.x < start.x)
        {
			min.x = end.x;
			max.x = start.x;
		}
		else
        {
			min.x = start.x;
			max.x = end.x;
		}

		if(end.y < start.y)
        {
			min.y = end.y;
			max.y = start.y;
		}
		else
        {
			min.y = start.y;
			max.y = end.y;
		}

		cp.x = Mathf.Clamp(cp.x, min.x, max.x);
		cp.y = Mathf.Clamp(cp.y, min.y, max.y);

		return cp;
    }

	/// <summary>
	/// Maps each drag end point to the cell a stone reaching it would occupy. For each open side:
	/// if the neighbour exists, is free and is open on the facing side, the end point is its centre
	/// with its index; otherwise it is a point CELL_OFFSET away with this cell's own index. Row - 1
	/// is the cell above, and up adds +y.
	/// </summary>
	private Dictionary<Vector2, Vector2> GetEndPoints(int row,int col)
	{
		Dictionary<Vector2, Vector2> result = new Dictionary<Vector2, Vector2>();

		List<int> list = m_grid[row][col].canMoveLURD;
		Vector2 index = new Vector2(row, col);
		//left
		if (CanGoLeft(list))
		{
			if (col > 0 && !m_grid[row][col-1].occupied && CanGoRight(m_grid[row][col - 1].canMoveLURD))
			{
				result.Add(m_grid[row][col - 1].itemPos, new Vector2(row, col - 1));
			}
			else
			{
				result.Add(m_grid[row][col].itemPos - new Vector2(CELL_OFFSET, 0), index);
			}
		}
		//up
		if (CanGoUp(list))
        {
			if (row > 0 && !m_grid[row-1][col].occupied && CanGoDown(m_grid[row - 1][col].canMoveLURD))
			{
				result.Add(m_grid[row - 1][col].itemPos, new Vector2(row - 1, col));
			}
			else
			{
				result.Add(m_grid[row][col].itemPos + new Vector2(0, CELL_OFFSET), index);
			}
		}
		// right
		if (CanGoRight(list))
        {
			if (col < (c_gridCol - 1) && !m_grid[row][col+1].occupied && CanGoLeft(m_grid[row][col+1].canMoveLURD))
			{
				result.Add(m_grid[row][col + 1].itemPos, new Vector2(row, col + 1));
			}
			else
			{
				result.Add(m_grid[row][col].itemPos + new Vector2(CELL_OFFSET, 0), index);
			}
		}
		// down
		if (CanGoDown(list))
        {
			if (row < (c_gridRow - 1) && !m_grid[row+1][col].occupied && CanGoUp(m_grid[row + 1][col].canMoveLURD))
            {
				result.Add(m_grid[row + 1][col].itemPos, new Vector2(row + 1, col));
			}
			else
			{
				result.Add(m_grid[row][col].itemPos - new Vector2(0, CELL_OFFSET), index);
			}
		}
		return result;
	}

	/// <summary>
	/// Entries 0 to 3 of a side table are left, up, right, down.
	/// </summary>
	private bool CanGoLeft(List<int> LURD)
    {
		if (LURD[0] == 1)
			return true;
		return false;
    }

	private bool CanGoUp(List<int> LURD)
    {
		if (LURD[1] == 1)
			return true;
		return false;
	}

	private bool CanGoRight(List<int> LURD)
    {
		if (LURD[2] == 1)
			return true;
		return false;
    }

	private bool CanGoDown(List<int> LURD)
    {
		if (LURD[3] == 1)
			return true;
		return false;
    }

	private void AddChipLogic()
	{
		foreach (var spr in m_layerChip)
		{
			spr.cursor = Cursor.Type.HandAnimated;

			spr.onMouseEnter = m =>
			{
				if (m_target == null)
                {
					(m as Sprite).renderer.material.SetFloat("_Shininess", 0.8f);
				}
			};

			spr.onMouseLeave = m =>
			{
				if (m_target == null)
				{
					(m as Sprite).renderer.material.SetFloat("_Shininess", 0.0f);
				}
			};

			spr.onMouseClick = m =>
			{
				// A chip's cellIndex never changes, so it always finds its own cell.
				var movedChipCellIndex = m.GetComponent<ChipItem>().cellIndex;
				RecastCellLURD(GetCell(movedChipCellIndex));

				// The sprite turns 90 degrees about z to match the rotated side table.
				m.transform.eulerAngles -= new Vector3(0, 0, 90);
				PlaySound("18_mg/18_mg_chip_turn");
			};
        }
	}

	private ChipCell GetCell(Vector2 index)
    {
		return m_grid[(int)index.x][(int)index.y];
	}

	/// <summary>
	/// Moves the last entry to the front, so each open side passes to the next one clockwise.
	/// Example: {1,1,0,0} (left, up) becomes {0,1,1,0} (up, right).
	/// </summary>
	private void RecastCellLURD(ChipCell cell)
	{
		List<int> lurd = cell.canMoveLURD; 
		lurd.Insert(0, lurd[lurd.Count - 1]);
		lurd.RemoveAt(lurd.Count - 1);

		cell.canMoveLURD = lurd;
	}

	/// <summary>
	/// Fresh games use the fixed table; saved games parse each "angle_L_U_R_D" string from SavePos,
	/// e.g. "0_0_1_1_0" gives angle 0 and sides {0,1,1,0}.
	/// </summary>
	private void TableLURDInit()
	{
		if (!IsSaved)
        {
			m_cellLURD = new List<List<int>>()
			{
				new List<int>(){1,1,0,0},
				new List<int>(){0,1,0,1},
				new List<int>(){0,1,1,0},
				new List<int>(){0,1,1,0},

				new List<int>(){0,1,1,0},
				new List<int>(){0,1,1,0},
				new List<int>(){0,1,1,0},
				new List<int>(){0,1,1,0},
				
				new List<int>(){1,0,1,0},
				new List<int>(){0,1,0,1},
				new List<int>(){0,1,1,0},
				new List<int>(){0,1,1,0},

				new List<int>(){1,0,1,0},
				new List<int>(){0,1,1,0},
				new List<int>(){1,0,1,0},
				new List<int>(){0,1,1,0},

				new List<int>(){0,1,0,1},
				new List<int>(){1,0,1,0},
				new List<int>(){0,1,1,0},
			};
		}
		else
        {
			m_cellLURD = new List<List<int>>();
			for(int i=0; i < m_layerChip.Count; i++)
            {
				string str = (string)GameState.Get("18_mg_labyrinth_chip_pos_" + i);
				string[] spl = str.Split('_');

				m_chipRotation.Add(int.Parse(spl[0]));
				List<int> canMoveLURD = new List<int> { int.Parse(spl[1]), int.Parse(spl[2]), int.Parse(spl[3]), int.Parse(spl[4])};

				m_cellLURD.Add(canMoveLURD);
			}
        }

		// In static-cell order: the four row-0 cells open only downward, (1,3) only left, (3,3)
		// only right.
		m_cellLURDStatic = new List<List<int>>()
		{
			new List<int>(){0,0,0,1},
			new List<int>(){0,0,0,1},
			new List<int>(){0,0,0,1},
			new List<int>(){0,0,0,1},
			new List<int>(){1,0,0,0},
			new List<int>(){0,0,1,0},
		};
	}

	/// <summary>
	/// Walks the grid row by row, so the i-th sprite in m_layerChip lands in the i-th chip cell met
	/// and static entries are used in the same order. Unused cells and row-0 static cells are
	/// occupied; (1,3) and (3,3) are free.
	/// </summary>
	private void CellGridInit()
	{
		int countOfstatic = 0;
		int countOfChip = 0;

		m_grid = new ChipCell[c_gridRow][];
        for(int i=0; i < c_gridRow; i++)
        {
			m_grid[i] = new ChipCell[c_gridCol];
			for(int j=0; j < c_gridCol; j++)
            {
				m_grid[i][j] = new ChipCell();

                if (CellIsUnused(i, j))
                {
					SetCell(i, j, true, Vector2.zero, null, null);
				}
				else
                if (CellIsStatic(i, j))
                {
					bool occupied = i == 0 ? true : false;

					SetCell(i, j, occupied, m_objForStaticCellPos[countOfstatic].transform.position, null, m_cellLURDStatic[countOfstatic]);
					++countOfstatic;
				}
				else
				{
					// Restores the saved angle, or resets to 0 so the art matches the unrotated
					// default table.
					m_layerChip[countOfChip].transform.eulerAngles = new Vector3(0, 0, IsSaved ? m_chipRotation[countOfChip] : 0);

					var chip = m_layerChip[countOfChip].gameObject.AddComponent<ChipItem>();
					chip.cellIndex = new Vector2(i, j);

					SetCell(i, j, false, m_layerChip[countOfChip].transform.position, m_layerChip[countOfChip], m_cellLURD[countOfChip]);
					++countOfChip;
				}
			}
		}

		// Saved stone positions are "row_col" strings.
		if (IsSaved)
        {
			for(int i = 0; i < m_stoneCellIndex.Count; i++)
				{
				string str = (string)GameState.Get("18_mg_labyrinth_stone_pos_" + i);
				string[] spl = str.Split('_');
				m_stoneCellIndex[i] = new Vector2(float.Parse(spl[0]), float.Parse(spl[1]));
			}
        }

		for(int i=0; i < m_layerStone.Count; i++)
        {
			var chip = m_layerStone[i].gameObject.AddComponent<ChipItem>();

			// Done stones sit on their win cell without marking it here; the others occupy their
			// start cell and, in saved games, move to its centre.
			if(GameState.Has("18_mg_labyrinth_stone_done_" + i))
            {
				chip.cellIndex = m_stoneCellIndexWin[i];
			}
			else
            {
				chip.cellIndex = m_stoneCellIndex[i];

				var cell = GetCell(chip.cellIndex);
				cell.occupied = true;

				if(IsSaved)
					m_layerStone[i].pos = cell.itemPos;
			}
        }
	}

	/// <summary>
	/// occupied is assigned last because its setter uses selfSprite, which must already be the new
	/// sprite.
	/// </summary>
	private void SetCell(int i, int j, bool occupied, Vector2 itemPos, Sprite selfSprite, List<int> canMoveLURD)
    {
		m_grid[i][j].itemPos = itemPos;
		m_grid[i][j].selfSprite = selfSprite;
		m_grid[i][j].canMoveLURD = canMoveLURD;

		m_grid[i][j].occupied = occupied;
    }

	/// <summary>
	/// Static cells are every used row-0 cell plus (1,3) and (3,3); CellGridInit checks
	/// CellIsUnused first.
	/// </summary>
	private bool CellIsStatic(int i, int j)
    {
		if (i == 0)
		{
			if (!CellIsUnused(i, j))
			{
				return true;
			}
		}

		if ((i == 1 && j == 3) || (i == 3 && j == 3)) 
        {
			return true;
		}

		return false;
    }

	/// <summary>
	/// Unused cells are row 0, columns 0, 3 and 6.
	/// </summary>
	private bool CellIsUnused(int i, int j)
    {
		if(i == 0)
        {
			if(j == 0 || j == 3 || j == 6)
            {
				return true;
            }
        }

		return false;
    }

	/// <summary>
	/// Writes only after the chip is applied, the same flag IsSaved uses to decide whether these
	/// keys are read back. Stones become "row_col", chips "angle_L_U_R_D" in m_layerChip order.
	/// </summary>
	private void SavePos()
    {
		if (GameState.Has("18_mg_chip_applied"))
		{
			for (int i = 0; i < m_layerStone.Count; i++)
			{
				var chip = m_layerStone[i].gameObject.GetComponent<ChipItem>();
				GameState.Set("18_mg_labyrinth_stone_pos_" + i, (int)chip.cellIndex.x + "_" + (int)chip.cellIndex.y);
			}

			for (int i = 0; i < m_layerChip.Count; i++)
			{
				var chip = m_layerChip[i].gameObject.GetComponent<ChipItem>();

				var cell = GetCell(chip.cellIndex);

				GameState.Set("18_mg_labyrinth_chip_pos_" + i,
								(int)m_layerChip[i].transform.eulerAngles.z + "_" +
								cell.canMoveLURD[0] + "_" + 
								cell.canMoveLURD[1] + "_" +
								cell.canMoveLURD[2] + "_" +
								cell.canMoveLURD[3]);
			}
		}
	}

	private void PlayRandomAnimation()
    {
		foreach (var spr in m_animRandom)
			PlayAnimation(spr);
    }

	/// <summary>
	/// Plays the sprite's animation once, hides it, then schedules the next play after
	/// Randomizer.Int(10, 15), so each sprite repeats on its own with a random pause.
	/// </summary>
	private void PlayAnimation(Sprite sp)
	{
		sp.Show();

		sp.PlayAnimation(ChangeType.StartToEnd).onFinish = () =>
		{
			sp.Hide();

			AddTimer(Randomizer.Int(10, 15), t =>
			{
				PlayAnimation(sp);
			});
		};
	}
}
