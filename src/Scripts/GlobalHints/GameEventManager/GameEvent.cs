/*
 * Carries an event type and the element that raised it; a handler sets processed to stop further
 * dispatch, and shouldDropTool tells the caller whether to drop the active tool.
 */
using System;

public class GameEvent
{
    public enum Type
    {
        ObjectClicked,
        ApplyingTool
    }

    public bool processed = false;
    public bool shouldDropTool = true;

    public GameEvent(Type t, GameElement authr)
    {
        m_type = t;
        m_author = authr;
    }

    public Type type
    {
        get { return m_type; }
    }

    public GameElement author
    {
        get { return m_author; }
    }

    private Type m_type;
    private GameElement m_author;
}
