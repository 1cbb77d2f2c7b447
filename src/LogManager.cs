/*
 * Static helpers that pass analytics events, optionally with string parameters, to FlurryAndroid;
 * EndSession logs a marker event before closing the session.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogManager
{
    public static void LogEvent(string eventName)
    {
        FlurryAndroid.logEvent(eventName);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        FlurryAndroid.logEvent(eventName, parameters);
    }

    public static void EndSession()
    {
        LogEvent("Purposedly end session");
        FlurryAndroid.onEndSession();
    }
}
