/*
 * Models a rectangular grid field as a component, with its BoxCollider setting the field's world
 * bounds. It holds an int value per cell in m_map and a matching Cells_mg child object per cell.
 * In the editor, GenerateMap creates the child cells. At Start, ReInit rebuilds the size, the cell
 * array and the map from those children, and from then on the indexers keep cell types and map
 * values in step. The remaining methods convert between world positions and cell coordinates,
 * where row 0 is the top row and RevertCoordY flips rows against the bottom-up world y axis.
 */
using UnityEngine;
using System.Collections.Generic;
using MelsaZa;

namespace MelsaZa
{
    /// <summary>
    /// Grid contract shared by Field_component and Field_matrix. The indexers take the row first,
    /// and row 0 is the top row.
    /// </summary>
    public interface IField
    {
        int height { get; }
        int width { get; }
        float cellHeight { get; }
        float cellWidth { get; }
        int[,] map { get; }
        int this[int yPos, int xPos] { get; set; }
        int this[Point pos] { get; set; }

        Rect rect { get; }

        void Init(BoxCollider collider);
        int RevertCoordY(int val);
        Vector3 GetNearestPos(Point coord);

        /// <summary>
        /// Получается координату относительно поля!!!
        /// </summary>
        Vector2 PositionOnField(Vector3 tCurrentCoord);
        Point GetCoordByCenter(Vector3 tCurrentCoord);
        Point GetCoordByDir(Vector3 tCurrentCoord, Direction dir);
        bool IsInBounds(Point p);

