/*
 * Drives a two-sheet calendar close-up in which the player lifts and lowers pages to reach a map
 * and then tweezers. Each sheet has an up zone, a down zone and an animation. Lifting goes through
 * trigger tasks, so game state records it. Lowering reverts those tasks so they can fire again.
 * Copies of the four sheet zones made in Awake offer the same paging as plain click handlers and
 * take over once the tweezers are taken. SetVisibleNeededZone ties the pickup zones to the second
 * sheet being open.
 */
using UnityEngine;

public class Scene_20_zoom_calendar : ZoomSceneWide {
    [SerializeField] private ActiveZone m_zoneSheet1Down;
    [SerializeField] private ActiveZone m_zoneSheet1Up;
    [SerializeField] private ActiveZone m_zoneSheet2Down;
    [SerializeField] private ActiveZone m_zoneSheet2Up;
    [SerializeField] private ActiveZone m_zoneTakeMap;
    [SerializeField] private ActiveZone m_zoneTakeTweezers;
    [SerializeField] private Sprite m_layerMap;
    [SerializeField] private Sprite m_layerMapBig;
    [SerializeField] private Sprite m_layerTweezers;
    [SerializeField] private CompositionSequence m_animationCalendarOpen1;
    [SerializeField] private CompositionSequence m_animationCalendarOpen2;

    /// <summary>
    /// Kept so RevertTask can unregister these tasks when a sheet is lowered or the scene is left.
    /// </summary>
    private TriggerTask m_sheet1UpTask;
    private TriggerTask m_sheet2UpTask;

    /// <summary>
    /// Task-free copies of the sheet zones, built in AddClickLogic and kept hidden until the
    /// tweezers task hands control to them.
    /// </summary>
    private ActiveZone m_zoneClick1Down;
    private ActiveZone m_zoneClick1Up;
    private ActiveZone m_zoneClick2Down;
    private ActiveZone m_zoneClick2Up;
    
    #region ENGINE

    public override void Awake() {
        base.Awake();

        // Builds the hidden click-only copies of the four sheet zones before the originals are set
        // up below.
        AddClickLogic();

        // Only the first sheet's up zone stays visible, so the calendar starts closed.
        m_zoneSheet1Down.Hide();
        m_zoneSheet2Down.Hide();
        m_zoneSheet2Up.Hide();
        m_zoneTakeMap.Hide();
        m_zoneTakeTweezers.Hide();

        m_zoneSheet1Down.cursor = Cursor.Type.HandAnimated;
        m_zoneSheet1Down.onMouseClick = OnSheet1DownClick;
        m_zoneSheet2Down.cursor = Cursor.Type.HandAnimated;
        m_zoneSheet2Down.onMouseClick = OnSheet2DownClick;

        m_layerMapBig.Hide();

        m_animationCalendarOpen1.Stop();
        // The second-sheet animation is also hidden, as only the first sheet is drawn while the
        // calendar is closed or on page one.
        m_animationCalendarOpen2.StopAndHide();
    }

    public override void Start() {
        base.Start();

        // The introductory tip appears only on the first visit; the flag set here blocks it
        // afterwards.
        if (!GameState.Has("20_calendar_first_in")) {
            GameState.Set("20_calendar_first_in", true);
            ShowTip("20_calendar_first_in");
        }

        AddSheet1UpTask();
        AddSheet2UpTask();

        // On first pickup the large postcard is shown, and only after it closes does the map fly
        // to page_11 and the tweezers zone appear. On a completed task the map layer is destroyed
        // and the page is added directly.
        AddTriggerTask(m_zoneTakeMap, task => {
            m_zoneTakeMap.Hide();
            if (!task.complete) {
                GameState.Set("20_take_map", true);
                ShowPostCard(m_layerMapBig, () => {
                    FlyToDiary(m_layerMap, "page_11");
                    m_zoneTakeTweezers.Show();
                });
                ShowTip("20_tip_map");
            } else {
                Destroy(m_layerMap.gameObject);
                m_layerMap = null;
                Profiles.current.journal.AddPage("page_11");
            }
        }, Cursor.Type.HandAnimated);

        // On first pickup the second sheet is open, so its task-backed down zone is swapped for
        // its click-only copy. When the task is already complete the calendar is closed, so the
        // first sheet's up zone is swapped instead.
        AddFindToolTask("20_tweezers", m_layerTweezers.gameObject, m_zoneTakeTweezers, task => {
            if (!task.complete) {
                GameState.Set("20_take_tweezers", true);
                m_zoneSheet2Down.Hide();
                m_zoneClick2Down.Show();
            } else {
                m_zoneSheet1Up.Hide();
                m_zoneClick1Up.Show();
            }
        });
    }

