/*
 * Builds and drives a sprite that carries an Animator which it updates by hand. Create loads a
 * texture through WebPTexturesCache and puts an Animator and this component on a new GameObject.
 * It switches both to manual updating and turns off collider creation and mouse input, so DoUpdate
 * is what advances the frame animation and the Animator each tick. Rewind moves the Animator and
 * the sprite's frame animation to the same point in time. The alive and hiddenByParent flags
 * together decide whether the renderer draws.
 */
using System.Collections.Generic;

using UnityEngine;



public class CompositionElement : Sprite {

    /// <summary>
    /// When true, DoUpdate returns at once, freezing both the frame animation and the Animator.
    /// </summary>
    public bool m_paused;



    /// <summary>
    /// Either this or m_hiddenByParent can switch the renderer off; see ValidateVisibility.
    /// </summary>
    protected bool m_alive = true;

    protected bool m_hiddenByParent;



    private Animator m_animator;



    public static CompositionElement Create(string textureFileName) {

        Texture texture = WebPTexturesCache.GetTextureEx(textureFileName);

        GameObject go = new GameObject();

        Animator anim = go.AddComponent<Animator>();

        anim.manualUpdate = true;



        CompositionElement ce = go.AddComponent<CompositionElement>();

        ce.manualUpdate = true;

        ce.omitColliderAutoCreation = true;

        ce.ignoreMouse = true;



        // Init runs even when the texture is missing; a null texture leaves the material's texture
        // unset and skips Resize, so no mesh is built yet.
        ce.Init(Shader.Find("vexillum/Sprites/Normal"), texture);



        if (!texture) {

            Debug.LogWarning("texture not found");

            Debug.LogWarning(textureFileName);

        }

        return ce;

    }



    public static CompositionElement Create(string textureFileName, Vector2 size) {

        CompositionElement result = Create(textureFileName);

        result.width = size.x;

        result.height = size.y;

        return result;

    }



    public override void Awake() {

        base.Awake();



        m_animator = gameObject.GetComponent<Animator>();

    }



    public Animator animator {

        // Falls back to GetComponent when the cached field is empty, for example if this is read
        // before Awake has run.
        get {

            if (m_animator == null) {

                m_animator = gameObject.GetComponent<Animator>();

            }

            return m_animator;

        }

    }



    public override void DoUpdate(float timeDelta) {

        if (m_paused) {

            return;

        }

        // A dead element stops its frame animation, but its Animator still advances below.
        if (m_alive) {

            base.DoUpdate(timeDelta);

        }



        if (m_animator && m_animator.manualUpdate) {

            m_animator.DoUpdate(timeDelta);

        }

    }



    public virtual void Rewind(bool forward) {

        Animator anim = animator;

        if (anim == null) {

            return;

        }



        // Forward puts the Animator at its end and sets the frame animation to the matching local
        // time, the Animator time minus its life-time start. Backward puts both at the start. Go
        // is called in either case.
        if (forward) {

            anim.SetToFinish();

            RewindAnimation(anim.animationTime - anim.m_lifeTimeStart);

        } else {

            anim.SetToStart();

            RewindAnimation(0);

        }

        anim.Go();

    }



    public virtual void Rewind(float time) {

        Animator anim = animator;

        if (anim != null) {

            anim.Rewind(time);

            // Example: time 1.5 with a life-time start of 2 gives -0.5, which is clamped to 0
            // below, so the frame animation rests at its start.
            if (anim.lifeTimeDefined) {

                time -= anim.m_lifeTimeStart;

            }

        }



        if (time < 0) {

            time = 0;

        }



        RewindAnimation(time);

    }



    public virtual bool paused {

        get {

            return m_paused;

        }

        set {

            m_paused = value;

        }

    }



    public virtual bool alive {

        get {

            return m_alive;

        }

        set {

            if (m_alive != value) {

                m_alive = value;

                ValidateVisibility();

            }

        }

    }



    public virtual bool hiddenByParent {

        get {

            return m_hiddenByParent;

        }

        set {

            if (m_hiddenByParent != value) {

                m_hiddenByParent = value;

                ValidateVisibility();

            }

        }

    }



    /// <summary>
    /// The renderer draws only when alive and not hidden by a parent; alive true with
    /// hiddenByParent true still hides it.
    /// </summary>
    protected void ValidateVisibility() {

        if (renderer) {

            renderer.enabled = m_alive && !m_hiddenByParent;

        }

    }



    public void CorrectChildPosForHotSpot() {  // HACK to fix items with changed hotspot;

        Vector2 hs = hotSpot;

        Vector2 s = scale;

        s.x = Mathf.Abs(x);

        s.y = Mathf.Abs(y);

        // For each CompositionElement returned by GetObjects(false), subtracts this hot spot from
        // its position and from every key of its Animator's position trace. It then repeats the
        // correction on that child with the child's own hot spot. Each child must carry an
        // Animator.
        List<CompositionElement> children = this.GetObjects<CompositionElement>(false);

        foreach (CompositionElement child in children) {

            child.pos -= hs;



            Animator childAnim = child.GetComponent<Animator>();

            AnimTraceVector2 positionTrace = childAnim.m_positionTrace;



            for (int i = 0; i < positionTrace.keysCount; i++) {

                positionTrace.GetKey(i).value -= hs;

            }



            child.CorrectChildPosForHotSpot();

        }

    }



}
