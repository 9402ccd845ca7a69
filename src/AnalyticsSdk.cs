using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One analytics service as Analytics sees it: app lifecycle, events, purchases and user
/// properties are reported to it.
/// </summary>
public abstract class AnalyticsSdk
{
	public abstract void ApplicationQuit();
	public abstract void ApplicationPaused();
	public abstract void ApplicationResumed();
	public abstract void SendQueuedEvents();
	public abstract void Purchase(string item, string currencyType, int currencyQuant, int itemQuant);
	public abstract void Iap(int quantity, string productId, double productPrice, string currency);
	public abstract void NamedEvent(string eventName, Dictionary<string, string> parameters);
	public abstract void UserUpdate(Dictionary<string, string> userParams);
	public abstract bool IsInitialised();
	public abstract void Init(MonoBehaviour container);
	public abstract void RegistrationIdReceived(string deviceToken);
}
