/*
 * Gathers device, account and social identifiers into one analytics event named user_fingerprint.
 * The advertising identifier is fetched through AndroidIdentity and cached in static fields.
 * SendFingerPrint sends at once when the identifier is cached; otherwise it requests it, and the
 * receive handler sends once the answer arrives. The handler detaches itself after its first call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;

public static class UserFingerPrintingUtils
{
    private static string advertisingId = string.Empty;
    private static bool adTrackingLimited = false;
    /// <summary>
    /// Set on each request; a request made with false only refreshes the cache and sends nothing.
    /// </summary>
    private static bool awaitingResult = false;

    public static void SendFingerPrint()
    {
        if (string.IsNullOrEmpty(advertisingId))
        {
            RequestAdvertisingIdentifier(true);
        }
        else 
        {
            ActuallySendFingerPrint();
        }
    }

    public static void RequestAdvertisingIdentifier(bool sendOnResult = true) 
    {
        awaitingResult = sendOnResult;
        Logger.InfoCh(LogChannels.Analytics, "Requesting advertising identifier...");
        // Subscribing here and unsubscribing in the handler keeps the static handler attached only
        // while a request is pending.
        AndroidIdentity.GetInstance().OnRecieveAdvertisingId += OnRecieveAdvertisingId;
        AndroidIdentity.GetInstance().RequestAdvertisingId();
    }

    private static void OnRecieveAdvertisingId(string id, bool limited)
    {
        Logger.InfoCh(LogChannels.Analytics, "Recieved advertising identifier '" + id + "' and " + (limited == false ? "ad tracking is NOT limited" : "ad tracking IS limited") + ".");
        // An empty id leaves the cache empty, so the next SendFingerPrint requests again.
        advertisingId = id;
        adTrackingLimited = limited;
        AndroidIdentity.GetInstance().OnRecieveAdvertisingId -= OnRecieveAdvertisingId;
        if (awaitingResult)
        {
            ActuallySendFingerPrint();
        }
    }

    /// <summary>
    /// Returns null when no session profile exists yet.
    /// </summary>
    private static string GetClide()
    {
        string clide = null;
        if(Session.HasProfile)
        {
            clide = Session.Instance.Profile.Clide;
        }
        return clide;
    }

    private static string GetGoogleId()
    {
        return WolfSocial.GetGooglePlayId();
    }

    private static string GetGameCentreId()
    {
        return WolfSocial.GetGameCenterId();
    }

    private static string GetFacebookId()
    {
        return WolfSocial.GetFacebookId();
    }

    private static string GetDeviceToken()
    {
        string deviceToken = null;
        // Returns null when advertising tracking is disabled, so device_token can be null in the
        // event.
        if(UniqueDevice.GetAdvertisingTrackingEnabled())
        {
            deviceToken = UniqueDevice.GetAdvertisingId();
        }
        return deviceToken;
    }

    public static string GetAdvertisingId()
    {
        return advertisingId;
    }

    private static void ActuallySendFingerPrint()
    {
        // Values can be null, for example clide before a profile exists. Only the three social IDs
        // are cleaned of surrogates, and ad_tracking_limited becomes True or False through
        // bool.ToString.
        Dictionary<string, string> parameters = new Dictionary<string,string> 
        {
            { "dvce_ifa" , GetAdvertisingId() },
            { "ad_tracking_limited" , adTrackingLimited.ToString() },
            { "cinta" , UniqueDevice.GetCinta() },
            { "clide" , GetClide() },
            { "facebook_id" , MakeSafeForJson(GetFacebookId()) },
            { "google_id" , MakeSafeForJson(GetGoogleId()) },
            { "game_centre_id" , MakeSafeForJson(GetGameCentreId()) },
            { "device_token" , GetDeviceToken() }
        };

        Logger.InfoCh(LogChannels.Analytics, "User Fingerprint " + JsonWriter.Serialize(parameters));

        Analytics.TrackEvent ( "user_fingerprint", parameters );
    }

    /// <summary>
    /// Makes a social ID safe for Json.  It removes surrogate charaters because adding them in a string that gets 
    /// encoded into bytes kills the native code (complains about mal formed UTF chars).
    /// </summary>
    /// <returns>The safe for json.</returns>
    /// <param name="value">Value.</param>
    private static string MakeSafeForJson ( string value )
    {
        // Null and empty input are returned unchanged.
        if ( !string.IsNullOrEmpty ( value ) )
        {
            bool replacedSomething = false;

            StringBuilder newValue = new StringBuilder ( );

            foreach ( char c in value )
            {
                // Each half of a surrogate pair is replaced on its own, so one emoji (two UTF-16
                // chars) between "a" and "b" yields "a??b".
                if ( Char.IsSurrogate ( c ) )
                {
                    newValue.Append ( '?' );
                    replacedSomething = true;
                }
                else
                {
                    newValue.Append ( c );
                }
            }

            if ( replacedSomething )
            {
                Logger.WarnCh ( LogChannels.Analytics,
                    "User Fingerprint would have contained surrogate characters, so they were replaced to make it safe." );
            }

            return newValue.ToString ( );
        }

        return value;
    }
}
