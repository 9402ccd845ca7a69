/// <summary>
/// One application-level error reported through ErrorIncidents: its error code, the text to show
/// the player (null for none) and the text for the log.
/// </summary>
public class ErrorIncident
{
	public int ErrorCode { get; private set; }
	public string LocalisedString { get; private set; }
	public string LogString { get; private set; }

	/// <summary>
	/// Button text for a non-critical incident; null shows only "OK".
	/// </summary>
	public string FriendlyButtonText;
	public bool LogAsError = true;
	public bool ReleatedToAppIntegrity;
	public bool ReleatedToWriteProblem;

	public ErrorIncident(int errorCode, string localisedString, string logString)
	{
		ErrorCode = errorCode;
		LocalisedString = localisedString;
		LogString = logString;
	}

	public string GetLogString()
	{
		return "code " + ErrorCode + ": " + (LogString ?? LocalisedString);
	}
}
