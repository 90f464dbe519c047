/*
 * Completes when the reference object's MouseResponder is clicked, storing progress in game state
 * under the task name as 0 until complete and 1 after. If the stored value is already 1, the task
 * starts complete and no click handler is attached.
 */
using UnityEngine;

public class FindObjectTask : Task
{
    private GameObject m_refObject;
    private bool m_enclosed = false;
    private MouseResponder m_trigger;

    public FindObjectTask(string name, GameObject refObject)
        : base(name)
    {
        m_refObject = refObject;

        object val = GameState.Get(name);

        // The cast assumes the stored value is a boxed float; any other type throws
        // InvalidCastException.
        if (val != null && (float)val == 1.0f)
        {
            complete = true;
        }
        else
        {
            GameState.Set(name, 0.0f);

            m_trigger = refObject.GetComponent<MouseResponder>();
            if (m_trigger != null)
            {
                m_trigger.onMouseClick += new System.Action<MouseResponder>(OnTriggerClick);
            }
        }

        // Because this runs after complete may already be true, the onComplete setter calls
        // ActivateGameState at once, rewriting the key to 1.
        onComplete += ActivateGameState;
    }

    static void ActivateGameState(Task task)
    {
        GameState.Set(task.name, 1.0f);
    }

    public GameObject reference
    {
        get { return m_refObject;  }
        set { m_refObject = value; }
    }

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }

    void OnTriggerClick(MouseResponder trigger)
    {
        complete = true;
    }

    public bool enclosed
    {
        get { return m_enclosed; }
        set { m_enclosed = value; }
    }


};
