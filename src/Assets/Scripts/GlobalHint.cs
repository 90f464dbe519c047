/*
 * Records, per scene, which tasks, zooms and portals are still open, and answers whether a scene
 * or any scene reachable from it has something left to do. RewriteGameInfo snapshots a scene into
 * a LevelInfo; Candidate later walks those snapshots, recursing through zooms and portals and
 * marking each scene it looks up as visited. The data lives in the current profile's
 * GlobalHintData, or in a static fallback while no profile is current. The clickable zones,
 * buttons, arrows, checkbox and panels defined alongside report clicks through Action callbacks
 * and keep enabled and visible state in flags read by their updates and setters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public static class GlobalHint {
    /// <summary>
    /// When true, collection runs even before any level info exists and ShowLogIfNeeded prints;
    /// when false, collection goes on only once GameInfo already holds an entry.
    /// </summary>
    private static bool m_needCollectGameInfo = false;

    /// <summary>
    /// Used only while Profiles.current is null; created on first read and then kept, so later
    /// profile-less reads share the same object.
    /// </summary>
    private static GlobalHintData s_currentGHD = null;
    public static GlobalHintData CurrentGHD { 
        get { 
            return Profiles.current != null
                ? Profiles.current.GlobalHintData
                : (s_currentGHD == null
                    ? (s_currentGHD = new GlobalHintData())
                    : s_currentGHD); 
        } 
    }

    public static bool NeedCollectGameInfo { get { return m_needCollectGameInfo; } set { m_needCollectGameInfo = value; } }

    public static bool Available {
        get {
            // With the flag off and GameInfo empty, RegisterMiniQuestInfo and RewriteGameInfo
            // return early, so nothing is ever collected into that data.
            if (m_needCollectGameInfo) return true;

            return CurrentGHD.GameInfo.Count > 0;
        }
    }

    public static void ShowLogIfNeeded(string message) {
        if (m_needCollectGameInfo) Debug.Log(message);
    }

    /* ====== GAME INFO ============================================================================= */

    public static void RegisterMiniQuestInfo(string sceneName, string objectName, string readyStateName, bool readyStateValue = true) {
        if (!Available) return;
        ShowLogIfNeeded("+add miniquest info");

        // A new object is built on each call, so whether a repeated registration is skipped
        // depends on how MiniQuestsInfo defines equality for List.Contains.
        MiniQuestsInfo miniQuestInfo = new MiniQuestsInfo();
        miniQuestInfo.objectName = objectName;
        miniQuestInfo.readyStateName = readyStateName;
        miniQuestInfo.readyStateValue = readyStateValue;

        // The first registration for a scene creates its list; later ones append to it.
        if (!CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
            List<MiniQuestsInfo> miniQuestsInfo = new List<MiniQuestsInfo>();
            miniQuestsInfo.Add(miniQuestInfo);
            CurrentGHD.MiniQuestsInfo.Add(sceneName, miniQuestsInfo);
        } else if (!CurrentGHD.MiniQuestsInfo[sceneName].Contains(miniQuestInfo)) {
            CurrentGHD.MiniQuestsInfo[sceneName].Add(miniQuestInfo);
        }
    }

    /// <summary>
    /// Returns the stored list itself, or null for an unknown scene, so changes made by the caller
    /// land in the shared data.
    /// </summary>
    public static List<MiniQuestsInfo> GetMiniQuestsInfo(string sceneName) {
        if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName))
            return CurrentGHD.MiniQuestsInfo[sceneName];
        else
            return null;
    }
    /*============================================================================================== */
    
    public static void ReloadVisitedCandidate(string sceneName) {
        // Candidate never clears the visited set, so this reset starts a fresh walk; the named
        // scene counts as already seen, and Candidate on it returns false at once.
        CurrentGHD.VisitedCandidates.Clear();
        CurrentGHD.VisitedCandidates.Add(sceneName);
    }

    /*============================================================================================== */

    public static LevelInfo GetLevelInfo(string levelName) {
        // Finding a level also marks it visited, which stops Candidate from recursing around a
        // loop of zooms or portals; unknown levels stay unmarked and give null.
        if (CurrentGHD.GameInfo.ContainsKey(levelName)) {
            CurrentGHD.VisitedCandidates.Add(levelName);
            return CurrentGHD.GameInfo[levelName];
        } else {
            ShowLogIfNeeded("no info about " + levelName);
            return null;
        }
    }

    /// <summary>
    /// Nullable so that a minigame with no recorded state is told apart from one recorded as not
    /// ready.
    /// </summary>
    public static bool? GetMGReadyState(string mgName) {
        if (CurrentGHD.MGReadyStatesInfo.ContainsKey(mgName))
            return CurrentGHD.MGReadyStatesInfo[mgName];
        else
            return null;
    }

    public static bool IsSceneNeededVisit(string sceneName) {
        // For a scene named level1 this tests the GameState key level1_is_needed_visit.
        return GameState.Has(sceneName + "_is_needed_visit");
    }

    /*============================================================================================== */

    public static bool Candidate(string sceneName) {
        // Returns false for a scene already seen in the current walk; otherwise checks apply-tool
        // tasks, find and trigger tasks, mini-quests, zooms and then portals, returning true at
        // the first that still has something open.
        if (CurrentGHD.VisitedCandidates.Contains(sceneName)) return false;

        bool result = false;
        // This lookup marks the scene visited before any recursion below, so a zoom or portal
        // leading back here returns false.
        LevelInfo levelInfo = GetLevelInfo(sceneName);
        if (levelInfo == null) return result;
        
        // An available apply-tool task counts only if its tool is among Tools.GetAllAlive() and is
        // whole: single-piece, or all pieces found. With pieces 3 and piecesFound 2 it does not
        // count; with 3 of 3 it does.
        if (levelInfo.ApplyToolTasks.Count != 0) {
            foreach (ApplyToolTasksInfo applyToolTasksInfo in levelInfo.ApplyToolTasks) {
                if (applyToolTasksInfo.available) {
                    foreach (Tool tool in Tools.GetAllAlive()) {
                        if (applyToolTasksInfo.toolName == tool.name) {
                            if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces) {
                                result = true;
                                // Leaves only the tool loop; the outer loop goes on, but result is
                                // already true and is returned below.
                                break;
                            }
                        }
                    }
                }
            }

            if (result) return result;
        }

        if (levelInfo.ToolTasks.Count != 0) {
            foreach (ToolTasksInfo toolTasksInfo in levelInfo.ToolTasks) {
                // Any available entry counts; this list holds both find-tool and trigger tasks
                // registered by RegisterTask.
                if (toolTasksInfo.available) {
                    result = true;
                    break;
                }
            }

            if (result) return result;
        }

        if (CurrentGHD.MiniQuestsInfo.ContainsKey(sceneName)) {
            foreach (MiniQuestsInfo miniQuestsInfo in CurrentGHD.MiniQuestsInfo[sceneName]) {
                // Ready when the stored state, read with default false, matches readyStateValue;
                // with readyStateValue false, a never-set state already counts.
                if (((bool)GameState.Get(miniQuestsInfo.readyStateName, false)) == miniQuestsInfo.readyStateValue) {
                    result = true;
                    break;
                }
            }

            if (result) return result;
        }

        if (levelInfo.Zooms.Count != 0) {
            foreach (ZoomsInfo zoomsInfo in levelInfo.Zooms) {
                if (zoomsInfo.available) {
                    // A zoom counts if its scene is itself a candidate or flagged as needing a
                    // visit; the flag is checked only when the recursive call says no.
                    if (Candidate(zoomsInfo.zoomName) || IsSceneNeededVisit(zoomsInfo.zoomName)) {
                        result = true;
                        break;
                    }
                }
            }

            if (result)
                return result;
        }


        if (levelInfo.Portals.Count != 0) {
            foreach (PortalsInfo portalsInfo in levelInfo.Portals) {
                if (portalsInfo.available) {
                    // Portals whose target name contains _mg_ also count when the minigame's
                    // recorded ready state is true; an unrecorded state adds nothing.
                    if (portalsInfo.levelName.Contains("_mg_")) {
                        if (Candidate(portalsInfo.levelName) || IsSceneNeededVisit(portalsInfo.levelName)) {
                            result = true;
                            break;
                        } else {
                            bool? isMGReady = GetMGReadyState(portalsInfo.levelName);
                            if (isMGReady != null) {
                                if ((bool)isMGReady) {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    } else if (Candidate(portalsInfo.levelName) || IsSceneNeededVisit(portalsInfo.levelName)) {
                        result = true;
                        break;
                    }
                }
            }

            if (result) return result;
        }

        return result;
    }

    /*============================================================================================== */

    private static void RegisterTask(LevelInfo sceneInfo, Task task) {
        // Walks the task tree depth-first from the root's subtasks; the root itself is not
        // registered, but every subtask is recursed into whatever its type. An entry is available
        // when its trigger takes the mouse and the task is not complete; subtasks without a
        // trigger are skipped.
        if (task.subTasks.Count != 0) {
            foreach (Task tempTask in task.subTasks) {
                if (tempTask is ApplyToolTask) {
                    ApplyToolTask ToolTaskPointer = tempTask as ApplyToolTask;
                    if (ToolTaskPointer.trigger)
                        sceneInfo.RegisterApplyToolTask(
                            ToolTaskPointer.trigger.name, 
                            ToolTaskPointer.toolName, 
                            (!ToolTaskPointer.trigger.ignoreMouse && !ToolTaskPointer.complete)
                        );
                }

                if (tempTask is FindToolTask) {
                    FindToolTask ToolFindTaskPointer = tempTask as FindToolTask;
                    if (ToolFindTaskPointer.trigger)
                        sceneInfo.RegisterToolTask(
                            ToolFindTaskPointer.trigger.name, 
                            (!ToolFindTaskPointer.trigger.ignoreMouse && !ToolFindTaskPointer.complete)
                        );
                }

                if (tempTask is TriggerTask) {
                    TriggerTask TriggerTaskPointer = tempTask as TriggerTask;
                    if (TriggerTaskPointer.trigger)
                        sceneInfo.RegisterToolTask(
                            TriggerTaskPointer.trigger.name, 
                            (!TriggerTaskPointer.trigger.ignoreMouse && !TriggerTaskPointer.complete)
                        );
                }

                RegisterTask(sceneInfo, tempTask);
            }
        }
    }

    /// <summary>
    /// Builds a fresh LevelInfo from the scene's current tasks and zones, so each call reflects the
    /// scene as it is now.
    /// </summary>
    private static LevelInfo CollectLevelInfo(Scene currentScene) {
        LevelInfo sceneInfo = new LevelInfo();

        // Context actions
        RegisterTask(sceneInfo, currentScene.globalTask);

        // Zones
        Dictionary<string, ActiveZone> zones = currentScene.portals;
        foreach (KeyValuePair<string, ActiveZone> zone in zones) {
            // The key is the target scene name that Candidate recurses into, and the value's name
            // is stored as the zone name. A zone hidden through ActiveZone.visible has ignoreMouse
            // set, so it is recorded as unavailable.
            if (zone.Key.Contains("_zoom_"))
                sceneInfo.RegisterZoom(zone.Key, zone.Value.name, (!zone.Value.ignoreMouse));
            else
                sceneInfo.RegisterPortal(zone.Key, zone.Value.name, (!zone.Value.ignoreMouse));
        }

        return sceneInfo;
    }

    public static void RewriteGameInfo(Scene currentScene) {
        // Does nothing unless Available, so a first scene is recorded only while
        // NeedCollectGameInfo is set or profile data already holds level info.
        if (!Available) return;

        // Both branches store the new snapshot and differ only in the log line; the previous
        // LevelInfo for the scene is replaced whole.
        if (!CurrentGHD.GameInfo.ContainsKey(currentScene.name)) {
            CurrentGHD.GameInfo.Add(currentScene.name, CollectLevelInfo(currentScene));
            ShowLogIfNeeded("+add levelinfo " + currentScene.name);
        } else {
            CurrentGHD.GameInfo[currentScene.name] = CollectLevelInfo(currentScene);
            ShowLogIfNeeded("*rewrite levelinfo " + currentScene.name);
        }

        // Minigame readiness is kept in its own map so Candidate can read it for minigame portals
        // even when that scene has no open tasks.
        if (currentScene is MinigameScene) {
            if (!CurrentGHD.MGReadyStatesInfo.ContainsKey(currentScene.name)) {
                CurrentGHD.MGReadyStatesInfo.Add(currentScene.name, (currentScene as MinigameScene).readyToPlay);
                ShowLogIfNeeded("+add minigame ready state " + currentScene.name);
            } else {
                CurrentGHD.MGReadyStatesInfo[currentScene.name] = (currentScene as MinigameScene).readyToPlay;
                ShowLogIfNeeded("*rewrite minigame ready state " + currentScene.name);
            }
        }
    }
}


/// <summary>
/// Plain record of one scene: four lists appended in registration order with duplicates kept; the
/// properties hand out the live lists that Candidate reads.
/// </summary>
public class LevelInfo {
    private List<ApplyToolTasksInfo> m_applyToolTasks;
    private List<ToolTasksInfo> m_toolTasks;
    private List<ZoomsInfo> m_zooms;
    private List<PortalsInfo> m_portals;

    public LevelInfo() {
        m_applyToolTasks = new List<ApplyToolTasksInfo>();
        m_toolTasks = new List<ToolTasksInfo>();
        m_zooms = new List<ZoomsInfo>();
        m_portals = new List<PortalsInfo>();
    }

    // apply tool tasks
    public void RegisterApplyToolTask(string zoneName, string toolName, bool available) {
        ApplyToolTasksInfo temp = new ApplyToolTasksInfo();
        temp.zoneName = zoneName;
        temp.toolName = toolName;
        temp.available = available;
        m_applyToolTasks.Add(temp);
    }

    // tool tasks
    public void RegisterToolTask(string zoneName, bool available) {
        ToolTasksInfo temp = new ToolTasksInfo();
        temp.zoneName = zoneName;
        temp.available = available;
        m_toolTasks.Add(temp);
    }

    // zooms
    public void RegisterZoom(string zoomName, string zoneName, bool available) {
        ZoomsInfo temp = new ZoomsInfo();
        temp.zoomName = zoomName;
        temp.zoneName = zoneName;
        temp.available = available;
        m_zooms.Add(temp);
    }

    // portals
    public void RegisterPortal(string levelName, string zoneName, bool available) {
        PortalsInfo temp = new PortalsInfo();
        temp.levelName = levelName;
        temp.zoneName = zoneName;
        temp.available = available;
        m_portals.Add(temp);
    }

    public List<ApplyToolTasksInfo> ApplyToolTasks { get { return m_applyToolTasks; } }
    public List<ToolTasksInfo> ToolTasks { get { return m_toolTasks; } }
    public List<ZoomsInfo> Zooms { get { return m_zooms; } }
    public List<PortalsInfo> Portals { get { return m_portals; } }
}

public class ActiveRegion : ActiveZone {
    public ActiveRegion() {
    }

    protected override void Start() {
        base.Start();
    }

    public override GameElement CloneElement() {
        return Clone();
    }

    // specific
    public ActiveRegion Clone() {
        // Copies only the transform and the mesh; the new MeshCollider shares the source's Mesh,
        // and the source needs a MeshCollider.
        GameObject obj = new GameObject(name + "(clone)");
        obj.transform.parent = transform.parent;
        obj.transform.localPosition = transform.localPosition;
        obj.transform.localScale = transform.localScale;
        obj.transform.localRotation = transform.localRotation;
        ActiveRegion zone = obj.AddComponent<ActiveRegion>();
        MeshCollider collider = obj.AddComponent<MeshCollider>();
        collider.sharedMesh = GetComponent<MeshCollider>().sharedMesh;

        return zone;
    }

    void OnDrawGizmos() {
    }
}

public class ActiveZone : GameElement {
    private bool m_hidden = false;

    public ActiveZone() {
    }

    virtual protected void Start() {
    }

    public override bool visible {
        get { return !m_hidden; }
        set {
            // Acts only on a real change: m_hidden equal to value means the request differs from
            // the current state. A visible zone set to false gets m_hidden true and ignoreMouse
            // true, and onToggleVisible fires; setting the same value again does nothing and fires
            // nothing.
            if (m_hidden == value) {
                m_hidden = !value;
                ignoreMouse = !value;

                if (onToggleVisible != null)
                    onToggleVisible(this);
            }
        }
    }

    /// <summary>
    /// Any hit on a shown zone is accepted; the hit position is not checked.
    /// </summary>
    public override bool HitTest(RaycastHit hit) {
        if (m_hidden) return false;

        return true;
    }

    public override GameElement CloneElement() {
        return Clone();
    }

    public ActiveZone Clone() {
        GameObject obj = new GameObject(name + "(clone)");
        obj.transform.parent = transform.parent;
        obj.transform.localPosition = transform.localPosition;
        obj.transform.localScale = transform.localScale;
        obj.transform.localRotation = transform.localRotation;
        // Needs a BoxCollider on the source; copies its size and the cursor, and the new zone
        // starts visible.
        ActiveZone zone = obj.AddComponent<ActiveZone>();
        BoxCollider collider = obj.AddComponent<BoxCollider>();
        collider.size = GetComponent<BoxCollider>().size;
        zone.cursor = cursor;

        return zone;
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider != null) {
            // Corners lie at plus or minus half the size in x and y with z kept at size.z, then go
            // to world space; size (4, 2, 0) gives local corners (±2, ±1, 0).
            Vector3 a = collider.size, b = collider.size, c = collider.size, d = collider.size;
            a.Scale(new Vector3(-0.5f, -0.5f, 1f));
            b.Scale(new Vector3(-0.5f, 0.5f, 1f));
            c.Scale(new Vector3(0.5f, 0.5f, 1f));
            d.Scale(new Vector3(0.5f, -0.5f, 1f));

            a = transform.TransformPoint(a);
            b = transform.TransformPoint(b);
            c = transform.TransformPoint(c);
            d = transform.TransformPoint(d);

            Gizmos.DrawLine(a, b);
            Gizmos.DrawLine(b, c);
            Gizmos.DrawLine(c, d);
            Gizmos.DrawLine(d, a);
        }
    }
}