    public override void OnLeave() {

        // Until the tweezers are taken, both lift tasks are reverted so their completion is not
        // kept in game state and the next visit starts with the calendar closed.
        if (!GameState.Has("20_take_tweezers")) {
            RevertTask(m_sheet1UpTask, AddSheet1UpTask);
            RevertTask(m_sheet2UpTask, AddSheet2UpTask);
        }

        base.OnLeave();
    }
    #endregion

    /// <summary>
    /// Lifting sheet one plays its animation forward and, when it ends, offers lowering it or
    /// lifting sheet two. An already-complete task does nothing here.
    /// </summary>
    private void AddSheet1UpTask() {
        m_sheet1UpTask = AddTriggerTask(m_zoneSheet1Up, task => {
            if (!task.complete) {
                m_zoneSheet1Up.Hide();

                PlaySound("common/open_note");
                m_animationCalendarOpen1.Play();
                m_animationCalendarOpen1.onFinish = anim => {
                    m_zoneSheet1Down.Show();
                    m_zoneSheet2Up.Show();
                };
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Sheet one's animation is hidden so only the second-sheet animation is drawn. When it
    /// finishes, the down zone appears along with whichever pickup zone is still needed.
    /// </summary>
    private void AddSheet2UpTask() {
        m_sheet2UpTask = AddTriggerTask(m_zoneSheet2Up, task => {
            if (!task.complete) {
                m_zoneSheet2Up.Hide();
                m_zoneSheet1Down.Hide();
                m_animationCalendarOpen1.Hide();

                PlaySound("common/open_note");
                m_animationCalendarOpen2.ShowAndPlay();
                m_animationCalendarOpen2.onFinish = anim => {
                    m_zoneSheet2Down.Show();
                    SetVisibleNeededZone(true);
                };
            }
        }, Cursor.Type.HandAnimated);
    }

    private void OnSheet1DownClick(MouseResponder m) {
        m_zoneSheet1Down.Hide();
        m_zoneSheet2Up.Hide();

        // The lift task is reverted so sheet one's up zone can fire its task again after the
        // animation plays backwards.
        RevertTask(m_sheet1UpTask, AddSheet1UpTask);

        PlaySound("common/open_note");
        m_animationCalendarOpen1.PlayBackwards();
        m_animationCalendarOpen1.onFinish = anim => {
            m_zoneSheet1Up.Show();
        };
    }

    private void OnSheet2DownClick(MouseResponder m) {
        m_zoneSheet2Down.Hide();
        // Hides the pickup zone while the page closes.
        SetVisibleNeededZone(false);

        RevertTask(m_sheet2UpTask, AddSheet2UpTask);

        PlaySound("common/open_note");
        m_animationCalendarOpen2.PlayBackwards();
        // Returns to the state after lifting sheet one: sheet two's animation is hidden, sheet
        // one's is shown again with Rewind(true), and both of sheet one's zones come back.
        m_animationCalendarOpen2.onFinish = anim => {
            m_animationCalendarOpen2.Hide();
            m_animationCalendarOpen1.Show();
            m_animationCalendarOpen1.Rewind(true);
            m_zoneSheet2Up.Show();
            m_zoneSheet1Down.Show();
        };

    }

    /// <summary>
    /// The map zone follows flag until the map is taken, then the tweezers zone does; once both are
    /// taken nothing changes.
    /// </summary>
    private void SetVisibleNeededZone(bool flag) {
        if (!GameState.Has("20_take_map")) {
            m_zoneTakeMap.visible = flag;
        } else if (!GameState.Has("20_take_tweezers")) {
            m_zoneTakeTweezers.visible = flag;
        }
    }

    /// <summary>
    /// Undoes a trigger task. It removes the game-state entry and the activeTasks entry keyed by
    /// the trigger's name, clears the trigger's click handler, then calls addTask to register a
    /// fresh task on the same zone. Example: lowering sheet one reverts m_sheet1UpTask, and
    /// AddSheet1UpTask stores the new task back in that field.
    /// </summary>
    private void RevertTask(TriggerTask task, System.Action addTask) {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseClick = null;
        addTask();
    }

    /// <summary>
    /// Each copy gets its own name, is hidden and gets its own click handler. The copies carry no
    /// task, so paging through them writes nothing to game state.
    /// </summary>
    private void AddClickLogic() {
        m_zoneClick1Down = m_zoneSheet1Down.Clone();
        m_zoneClick1Down.name = "zone_click_1_down";
        m_zoneClick1Down.Hide();
        m_zoneClick1Down.cursor = Cursor.Type.HandAnimated;
        m_zoneClick1Down.onMouseClick = OnClick1Down;

        m_zoneClick1Up = m_zoneSheet1Up.Clone();
        m_zoneClick1Up.name = "zone_click_1_up";
        m_zoneClick1Up.Hide();
        m_zoneClick1Up.cursor = Cursor.Type.HandAnimated;
        m_zoneClick1Up.onMouseClick = OnClick1Up;

        m_zoneClick2Down = m_zoneSheet2Down.Clone();
        m_zoneClick2Down.name = "zone_click_2_down";
        m_zoneClick2Down.Hide();
        m_zoneClick2Down.cursor = Cursor.Type.HandAnimated;
        m_zoneClick2Down.onMouseClick = OnClick2Down;

        m_zoneClick2Up = m_zoneSheet2Up.Clone();
        m_zoneClick2Up.name = "zone_click_2_up";
        m_zoneClick2Up.Hide();
        m_zoneClick2Up.cursor = Cursor.Type.HandAnimated;
        m_zoneClick2Up.onMouseClick = OnClick2Up;
        
    }

    /// <summary>
    /// Mirrors OnSheet1DownClick without reverting any task.
    /// </summary>
    private void OnClick1Down(MouseResponder m) {
        m_zoneClick1Down.Hide();
        m_zoneClick2Up.Hide();

        PlaySound("common/open_note");
        m_animationCalendarOpen1.PlayBackwards();
        m_animationCalendarOpen1.onFinish = anim => {
            m_zoneClick1Up.Show();
        };
    }

    private void OnClick1Up(MouseResponder m) {
        m_zoneClick1Up.Hide();

        PlaySound("common/open_note");
        m_animationCalendarOpen1.Play();
        m_animationCalendarOpen1.onFinish = anim => {
            m_zoneClick1Down.Show();
            m_zoneClick2Up.Show();
        };
    }

    private void OnClick2Down(MouseResponder m) {
        m_zoneClick2Down.Hide();

        PlaySound("common/open_note");
        m_animationCalendarOpen2.PlayBackwards();
        m_animationCalendarOpen2.onFinish = anim => {
            m_animationCalendarOpen2.Hide();
            m_animationCalendarOpen1.Show();
            m_animationCalendarOpen1.Rewind(true);
            m_zoneClick1Down.Show();
            m_zoneClick2Up.Show();
        };
    }

    /// <summary>
    /// Mirrors the sheet-two lift task but leaves the pickup zones alone.
    /// </summary>
    private void OnClick2Up(MouseResponder m) {
        m_zoneClick1Down.Hide();
        m_zoneClick2Up.Hide();
        m_animationCalendarOpen1.Hide();

        PlaySound("common/open_note");
        m_animationCalendarOpen2.ShowAndPlay();
        m_animationCalendarOpen2.onFinish = anim => {
            m_zoneClick2Down.Show();
        };
    }
}
