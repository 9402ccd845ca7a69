/*
 * Bridges an analytics interface to the Flurry Android agent through Unity's Java wrappers. The
 * constructor fetches the current Unity activity. Init then turns on agent logging, initialises
 * the agent and starts a session with that activity, and ApplicationQuit ends the session. Both
 * calls run only when the agent and the activity are non-null, and only log otherwise. The other
 * overrides have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;


public class FlurryAnalyticsSdk : AnalyticsSdk
{
	/// <summary>
	/// Set once in the constructor and passed as context to every agent call.
	/// </summary>
	AndroidJavaObject currentActivity;
	AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
	private bool enableLogging = true;
	public FlurryAnalyticsSdk()
	{
		Logger.DebugCh("analytics","FlurryAnalyticsSdk Created");
		// The using block disposes only the UnityPlayer class wrapper; the activity object read
		// from it stays in the field.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		if(flurryAgent == null) 
		{
			Logger.DebugCh("analytics","FlurryAnalyticsSdk Android unable to create flurry agent");
		}
		if(currentActivity == null)
		{
			Logger.DebugCh("analytics","FlurryAnalyticsSdk Android unable to secure current activity");	
		}

	}
	
	public override void ApplicationQuit()
	{
		Logger.DebugCh("analytics","FlurryAnalyticsSdk Quit");
		if(flurryAgent != null && currentActivity != null) {
			flurryAgent.CallStatic("onEndSession",currentActivity);
		}else {
			Logger.DebugCh("analytics","FlurryAnalyticsSdk Android Agent and/or Current Activity Missing");
		}
	}

	public override void ApplicationPaused(){}
	public override void ApplicationResumed(){}
	public override void SendQueuedEvents(){}
	public override void Purchase(string item, string currencyType, int currencyQuant, int itemQuant){}
	public override void Iap(int quantity, string productId, double productPrice, string currency) {}

	public override void NamedEvent(string eventName, Dictionary<string, string> parameters)
	{
	}

	public override void UserUpdate(Dictionary<string, string> userParams)
	{
	}
	/// <summary>
	/// Returns true even before Init runs, or when Init skipped its agent calls.
	/// </summary>
	public override bool IsInitialised()
	{
		return true;
	}

	public override void Init(MonoBehaviour container)
	{
		Logger.DebugCh("analytics","FlurryAnalyticsSdk Initialising");
		if(flurryAgent != null && currentActivity != null) {
			// The calls run in this order: the logging flag, agent init, then session start.
			flurryAgent.CallStatic("setLogEnabled",enableLogging);
			flurryAgent.CallStatic("init",currentActivity,"YOUR_FLURRY_API_KEY");
			flurryAgent.CallStatic("onStartSession",currentActivity,"YOUR_FLURRY_API_KEY");
		}else	{
			Logger.DebugCh("analytics","FlurryAnalyticsSdk Android Agent and/or Current Activity Missing");
		}
	}




    /// <summary>
    /// Device tokens are discarded.
    /// </summary>
    public override void RegistrationIdReceived(String deviceToken){}
}
