/*
 * Base scene element built on MouseResponder. It presents its transform as 2D position, z, angle
 * and scale, ties visibility to the renderer and mouse input, and multiplies in parent opacity on
 * each render. It keeps a weak link to its parent GameElement, animates through RunAction,
 * Animator components and timers, and tracks where it is moving to. Game event handlers go to a
 * dispatcher created on first use.
 */
using UnityEngine;


public class GameElement : MouseResponder
{
    /// <summary>
    /// When true, OnWillRenderObject uses only this element's own opacity.
    /// </summary>
    [SerializeField]
    private bool m_ignoreParentOpacity = false;

    /// <summary>
    /// Set once FixedRenderQueue is assigned, which stops LateUpdate from deriving the render queue
    /// from z.
    /// </summary>
    private bool m_renderQueueFixed = false;

    /// <summary>
    /// Held weakly, so parentElement returns null once the target has been collected.
    /// </summary>
    protected System.WeakReference m_parent;

    public System.Action<GameElement> onToggleVisible;

    /// <summary>
    /// Target of the latest MoveTo. m_destinationRemoveTimer clears it when that move's time has
    /// elapsed.
    /// </summary>
    private System.Nullable<Vector2> m_destination;
    private Timer m_destinationRemoveTimer;

    private GameEventDispatcher m_eventDispatcher;

    public GameElement()
    {
    }

    public virtual void Awake()
    {
        var transform = this.transform.parent;
        if (transform != null)
        {
            var parent = transform.GetComponent<GameElement>();
            if (parent != null)
            {
                m_parent = new System.WeakReference(parent);
            }
        }

        // Seeds the z tracking, so LateUpdate rewrites the render queue only after z actually
        // changes.
        m_prevZ = this.transform.position.z;
    }

    public GameElement parentElement
    {
        get
        {
            // With nothing cached, the transform parent's GameElement is looked up and cached
            // here.
            if (m_parent == null)
            {
                var el = (transform.parent != null ? transform.parent.GetComponent<GameElement>() : null);
                if (el != null)
                {
                    m_parent = new System.WeakReference(el);
                    return el;
                }
            }

            return (m_parent != null ? m_parent.Target as GameElement : null);
        }
    }


    public void AttachTo(GameObject obj)
    {
        this.transform.parent = obj.transform;

        // The parent link is recorded only when obj carries a GameElement.
        var el = obj.GetComponent<GameElement>();
        if(el != null) {
            m_parent = new System.WeakReference(el);
        }
    }

    public void AttachTo(GameElement el)
    {
        this.transform.parent = el.transform;
        m_parent = new System.WeakReference(el);
    }

    public override void Detach()
    {
        base.Detach();

        m_parent = null;
    }

    public Scene scene { get { return this.transform.root.GetComponent<Scene>(); } }

    public void Activate()
    {
        // An ActiveZone is shown, and any other element starts taking mouse input again. Either
        // way the scene's tasks are then flagged for recalculation.
        var az = (this as ActiveZone);
        if (az != null)
        {
            az.Show();
        }
        else
        {
            ignoreMouse = false;
        }

        //trigger recalc
        scene.RecalcTasksFlag();
    }

    public void Activate(float time)
    {
        // The trigger flag goes into the current profile's state at once, while the activation
        // itself waits for the timer. Without a Scene on the root, only the flag is set.
        GameState.Set(name + "_trigger_active", true);

        var scene = this.scene;
        if (scene != null)
        {
            //trigger recalc
            scene.RecalcTasksFlag();

            scene.AddTimer(time, (Timer t) => {
                var az = (this as ActiveZone);
                if (az != null)
                {
                    az.Show();
                }
                else
                {
                    ignoreMouse = false;
                }
            });
        }
    }

