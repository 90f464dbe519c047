/*
 * Runs a tilt puzzle on a 7 by 7 grid. The left and right buttons turn the platform a quarter
 * turn, and the fireball then rolls in the new direction until a wall or the grid edge stops it.
 * The direction (0 to 3) and the cell index are cached in nullable fields and saved to GameState
 * through the currentDir and currentIndex properties, so a reload resumes the last position.
 * TurnPlatform computes the stop cell, animates the rotation and then the roll while the input
 * blocker is shown, and checks for the win afterwards. GridInit builds the walls as paired flags
 * in neighbouring cells.
 */
using System.Collections.Generic;
using Actions;
using UnityEngine;

public class Scene_17_mg_fireball_wh : MinigameScene {
    private const int GRID_COL = 7;
    private const int GRID_ROW = 7;
    private const float TURN_ANGLE = 90.0f;
    private const float TURN_TIME = 0.25f;
    /// <summary>
    /// CELL_SIZE is both the grid pitch and the screen distance per cell; MOVE_TIME is seconds per
    /// cell rolled.
    /// </summary>
    private const float CELL_SIZE = 102.0f;
    private const float MOVE_TIME = 0.04f;

    [SerializeField] private CompositionSequence m_animationScolopendra;
    [SerializeField] private Button m_btnRestart;
    [SerializeField] private List<Button> m_btnLeft;
    [SerializeField] private List<Button> m_btnRight;
    [SerializeField] private Sprite m_layerPlatform;
    [SerializeField] private Sprite m_layerFireball;

    private int? m_currentDir;
    private Vector2? m_currentIndex;
    private BallCell[][] m_grid;
    /// <summary>
    /// Screen position of cell (0,0), three cells from the centre both ways: row 0 is the top row
    /// and column 0 the left column.
    /// </summary>
    private Vector2 m_zeroPos = new Vector2(-3 * CELL_SIZE, 3 * CELL_SIZE);
    /// <summary>
    /// A win needs row 6, column 2 with direction 3, which rolls downward; IfWin then drops the
    /// ball three more cells.
    /// </summary>
    private Vector2 m_winIndex = new Vector2(6, 2);

    private int m_winDir = 3;

    private int currentDir {
        get {
            // Loaded lazily and stored as a float; the default 2 rolls toward higher columns.
            if (m_currentDir == null)
                m_currentDir = (int)(float)GameState.Get("17_mg_current_dir", 2.0f);
            return m_currentDir.Value;
        } set {
            // Writes to GameState only when the value changes.
            if (m_currentDir != value) {
                m_currentDir = value;
                GameState.Set("17_mg_current_dir", (float)m_currentDir.Value);
            }
        }
    }

    private Vector2 currentIndex {
        get {
            if (m_currentIndex == null) {
                // Saved as "row_column" text; the default "0_4" is row 0, column 4.
                var savedValue = (string)GameState.Get("17_mg_current_index", "0_4");
                var split = savedValue.Split('_');
                m_currentIndex = new Vector2(
                    int.Parse(split[0]),
                    int.Parse(split[1])
                );
            }
            return m_currentIndex.Value;
        } set {
            if (m_currentIndex != value) {
                m_currentIndex = value;
                GameState.Set("17_mg_current_index", (int)m_currentIndex.Value.x + "_" + (int)m_currentIndex.Value.y);
            }
        }
    }

    public override void Awake() {
        base.Awake();
        m_returnLocationID = "17_upstairs_wh";

        PlayRandomAnimation(m_animationScolopendra);
    }

    public override void Start() {
        base.Start();
        if (!GameState.Has("17_fireball_first")) {
            GameState.Set("17_fireball_first", true);
            ShowTip("17_fireball_first");
        }
        // Builds the walls and snaps the platform and ball to the saved state; the buttons are
        // wired only if that state is not already the win.
        StartInit();
        if (!CheckWinPos())
            StartGame();
        else
            IfWin();
    }

    public override void OnSkip() {
        // Skipping jumps straight to the win cell and direction, then finishes as a normal win.
        currentDir = m_winDir;
        currentIndex = m_winIndex;
        SetCurrentPos();
        IfWin();
    }

    private void StartGame() {
        m_btnRestart.cursor = Cursor.Type.HandAnimated;
        m_btnRestart.onMouseClick = OnRestartClick;
        m_btnLeft.ForEach(
            a => {
                a.cursor = Cursor.Type.HandAnimated;
                a.onMouseClick = OnLeftClick;
            }
        );
        m_btnRight.ForEach(
            a => {
                a.cursor = Cursor.Type.HandAnimated;
                a.onMouseClick = OnRightClick;
            }
        );
    }

