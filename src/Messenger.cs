using System;
using System.Collections.Generic;

/// <summary>
/// Parameterless events by name. Handlers whose object was destroyed are dropped at the next
/// broadcast, so listeners that never unsubscribe do no harm.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Action> eventTable = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        Action current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Action current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            eventTable[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType)
    {
        Action current;
        if (!eventTable.TryGetValue(eventType, out current) || current == null)
        {
            return;
        }
        foreach (Action handler in current.GetInvocationList())
        {
            UnityEngine.Object target = handler.Target as UnityEngine.Object;
            if (!ReferenceEquals(target, null) && target == null)
            {
                RemoveListener(eventType, handler);
                continue;
            }
            handler();
        }
    }
}
