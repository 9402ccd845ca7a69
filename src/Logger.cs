using System;


/// <summary>
/// Logger class to provide interfacing for logging frameworks like Fabric.
/// </summary>
public static class Logger
{
	/// <summary>
	/// All instances of <see cref="Loggable"/>
	/// </summary>
	static Loggable[] loggers = new Loggable[] {
		new LoggerToUnity()
	};

	/// <summary>
	/// Gets a value indicating whether this instance is initialised.
	/// </summary>
	/// <value><c>true</c> if this instance is initialised; otherwise, <c>false</c>.</value>
	public static bool Initialised { get; private set; }

	/// <summary>
	/// When this is false, Unity logs skip the loggers but still reach unityLogCallback.
	/// </summary>
	public static bool UnityLogsToLogger = true;

	/// <summary>
	/// Receives every Unity log after it has been forwarded to the loggers.
	/// </summary>
	static UnityEngine.Application.LogCallback unityLogCallback;

	/// <summary>
	/// Gets a value indicating whether this instance is prohibited.
	/// </summary>
	/// <value><c>true</c> if this instance is prohibited; otherwise, <c>false</c>.</value>
	public static bool UnityDebugProhibited { get; private set; }

	public static void ProhibitLogger(Action action)
	{
		action();
	}

	/// <summary>
	/// Init the specified loggers_.
	/// </summary>
	/// <param name="loggers_">Loggers.</param>
	public static void Init (params Loggable[] loggers_)
	{
		// A null array keeps the current loggers and leaves Initialised unchanged.
		if (loggers_ != null)
		{
			Initialised = true;
			loggers = loggers_;
			// Each logger's Init runs after the array is swapped in, so logs written from an Init
			// reach the new set.
			foreach (var l in loggers) {
				l.Init();
			}
		}
	}

	/// <summary>
	/// Gets the loggers.
	/// </summary>
	/// <value>The loggers.</value>
	public static Loggable[] Loggers {
		get {
			return loggers;
		}
	}

	public static void ListenForUnityLogs(UnityEngine.Application.LogCallback logCallback = null)
	{
		unityLogCallback = logCallback;
		// Each call adds another subscription. Calling twice forwards every Unity log twice, while
		// the callback is replaced rather than added.
		UnityEngine.Application.logMessageReceived += HandleUnityLog;
	}


	/// <summary>
	/// Logs the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void Log(params object[] objects)
	{
		// Until Init runs, these go only to the default LoggerToUnity.
		foreach (var l in loggers) {
			l.Log(objects);
		}
	}
	
	/// <summary>
	/// Debugs the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void Debug(params object[] objects)
	{
		foreach (var l in loggers) {
			l.Debug(objects);
		}
	}
	
	/// <summary>
	/// Warns the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void Warn(params object[] objects)
	{
		foreach (var l in loggers) {
			l.Warn(objects);
		}
	}
	
	/// <summary>
	/// Infoges the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void Info(params object[] objects)
	{
		foreach (var l in loggers) {
			l.Info(objects);
		}
	}
	
	/// <summary>
	/// Error the specified error and objects.
	/// </summary>
	/// <param name="error">Error.</param>
	/// <param name="objects">Objects.</param>
	public static void Error(int error, params object[] objects)
	{
		foreach (var l in loggers) {
			l.Error(error, objects);
		}
	}


	public static void LogCh(string channel, params object[] objects)
	{
		foreach (var l in loggers) {
			l.LogCh(channel, objects);
		}
	}
	
	/// <summary>
	/// Debugs the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void DebugCh(string channel, params object[] objects)
	{
		foreach (var l in loggers) {
			l.DebugCh(channel, objects);
		}
	}
	
	/// <summary>
	/// Infoges the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void InfoCh(string channel, params object[] objects)
	{
		foreach (var l in loggers) {
			l.InfoCh(channel, objects);
		}
	}
	
	/// <summary>
	/// Warns the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public static void WarnCh(string channel, params object[] objects)
	{
		foreach (var l in loggers) {
			l.WarnCh(channel, objects);
		}
	}
	
	/// <summary>
	/// Error the specified error and objects.
	/// </summary>
	/// <param name="errorCode">Error.</param>
	/// <param name="objects">Objects.</param>
	public static void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		foreach (var l in loggers) {
			l.ErrorCh(channel, errorCode, objects);
		}
	}

	/// <summary>
	/// An error with no error code of its own; it is logged with code 0.
	/// </summary>
	public static void ErrorCh(string channel, params object[] objects)
	{
		ErrorCh(channel, ErrorCodes.NotError, objects);
	}

	static void HandleUnityLog (string logString, string stackTrace, UnityEngine.LogType type)
	{
		if (UnityLogsToLogger)
		{
			if (UnityDebugProhibited) {
				Error(SharedErrorCodes.LOGGING_ERROR, "UnityEngine.Debug logging prohibited here!", type, logString);
			}
			string  result = CreateUnityLogString( logString, stackTrace, type);
			// Errors and exceptions are both reported under error code -1.
			if (type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception) {
				Error(ErrorCodes.UnityError, result);
			} else if (type == UnityEngine.LogType.Warning) {
				Warn(result);
			} else {
				Info (result);
			}
		}
		if (unityLogCallback != null)
		{
			unityLogCallback(logString, stackTrace, type);
		}
	}

	public static string CreateUnityLogString (string logString, string stackTrace, UnityEngine.LogType type)
	{
		return logString + "\n" + stackTrace;
	}

	/// <summary>
	/// Gives a code between 900000000 and 999999999: the last five digits come from the whole
	/// string and the three digits before them from its first 10 characters. For example, a prefix
	/// part of 42 and a full part of 12345 give 904212345. Strings of 10 characters or fewer have a
	/// prefix part of 0.
	/// </summary>
	public static int CreateErrorHash(string logString)
	{
		int subhash = 0;
		if (logString.Length > 10)
		{
			string partOfLog = logString.Substring( 0, 10);
			subhash = Math.Abs(partOfLog.GetHashCode()) % 1000;
			subhash *= 100000;
		}
		int hash = Math.Abs(logString.GetHashCode()) % 100000;
		return 900000000 + hash + subhash;
	}

}
