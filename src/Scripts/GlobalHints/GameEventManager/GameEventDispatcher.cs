/*
 * Routes game events to handlers kept per event type in descending priority order. Dispatch calls
 * them in that order and stops as soon as one handler marks the event processed.
 */
using System;
using System.Collections.Generic;

public class GameEventDispatcher
{
    private class _EvtHandler
    {
        public _EvtHandler(GameEventHandler act, int prior = 0)
        {
            m_action = act; priority = prior;
        }
        public GameEventHandler action
        {
            get { return m_action; }
        }
        public int priority;

        private GameEventHandler m_action;
    }

    public void RegisterHandler(GameEvent.Type eventType, GameEventHandler handler, int priority)
    {
        if (handler == null)
        {
            // A null handler is logged and ignored rather than stored.
            DebugUtils.Log("Trying to register empty GameEventHandler");
            return;
        }
        
        if (!m_handlers.ContainsKey(eventType))
        {
            m_handlers.Add(eventType, new List<_EvtHandler>());
        }

        var handlers = m_handlers[eventType];

        handlers.Add(new _EvtHandler(handler, priority));
        // The list is resorted, highest priority first, after every add; List.Sort is not stable,
        // so handlers with equal priority may not keep registration order.
        handlers.Sort((h1, h2) => h2.priority.CompareTo(h1.priority));
    }

    public void RemoveHandler(GameEvent.Type eventType, GameEventHandler handler)
    {
        if (!m_handlers.ContainsKey(eventType))
        {
            return;
        }

        var handlers = m_handlers[eventType];
        // Removes every registration of this delegate for the type, matched by delegate equality.
        handlers.RemoveAll(hnd => hnd.action == handler);
    }

    public void Dispatch(GameElement author, GameEvent.Type eventType)
    {
        Dispatch(new GameEvent(eventType, author));
    }

    public void Dispatch(GameEvent gameEvent)
    {
        if (m_handlers.ContainsKey(gameEvent.type))
        {
            var handlers = m_handlers[gameEvent.type];
            // A handler that registers or removes handlers for the same type during dispatch
            // changes this list mid-enumeration, and the foreach then throws
            // InvalidOperationException.
            foreach (var evh in handlers)
            {
                evh.action(gameEvent);
                if (gameEvent.processed) break;
            }
        }
    }

    private Dictionary<GameEvent.Type, List<_EvtHandler>> m_handlers = new Dictionary<GameEvent.Type, List<_EvtHandler>>();
}
