/*
 * A static publish and subscribe registry keyed by string id. AddObserver appends a handler to
 * that id's list, and Post calls every handler in the list in the order added, synchronously on
 * the caller's thread. Handlers leave the registry one at a time by delegate, or all together by
 * id. The registry is static, so every caller shares it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// An immutable carrier of an id, the sender and an optional payload, built once per Post.
/// </summary>
public class Notification {
    private string m_id;
    private System.Object m_sender;
    private System.Object m_userInfo;
    public Notification(string id, System.Object sender, System.Object userInfo) {
        m_id = id;
        m_sender = sender;
        m_userInfo = userInfo;
    }
    public string id { get { return m_id; } }
    public System.Object sender { get { return m_sender; } }
    public System.Object userInfo { get { return m_userInfo; } }
}

public class NotificationCenter {
    /// <summary>
    /// Duplicates are allowed, so a handler added twice for one id is called twice per post.
    /// </summary>
    static Dictionary<string, List<Action<Notification>>> m_handlers = new Dictionary<string, List<Action<Notification>>>();

    public static void Post(Notification notify) {
        string id = notify.id;
        // An id with no observers is ignored.
        if (m_handlers.ContainsKey(id)) {
            List<Action<Notification>> tHandlers = m_handlers[id];
            // A handler must not add or remove observers for this same id while it is being
            // called, because the list is being enumerated.
            foreach (Action<Notification> tHandler in tHandlers)
                tHandler (notify);
        }
    }

    public static void Post(string notificationID, System.Object sender, System.Object userInfo = null) {
        Post (new Notification(notificationID, sender, userInfo));
    }

    public static void AddObserver(string notificationID, Action<Notification> handler) {
        if (m_handlers.ContainsKey (notificationID)) {
            List<Action<Notification>> m_handler = m_handlers[notificationID];
            m_handler.Add(handler);
        }else{
            List<Action<Notification>> m_handler = new List<Action<Notification>>();
            m_handler.Add(handler);
            m_handlers.Add(notificationID, m_handler);
        }
	}

    /// <summary>
    /// Removes at most one matching entry from each id's list. The break leaves the inner loop
    /// right after Remove.
    /// </summary>
    public static void RemoveObserver(Action<Notification> handlerToRemove) {
        foreach (KeyValuePair<string, List<Action<Notification>>> tHandlers in m_handlers)	{
            foreach (Action<Notification> handler in tHandlers.Value)	{
                if (handler == handlerToRemove) {
                    tHandlers.Value.Remove(handlerToRemove);
                    break;
                }
			}
		}
	}

    public static void RemoveAllObserversByNotifiName(string notificationName) {
        // Drops every handler for the id, and does nothing if the id is not registered.
        m_handlers.Remove(notificationName);
    }
}
