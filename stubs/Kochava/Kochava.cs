// Stand-in for Kochava's Unity SDK (install attribution): a component that answers with no
// attribution data, sends identity links nowhere and has a device id of its own.
using System;
using UnityEngine;

public class Kochava : MonoBehaviour
{
    public delegate void AttributionCallback(string data);

    public static string ANDROID_ID_OVERRIDE;

    public static bool RequestAttribution;

    static readonly string deviceId = Guid.NewGuid().ToString("N");

    public static string GetKochavaDeviceId()
    {
        return deviceId;
    }

    public static void IdentityLink(string key, string value)
    {
    }

    /// <summary>No attribution ever arrives, so the callback is never called.</summary>
    public static void SetAttributionCallback(AttributionCallback callback)
    {
    }

    /// <summary>There is no attribution service, so no install has attribution data.</summary>
    public static string GetAttributionData()
    {
        return string.Empty;
    }
}
