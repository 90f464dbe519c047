/*
 * Completes when its trigger is clicked while no tool is active, and records the task name in game
 * state so a later construction finds it and starts complete. Clicks while a tool is held are
 * ignored.
 */
using UnityEngine;

public class TriggerTask : Task
{
    private MouseResponder m_trigger;

    public TriggerTask(string name, MouseResponder trigger)
        : base(name)
    {
        m_trigger = trigger;

        if (GameState.Has(name))
        {
            complete = true;
        }
        else
        {
            if (m_trigger != null)
            {
                m_trigger.onMouseClick += new System.Action<MouseResponder>(OnTriggerClick);
            }
        }
    }

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }

    void OnTriggerClick(MouseResponder trigger)
    {
        if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null)
        {
            return;
        }

        complete = true;
        
        GameState.Set(name, true);
    }

};
