/*
 * Passes log calls to the in-game debug console: each public method picks a console level and
 * channel, and Add turns its arguments into a single line for JBLogger.instance.
 */
using System;

/// <summary>
/// Logs to the in-game debug console, each line under its channel ("default" without one).
/// </summary>
public class JBConsoleLogger : Loggable
{
	private const string DEFAULT_CHANNEL = "default";

	public void Init()
	{
	}

	/// <summary>
	/// Log and Debug both write at Debug level on the default channel.
	/// </summary>
	public void Log(params object[] objects) { Add(ConsoleLevel.Debug, DEFAULT_CHANNEL, objects); }
	public void Debug(params object[] objects) { Add(ConsoleLevel.Debug, DEFAULT_CHANNEL, objects); }
	public void Warn(params object[] objects) { Add(ConsoleLevel.Warn, DEFAULT_CHANNEL, objects); }
	public void Info(params object[] objects) { Add(ConsoleLevel.Info, DEFAULT_CHANNEL, objects); }
	public void Error(int errorCode, params object[] objects) { Add(ConsoleLevel.Error, DEFAULT_CHANNEL, objects); }
	public void LogCh(string channel, params object[] objects) { Add(ConsoleLevel.Debug, channel, objects); }
	public void DebugCh(string channel, params object[] objects) { Add(ConsoleLevel.Debug, channel, objects); }
	public void InfoCh(string channel, params object[] objects) { Add(ConsoleLevel.Info, channel, objects); }
	public void WarnCh(string channel, params object[] objects) { Add(ConsoleLevel.Warn, channel, objects); }
	public void ErrorCh(string channel, int errorCode, params object[] objects) { Add(ConsoleLevel.Error, channel, objects); }

	private static void Add(ConsoleLevel level, string channel, object[] objects)
	{
		// Concatenating with the empty string turns a null argument into empty text instead of
		// failing; for example ("hp", 3, null) gives "hp 3 ".
		JBLogger.instance.AddCh((int)level, channel, string.Join(" ", Array.ConvertAll(objects, o => string.Empty + o)));
	}
}