public class ArrowsSwitcher : MonoBehaviourEx {
    [SerializeField]
    Button m_btnLeft;
    [SerializeField]
    Button m_btnRight;
    /// <summary>
    /// In cycled mode the index wraps and both arrows stay usable; otherwise it is clamped and the
    /// arrow at an end is disabled.
    /// </summary>
    bool m_cycledScroll;
    [SerializeField]
    int m_currIndex;
    [SerializeField]
    int m_itemsCount;
    bool m_isEnabled = true;
    bool m_isShowed = true;
    public Action<int> onButtonLeft;
    public Action<int> onButtonRight;
    public Action<int, int> onToggle;

    public ArrowsSwitcher() {

    }

    public Button btnLeft { get { return m_btnLeft; } }
    public Button btnRight { get { return m_btnRight; } }

    public bool cycledScroll {
        get { return m_cycledScroll; }
        set {
            // Both arrows are re-enabled here because the cycled path of
            // UpdateBtnStateAndCorrectIndex never touches the buttons.
            m_cycledScroll = value;
            m_btnLeft.Enable();
            m_btnRight.Enable();
        }
    }

    public bool isEnabled { get { return m_isEnabled; } }
    public bool isShowed { get { return m_isShowed; } }

    public int currIndex {
        get { return m_currIndex; }
        set {
            // Non-cycled values are clamped to 0..itemsCount - 1; cycled ones are stored raw and
            // wrapped by the call below.
            m_currIndex = !m_cycledScroll ? Mathf.Clamp(value, 0, m_itemsCount - 1) : value;
            UpdateBtnStateAndCorrectIndex();
        }
    }

