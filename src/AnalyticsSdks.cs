/*
 * Wraps a fixed list of analytics services behind the single AnalyticsSdk interface. Each override
 * forwards its arguments unchanged to every service in list order, so callers such as Analytics
 * deal with one object whatever the platform.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports to every analytics service of the platform: Swrve everywhere, Flurry on Android.
/// It counts as initialised once all of them are.
/// </summary>
public class AnalyticsSdks : AnalyticsSdk
{
	/// <summary>
	/// Filled only in the constructor and never changed afterwards, so every call reaches the same
	/// services in the same order: Swrve first, then Flurry.
	/// </summary>
	private readonly List<AnalyticsSdk> sdks = new List<AnalyticsSdk>();

	public AnalyticsSdks()
	{
		sdks.Add(new SwrveAnalyticsSdk());
		if (Application.platform == RuntimePlatform.Android)
		{
			sdks.Add(new FlurryAnalyticsSdk());
		}
	}

	/// <summary>
	/// List.ForEach runs the services one after another, so a service that throws stops the call
	/// from reaching those after it.
	/// </summary>
	public override void ApplicationQuit() { sdks.ForEach(s => s.ApplicationQuit()); }
	public override void ApplicationPaused() { sdks.ForEach(s => s.ApplicationPaused()); }
	public override void ApplicationResumed() { sdks.ForEach(s => s.ApplicationResumed()); }
	public override void SendQueuedEvents() { sdks.ForEach(s => s.SendQueuedEvents()); }

	public override void Purchase(string item, string currencyType, int currencyQuant, int itemQuant)
	{
		sdks.ForEach(s => s.Purchase(item, currencyType, currencyQuant, itemQuant));
	}

	public override void Iap(int quantity, string productId, double productPrice, string currency)
	{
		sdks.ForEach(s => s.Iap(quantity, productId, productPrice, currency));
	}

	public override void NamedEvent(string eventName, Dictionary<string, string> parameters)
	{
		sdks.ForEach(s => s.NamedEvent(eventName, parameters));
	}

	public override void UserUpdate(Dictionary<string, string> userParams)
	{
		sdks.ForEach(s => s.UserUpdate(userParams));
	}

	public override bool IsInitialised()
	{
		// TrueForAll stops at the first service not yet initialised; off Android only Swrve's
		// answer counts.
		return sdks.TrueForAll(s => s.IsInitialised());
	}

	public override void Init(MonoBehaviour container) { sdks.ForEach(s => s.Init(container)); }

	public override void RegistrationIdReceived(string deviceToken)
	{
		sdks.ForEach(s => s.RegistrationIdReceived(deviceToken));
	}
}