    private void OnRestartClick(MouseResponder m) {
        // Removing both keys and clearing the caches makes the getters fall back to their defaults
        // (direction 2, cell 0_4) before the snap.
        GameState.Remove("17_mg_current_dir");
        m_currentDir = null;

        GameState.Remove("17_mg_current_index");
        m_currentIndex = null;

        SetCurrentPos();
    }

    private void OnLeftClick(MouseResponder m) {
        RecalculateDirLeft();
        TurnPlatform(TURN_ANGLE);
    }

    private void OnRightClick(MouseResponder m) {
        RecalculateDirRight();
        TurnPlatform(-TURN_ANGLE);
    }

    /// <summary>
    /// Left adds one (3 wraps to 0) and is paired with +90 degrees; right subtracts one (0 wraps to
    /// 3) with -90 degrees. This keeps the platform angle equal to 90 + 90 * direction, modulo 360.
    /// </summary>
    private void RecalculateDirLeft() {
        if (currentDir == 3)
            currentDir = 0;
        else
            currentDir++;
    }

    private void RecalculateDirRight() {
        if (currentDir == 0)
            currentDir = 3;
        else
            currentDir--;
    }

    private void TurnPlatform(float angle) {
        // The next cell and roll time are computed before currentIndex changes, because
        // GetMoveTime measures from the old cell. Example: from row 0, column 4 with direction 2,
        // a left click gives direction 3. The ball rolls from (0,4) down to (2,4), where a wall
        // stops it, taking 2 * 0.04 = 0.08 s.
        var nextIndex = GetNextIndex();
        var time = GetMoveTime(nextIndex);
        currentIndex = nextIndex;
        // The blocker stays up through both animations and is hidden only when the move does not
        // win.
        m_inputBlocker.Show();
        MovePlatform(angle, () => {
            MoveBallIfNeeded(time, () => {
                if (CheckWinPos())
                    IfWin();
                else
                    m_inputBlocker.Hide();
            });
        });
    }

    private void MovePlatform(float angle, Action onFinish) {
        var seq = Sequence.Create(
            RotateBy.Create(TURN_TIME, angle),
            CallFunc.Create(() => {
                if (onFinish != null)
                    onFinish();
            })
        );
        // Cancels any rotation still running on the layer so only the new one runs.
        m_layerPlatform.actionManager.RemoveAllActionByType<RotateBy>();
        m_layerPlatform.RunAction(seq);

        PlaySound("17_mg/17_mg_turn_platform");
    }

    private void MoveBallIfNeeded(float moveTime, Action onFinish) {
        // A zero time means the ball stays in its cell because a wall or edge already faces the
        // new direction, so the callback runs at once without sound.
        if (moveTime > 0) {
            var newPos = (Vector3)GetBallPos();
            // Keeps the ball's own depth, since GetBallPos supplies only x and y.
            newPos.z = m_layerFireball.z;
            var seq = Sequence.Create(
                LocalMoveTo.Create(moveTime, newPos),
                CallFunc.Create(() => {
                    if (onFinish != null)
                        onFinish();
                })
            );
            m_layerFireball.actionManager.RemoveAllActionByType<LocalMoveTo>();
            m_layerFireball.RunAction(seq);

            PlaySound("17_mg/17_mg_move_ball");
        } else if (onFinish != null)
            onFinish();
    }

    private bool CheckWinPos() {
        return currentDir == m_winDir && currentIndex == m_winIndex;
    }

    private void IfWin() {
        // Only the first win animates the three-cell fall before loading; when the flag is already
        // set the level loads immediately.
        if (!GameState.Has(name + "_complete")) {
            GameState.Set(name + "_complete", true);
            var seq = Sequence.Create(
                MoveBy.Create(0.12f, new Vector3(0, -CELL_SIZE * 3, 0)),
                CallFunc.Create(() => App.LoadLevel("17_upstairs_wh"))
            );
            m_layerFireball.RunAction(seq);
        } else {
            App.LoadLevel("17_upstairs_wh");
        }
    }

    private float GetMoveTime(Vector2 nextIndex) {
        var delta = currentIndex - nextIndex;
        // Only one axis changes per roll, so the absolute value of the sum is the number of cells
        // moved.
        return Mathf.Abs(delta.x + delta.y) * MOVE_TIME;
    }