    public int itemsCount {
        get { return m_itemsCount; }
        set {
            m_itemsCount = value;
            UpdateBtnStateAndCorrectIndex();
        }
    }

    void Start() {
        m_btnLeft.onMouseClick += OnButtonLeft;
        m_btnRight.onMouseClick += OnButtonRight;
        UpdateBtnStateAndCorrectIndex();
    }

    void UpdateBtnStateAndCorrectIndex() {
        if (!m_cycledScroll) {
            if (m_currIndex <= 0) {
                m_btnLeft.Disable();
            } else {
                m_btnLeft.Enable();
            }

            if (m_currIndex >= m_itemsCount - 1) {
                m_btnRight.Disable();
            }else {
                m_btnRight.Enable();
            }
        } else {
            // Wrapping adds or subtracts a single itemsCount, enough for the one-step moves of the
            // arrows: with 5 items, -1 becomes 4 and 5 becomes 0.
            if (m_currIndex < 0) {
                m_currIndex = m_itemsCount + m_currIndex;
            } else if (m_currIndex >= m_itemsCount) {
                m_currIndex = m_currIndex - m_itemsCount;
            }
        }
    }

    void OnButtonLeft(MouseResponder btn) {
        if (m_cycledScroll || m_itemsCount > 0) {
            // prevIndex is taken before the setter clamps or wraps, and both callbacks receive the
            // corrected index.
            int prevIndex = m_currIndex;
            currIndex--;
			if (onButtonLeft != null)
				onButtonLeft(m_currIndex);
			if(onToggle != null)
				onToggle(prevIndex,m_currIndex);
		}
    }

