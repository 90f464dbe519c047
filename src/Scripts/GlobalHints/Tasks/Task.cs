/*
 * Base task with a completion flag, an onComplete callback and a tree of subtasks. A parent's
 * completion is derived: whenever a subtask is added, removed or changes state, the parent
 * recounts its subtasks and assigns its own complete flag, which can in turn notify its parent.
 * onComplete fires on every real change of the flag, including a change back to false. Setting
 * complete directly on a task with subtasks lasts only until the next recount.
 */
using System;
using System.Collections.Generic;

public class Task
{
    string m_name;
    bool m_complete = false;
    protected Action<Task> m_onComplete = null;

    // SubTask support
    int m_uncompletedSubtasks = 0;
    Task m_parent = null;
    List<Task> m_subTasks = null;
    
    public Task(string name)
    {
        m_name = name;
        m_subTasks = new List<Task>();
    }

    public string name
    {
        get { return m_name; }
    }

    public Task parent
    {
        get { return m_parent; }
    }

    public bool complete
    {
        get { return m_complete; }
        set
        {
            // Only change state
            if (m_complete != value)
            {
                // The callback runs before m_complete is updated, so inside it complete still
                // returns the old value.
                if (m_onComplete != null) 
                {
                    m_onComplete(this);
                }
                m_complete = value;

                // notify our parent about state change
                Task parenttask = parent;

                if (parenttask != null)
                {
                    parenttask.SubtaskChanged(this);
                }
            }
        }
    }

    public Action<Task> onComplete
    {
        get { return m_onComplete; }
        set 
        {   
            // Only change
            if (m_onComplete != value) 
            {
                m_onComplete = value;
                // A callback attached to a task that is already complete is invoked immediately.
                if (m_onComplete != null && m_complete)
                {
                    m_onComplete(this);
                }
            }
        }
    }

    public List<Task> subTasks
    {
        get { return m_subTasks; }
    }

    public int uncompletedSubtasksCount
    {
        get { return m_uncompletedSubtasks; }
    }

    public void AddSubtask(Task subtask)
    {
        if (!m_subTasks.Contains(subtask))
        {
            m_subTasks.Add(subtask);
            subtask.m_parent = this;

            SubtaskChanged(subtask);
        }
    }

    public void RemoveSubtask(Task subtask)
    {
        if (m_subTasks.Contains(subtask))
        {
            // The removed subtask is detached before the recount, so it no longer counts toward
            // this task's state.
            subtask.m_parent = null;
            m_subTasks.Remove(subtask);

            SubtaskChanged(subtask);
        }
    }

    /// Called when some of subtasks changed its state
    /// This method recalculates state for pass it up and so on.
    private void SubtaskChanged(Task subtask)
    {
        if(m_subTasks == null)
            return;

        bool allcomplete = true;
        m_uncompletedSubtasks = 0;
        
        foreach (Task t in m_subTasks)
        {
            if (!t.complete)
            {
                allcomplete = false;
                ++m_uncompletedSubtasks;
            }
        }

        // With no subtasks allcomplete stays true, so removing the last subtask completes the
        // parent; with two subtasks and one complete, the count is 1 and complete becomes false.
        complete = allcomplete;
    }
};
