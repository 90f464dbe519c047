/*
 * Completes when its trigger is clicked while the named tool is the inventory panel's active tool.
 * The task name from GameStateName doubles as the game-state key: if that key already exists, the
 * task starts complete and no click handler is attached. On a correct click it sets the key to 1
 * and completes; for a single-use tool it also sets the tool's state to 0, so Tools no longer
 * counts it as alive. Clicks with the wrong tool or no tool are reported through onWrongTool and
 * onNoTool.
 */
using System;

public class ApplyToolTask : Task
{
    const int priority = 1000;

    private string m_toolName;
    private bool m_multiuse;

    public Action<ApplyToolTask> onWrongTool;
    public Action<ApplyToolTask> onNoTool;
    private GameElement m_trigger;

    public ApplyToolTask(string sceneName, string toolName, GameElement trigger, bool multiuse)
        : base(GameStateName(sceneName,toolName, trigger.name) )
    {
        m_toolName = toolName;
        m_multiuse = multiuse;

        if (GameState.Has(name))
        {
            complete = true;
        }
        else
        {
            // A click handler is attached only when the task is not already complete.
            trigger.onMouseClick += new Action<MouseResponder>(OnTriggerClick);
        }

        m_trigger = trigger;
    }

    public MouseResponder trigger
    {
        get { return m_trigger; }
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    public static string GameStateName(string sceneName, string toolName, string triggerName)
    {
        // For scene "hall", tool "key" and trigger "door" this returns "apl(hall)(key)(door)".
        return "apl(" + sceneName + ")(" + toolName + ")(" + triggerName + ")"; 
    }

    private void OnTriggerClick(MouseResponder trigger)
    {
        InventoryPanel invPanel = GenericPanel<InventoryPanel>.instance;

        if (invPanel != null)
        {
            Tool activeTool = invPanel.activeTool;

            if (activeTool != null)
            {
                if (activeTool.name == m_toolName)
                {
                    // Чтобы инструмент применился (не нужно передвигать его восвояси)
                    Scene.s_dontDropTool = true;

                    GameState.Set(name, 1.0f);
                    complete = true;

                    if (!m_multiuse)
                    // Инструмент больше не нужен
                    {
                        // The state is set to 0 before the tool is dropped from the panel, so the
                        // tool stops counting as alive.
                        activeTool.state = 0;
                        invPanel.DropActiveTool(false, true);
                    }
                }
                else if (onWrongTool != null)
                {
                    onWrongTool(this);
                }
            }
            else if (onNoTool != null)
            {
                onNoTool(this);
            }
        }
    }

    /// <summary>
    /// Handler in GameEvent form; the constructor subscribes only the MouseResponder overload. It
    /// reads activeTool without a null check, so it may run only while a tool is active.
    /// </summary>
    private void OnTriggerClick(GameEvent gameEvent)
    {
        Tool activeTool = GenericPanel<InventoryPanel>.instance.activeTool;

        if (activeTool.name == m_toolName)
        {
            // Marking the event processed keeps the dispatcher from calling lower-priority
            // handlers.
            gameEvent.processed = true;

            // Чтобы инструмент применился (не нужно передвигать его восвояси)
            Scene.s_dontDropTool = true;
        
            GameState.Set(name, 1.0f);
            complete = true;

            if (!m_multiuse)
            // Инструмент больше не нужен
            {
                activeTool.state = 0;
            }
            else
            {
                // A multiuse tool stays in hand: shouldDropTool false tells the caller not to drop
                // it.
                gameEvent.shouldDropTool = false;
            }
        }
        else if (onWrongTool != null)
        {
            onWrongTool(this);
        }
    }

    public bool ToolIsMultiuse
    {
        get { return m_multiuse; }
        set { m_multiuse = value; }
    }
}