    void OnButtonRight(MouseResponder btn) {
        if (m_cycledScroll || m_currIndex < m_itemsCount - 1) {
            int prevIndex = m_currIndex;
            currIndex++;
            if (onButtonRight != null)
                onButtonRight(m_currIndex);
			if (onToggle != null)
				onToggle(prevIndex, m_currIndex);
        }
    }

    public void Enable() {
        UpdateBtnStateAndCorrectIndex();
        m_isEnabled = true;
    }

    public void Disable() {
        m_btnLeft.Disable();
        m_btnRight.Disable();
		m_isEnabled = false;
	}

    public void Show() {
        // Visibility and mouse input change together so hidden arrows cannot be clicked.
        m_btnLeft.visible = m_btnRight.visible = true;
        m_btnLeft.ignoreMouse = m_btnRight.ignoreMouse = false;
    }

    public void Hide() {
        m_btnLeft.visible = m_btnRight.visible = false;
        m_btnLeft.ignoreMouse = m_btnRight.ignoreMouse = true;        
    }
}

public class Button : Sprite {
    protected Action<MouseResponder> m_onDisabledClick;
    protected bool m_enabled = true;

    public Button() {
    }

    public override void Start() {
        _CheckTextureReadable();
    }

    /// <summary>
    /// Frame 3 when disabled, 2 while pressed, 1 under the mouse, otherwise 0; disabled wins over
    /// hover and press, matching the four rows set in Create.
    /// </summary>
    public override void DoUpdate(float timeDelta) {
        if (!m_enabled)
            frame = 3;
        else if (m_mouseDown) {
            frame = 2;
        } else if (m_mouseOver) {
            frame = 1;
        } else if (m_mouseOver && Input.GetMouseButton(0)) {
            frame = 2;
        } else
            frame = 0;
    }

