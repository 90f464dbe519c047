using System.Collections.Generic;
using UnityEngine;

// An animated composition: child CompositionElements (each with its Animator's lifetime and keys) played on one
// timeline of 'duration' seconds. The sequence drives its children by rewinding them to its own time on every update.
public class CompositionSequence : CompositionElement {
    [SerializeField] private float m_duration;
    [SerializeField] private float m_speed = 1;
    [SerializeField] private bool m_cyclic;

    private float m_currentTime;
    private float m_delay;
    private bool m_backwards;
    private bool m_visible = true;
    private bool m_played; // a play started before this Awake (from a level's Awake) goes on

    // called when a play reaches its end (or its start, when playing backwards); a cyclic play never ends
    public System.Action<CompositionSequence> onFinish;

    public static CompositionSequence Create() {
        GameObject go = new GameObject();
        Animator anim = go.AddComponent<Animator>();
        anim.manualUpdate = true;

        CompositionSequence cs = go.AddComponent<CompositionSequence>();
        cs.manualUpdate = true;
        cs.omitColliderAutoCreation = true;
        cs.ignoreMouse = true;
        return cs;
    }

    public override void Awake() {
        base.Awake();
        m_paused |= !m_played; // still until played
    }

    public float duration {
        get {
            return m_duration;
        }
        set {
            m_duration = value;
        }
    }

    public float speed {
        get {
            return m_speed;
        }
        set {
            m_speed = value;
        }
    }

    public bool cyclic {
        get {
            return m_cyclic;
        }
        set {
            m_cyclic = value;
        }
    }

    public float currentTime {
        get {
            return m_currentTime;
        }
    }

    public CompositionSequence Play() {
        return PlayFrom(0);
    }

    public CompositionSequence PlayAt(float delay) {
        Play();
        m_delay = delay;
        return this;
    }

    public CompositionSequence PlayFrom(float time) {
        m_delay = 0;
        m_backwards = false;
        SetTime(ClampTime(time));
        m_paused = false;
        m_played = true;
        return this;
    }

    public CompositionSequence PlayBackwards() {
        m_delay = 0;
        m_backwards = true;
        m_paused = false;
        m_played = true;
        return this;
    }

    public CompositionSequence ShowAndPlay() {
        Show();
        return Play();
    }

    public void Stop() {
        m_paused = true;
        m_delay = 0;
    }

    public void Pause() {
        m_paused = true;
    }

    public void StopAndHide() {
        Stop();
        Hide();
    }

    public new CompositionSequence Rewind(bool complete = false) {
        SetTime(complete ? m_duration : 0);
        return this;
    }

    // the time given is the parent's; a composition with its own duration counts from the start of its lifetime
    public override void Rewind(float time) {
        base.Rewind(time);
        if (m_duration > 0) {
            Animator anim = animator;
            if (anim != null && anim.lifeTimeDefined) {
                time -= anim.m_lifeTimeStart;
            }
            time = ClampTime(time);
        }
        SetTime(time);
    }

    public override void DoUpdate(float timeDelta) {
        if (m_paused) {
            return;
        }
        base.DoUpdate(timeDelta);

        if (m_delay > 0) {
            m_delay -= timeDelta;
            if (m_delay > 0) {
                return;
            }
            timeDelta = -m_delay;
            m_delay = 0;
        }

        float time = m_currentTime + (m_backwards ? -timeDelta : timeDelta) * m_speed;
        bool ended = m_backwards ? time <= 0 : time >= m_duration;
        if (ended && !(m_cyclic && m_duration > 0)) {
            SetTime(m_backwards ? 0 : m_duration);
            m_paused = true;
            if (onFinish != null) {
                onFinish(this);
            }
            return;
        }
        SetTime(ClampTime(time));
    }

    // re-parents each named child under its parent, both found among this composition's elements
    public void ResolveParentInfo(Dictionary<string, string> parentsInfo) {
        foreach (KeyValuePair<string, string> info in parentsInfo) {
            CompositionElement child = FindElement(transform, info.Key);
            CompositionElement parent = FindElement(transform, info.Value);
            if (child == null || parent == null) {
                Debug.LogWarning("composition " + name + ": no element " + (child == null ? info.Key : info.Value));
                continue;
            }
            // angles and scales are the parent's local ones; a position (and its keys) counts from the parent's top
            // edge as a top element's from the composition's, so it moves by their heights' difference; the depth
            // keeps the drawing order
            Transform t = child.transform;
            Vector3 localPos = t.localPosition;
            Quaternion localRot = t.localRotation;
            Vector3 localScale = t.localScale;
            float depth = t.position.z;
            float shift = parent.height - m_height;
            child.AttachTo(parent);
            t.localRotation = localRot;
            t.localScale = localScale;
            t.localPosition = new Vector3(localPos.x, localPos.y + shift, depth - parent.transform.position.z);
            Animator anim = child.animator;
            if (anim != null) {
                for (int i = 0; i < anim.m_positionTrace.keysCount; i++) {
                    anim.m_positionTrace.GetKey(i).value.y += shift;
                }
            }
        }
    }

    public override bool visible {
        get {
            return m_visible;
        }
        set {
            if (m_visible != value) {
                m_visible = value;
                ignoreMouse = !value;
                ApplyVisibility();
                if (onToggleVisible != null) {
                    onToggleVisible(this);
                }
            }
        }
    }

    public override bool alive {
        set {
            if (m_alive != value) {
                base.alive = value;
                ApplyVisibility();
            }
        }
    }

    public override bool hiddenByParent {
        set {
            if (m_hiddenByParent != value) {
                base.hiddenByParent = value;
                ApplyVisibility();
            }
        }
    }

    private float ClampTime(float time) {
        if (m_cyclic && m_duration > 0) {
            return Mathf.Repeat(time, m_duration);
        }
        return Mathf.Clamp(time, 0, m_duration);
    }

    private void SetTime(float time) {
        m_currentTime = time;
        UpdateChildren(transform, hidden, true);
    }

    private bool hidden {
        get {
            return !m_visible || !m_alive || m_hiddenByParent;
        }
    }

    private void ApplyVisibility() {
        if (renderer) {
            renderer.enabled = !hidden;
        }
        UpdateChildren(transform, hidden, false);
    }

    // Elements under plain elements are this composition's too; a nested composition drives its own.
    private void UpdateChildren(Transform parent, bool hide, bool rewind) {
        foreach (Transform t in parent) {
            CompositionElement child = t.GetComponent<CompositionElement>();
            if (child == null) {
                UpdateChildren(t, hide, rewind);
                continue;
            }
            if (rewind) {
                RewindChild(child, m_currentTime);
            }
            child.hiddenByParent = hide;
            if (!(child is CompositionSequence)) {
                UpdateChildren(t, hide || !child.alive, rewind);
            }
        }
    }

    private static void RewindChild(CompositionElement child, float time) {
        child.Rewind(time);
        Animator anim = child.animator;
        if (anim != null && anim.lifeTimeDefined) {
            // the animator clamps its time to its own length: the lifetime decides here
            child.alive = time >= anim.m_lifeTimeStart && time <= anim.m_lifeTimeEnd;
            anim.RecheckParentVisible();
        }
    }

    private static CompositionElement FindElement(Transform parent, string elementName) {
        foreach (Transform t in parent) {
            CompositionElement element = t.GetComponent<CompositionElement>();
            if (element != null && t.name == elementName) {
                return element;
            }
            element = FindElement(t, elementName);
            if (element != null) {
                return element;
            }
        }
        return null;
    }
}
