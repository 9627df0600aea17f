/*
 * Keeps one multicast delegate per message name. Adding combines a callback into it, removing
 * takes one copy out, and SendMsg calls every listener with the payload.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Messages by name, each with an optional payload
/// </summary>
public static class MsgCenter
{
    private static Dictionary<string, Action<object>> mListeners = new Dictionary<string, Action<object>>();

    public static void AddListener(string msg, Action<object> callback)
    {
        Action<object> listeners;
        mListeners.TryGetValue(msg, out listeners);
        // A missing entry leaves listeners null, and null plus callback is just callback.
        mListeners[msg] = listeners + callback;
    }

    public static void RemoveListener(string msg, Action<object> callback)
    {
        Action<object> listeners;
        if (mListeners.TryGetValue(msg, out listeners))
            mListeners[msg] = listeners - callback;
    }

    public static void SendMsg(string msg, object param = null)
    {
        Action<object> listeners;
        // Removing the last callback leaves a null entry, which the null test skips.
        if (mListeners.TryGetValue(msg, out listeners) && listeners != null)
            listeners(param);
    }
}
