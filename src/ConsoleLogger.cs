using System;
using UnityEngine;
using System.Linq;
/// <summary>
/// Logs to the system console.
/// </summary>
public class ConsoleLogger : Loggable
{
	#region implemented abstract members of Loggable
	
	public void Init ()
	{
	}
	
	/// <summary>
	/// Log the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Log (params object[] objects)
	{
		Console.WriteLine(getLog(objects));
	}
	
	/// <summary>
	/// Debug the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Debug (params object[] objects)
	{
		Console.WriteLine(getLog(objects));
	}
	
	/// <summary>
	/// Warn the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Warn (params object[] objects)
	{
		Console.Error.WriteLine(getLog(objects));
	}
	
	/// <summary>
	/// Info the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Info (params object[] objects)
	{
		Console.WriteLine(getLog(objects));
	}
	
	/// <summary>
	/// Handle the specified object.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void Error (int errorCode, params object[] objects)
	{
		// errorCode is not written to the output.
		Console.Error.WriteLine(getLog(objects));
	}
	
	public void LogCh(string channel, params object[] objects)
	{
		// The channel is upper-cased and followed by a tab. The channel must not be null.
		Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	public void DebugCh(string channel, params object[] objects)
	{
		Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	public void InfoCh(string channel, params object[] objects)
	{
		Console.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	public void WarnCh(string channel, params object[] objects)
	{
		Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	public void FatalCh(string channel, int errorCode, params object[] objects)
	{
		Console.Error.WriteLine(channel.ToUpper() + ":\t" + getLog(objects));
	}
	
	#endregion
	
	public string getLog(params object[] objects)
	{
		// Example: "14:05:09 a 3". The 24-hour hour has no leading zero, and null objects become
		// empty text.
		return DateTime.Now.ToString("H:mm:ss") + " " + string.Join(" ", Array.ConvertAll<System.Object, string>(objects, (obj)=> { return String.Empty + obj; } ));
	}
}
