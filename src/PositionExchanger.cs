/*
 * Swaps the positions of two game objects that are picked one after another. Add stores a first
 * object and then a different second one. Once both are held it marks the exchanger busy and
 * starts Exchange. Exchange either animates each object to the other's x and y through RunAction
 * sequences, or moves them at once when TimeOfExchange is negative. RunFinishAction runs at the
 * end of each move. The finish callback and the clearing of both slots happen on its second run,
 * or on the single run of an immediate swap.
 */
using System;
using Actions;
using UnityEngine;

public class PositionExchanger
{
    private GameObject m_objectFirst;
    private GameObject m_objectSecond;
    private float m_timeToExchanging = 1f;
    private GameObject m_tempObject;
    private Action<GameObject> m_onAdd;
    private Action<GameObject, GameObject> m_onFinishEchange;
    private Action<GameObject, GameObject> m_onStartEchange;
    private float m_timeToStartExchanging;
    /// <summary>
    /// While this is true, Add ignores every call.
    /// </summary>
    private bool m_inAction;

    /// <summary>
    /// OnAdd fires before the object is stored and only while the pair is incomplete. It therefore
    /// also fires for a repeat of the first object, which is not stored.
    /// </summary>
    public void Add(GameObject obj)
    {
        if (m_inAction == false)
        {
            if (m_onAdd != null)
            {
                if (!ReadyToExchange)
                {
                    m_onAdd(obj);
                }
            }
            if (m_objectFirst == null)
            {
                m_objectFirst = obj;
            }
            else
            {
                if (m_objectSecond == null && m_objectFirst != obj)
                {
                    m_objectSecond = obj;
                }
            }
            if (ReadyToExchange)
            {
                m_inAction = true;
                Exchange();
            }
        }
    }

    public Action<GameObject> OnAdd
    {
        get { return m_onAdd; }
        set { m_onAdd = value; }
    }

    public Action<GameObject, GameObject> OnFinishExchange
    {
        get { return m_onFinishEchange; }
        set { m_onFinishEchange = value; }
    }

    public Action<GameObject, GameObject> OnStartExchange
    {
        get { return m_onStartEchange; }
        set { m_onStartEchange = value; }
    }

    private bool ReadyToExchange
    {
        get { return m_objectFirst != null && m_objectSecond != null; }
    }

    public float TimeOfExchange
    {
        get { return m_timeToExchanging; }
        set { m_timeToExchanging = value; }
    }

    public float ExchangeDelay
    {
        get { return m_timeToStartExchanging; }
        set { m_timeToStartExchanging = value; }
    }

    private void Exchange()
    {
        if (m_onStartEchange != null)
        {
            m_onStartEchange(m_objectFirst, m_objectSecond);
        }
        var onFinishReady = false;
        // Each object takes the other's x and y but keeps its own z. tempPos1 has the first
        // object's x and y with the second's z, and the second object moves there.
        var tempPos1 = new Vector3(m_objectFirst.transform.position.x, m_objectFirst.transform.position.y, m_objectSecond.transform.position.z);
        var tempPos2 = new Vector3(m_objectSecond.transform.position.x, m_objectSecond.transform.position.y, m_objectFirst.transform.position.z);
        MonoBehaviourEx element1 = null;
        MonoBehaviourEx element2 = null;
        // A GameElement is added only when the object has no MonoBehaviourEx at all; otherwise an
        // existing GameElement is looked up.
        if (m_objectFirst.GetComponent<MonoBehaviourEx>() == null)
        {
            element1 = m_objectFirst.AddComponent<GameElement>();
        }
        else
        {
            element1 = m_objectFirst.GetComponent<GameElement>();
        }
        if (m_objectSecond.GetComponent<MonoBehaviourEx>() == null)
        {
            element2 = m_objectSecond.AddComponent<GameElement>();
        }
        else
        {
            element2 = m_objectSecond.GetComponent<GameElement>();
        }
        // A time of zero still takes the animated path. onFinishReady is a local captured by both
        // callbacks, so the two completions share one flag.
        if (m_timeToExchanging >= 0)
        {
            element1.RunAction(Sequence.Create(
                MoveTo.Create(m_timeToExchanging, tempPos2),
                CallFunc.Create(() => RunFinishAction(ref onFinishReady))));
            element2.RunAction(Sequence.Create(
                MoveTo.Create(m_timeToExchanging, tempPos1),
                CallFunc.Create(() => RunFinishAction(ref onFinishReady))));
        }
        else
        {
            element1.transform.position = tempPos2;
            element2.transform.position = tempPos1;
            onFinishReady = true;
            RunFinishAction(ref onFinishReady);
        }
    }

    /// <summary>
    /// The first call only sets the flag. The second call finds it true, passes both objects to
    /// OnFinishExchange, then empties both slots so the next Add starts a new pair. m_inAction is
    /// reset on either call.
    /// </summary>
    private void RunFinishAction(ref bool onFinishReady)
    {
        if (onFinishReady == true)
        {
            if (m_onFinishEchange != null)
            {
                m_onFinishEchange(m_objectFirst, m_objectSecond);
            }
            m_objectFirst = null;
            m_objectSecond = null;
        }
        else
        {
            onFinishReady = true;
        }
        m_inAction = false;
    }

    public bool HaveFirstObject
    {
        get { return m_objectFirst != null; }
    }

    /// <summary>
    /// Drops only the first pick; a second object already held stays.
    /// </summary>
    public void ReIniFirstObj()
    {
        m_objectFirst = null;
    }
}
