// Stand-in for Flurry Analytics (Android): prints each event, session end and error it is asked to log, one line each.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	/// <summary>Prints "[flurry] event NAME".</summary>
	public static void logEvent(string eventId)
	{
		Debug.Log("[flurry] event " + eventId);
	}

	/// <summary>Prints "[flurry] event NAME {key=value, ...}" in the order given.</summary>
	public static void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		if (parameters == null) { logEvent(eventId); return; }
		Debug.Log("[flurry] event " + eventId + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	public static void onEndSession()
	{
		Debug.Log("[flurry] end session");
	}

	public static void onError(string errorId, string message, string errorClass)
	{
		Debug.Log("[flurry] error " + errorId + ": " + message + " (" + errorClass + ")");
	}
}
