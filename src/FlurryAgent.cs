/*
 * Declares an abstract analytics interface. Subclasses supply session start and end, event logging
 * with optional parameter tables, error and page-view reporting, user attributes, and switches for
 * location and crash reporting, and they release resources through Dispose.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flurry utility class that can be utilized for analytics
/// </summary>
public abstract class FlurryAgent : IDisposable
{

    #region
	public enum Gender
	{
		Male, Female	
	}

	public abstract void onStartSession (string apiKey);
	
	public abstract void onEndSession ();
	
	public abstract void logEvent (string eventId);
	
	public abstract void logEvent (string eventId, Hashtable parameters);
	
	public abstract void onError(string errorId, string message, string errorClass);

	public abstract void onPageView ();

	public abstract void setUserID (string userId);

	public abstract void setAge(int age);

	public abstract void setGender(Gender gender);

	public abstract void setReportLocation (bool reportLocation);

	public abstract void setCrashReporting (bool enabled);

	public abstract void Dispose ();

	#endregion
}