        /// <summary>
        /// Props: Part's pos;
        /// Dir: direction for check
        /// Value: value of map coord
        /// </summary>
        bool IsAllowDirection(Vector3 partPos, Direction dir, int value);
        void ShowMap();
        Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance);
    }

    public class Field_component : GameElement, IField
    {
        protected int HEIGHT;
        protected int WIDTH;

        /// <summary>
        /// Cell values, indexed [row, column]. Unity does not serialize multidimensional arrays, so
        /// after a load this is null until ReInit rebuilds it from the child cells.
        /// </summary>
        [SerializeField]
        private int[,] m_map;
        /// <summary>
        /// World-space rectangle of the field, set by Init from the collider. All position-to-cell
        /// conversions measure from its minimum corner.
        /// </summary>
        protected Rect bounds;
        private Cells_mg[,] m_cells;

        [SerializeField]
        private bool m_editable = true;

        [SerializeField]
        private bool m_showBlockedCells = true;

        #region Getters/Setters
        public int height { get { return HEIGHT; } }
        public int width { get { return WIDTH; } }
        /// <summary>
        /// Example: bounds 320 units tall with HEIGHT 10 give cells 32 units tall.
        /// </summary>
        public float cellHeight { get { return (bounds.yMax - bounds.yMin) / HEIGHT; } }
        public float cellWidth { get { return (bounds.xMax - bounds.xMin) / WIDTH; } }
        public int[,] map { get { return m_map;} }

        public virtual int this[int yPos, int xPos]
        {
            get
            {
                // An out-of-range read logs and returns -1 instead of throwing; an out-of-range
                // write is logged and dropped.
                if (IsInBounds(new Point(xPos, yPos)))
                    return m_map[yPos, xPos];
                Debug.Log("BadPos: Not In Bounds!!!");
                return -1;
            }
            set
            {
                if (IsInBounds(new Point(xPos, yPos)))
                {
                    // Writes the cell object's type as well as the map, so the editor gizmos and a
                    // later ReInit see the same value.
                    m_cells[yPos, xPos].type = value;
                    m_map[yPos, xPos] = value;
                }
                else
                    Debug.Log("BadPos: Not In Bounds!!!");
            }
        }
        public virtual int this[Point pos]
        {
            // A Point holds x as the column and y as the row, so the two are swapped into the
            // [row, column] indexer.
            get { return this[pos.y, pos.x]; }
            set { this[pos.y, pos.x] = value; }
        }
        public Rect rect { get { return bounds; } }

        public Vector3 size
        {
            get
            {
                return GetComponent<BoxCollider>().size;
            }
            set
            {
                GetComponent<BoxCollider>().size = value;
            }
        }

        public bool needReInit
        {
            get
            {
                // True when the child cells still exist but the map was lost, as after a scene
                // load; ReInit then restores it.
                if (m_map == null && GetObjects<Cells_mg>(false).Count > 0)
                    return true;
                return false;
            }
        }

        public Cells_mg[,] Cells { get { return m_cells; } }
        public bool editable { get { return m_editable; } }
        #endregion

        public virtual void Init(BoxCollider collider)
        {
            bounds = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
        }

        public int RevertCoordY(int val)
        {
            // Converts a top-based row to a bottom-based one and back. With HEIGHT 5, 0 becomes 4,
            // 4 becomes 0, and -1 becomes 5, which stays out of bounds.
            return Mathf.Abs(val - (HEIGHT - 1));
        }

        public Vector3 GetNearestPos(Point coord)
        {
            // Returns the cell's centre, truncated to whole units, at z -100. Example: cellWidth
            // 32, bounds.xMin 0 and coord.x 2 give x = 64 + 16 = 80.
            return new Vector3((int)(coord.x * cellWidth + bounds.xMin + cellWidth / 2),
                                (int)(RevertCoordY(coord.y) * cellHeight + bounds.yMin + cellHeight / 2), -100);
        }

        /// <summary>
        /// Получается координату относительно поля!!!
        /// </summary>
        public  Vector2 PositionOnField(Vector3 tCurrentCoord)
        {
            return new Vector2(tCurrentCoord.x - bounds.xMin, tCurrentCoord.y - bounds.yMin);
        }

        public  Point GetCoordByCenter(Vector3 tCurrentCoord)
        {
            Point tempCoord = new Point();
            // Dividing the offset from the field's bottom-left corner by the cell size gives a
            // fractional column.
            float tempX = (PositionOnField(tCurrentCoord).x / cellWidth);
            if (tempX >= 0)
            {
                tempCoord.x = (int)tempX;
            }
            else
            {
                // Casting -0.5 to int gives 0, which would land in column 0. Forcing -1 keeps
                // points just outside the left or bottom edge out of bounds. Values of -1 or below
                // truncate toward zero, so -1.5 becomes -1.
                if (tempX < 0 && tempX > -1)
                {
                    tempCoord.x = -1;
                }
                else if (tempX <= -1)
                {
                    tempCoord.x = -(int)Mathf.Abs((int)tempX);
                }
            }
            float tempY = (PositionOnField(tCurrentCoord).y / cellHeight);
            if (tempY >= 0)
            {
                tempCoord.y = (int)tempY;
            }
            else
            {
                if (tempY < 0 && tempY > -1)
                {
                    tempCoord.y = -1;
                }
                else if (tempY <= -1)
                {
                    tempCoord.y = -(int)Mathf.Abs((int)tempY);
                }
            }
            // The y count was measured from the bottom, so it is flipped to the top-based row.
            tempCoord.y = RevertCoordY(tempCoord.y);
            return tempCoord;
        }

        public bool IsInBounds(Point p)
        {
            return !(p.x >= WIDTH || p.x < 0 || p.y >= HEIGHT || p.y < 0);
        }

        public Point GetCoordByDir(Vector3 tCurrentCoord, Direction dir)
        {
            // Probes a point half a cell plus 5 units beyond the position in the given direction.
            // Example: cellWidth 32 and field x 48 (the centre of column 1) give Left (48 - 21) /
            // 32 = 0 and Right (48 + 21) / 32 = 2.
            if (dir == Direction.Left)
            {
                return new Point((int)((PositionOnField(tCurrentCoord).x - (cellWidth / 2 + 5)) / cellWidth), RevertCoordY((int)(PositionOnField(tCurrentCoord).y / cellHeight)));
            }
            else if (dir == Direction.Right)
            {
                return new Point((int)((PositionOnField(tCurrentCoord).x + cellWidth / 2 + 5) / cellWidth), RevertCoordY((int)(PositionOnField(tCurrentCoord).y / cellHeight)));
            }
            else if (dir == Direction.Up)
            {
                // Up adds to world y, so after the row flip it yields a smaller row index.
                return new Point((int)(PositionOnField(tCurrentCoord).x / cellWidth), RevertCoordY((int)((PositionOnField(tCurrentCoord).y + cellHeight / 2 + 5) / cellHeight)));
            }
            else if (dir == Direction.Down)
            {
                return new Point((int)(PositionOnField(tCurrentCoord).x / cellWidth), RevertCoordY((int)((PositionOnField(tCurrentCoord).y - (cellHeight / 2 + 5)) / cellHeight)));
            }
            else
            {
                return new Point(0, 0);
            }
        }

        public bool IsAllowDirection(Vector3 partPos, Direction dir, int type)
        {
            // True only when the probed neighbour is inside the grid and holds exactly the given
            // value.
            Point tempCoord = new Point(GetCoordByDir(partPos, dir).x, GetCoordByDir(partPos, dir).y);
            if (IsInBounds(tempCoord))
            {
                if (m_map[tempCoord.y, tempCoord.x] == type)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance)
        {
            // Compares the absolute difference on each axis; the larger axis picks the direction,
            // and its difference is written to distance.
            float a = Mathf.Min(startPos.x, nextPos.x);
            float b = Mathf.Max(startPos.x, nextPos.x);
            float xDiff = b - a;
            a = Mathf.Min(startPos.y, nextPos.y);
            b = Mathf.Max(startPos.y, nextPos.y);
            float yDiff = b - a;
            // Moves under 0.1 on both axes, and exact ties between the axes, return None and leave
            // distance unchanged. Example: (0,0) to (3,-5) gives Down with distance 5.
            if (yDiff < 0.1f && xDiff < 0.1f)
                return Direction.None;
            else if (xDiff > yDiff)
            {
                distance = xDiff;
                if (startPos.x > nextPos.x)
                    return Direction.Left;
                else
                    return Direction.Right;
            }
            else if (xDiff < yDiff)
            {
                distance = yDiff;
                if (startPos.y > nextPos.y)
                    return Direction.Down;
                else
                    return Direction.Up;
            }
            return Direction.None;
        }

        public void ShowMap()
        {
            for (int i = 0; i < HEIGHT; i++)
            {
                string tstr = string.Empty;
                for (int j = 0; j < WIDTH; j++)
                {
                    tstr += m_map[i, j] + " ";
                }
                Debug.Log(tstr);
            }
        }

        public void ReInit()
        {
            List<Cells_mg> cells = new List<Cells_mg>();

            Init(GetComponent<BoxCollider>());

            foreach (Cells_mg item in GetObjects<Cells_mg>(false))
                cells.Add(item);

            int maxWidth = 0;
            int maxHeight = 0;
            for (int i = 0; i < cells.Count - 1; ++i)
            {
                if (cells[i].cellPos.x > maxWidth)
                    maxWidth = cells[i].cellPos.x;
                if (cells[i].cellPos.y > maxHeight)
                    maxHeight = cells[i].cellPos.y;
            }
            // The size comes from the largest positions seen, so cells reaching column 7 give
            // WIDTH 8.
            WIDTH = maxWidth = maxWidth + 1;
            HEIGHT = maxHeight = maxHeight + 1;

            m_cells = new Cells_mg[maxHeight, maxWidth];

            for (int i = 0; i < maxHeight; i++)
            {
                for (int j = 0; j < maxWidth; j++)
                {
                    // Each slot gets the child whose cellPos matches, so the order of the children
                    // does not matter. Find yields null when no child has that position.
                    m_cells[i, j] = cells.Find(c => c.cellPos == new Point(j, i));
                }
            }

            // The map takes its values from the cell types, which are the serialized copy.
            m_map = new int[maxHeight, maxWidth];
            for (int i = 0; i < maxHeight; ++i)
                for (int j = 0; j < maxWidth; ++j)
                    m_map[i, j] = m_cells[i, j].type;
        }

        public void GenerateMap(int tWidth, int tHeight)
        {
            // The new map is all zeros, matching the default type of the new cells.
            m_map = new int[tHeight, tWidth];
            HEIGHT = tHeight;
            WIDTH = tWidth;

            m_cells = new Cells_mg[tHeight, tWidth];

            // Cells split the collider size evenly; a 320 by 160 field with 10 by 5 cells gives
            // cells of 32 by 32.
            Vector3 el_size = new Vector3(size.x / tWidth, size.y / tHeight, 10.0f);
            Vector3 el_park_pos = new Vector3(transform.position.x - size.x / 2 + el_size.x / 2,
                                                transform.position.y - size.y / 2 + el_size.y / 2,
                                                10.0f);

            for (int i = 0; i < tHeight; ++i)
            {
                for (int j = 0; j < tWidth; ++j)
                {
                    // Create(j, i) stores column j and row i, which are the positions ReInit later
                    // reads back.
                    m_cells[i, j] = Cells_mg.Create(j, i);
                    m_cells[i, j].transform.parent = transform;
                    m_cells[i, j].size = el_size;
                    // x steps right from the left edge and y steps down from the top edge, so row
                    // 0 is the top row.
                    m_cells[i, j].transform.position = new Vector3(el_park_pos.x + el_size.x * (j), transform.position.y + size.y / 2 - el_size.y / 2 - (float)(el_size.y) * i, transform.position.z);
                }
            }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public void OnDrawGizmos()
        {
            Vector3 cell_size = new Vector3(size.x / width, size.y / height, 10.0f);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2), new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2));
            Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y + size.y / 2), new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2));

            Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2), new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2));
            Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2), new Vector3(transform.position.x - size.x / 2, transform.position.y + size.y / 2));
            if (m_map != null)
            {
                Gizmos.color = Color.magenta;
                // Grid lines are drawn only once a map exists, using the width and height from the
                // last ReInit or GenerateMap.
                for (int j = 0; j < width; j++)
                {
                    Gizmos.DrawLine(new Vector3(transform.position.x - size.x / 2 + cell_size.x * j, transform.position.y + size.y / 2), new Vector3(transform.position.x - size.x / 2 + cell_size.x * j, transform.position.y - size.y / 2));
                }
                for (int j = 0; j < height; j++)
                {
                    Gizmos.DrawLine(new Vector3(transform.position.x + size.x / 2, transform.position.y - size.y / 2 + cell_size.y * j), new Vector3(transform.position.x - size.x / 2, transform.position.y - size.y / 2 + cell_size.y * j));
                }
                if (m_showBlockedCells)
                {
                    for (int i = 0; i < width; ++i)
                    {
                        for (int j = 0; j < height; ++j)
                        {
                            // j counts rows from the bottom in world space, so it is flipped to
                            // read the top-based map row; with HEIGHT 5, j 0 reads row 4.
                            if (map[RevertCoordY(j), i] != 0)
                            {
                                Gizmos.color = new Color(255, 0, 0, 250);
                                Gizmos.DrawCube(new Vector3(transform.position.x - size.x / 2 + cell_size.x / 2 + cell_size.x * i, transform.position.y - size.y / 2 + cell_size.y / 2 + cell_size.y * j), cell_size);
                            }
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            if (m_cells != null)
            {
                for (int i = width - 1; i >= 0; --i)
                {
                    for (int j = height - 1; j >= 0; --j)
                    {
                        // DestroyImmediate is used so the cells are also removed in the editor
                        // outside play mode.
                        DestroyImmediate(m_cells[j, i].gameObject);
                    }
                }
            }
            m_cells = null;
            m_map = null;
        }

        public virtual void Start()
        {
            // At runtime the map is rebuilt from the child cells.
            ReInit();
        }
    }
}