    public virtual bool visible
    {
        get {
            if (renderer != null) {
                return renderer.enabled;
            }
            return false;
        }
        set {
            // The getter returns false without a renderer. For such elements, setting false does
            // nothing, while setting true re-enables mouse input and fires onToggleVisible.
            // Nothing runs when the value is unchanged.
            if (visible != value) {
                if (renderer) {
                    renderer.enabled = value;
                }

                ignoreMouse = !value;

                if (onToggleVisible != null) {
                    onToggleVisible(this);
                }
            }
        }
    }

    public void Hide()
    {
        visible = false;
    }

    public void Show()
    {
        visible = true;
    }

    public void FadeIn()
    {
        FadeIn(1);
    }

    public virtual void FadeIn(float to)
    {
        FadeIn(to, 0.25f);
    }

    public virtual void FadeIn(float to, float time)
    {
        // Opacity starts at 0, so the fade always runs from fully transparent to the target.
        opacity = 0.0f;
        RunAction(Actions.FadeTo.Create(time, to));
    }

    public virtual void FadeOut()
    {
        FadeOut(0.25f);
    }

    public virtual void FadeOut(float time)
    {
        RunAction(Actions.FadeTo.Create(time, 0.0f));
    }

    public void FadeOutAndHide()
    {
        FadeOut();
        // This matches FadeOut's 0.25 second default, so the element is hidden as the fade ends.
        AddTimer(0.25f, t => {
            Hide();
        });
    }

    public void ShowAndFadeIn()
    {
        Show();
        FadeIn();
    }

    public void Rotate(float angleTo, float time)
    {
        RunAction(Actions.LocalRotateTo.Create(time, angleTo));
    }

    public bool renderQueueFixed { get { return m_renderQueueFixed; } }

    public int FixedRenderQueue
    {
        get {
            return renderer.sharedMaterial.renderQueue;
        }
        set {
            renderer.sharedMaterial.renderQueue = value;
            // A fixed queue takes priority over the z-based queue computed in LateUpdate.
            m_renderQueueFixed = true;
        }
    }

    private void LateUpdate()
    {
        if (!m_renderQueueFixed) {
            if (transform.position.z != m_prevZ) {
                // Only objects on layer 15 with a material get a z-based queue of -(int)(z * 10).
                // So z 2.5 gives -25 and z -3 gives 30, and lower z is drawn later.
                if (gameObject.layer == 15 && renderer != null  && renderer.sharedMaterial != null) {
                    renderer.sharedMaterial.renderQueue = -(int)(transform.position.z * 10.0f);
                }
            }
        }

        m_prevZ = transform.position.z;
    }

    public float opacity
    {
	    get { return m_opacity; }
	    set { m_opacity = Mathf.Clamp(value, 0, 1); }
    }

    [SerializeField] private float m_opacity = 1.0f;

    public float z
    {
        get { return transform.localPosition.z; }
        set {
            var pos = transform.localPosition;
            pos.z = value;
            transform.localPosition = pos;
        }
    }

    public virtual Vector2 pos
    {
        get { return transform.localPosition; }
        // Only x and y change; the current local z is kept.
        set { transform.localPosition = new Vector3(value.x, value.y, z); }
    }

    public float x
    {
        get { return transform.localPosition.x; }
        set { transform.localPosition = new Vector3(value, y, z); }
    }

    public float y
    {
        get { return transform.localPosition.y; }
        set { transform.localPosition = new Vector3(x, value, z); }
    }

    public virtual Vector2 globalPos
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public float globalZ
    {
        get { return transform.position.z; }
        set {
            var pos = transform.position;
            pos.z = value;
            transform.position = pos;
        }
    }

    protected float m_prevZ = -1;

