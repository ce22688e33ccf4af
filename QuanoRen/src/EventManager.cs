/*
 * Keeps one combined delegate per event in an app-wide static dictionary; TriggerEvent calls
 * handlers in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Listeners per event; each gets the sender in arg0 and the event's value in arg1.
/// </summary>
public static class EventManager
{
    static readonly Dictionary<Events, Action<object, object>> _listeners = new Dictionary<Events, Action<object, object>>();

    public static void StartListening(Events eventName, Action<object, object> listener)
    {
        _listeners.TryGetValue(eventName, out var listeners);
        // A missing key leaves listeners null, and null plus listener is just listener; adding the
        // same handler twice makes it run twice.
        _listeners[eventName] = listeners + listener;
    }

    public static void StopListening(Events eventName, Action<object, object> listener)
    {
        if (_listeners.TryGetValue(eventName, out var listeners))
        {
            // Removing the last handler stores null rather than deleting the key, which is why
            // TriggerEvent invokes with ?.
            _listeners[eventName] = listeners - listener;
        }
    }

    public static void TriggerEvent(Events eventName, object arg0, object arg1)
    {
        if (_listeners.TryGetValue(eventName, out var listeners))
        {
            listeners?.Invoke(arg0, arg1);
        }
    }
}
