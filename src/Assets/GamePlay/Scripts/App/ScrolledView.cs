/*
 * Lets the player drag one or more GameElements with the mouse within set margins past the screen
 * edges, carries the motion on with decaying inertia after release, and scrolls them when a
 * dragged inventory tool nears a screen edge. A child collider sized to screen plus margins is
 * created under the scrolled zone; a press counts only when that collider is the nearest hit that
 * does not ignore the mouse, and becomes a drag once the pointer moves more than FALL_OFF. During
 * a drag the first object follows the mouse and is clamped by CorrectPos, while the others are
 * shifted by the same step. DoUpdate drives all of this each frame unless the view is asleep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс отвечающий за скролинг элемента GameElement.
/// </summary>
public class ScrolledView : MonoBehaviourEx 
{
    /// <summary>
    /// Multiplier applied to the last drag step on each inertia step, so the carried motion shrinks
    /// geometrically.
    /// </summary>
    private const float SCROLL_INERTIA_FRICTION = 0.8f;

    [SerializeField] public GameElement scrolledZone;

    /// <summary>
    /// Positions of every scrolled object taken at the press; the drag moves the first object
    /// relative to its entry.
    /// </summary>
    private List<Vector2> m_startObjectsPosition;

    [SerializeField] protected List<GameElement> m_objectsForScroll = new List<GameElement>();
    
    private bool m_isScrolledNow      = false;
    private bool m_isBegunScrolled    = false;
    private bool m_isSleeping         = false;
    /// <summary>
    /// Pointer travel, in the units of App.mousePosition2D, needed before a press turns into a
    /// drag, so plain clicks do not scroll.
    /// </summary>
    private const int FALL_OFF = 10;

    private MouseResponder m_scroll;

    private bool m_alreadyScrolled    = false;    //Определяет была ли хоть одна прокрутка
    private bool m_hasInitialized     = false;

    /// <summary>
    /// Margins by which the content may move past the screen on each side; they size the hit
    /// collider and set the clamping in CorrectPos.
    /// </summary>
    private float m_upFrontier = 0;
    private float m_downFrontier = 0;

    private bool m_doScrollByTool = false;

    /// <summary>
    /// Reference point that the clamped range in CorrectPos is measured from.
    /// </summary>
    private Vector2 m_anchorPoint = Vector2.zero;
    private Vector2 m_statrtScrollPoint = Vector2.zero;
    private Vector2 m_currShift = Vector2.zero;
    private Vector2 m_lastScrollDelta = Vector2.zero;


    private float m_leftFrontier = 208.0f;
    private float m_rightFrontier = 208.0f;


    private float m_width;
    private float m_height;

    private Action<GameElement> m_onPositionDidChange;

    /// <summary>
    /// (-1,-1) marks that no tool drag is being followed, so for any pointer inside the screen the
    /// first frame of a tool drag never latches low-y scrolling.
    /// </summary>
    private Vector2 m_lastMousePos = new Vector2(-1, -1);

    public bool isScrolledNow {
        get { return m_isScrolledNow; }
    }

    public bool isSleeping {
        get { return m_isSleeping; }
    }

    /// <summary>
    /// Each frontier setter rebuilds the hit collider immediately, which also runs Init, so
    /// frontiers can be set before Start.
    /// </summary>
    public float leftFrontier {
        get { return m_leftFrontier; }
        set {
            m_leftFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float rightFrontier {
        get { return m_rightFrontier; }
        set {
            m_rightFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float upFrontier {
        get { return m_upFrontier; }
        set {
            m_upFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public float downFrontier {
        get { return m_downFrontier; }
        set {
            m_downFrontier = value;
            UpdateScrollZoneBound();
        }
    }

    public Vector2 anchorPoint {
        get { return m_anchorPoint; }
        set {
            m_anchorPoint = value;
        }
    }

    public Action<GameElement> onPositionDidChange {
        get { return m_onPositionDidChange; }
        set { m_onPositionDidChange = value; }
    }



    void Start() {
        UpdateScrollZoneBound();
    }



    /// <summary>
    /// Runs once. With no objects listed it adds this object's GameElement, and with no zone set it
    /// uses the first listed object; it then creates the scroll responder under the zone at z
    /// -4500, which lies on the ray BeginScrollilng casts from z -10000 toward positive z.
    /// </summary>
    void Init() {
        if (m_hasInitialized) {
            return;
        }

        if (m_objectsForScroll != null && m_objectsForScroll.Count < 1) {
            m_objectsForScroll.Add(gameObject.GetComponent<GameElement>());
        }

        if (scrolledZone == null) {
            if (m_objectsForScroll.Count == 0) {
                AddObjectForScroll(GetComponent<GameElement>());
            }
            GameElement cont = m_objectsForScroll[0].gameObject.GetComponent<GameElement>();
            if (cont != null) {
                scrolledZone = cont;
            } else {
                Debug.Log("Please setup zone for scrolling.");
                return;
            }
        }

        m_scroll = (new GameObject("scroll")).AddComponent<MouseResponder>();
        m_scroll.transform.position = scrolledZone.transform.position;
        // Other responders with ignoreMouse are passed over in BeginScrollilng; this one is
        // recognised by identity before that check.
        m_scroll.ignoreMouse = true;
        m_scroll.transform.parent = scrolledZone.transform;
        m_scroll.transform.position = new Vector3(m_scroll.transform.position.x, m_scroll.transform.position.y, -4500);

        m_hasInitialized = true;

    }

    void BeginTracking() {
        // Outside the editor tracking starts only with exactly one touch.
        if (!Application.isEditor && UnityEngine.Input.touchCount != 1) {
            return;   //Использовать только с мышью или на PC, иначе могут возникать артафакты скроллинга.
        }

        // At unit scale with all frontiers zero there is no room to move, so no tracking is
        // started.
        if (transform.localScale.x == 1 && transform.localScale.y == 1 && leftFrontier + rightFrontier + upFrontier + downFrontier == 0) {
            return;
        }

        Screen screenParent = gameObject.GetComponent<Screen>();
        if (screenParent != null) {
            // A Screen on this object must be the top of its stack, so screens covered by others
            // do not scroll.
            if (screenParent.screenStack.Top() != screenParent) {
                return;
            }
        }

        // The callback given to App.TrackMouse checks the drag and sleep flags itself, so
        // EndScrolling and Sleep stop the movement through those flags.
        App.TrackMouse(
            delegate(Vector2 mp) {
                if (m_isScrolledNow && !m_isSleeping) {

                    
                    // The main object is placed absolutely and clamped; the returned step (old
                    // minus new position) is subtracted from each other object without clamping,
                    // so they follow in the same direction, and it is kept for inertia. Example:
                    // main moves from (0,0) to (5,0), the step is (-5,0), and the others gain 5 in
                    // x.
                    Vector2 objDelta = ScrollMainObject(m_objectsForScroll[0], m_startObjectsPosition[0]);
                    if (m_onPositionDidChange != null && objDelta.magnitude > 0) {
                        m_onPositionDidChange(m_objectsForScroll[0]);
                    }

                    for (int i = 1; i < m_objectsForScroll.Count; i++) {
                        ScrollAdditionalObject(m_objectsForScroll[i], objDelta, false);
                    }
                    m_lastScrollDelta = objDelta;

                }
            },
            null);
    }

    void BeginScrollilng() {
        Vector3 ray = App.mousePosition;
        ray.z = -10000;
        // Hits are cast from z -10000 along +z and sorted by App.HitCloser; a press starts a
        // pending scroll only if this view's collider is the first hit whose responder does not
        // ignore the mouse.
        List<RaycastHit> list = new List<RaycastHit>(Physics.RaycastAll(ray, new Vector3(0, 0, 1)));
        list.Sort(App.HitCloser);
        foreach (RaycastHit hit in list) {
            MouseResponder ms = hit.collider.GetComponent<MouseResponder>();
            if (ms != null && ms == m_scroll) {
                m_isBegunScrolled = true;
                // Both the press point and every object's position are recorded so the drag can be
                // applied as an offset from them.
                m_statrtScrollPoint = App.mousePosition;
                m_startObjectsPosition = new List<Vector2>();
                for (int i = 0; i < m_objectsForScroll.Count; i++) {
                    m_startObjectsPosition.Add(m_objectsForScroll[i].pos);
                }
                break;
            } else if (ms.ignoreMouse) {
                continue;
            }
            break;
        }
    }

    void InertiaScroll(float dt) {
        // Inertia runs only after some non-zero step has moved an object; it runs every frame, and
        // during a drag the tracking callback replaces m_lastScrollDelta.
        if (!m_alreadyScrolled) {
            return;
        }

        for (int i = 0; i < m_objectsForScroll.Count; i++) {
            // The delta decays once per object in the loop, so each later object receives a
            // smaller step; only the first object is clamped. Example with one object, step (-5,0)
            // and dt 0.02: (-5,0)*0.8 = (-4,0), times 0.2 gives (-0.8,0), so the object moves +0.8
            // in x.
            m_lastScrollDelta *= SCROLL_INERTIA_FRICTION;
            ScrollAdditionalObject(m_objectsForScroll[i], m_lastScrollDelta * (dt * 10), i == 0);
        }
    }

    void CalcuateFallOff() {
        if (m_isBegunScrolled) {
            // Once the pointer has moved more than FALL_OFF from the press, the pending press
            // becomes a drag and the start point is reset to the current pointer, so the first
            // FALL_OFF of travel is not applied and the content does not jump.
            if (Mathf.Abs((m_statrtScrollPoint - App.mousePosition2D).magnitude) > FALL_OFF) {
                m_isBegunScrolled = false;
                m_isScrolledNow = true;
                m_statrtScrollPoint = App.mousePosition;
                BeginTracking();
            }
        }
    }

    void EndScrolling() {
        m_isScrolledNow = false;
        m_isBegunScrolled = false;
    }

    private void UpdateScrollZoneBound() {

        Init();
        BoxCollider boundsCollider = m_scroll.GetComponent<BoxCollider>();
        if (boundsCollider == null) {
            boundsCollider = m_scroll.gameObject.AddComponent<BoxCollider>();
        }

        // Sized to the screen plus both margins on each axis and centred at half its size, so the
        // collider extends from the scroll object's origin along +x and +y.
        boundsCollider.size = new Vector3(App.ScreenWidth + m_leftFrontier + m_rightFrontier, App.ScreenHeight + m_upFrontier + m_downFrontier, 1);
        boundsCollider.center = new Vector3(boundsCollider.size.x / 2.0f, boundsCollider.size.y / 2.0f, 0);

    }

    public void CorrectPos() {
        GameElement parentGameObject = gameObject.GetComponent<GameElement>();
        if (parentGameObject != null) {
            parentGameObject.globalPos = CorrectPos(parentGameObject.globalPos);
        }
    }

    /// <summary>
    /// Clamps a position so the content stays within its frontiers, and also stores m_width and
    /// m_height. Example at scale 1 with a 1024 wide screen and both side frontiers 208: m_width
    /// and the element width are 1232, so x relative to anchorPoint is kept within -208 to 208 (the
    /// right test caps it at 208, the left test raises anything below 1024 - 1232 = -208).
    /// </summary>
    public Vector2 CorrectPos(Vector2 source) {
        m_width  = App.ScreenWidth  + (leftFrontier + rightFrontier) / 2.0f;
        m_height = App.ScreenHeight + (upFrontier   + downFrontier  ) / 2.0f;
        float scaleX = this.transform.localScale.x;
        float scaleY = this.transform.localScale.y;
        float overAllElementWidth = m_width  * scaleX;
        float overAllElementHeight = m_height * scaleY;

        //Коррекция по горизонтали
        if (source.x - anchorPoint.x > m_rightFrontier * scaleX) {
            source.x = m_rightFrontier * scaleX + anchorPoint.x;
        }
        else if (source.x - anchorPoint.x + overAllElementWidth < m_width - m_leftFrontier) {
            source.x = m_width - overAllElementWidth - m_leftFrontier + anchorPoint.x;
                
        }

        //Коррекция по вертикали
        if (source.y - anchorPoint.y > m_upFrontier * scaleY) {
            source.y = m_upFrontier * scaleY + anchorPoint.y;
                
        }
        else if (source.y - anchorPoint.y + overAllElementHeight < m_height - m_downFrontier) {
            source.y = (m_height - overAllElementHeight - m_downFrontier) + anchorPoint.y;
        }

        return source;
    }

    private Vector2 ScrollMainObject(GameElement obj, Vector2 startPosition) {
        // The target is the object's press-time position plus the pointer travel since the start
        // point, clamped before it is applied.
        m_currShift = App.mousePosition2D - m_statrtScrollPoint;
        m_currShift = startPosition + m_currShift;

        m_currShift = CorrectPos(m_currShift);

        Vector2 delta = obj.globalPos - m_currShift;
        obj.globalPos = m_currShift;

        return delta;


    }

    /// <summary>
    /// Moves by minus delta, optionally clamped. Any non-zero delta enables inertia, and
    /// onPositionDidChange fires only when the position actually changed, so an object pinned at a
    /// bound reports nothing.
    /// </summary>
    private void ScrollAdditionalObject(GameElement obj, Vector2 delta, bool checkBounds) {
        if (obj != null) {
            if (delta.magnitude > 0) {
                m_alreadyScrolled = true;
            }
            Vector2 prevPos = obj.globalPos;
            if (checkBounds) {
                Vector2 newPos = obj.globalPos;

                newPos -= delta;

                newPos = CorrectPos(newPos);
                obj.globalPos = newPos;
            } else {
                obj.globalPos -= delta;
            }

            if (m_onPositionDidChange != null && prevPos != obj.globalPos) {
                m_onPositionDidChange(obj);
            }
        }
    }

    private void ScrollObject(GameElement obj, Vector2 startPosiiton) {
        //Подсчитать перемещение
        Vector2 shift = startPosiiton + (App.mousePosition2D - m_statrtScrollPoint);
        //Сдвинуть объект
        obj.globalPos = shift;
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        // While asleep no input, inertia or tool scrolling is processed.
        if (m_isSleeping) {
            return;
        }
        
        // Release is handled after press in the same frame, and the fall-off check follows both.
        if (Input.GetMouseButtonDown(0)) {
            BeginScrollilng();
        }
        if (Input.GetMouseButtonUp(0)) {
            EndScrolling();
        }

        CalcuateFallOff();

        InertiaScroll(timeDelta);

        ScrollByActiveTool(timeDelta);
    }

    /// <summary>
    /// Runs only while the inventory panel has an active tool that was not taken by click. A
    /// pointer within 150 of the left, right or high-y edge gives a step proportional to its depth
    /// in that band; the low-y band, with its own threshold, is used only after the pointer has
    /// moved down by more than 2 between frames during this tool drag. Example: dt 0.02 and pointer
    /// x 50 give delta.x = -0.02*10*100 = -20, so the objects move +20 in x, clamped.
    /// </summary>
    private void ScrollByActiveTool(float dt) {
        Vector3 pos = App.mousePosition;

        if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null
            && !GenericPanel<InventoryPanel>.instance.toolTakedByClick) {
            if (pos.y < m_lastMousePos.y-2) {
                m_doScrollByTool = true;
            }
            m_lastMousePos = pos;

            Vector2 delta = Vector2.zero;
                
            //Скроллинг за левый край
            if (pos.x < 150) {
                delta.x = (-dt * 10 * (150 - pos.x));
            }
            else if (pos.x > App.ScreenWidth - 150) {
                delta.x = dt * 10 * (150.0f - (App.ScreenWidth - pos.x));
            }

            //Скроллинг за нижний или верхний край экрана
            if (pos.y < 109.994995f && m_doScrollByTool) {
                delta.y = (-dt * 10 * (150 - pos.y));
            } else if (pos.y > App.ScreenHeight - 150)
            {
                delta.y = dt * 10 * (150.0f - (App.ScreenHeight - pos.y));
            }


            for (int i = 0; i < m_objectsForScroll.Count; i++) {
                ScrollAdditionalObject(m_objectsForScroll[i], delta, true);
            }
                
                

            
        } else {
            // Leaving tool mode clears the latch and the last pointer, so the next tool drag
            // starts fresh.
            m_doScrollByTool = false;
            m_lastMousePos = new Vector2(-1, -1);
        }


    }

    /// <summary>
    /// Добавить объект для скролинга.
    /// </summary>
    /// <param name="obj">Добавляемый объект</param>
    public void AddObjectForScroll(GameElement obj) {
        if (!m_objectsForScroll.Contains(obj))
            m_objectsForScroll.Add(obj);
    }

    public void Sleep() {
        m_isSleeping = true;
        // Ending the scroll clears the drag flags, so waking up does not resume an old drag.
        EndScrolling();
    }

    public void WakeUp() {
        m_isSleeping = false;
    }

    
    /// <summary>
    /// The scroll responder is parented to scrolledZone, which can be another object, so it is
    /// destroyed explicitly.
    /// </summary>
    void OnDestroy() {
        if (m_scroll != null) {
            Destroy(m_scroll.gameObject);
        }
    }

    public override void OnFreeze() {
        EndScrolling();

        base.OnFreeze();
    }
}