    private Vector2 GetNextIndex() {
        var index = currentIndex;
        var direction = Vector2.zero;
        var borderIndex = Vector2.zero;

        // Direction 0 moves toward column 0, 1 toward row 0, 2 toward column 6 and 3 toward row 6;
        // borderIndex is the last cell in that direction.
        switch (currentDir) {
            case 0:
                direction = new Vector2(0, -1);
                borderIndex = new Vector2(index.x, 0);
                break;
            case 1:
                direction = new Vector2(-1, 0);
                borderIndex = new Vector2(0, index.y);
                break;
            case 2:
                direction = new Vector2(0, 1);
                borderIndex = new Vector2(index.x, 6);
                break;
            case 3:
                direction = new Vector2(1, 0);
                borderIndex = new Vector2(6, index.y);
                break;
        }

        // Steps on while the current cell has no wall flag in the rolling direction, stopping at
        // the border cell or at the first wall.
        while (index != borderIndex) {
            if (GetCell(index).canMoveLURD[currentDir] == 0)
                index += direction;
            else
                break;
        }

        return index;
    }

    private BallCell GetCell(Vector2 index) {
        // The x component is the row and y the column.
        return m_grid[(int)index.x][(int)index.y];
    }

    private Vector2 GetBallPos() {
        // Columns move right and rows move down: cell (6,2) maps to (-306 + 204, 306 - 612) =
        // (-102, -306).
        return m_zeroPos + new Vector2(CELL_SIZE * currentIndex.y, -CELL_SIZE * currentIndex.x);
    }

    private Vector3 GetPlatformPos() {
         // Direction 0 gives 90 degrees and direction 2 gives 270.
         return new Vector3(0, 0, TURN_ANGLE + TURN_ANGLE * currentDir);
    }

    #region GRID

    private struct BallCell {
        /// <summary>
        /// Four flags indexed by direction: 1 means a wall on that side of the cell, 0 an open
        /// side.
        /// </summary>
        public List<int> canMoveLURD;
    }

    private void StartInit() {
        GridInit();
        SetCurrentPos();
    }

    private void GridInit() {
        m_grid = new BallCell[GRID_COL][];
        for (var i = 0; i < GRID_COL; i++) {
            m_grid[i] = new BallCell[GRID_ROW];
            for (var j = 0; j < GRID_ROW; j++) {
                m_grid[i][j] = new BallCell ();
                m_grid[i][j].canMoveLURD = new List<int>() {0, 0, 0, 0};
            }
        }
        // Each call takes the row and column of two adjacent cells.
        CreateBlocker(0, 0, 0, 1);
        CreateBlocker(0, 3, 0, 4);
        CreateBlocker(0, 4, 0, 5);

        CreateBlocker(1, 1, 1, 2);
        CreateBlocker(1, 1, 2, 1);
        CreateBlocker(1, 5, 2, 5);

        CreateBlocker(2, 0, 3, 0);
        CreateBlocker(2, 2, 3, 2);
        CreateBlocker(2, 4, 3, 4);

        CreateBlocker(3, 5, 3, 6);

        CreateBlocker(4, 2, 4, 3);
        CreateBlocker(4, 4, 4, 5);
        
        CreateBlocker(4, 0, 5, 0);
        CreateBlocker(4, 3, 5, 3);
        CreateBlocker(4, 6, 5, 6);

        CreateBlocker(5, 0, 5, 1);

        CreateBlocker(6, 1, 6, 2);
        CreateBlocker(6, 2, 6, 3);
        CreateBlocker(6, 4, 6, 5);
    }

    private void SetCurrentPos() {
        m_layerPlatform.transform.eulerAngles = GetPlatformPos();
        m_layerFireball.pos = GetBallPos();
    }

    /// <summary>
    /// Sets the facing flag in both cells so the wall stops rolls from either side. Example: (0,3)
    /// and (0,4) share a row with 3 &lt; 4, so (0,3) gets flag 2 and (0,4) gets flag 0; (2,4) and
    /// (3,4) give (2,4) flag 3 and (3,4) flag 1.
    /// </summary>
    private void CreateBlocker(int firstRow, int firstCol, int secondRow, int secondCol) {
        var firstFlag = 0;
        var secondFlag = 0;

        // если ряд одинаковый, то нужно сравнивать колонки, иначе - ряды
        if (firstRow == secondRow) {
            firstFlag = firstCol < secondCol ? 2 : 0;
            secondFlag = firstCol < secondCol ? 0 : 2;
        } else {
            firstFlag = firstRow < secondRow ? 3 : 1;
            secondFlag = firstRow < secondRow ? 1 : 3;
        }
        m_grid[firstRow][firstCol].canMoveLURD[firstFlag] = 1;
        m_grid[secondRow][secondCol].canMoveLURD[secondFlag] = 1;
    }

    #endregion GRID
}
