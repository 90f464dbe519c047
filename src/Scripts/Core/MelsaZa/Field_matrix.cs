/*
 * Holds the same grid model as Field_component as plain data: an int map, a world rectangle and
 * the row-flipping coordinate conversions. No GameObjects or cell objects stand behind it.
 * InitByOtherField snapshots another field's bounds, size and values, and subclasses may also
 * write m_map. Indexer writes touch only m_map.
 */
using UnityEngine;

namespace MelsaZa
{
    public abstract class Field_matrix : IField
    {
        protected int HEIGHT;
        protected int WIDTH;

        /// <summary>
        /// Indexed [row, column], with row 0 at the top.
        /// </summary>
        protected int[,] m_map = null;
        protected Rect bounds;

        #region Getters/Setters
        /// <summary>
        /// The protected setters let InitByOtherField and subclasses size the grid; the map is not
        /// resized along with them.
        /// </summary>
        public int height { get { return HEIGHT; } protected set { HEIGHT = value; } }
        public int width { get { return WIDTH; } protected set { WIDTH = value; } }
        public float cellHeight { get { return (bounds.yMax - bounds.yMin) / HEIGHT; } }
        public float cellWidth { get { return (bounds.xMax - bounds.xMin) / WIDTH; } }
        public int[,] map { get { return m_map; } }
        public Rect rect { get { return bounds; } }

        public virtual int this[int yPos, int xPos]
        {
            get
            {
                // An out-of-bounds read returns -1 and an out-of-bounds write is ignored, each
                // with a log line.
                if (IsInBounds(new Point(xPos, yPos)))
                    return m_map[yPos, xPos];
                Debug.Log("BadPos: Not In Bounds!!!");
                return -1;
            }
            set
            {
                if (IsInBounds(new Point(xPos, yPos)))
                {
                    m_map[yPos, xPos] = value;
                }
                else
                    Debug.Log("BadPos: Not In Bounds!!!");
            }
        }
        public virtual int this[Point pos]
        {
            get { return this[pos.y, pos.x]; }
            set { this[pos.y, pos.x] = value; }
        }
        #endregion

        public virtual void Init(BoxCollider collider)
        {
            bounds = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
        }

        public int RevertCoordY(int val)
        {
            // Flips between top and bottom rows: with HEIGHT 3, rows 0, 1 and 2 map to 2, 1 and 0.
            return Mathf.Abs(val - (HEIGHT - 1));
        }

        public Vector3 GetNearestPos(Point coord)
        {
            // Example: cellHeight 32, HEIGHT 3, bounds.yMin 0 and row 0 give y = 2 * 32 + 16 = 80,
            // the centre of the top cell.
            return new Vector3((int)(coord.x * cellWidth + bounds.xMin + cellWidth / 2),
                                (int)(RevertCoordY(coord.y) * cellHeight + bounds.yMin + cellHeight / 2), -100);
        }

        /// <summary>
        /// Получается координату относительно поля!!!
        /// </summary>
        public Vector2 PositionOnField(Vector3 m_currentCoord)
        {
            return new Vector2(m_currentCoord.x - bounds.xMin, m_currentCoord.y - bounds.yMin);
        }

        public Point GetCoordByCenter(Vector3 m_currentCoord)
        {
            Point tempCoord = new Point();
            float tempX = (PositionOnField(m_currentCoord).x / cellWidth);
            if (tempX >= 0)
            {                
                tempCoord.x = (int)tempX;
            }
            else
            {
                // Fractions between -1 and 0 go to -1 instead of truncating to 0, so a point just
                // past the left or bottom edge is not taken for the first cell.
                if (tempX < 0 && tempX > -1)
                {
                    tempCoord.x = -1;
                }
                else if (tempX <= -1)
                {
                    tempCoord.x = -(int)Mathf.Abs((int)tempX);
                }
            }
            float tempY = (PositionOnField(m_currentCoord).y / cellHeight);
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
            // Flips the bottom-up count into the top-based row.
            tempCoord.y = RevertCoordY(tempCoord.y);
            return tempCoord;
        }

        public bool IsInBounds(Point p)
        {
            return !(p.x >= WIDTH || p.x < 0 || p.y >= HEIGHT || p.y < 0);
        }

        public Point GetCoordByDir(Vector3 m_currentCoord, Direction dir)
        {
            // Each probe lies half a cell plus 5 units past the position. Example: cellHeight 32
            // and field y 16 probe Up at (16 + 21) / 32 = 1, which the flip turns into row HEIGHT
            // - 2.
            if (dir == Direction.Left)
            {
                return new Point((int)((PositionOnField(m_currentCoord).x - (cellWidth / 2 + 5)) / cellWidth), RevertCoordY((int)(PositionOnField(m_currentCoord).y / cellHeight)));
            }
            else if (dir == Direction.Right)
            {
                return new Point((int)((PositionOnField(m_currentCoord).x + cellWidth / 2 + 5) / cellWidth), RevertCoordY((int)(PositionOnField(m_currentCoord).y / cellHeight)));
            }
            else if (dir == Direction.Up)
            {
                return new Point((int)(PositionOnField(m_currentCoord).x / cellWidth), RevertCoordY((int)((PositionOnField(m_currentCoord).y + cellHeight / 2 + 5) / cellHeight)));
            }
            else if (dir == Direction.Down)
            {
                return new Point((int)(PositionOnField(m_currentCoord).x / cellWidth), RevertCoordY((int)((PositionOnField(m_currentCoord).y - (cellHeight / 2 + 5)) / cellHeight)));
            }
            else
            {
                // None, or any other direction, gives (0, 0).
                return new Point(0, 0);
            }
        }

        public bool IsAllowDirection(Vector3 partPos, Direction dir, int type)
        {
            // The neighbour must be in bounds and equal the given value; the probe is computed
            // twice with the same result.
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

        public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance)
        {
            float a = Mathf.Min(startPos.x, nextPos.x);
            float b = Mathf.Max(startPos.x, nextPos.x);
            float xDiff = b - a;
            a = Mathf.Min(startPos.y, nextPos.y);
            b = Mathf.Max(startPos.y, nextPos.y);
            float yDiff = b - a;
            // Moves below 0.1 on both axes, and equal differences, give None without touching
            // distance. Example: (5,5) to (1,6) gives Left with distance 4.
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

        public void InitByOtherField(IField otherField)
        {
            // Copies the rectangle and the size first, so the loops and IsInBounds use the
            // source's dimensions.
            bounds = otherField.rect;
            width = otherField.width;
            height = otherField.height;
            // A fresh array is filled value by value through the source's [row, column] indexer,
            // so later changes to either field do not affect the other.
            m_map = new int[height, width];

            for (int i = 0; i < height; ++i)
                for (int j = 0; j < width; ++j)
                    m_map[i, j] = otherField[i, j];
        }
    }
}
