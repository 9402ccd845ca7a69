using System.Text;
using System;
using UnityEngine;

/// <summary>
/// Logs to Unities Debug Console.
/// </summary>
public class LoggerToUnity : Loggable
{
	public LoggerToUnity ()
	{
	}

	public void StartSession()
	{
	}
	
	public void EndSession()
	{
	}
	
	public void Init()
	{
	}
	
	/// <summary>
	/// Log the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Log (params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	/// <summary>
	/// Debug the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Debug (params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	/// <summary>
	/// Warn the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Warn (params object[] objects)
	{
		UnityEngine.Debug.LogWarning(GetStringOf(objects));
	}
	
	/// <summary>
	/// Info the specified objects.
	/// </summary>
	/// <param name="objects">Objects.</param>
	public void Info (params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	/// <summary>
	/// Handle the specified object.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void Error (int errorCode, params object[] objects)
	{
		UnityEngine.Debug.LogError(GetStringOf(objects));
	}
	
	/// <summary>
	/// The channel is not included in the message.
	/// </summary>
	public void LogCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	public void DebugCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	public void InfoCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.Log(GetStringOf(objects));
	}
	
	public void WarnCh(string channel, params object[] objects)
	{
		UnityEngine.Debug.LogWarning(GetStringOf(objects));
	}
	
	/// <summary>
	/// errorCode is not passed on to Unity.
	/// </summary>
	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		UnityEngine.Debug.LogError(GetStringOf(objects));
	}
	
	/// <summary>
	/// Joins with single spaces and adds no trailing space. An empty array gives "", null elements
	/// add nothing, and a null array throws.
	/// </summary>
	public static string GetStringOf(object[] objects)
	{
		StringBuilder sb = new StringBuilder();
		var lastObj = objects.Length - 1;
		for (int i = 0; i <= lastObj; i++)
		{
			sb.Append(objects[i]);
			if(i < lastObj)
			{
				sb.Append(" ");
			}
		}
		return sb.ToString();
	}
}
