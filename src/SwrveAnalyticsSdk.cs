/*
 * Adapts the shared analytics interface to the Swrve SDK. Every forwarding call returns quietly
 * until the SDK reports it is initialised. Init can be called repeatedly, but it starts the SDK
 * only once the session profile has a non-empty user id and the SDK is not yet running. Purchases
 * made through Iap are also dropped while a client feature flag is enabled.
 */
using System;
using System.Collections.Generic;
using Swrve;
using com.torvinex.wolf.config;

public class SwrveAnalyticsSdk : AnalyticsSdk {
	/// <summary>
	/// Each adapter owns one SDK object, created with the adapter, and its Initialised flag gates
	/// all the calls below.
	/// </summary>
	private SwrveSDK sdk = new SwrveSDK();

	override public void ApplicationQuit() {
		if (!sdk.Initialised) return;
		sdk.OnSwrveDestroy();
	}

	override public void ApplicationPaused() {
		if (!sdk.Initialised) return;
		sdk.OnSwrvePause();
	}

	override public void ApplicationResumed() {
		if (!sdk.Initialised) return;
		sdk.OnSwrveResume();
	}

	override public void SendQueuedEvents() {
		if (!sdk.Initialised) return;
		sdk.SendQueuedEvents();
	}

	override public void Purchase(string item, string currencyType, int currencyQuant, int itemQuant) {
		if (!sdk.Initialised) return;
		sdk.Purchase(item, currencyType, currencyQuant, itemQuant);
	}

	override public void Iap(int quantity, string productId, double productPrice, string currency) {
		// this is a temporary fix because swrve was sending double the amount of revenue events to google analytics
		if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.DontSendIapsToSwrve)) {
			return;
		}
		
		if (!sdk.Initialised) return;
		sdk.Iap(quantity, productId, productPrice, currency);
	}

	override public void NamedEvent(string eventName, Dictionary<string, string> parameters) {
		if (!sdk.Initialised) return;
		sdk.NamedEvent(eventName, parameters);
	}

	override public void UserUpdate(Dictionary<string, string> parameters) {
		if (!sdk.Initialised) return;
		sdk.UserUpdate(parameters);
	}

	override public bool IsInitialised() {
		return sdk.Initialised;
	}

	override public void Init(UnityEngine.MonoBehaviour container) {
		// Only initialise Swrve once we have the user id
		if (!String.IsNullOrEmpty(Session.Instance.Profile.Clide) && !sdk.Initialised) {
			Logger.InfoCh("analytics", "Init Swrve; GameID:", "YOUR_SWRVE_APP_ID", ", userId: ", Session.Instance.Profile.Clide);
			
			SwrveConfig config = new SwrveConfig();
			config.AppVersion = "1.28.0.13061";
			// Campaign downloads, push notifications and Talk are all switched off, so the SDK is
			// used here only for event tracking.
			config.AutoDownloadCampaignsAndResources = false;
			config.PushNotificationEnabled = false;
			config.TalkEnabled = false;
			config.UserId = Session.Instance.Profile.Clide;
			int appID = 2543;
			int.TryParse("YOUR_SWRVE_APP_ID", out appID);
			sdk.Init(container, appID, "YOUR_SWRVE_API_KEY", config);
			SwrveLog.Verbose = false;
		}
	}
	
	override public void RegistrationIdReceived(string deviceToken) {
		// A device token that arrives before initialisation is not stored and is never forwarded.
		if (!sdk.Initialised) return;
		sdk.RegistrationIdReceived(deviceToken);
	}
}
