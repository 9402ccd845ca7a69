using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

/// <summary>
/// Single instance contains most recent error that occurred at the application
/// level. Metagame should observe this and escort the user a safe place or
/// screen and force the error display. This way UI doesn't need to be aware
/// of the varied points of failure.
/// </summary>
public class ErrorIncidents
{
    /// <summary>
    /// If this set is not empty, restart the application on error incident is disable.
    /// Use this method for the UI test cases. For example, when showing an error popup
    /// in a test case scenario, we need to prevent the app from restarting.
    /// </summary>
    public readonly HashSet<PreventRestartOnErrorReasons> ReasonsToPreventRestartOnErrors = new HashSet<PreventRestartOnErrorReasons>();
 
    public ErrorIncidents()
    {

    }
	/// <summary>
	/// Get the most recent incident or null if no unacknowledged incident is
	/// present.
	/// </summary>
	public ErrorIncident Incident { get; private set; }
	/// <summary>
	/// Clears the most recent report, indicating it's been acknowledged.
	/// </summary>
	public void Clear()
	{
		Incident = null;
	}

	/// <summary>
	/// Report a non critical error.
	/// </summary>
	/// <param name="localString">Local string for display to the developer or
	/// the tester.</param>
	/// <param name="buttonText">Friendly button text, such as "Retry" or null 
	/// to display only "OK" for non critical exceptions. This button text
	/// is usable only with non critical exceptions.</param>
	public void ThrowNonCritical(string localString, string buttonText = null)
	{
		// Non-critical incidents carry error code 0 and are logged as warnings.
		var errorIncident = new ErrorIncident(ErrorCodes.NotError, localString, null);
		errorIncident.FriendlyButtonText = buttonText;
		errorIncident.LogAsError = false;
		Throw(errorIncident);
	}

	/// <summary>
	/// Throw the specified incident.
	/// </summary>
	/// <param name="incident">Incident.</param>
	public void Throw(ErrorIncident incident)
	{
		// Only the first incident is kept: while one is unacknowledged, later ones, and null, are
		// dropped without logging until Clear or Pop runs.
		if (Incident == null &&
			incident != null)
		{
			var logString = "";
			try
			{
				// A failure while building the log text must not stop the incident from being
				// logged and recorded.
				logString = incident.GetLogString();
			}
			catch (Exception ex)
			{
				logString = "Error generating error log :X " + ex;
			}

			if (incident.LogAsError)
			{
				Logger.Error(incident.ErrorCode, "Error incident: " + logString);
			}
			else
			{
				Logger.Warn("Error incident: " + logString);
			}
			// Recorded before any restart is scheduled, so observers can read it on the next
			// frame.
			Incident = incident;
			// Restart is held back while any reason is in the set; the incident is still recorded.
			if (ReasonsToPreventRestartOnErrors.Count == 0)
			{
				// Restart on error incident.
				App.Instance.StartCoroutine(RestartTask());
			}
			else
			{
				Debug.LogError("RESTART APP (ignored): " + incident.GetLogString() + " because " + ReasonsToPreventRestartOnErrors);
			}
		}
	}
	/// <summary>
	/// Restart after the wait for end of frame.
	/// </summary>
	/// <returns>Null or WaitForEndOfFrame</returns>
	IEnumerator RestartTask()
	{
        if (Session.Exists)
        {
            // Bad idea to have multiple reset tasks
            Session.Instance.StopAllCoroutines();
        }

		// Wait at least one frame
		yield return new WaitForEndOfFrame();
		App.Instance.Restart();
	}

	/// <summary>
    /// Removes the latest incident report from the session.
	/// </summary>
	/// <returns>The pop.</returns>
	public ErrorIncident Pop()
	{
		// Returns null when no incident is pending.
		ErrorIncident errorIncident = Incident;
		Incident = null;
		return errorIncident;
	}
}