    public void Enable() {
        m_enabled = true;
    }

    public void Disable() {
        m_enabled = false;
    }

    public Action<MouseResponder> onDisabledClick {
        get { return m_onDisabledClick; }
        set { m_onDisabledClick = value; }
    }

    public bool enabled {
        get { return m_enabled; }
        set { m_enabled = value; }
    }

    /// <summary>
    /// The enter sound plays only when enabled, but onMouseEnter fires in either state; the base
    /// handler is not called.
    /// </summary>
    public override void MouseEntered(Vector2 mp) {
        m_mouseOver = true;

        PushCurrentCursor();
        if (m_enabled && MouseEnterSound != string.Empty) AudioSystem.PlaySound(MouseEnterSound, false);
        if (m_onMouseEnter != null) m_onMouseEnter(this);
    }

    public override void LeftMouseClick(Vector2 mp) {
        // A disabled button skips normal click handling and reports to onDisabledClick instead;
        // the pressed flag is cleared either way.
        if (m_enabled) {
            base.LeftMouseClick(mp);
        } else {
            if (m_onDisabledClick != null) m_onDisabledClick(this);
        }

        m_mouseDown = false;
    }

    static public Button Create(string name, Shader shader, Texture texture, Transform parent = null) {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;

        Button result = obj.AddComponent<Button>();
        result.Init(shader, texture);
        result.rowsCount = 4;
        result.HotSpotToCenter();
        result.Resize();

        // refresh collider
        MeshCollider collider = obj.GetComponent<MeshCollider>();
        collider.enabled = false;
        collider.enabled = true;

        return result;
    }

