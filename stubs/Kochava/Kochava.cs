// Stand-in for Kochava's Unity SDK (install attribution): a component that answers with no
// attribution data, keeps the identity links it is given and a device id of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Kochava : MonoBehaviour
{
    public delegate void AttributionCallback(string data);

    public static string ANDROID_ID_OVERRIDE;

    public static bool RequestAttribution;

    static readonly string deviceId = Guid.NewGuid().ToString("N");
    static readonly Dictionary<string, string> identityLinks = new Dictionary<string, string>();
    static AttributionCallback attributionCallback;

    public static string GetKochavaDeviceId()
    {
        return deviceId;
    }

    public static void IdentityLink(string key, string value)
    {
        identityLinks[key] = value;
    }

    public static void SetAttributionCallback(AttributionCallback callback)
    {
        attributionCallback = callback;
    }

    /// <summary>There is no attribution service, so no install has attribution data.</summary>
    public static string GetAttributionData()
    {
        return string.Empty;
    }
}
