/*
 * Bridges to Android by holding the current Unity activity as a Java object and calling its
 * methods by name. Instance creates a game object carrying this component on first use and looks
 * up the activity once. Each call then returns early, or returns null, when no activity was
 * obtained.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using JsonFx.Json;


using com.torvinex.wolf.config;

public class PluginListener : MonoBehaviour
{
	private static PluginListener _instance;
	public static PluginListener Instance
	{
		get
		{
			EnsureInit();
			return _instance;
		}
	}
	
	/// <summary>
	/// Creation and init run only while _instance is null, so repeated calls reuse one component.
	/// </summary>
	public static void EnsureInit()
	{
		if ( _instance == null )
		{
			_instance = AppUtils.GetOrCreateStaticGameObject<PluginListener>( "PluginListener" );
			_instance.init();
		}
	}

	private string startParams;

	public AndroidJavaObject plugin;

	public void init()
	{
		// The activity comes from UnityPlayer.currentActivity. Every Java method named below is
		// looked up on that activity's class at call time.
		if ( plugin == null )
		{
			var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			plugin = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
		}
	}

	public string GetCountryCode()
	{
		if ( plugin == null ) return null;

		try
		{
			return plugin.Call<string>( "getCountryCode" );
		}
		catch ( Exception e )
		{
			Logger.ErrorCh( "plugins", ErrorCodes.PluginError, "GetCountryCode failed " + e.Message + "\n" + e.StackTrace );
			return null;
		}
	}

	public void RegisterForPush()
	{
		if ( plugin == null ) return;

		Logger.Debug( "plugins", "registering for push" );

		try
		{
			plugin.Call( "registerForPush" );
		}
		catch ( Exception e )
		{
			Logger.ErrorCh( "plugins", ErrorCodes.PluginError, "Register push failed " + e.Message + "\n" + e.StackTrace );
		}
	}

	public void ScheduleNotification( long timestamp, string title, string subtitle, string icon, string ticker, string bigTitle, string bigLargeIcon, string bigImage,  NotificationAction defaultAction, IEnumerable<NotificationAction> actions )
	{
		if ( plugin == null ) return;

		// Actions are handed to Java as JSON strings written by JsonFx.
		string actionsJson = actions != null ? JsonWriter.Serialize( actions ) : null;
		string defaultActionsJson = actions != null ? JsonWriter.Serialize( defaultAction ) : null;
		plugin.Call( "scheduleLocalNotification", timestamp, title, subtitle, icon, ticker, bigTitle, bigLargeIcon, bigImage,  defaultActionsJson, actionsJson );
	}

	public void ClearLocalNotifications()
	{
		if ( plugin == null ) return;

		plugin.Call( "cancelAllLocalNotifications" );
	}
	
	/// <summary>
	/// Passes a push registration id on to the device registration command queue and to Analytics.
	/// </summary>
	public void PushRegistered( string registrationId )
	{
		Logger.Debug( "plugins", "received push id: " + registrationId );
		comms.RegisterDeviceCommand.CreateAndEnqueue( registrationId );
		
		Analytics.RegisterDeviceToken( registrationId );
	}

	/// <summary>
	/// Reads a Java list whose items have name and value fields, and a repeated name keeps its last
	/// value. On any failure the entries read so far are returned, so the result may be partial but
	/// is not null.
	/// </summary>
	public Dictionary< string, string > SyncStartParams()
	{
		var result = new Dictionary<string, string>();
		try
		{
			var paramsObj = plugin.Call<AndroidJavaObject>( "syncStartParams" );
			var size = paramsObj.Call<int>("size");
			for ( int i = 0; i < size; ++i )
			{
				var o = paramsObj.Call<AndroidJavaObject>("get", i);
				result[ o.Get<string>("name") ] = o.Get<string>("value");
			}
		}
		catch ( Exception ex )
		{
			Logger.ErrorCh( "plugins", ErrorCodes.PluginError, "failed getting start params", ex.Message );
		}
		return result;
	}
}//PluginListener