    static public Button Create(string name, Shader shader, Texture texture, Vector2 iSize) {
        GameObject obj = new GameObject(name);

        Button result = obj.AddComponent<Button>();
        result.Init(shader, texture);
        result.rowsCount = 4;

        // Hot spot at the centre of the given size: iSize (100, 40) gives (50, 20); unlike the
        // other overload, no parent is set.
        result.hotSpot = iSize / 2;
        result.width = iSize.x;
        result.height = iSize.y;

        result.Resize();

        // refresh collider
        MeshCollider collider = obj.GetComponent<MeshCollider>();
        collider.enabled = false;
        collider.enabled = true;

        return result;
    }

    public override GameElement CloneElement() {
        return Clone();
    }

    // specific
    public Button Clone() {
        GameObject obj = new GameObject(name + "(clone)");
        obj.transform.parent = transform.parent;
        obj.transform.localPosition = transform.localPosition;
        obj.transform.localScale = transform.localScale;
        obj.transform.localRotation = transform.localRotation;
        Button spr = obj.AddComponent<Button>();
        spr.Init(material.shader, texture);
        spr.material.color = material.color;
        spr.width = width;
        spr.height = height;
        spr.hotSpot = hotSpot;
        spr.framesCount = framesCount;
        spr.frame = frame;
        spr.FPS = FPS;
        spr.gameObject.layer = gameObject.layer;
        spr.autoPlayType = autoPlayType;
        // enabled here is Button's own property, which hides the component's enabled, so this
        // copies the clickable state, not whether the component runs.
        spr.enabled = enabled;
        spr.Resize();

        return spr;
    }
}

