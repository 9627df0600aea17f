/*
 * Sends analytics events through Platform.FlurryLogEventMap and uses PlayerPrefs as memory. The
 * Once variants record their key with Tools.AddKey when they send and skip any key already
 * present. LogCountEvent keeps a counter for each key.
 */
using UnityEngine;

public class Flurry
{
    public static void LogOnceEventWithPrefix(string name, object val)
    {
        string key = name + "_" + val;
        if (!PlayerPrefs.HasKey(key))
        {
            Tools.AddKey(key);
            Platform.FlurryLogEventMap("EventTitle", name, key);
        }
    }

    public static void LogOnceEvent(string name, string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            Tools.AddKey(key);
            Platform.FlurryLogEventMap("EventTitle", name, key);
        }
    }

    /// <summary>
    /// The event name is the text before the first underscore, so key "level_3" logs the name
    /// "level". A key without an underscore uses the whole key as the name.
    /// </summary>
    public static void LogOnceEvent(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            Tools.AddKey(key);
            string[] strs = key.Split('_');
            Platform.FlurryLogEventMap("EventTitle", strs[0], key);
        }
    }
    public static void LogEventWithPrefix(string name, object val)
    {
        Platform.FlurryLogEventMap("EventTitle", name, name + "_" + val);
    }

    public static void LogEvent(string name, string key)
    {
        Platform.FlurryLogEventMap("EventTitle", name, key);
    }

    public static void LogEvent(string key)
    {
         string[] strs = key.Split('_');
        Platform.FlurryLogEventMap("EventTitle", strs[0], key);
    }

    public static void LogCountEvent(string key)
    {
        // A missing key reads as 0, so the first call sends key_1 and the second sends key_2.
        // ResetCountEvent makes the sequence start again at _1.
        int i = PlayerPrefs.GetInt(key);
        i++;
        PlayerPrefs.SetInt(key, i);
        Platform.FlurryLogEventMap("EventTitle", key, key + "_" + i);
    }

    public static void ResetCountEvent(string key)
    {
        PlayerPrefs.SetInt(key,0);
    }

    public static void LogEvent(string title, string name, object val)
    {
        Platform.FlurryLogEventMap(title, name, val.ToString());
    }

    public static void LogOnceEvent(string title, string name, object val)
    {
        // The stored marker is name_val, but only val is sent as the value.
        string key = name + "_" + val;
        if (!PlayerPrefs.HasKey(key))
        {
            Tools.AddKey(key);
            Platform.FlurryLogEventMap(title, name, val.ToString());
        }
    }
}