    public virtual float angle {
        // The sign is inverted relative to Euler z, which reads between 0 and 360. So setting 90
        // stores 270, and angle reads back as -270.
        get { return -transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, -value); }
    }

    public void NormalizeAngle()
    {
        if (angle < 0) {
            Quaternion q = transform.localRotation;
            // For a pure z rotation, negating q.z reverses the turn: Euler z 270 becomes 90, so
            // angle reads -90 instead of -270.
            q.z = -q.z;
            transform.localRotation = q;
        }
    }

    public Vector2 scale {
        get { return transform.localScale; }
        set { transform.localScale = new Vector3(value.x, value.y, 1); }
    }

    public System.Nullable<Vector2> destination
    {
        get {
            return m_destination;
        }
    }

    public void MoveTo(Vector2 newPos, float time)
    {
        MoveTo(new Vector3(newPos.x, newPos.y, z), time);
    }

    public void MoveTo(Vector2 newPos, float newZ, float time)
    {
        MoveTo(new Vector3(newPos.x, newPos.y, newZ), time);
    }

    public void MoveTo(Vector2 newPos, float newZ, float newAngle, float time)
    {
        // z jumps to its new value immediately. Only position and rotation are animated, by an
        // Animator that removes itself when done.
        z = newZ;

        var animator = gameObject.AddComponent<Animator>();
        animator.SetKey(Animator.Trace.Position, 0.0f, pos);
        animator.SetKey(Animator.Trace.Position, time, newPos);

        animator.SetKey(Animator.Trace.Rotation, 0.0f, angle);
        animator.SetKey(Animator.Trace.Rotation, time, newAngle);

        animator.destroyOnEnd = true;
        animator.Play();

        m_destination = newPos;

        // A running timer is reset to the new time instead of adding a second one, so destination
        // stays set until the latest move's time has passed.
        if (m_destinationRemoveTimer != null) {
            m_destinationRemoveTimer.timeToFire = time;
        } else {
            m_destinationRemoveTimer = AddTimer(time, t => {
                m_destination = null;
                m_destinationRemoveTimer = null;
            });
        }

    }

    public void MoveTo(Vector3 newPos, float time)
    {
        RunAction(Actions.LocalMoveTo.Create(time, newPos));

        m_destination = (Vector2)newPos;

        if (m_destinationRemoveTimer != null) {
            m_destinationRemoveTimer.timeToFire = time;
        } else {
            m_destinationRemoveTimer = AddTimer(time, t => {
                m_destination = null;
                m_destinationRemoveTimer = null;
            });
        }
    }

    public virtual GameElement CloneElement()
    {
        return null;
    }

    public override void WillDestroy()
    {
        // Mouse input is turned off before the base teardown runs.
        ignoreMouse = true;
        base.WillDestroy();
    }

    public bool ignoreParentOpacity
    {
        get { return m_ignoreParentOpacity; }
        set { m_ignoreParentOpacity = value; }
    }

    public virtual void OnWillRenderObject()
    {
        var r = renderer;
        if (r != null) {

            var o = opacity;

            if (!m_ignoreParentOpacity) {

                // Opacity multiplies up the chain and stops after the first parent that ignores
                // its own parents. For example, 0.5 under parents 0.8 and 0.5 gives 0.2.
                for (var parent = parentElement; parent != null; parent = parent.parentElement) {
                    o *= parent.opacity;

                    if (parent.ignoreParentOpacity) {
                        break;
                    }
                }
            }

            var color = r.sharedMaterial.color;
            color.a = o;
            r.sharedMaterial.color = color;
        }
    } 

    public override void LeftMouseClick(Vector2 mp)
    {
        base.LeftMouseClick(mp);
    }

    public void RegisterEventHandler(GameEvent.Type type, GameEventHandler handler, int priority = 0)
    {
        // The dispatcher is created on the first registration; removing a handler before then does
        // nothing.
        if (m_eventDispatcher == null)
        {
            m_eventDispatcher = new GameEventDispatcher();
        }

        m_eventDispatcher.RegisterHandler(type, handler, priority);
    }

    public void RemoveEventHandler(GameEvent.Type type, GameEventHandler handler)
    {
        if (m_eventDispatcher != null)
        {
            m_eventDispatcher.RemoveHandler(type, handler);
        }
    }
}