public class CheckBox : MonoBehaviourEx {
    bool m_value;
    public MouseResponder box;
    public Sprite check;
    public Action<CheckBox> onChange;
    bool m_isEnabled = true;

    public CheckBox() {

    }

    public bool Value {
        get { return m_value; }
        set {
            // Setting Value updates the check mark but does not raise onChange; only clicks do.
            m_value = value;
            check.visible = value;
            check.ignoreMouse = true;
        }
    }

    public void Enable() {
        m_isEnabled = true;
    }

    public void Disable() {
        m_isEnabled = false;
    }

    void Start() {
        check.visible = m_value;
        check.ignoreMouse = true;
        // Clicks on box toggle the value only while enabled; check is kept ignoring the mouse so
        // it is never the click target.
        box.onMouseClick += delegate (MouseResponder responder) {
            if (m_isEnabled) {
                m_value = !m_value;

                check.visible = m_value;
                check.ignoreMouse = true;

                if (onChange != null)
                    onChange(this);
            }
        };
    }
}

// this class made for panel performance grow 
public class GenericPanelBase : MonoBehaviourEx {
    bool m_visible = true;

    public GenericPanelBase() {
    }

    public bool visible {
        get { return m_visible; }
        set { m_visible = value; }
    }

    public virtual void HideThis() {
        enabled = false;
        m_visible = false;
        // Moves the panel down by half of App.ScreenWidth and disables the behaviour; z stays at
        // -500 as in ShowThis.
        transform.localPosition = new Vector3(0f, -App.ScreenWidth / 2, -500f);
    }

    public virtual void ShowThis() {
        enabled = true;
        m_visible = true;
        transform.localPosition = new Vector3(0f, 0f, -500f);
    }

    /// <summary>
    /// Losing application focus freezes the panel and, through OnFreeze, its children; regaining it
    /// unfreezes them.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        if (!focus) {
            Freeze();
        } else {
            UnFreeze();
        }
    }

    public override void OnFreeze() {
        base.OnFreeze();

        MonoBehaviourEx[] behs = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx beh in behs) {
            beh.Freeze();
        }
    }

    public override void OnUnFreeze() {
        base.OnUnFreeze();

        MonoBehaviourEx[] behs = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx beh in behs) {
            beh.UnFreeze();
        }
    }
}

public class GenericPanel<RealClass> : GenericPanelBase where RealClass : GenericPanelBase {
    /// <summary>
    /// Each RealClass gets its own static s_instance; while it is null every static member here
    /// does nothing or returns false.
    /// </summary>
    protected static RealClass s_instance = null;

    public GenericPanel() {
    }

    public static RealClass instance { get { return s_instance; } }

    public static bool visible {
        get { return s_instance != null ? s_instance.visible : false; }
        set {
            // ShowThis or HideThis runs only when the value actually changes; Hide and Show below
            // call them unconditionally.
            if (s_instance != null && s_instance.visible != value) {
                if (value)
                    s_instance.ShowThis();
                else
                    s_instance.HideThis();
            }
        }
    }

    public static void Hide() {
        if (s_instance != null) {
            s_instance.HideThis();
        }
    }

    public static void Show() {
        if (s_instance != null)
            s_instance.ShowThis();
    }
}

[System.Serializable]
public class HOPortal : ActiveZone {
	[SerializeField]
	ZonalContainer m_particles;

	public HOPortal () {
	}

	public override bool visible {
		get { return base.visible; }
		set  {
			// Hiding also deactivates the particle container's object, and showing reactivates it.
			base.visible = value;
			if (m_particles != null)
				m_particles.gameObject.SetActive(value);
		}
	}
    
    string levelID {
        get {
            // Empty when userInfo has no levelID entry.
            return (userInfo.ContainsKey("levelID")) ? userInfo["levelID"] as string : string.Empty;
        }
    }
    
    public bool ShowIfNeeded () {
        string id = levelID;
        // With no level id nothing is shown or hidden and false is returned; otherwise
        // State1Enabled and State2Enabled show the portal and return true, and any other state
        // hides it.
        if (id.Length > 0) {
            switch (state) 
            {
            case HOState.State1Enabled:
            case HOState.State2Enabled:
                Show();
                return true;

            default:
                Hide();
                break;
            }
        }
        
        return false;
    }

    public int state {
        // State is stored in HOState under the level id, not on the portal.
        get { return HOState.GetState(levelID); }
        set { HOState.SetState(levelID, value); }
    }
}

public class LinkZone : ActiveZone {
    [SerializeField]
    string m_link;
	
	public LinkZone() {
	}

    protected override void Start() {
        base.Start();

        // The link is read at click time, so changing it after Start still takes effect.
        onMouseClick += OpenLink;
	}

    public string link {
        get { return m_link; }
        set { m_link = value; }
    }

    private void OpenLink(MouseResponder mrsp) {
        if (m_link != null && m_link.Length > 0)
            Application.OpenURL(m_link);
    }
}
