using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// This device's settings, kept in PlayerPrefs (the registration time per environment). Debug
/// switches default to off, sound to full volume. MockedComms lives for the run only: with it the
/// client sends nothing and the commands take their mocked path.
/// </summary>
public static class DeviceSettings
{
    public enum SocialStatus
    {
        Unknown,
        LoginEnabled,
        LoginDisabled,
    }

    public static bool MockedComms;

    public static event Action<bool> ChatNotificationBubbleChanged;

    public static string Language { get { return PlayerPrefs.GetString("Language", "en"); } set { PlayerPrefs.SetString("Language", value); } }
    public static bool LanguageChanged;
    public static string Country { get { return GetString("Country"); } set { SetString("Country", value); } }
    public static long RegistrationTimestamp { get { return EnvironmentPrefs.GetLong("RegistrationTimestamp"); } set { EnvironmentPrefs.SetLong("RegistrationTimestamp", value); } }
    public static LoginBy AuthLoginBy { get { return (LoginBy)PlayerPrefs.GetInt("AuthLoginBy", (int)LoginBy.UNKNOWN); } set { PlayerPrefs.SetInt("AuthLoginBy", (int)value); } }
    public static SocialStatus GooglePlayStatus { get { return (SocialStatus)PlayerPrefs.GetInt("GooglePlayStatus"); } set { PlayerPrefs.SetInt("GooglePlayStatus", (int)value); } }
    public static SocialStatus FacebookStatus { get { return (SocialStatus)PlayerPrefs.GetInt("FacebookStatus"); } set { PlayerPrefs.SetInt("FacebookStatus", (int)value); } }
    public static SocialStatus GameCenterStatus { get { return (SocialStatus)PlayerPrefs.GetInt("GameCenterStatus"); } set { PlayerPrefs.SetInt("GameCenterStatus", (int)value); } }

    public static float MusicVolume { get { return PlayerPrefs.GetFloat("MusicVolume", 1f); } set { PlayerPrefs.SetFloat("MusicVolume", value); } }
    public static float SfxVolume { get { return PlayerPrefs.GetFloat("SfxVolume", 1f); } set { PlayerPrefs.SetFloat("SfxVolume", value); } }
    public static bool MusicEnabled { get { return GetBool("MusicEnabled", true); } set { SetBool("MusicEnabled", value); } }
    public static bool SfxEnabled { get { return GetBool("SfxEnabled", true); } set { SetBool("SfxEnabled", value); } }

    public static bool ChatNotificationBubble
    {
        get { return GetBool("ChatNotificationBubble", true); }
        set
        {
            SetBool("ChatNotificationBubble", value);
            if (ChatNotificationBubbleChanged != null)
            {
                ChatNotificationBubbleChanged(value);
            }
        }
    }

    public static bool DebugAllowed { get { return GetBool("DebugAllowed", false); } set { SetBool("DebugAllowed", value); } }
    public static bool DevLogin { get { return GetBool("DevLogin", false); } set { SetBool("DevLogin", value); } }
    public static bool UseWipCms { get { return GetBool("UseWipCms", false); } set { SetBool("UseWipCms", value); } }
    public static bool BackgroundPreloadBundles { get { return GetBool("BackgroundPreloadBundles", false); } set { SetBool("BackgroundPreloadBundles", value); } }
    public static bool SkipReqs { get { return GetBool("SkipReqs", false); } set { SetBool("SkipReqs", value); } }
    public static bool SkipTutorial { get { return GetBool("SkipTutorial", false); } set { SetBool("SkipTutorial", value); } }
    public static bool TileLogger { get { return GetBool("TileLogger", false); } set { SetBool("TileLogger", value); } }
    public static bool DebugShop { get { return GetBool("DebugShop", false); } set { SetBool("DebugShop", value); } }
    public static bool DebugTroops { get { return GetBool("DebugTroops", false); } set { SetBool("DebugTroops", value); } }
    public static bool DebugTimelines { get { return GetBool("DebugTimelines", false); } set { SetBool("DebugTimelines", value); } }
    public static bool ShowPerformance { get { return GetBool("ShowPerformance", false); } set { SetBool("ShowPerformance", value); } }

    /// <summary>
    /// The village the debug battles use when none is named.
    /// </summary>
    public static string SavedVillageName { get { return GetString("SavedVillageName"); } set { SetString("SavedVillageName", value); } }

    public static string LastLaunchedAppVersion { get { return GetString("LastLaunchedAppVersion"); } set { SetString("LastLaunchedAppVersion", value); } }

    /// <summary>
    /// The faction last played here, so its bundles can be preloaded before the sync.
    /// </summary>
    public static FactionConfig LastFaction
    {
        get
        {
            string id = GetString("LastFaction");
            return id == null ? null : Config.Shared.GetFactionConfigById(id);
        }
        set { SetString("LastFaction", value == null ? null : value.id); }
    }

    public static IEnumerable<string> GetRecentUsernames()
    {
        string names = GetString("RecentUsernames");
        return names == null ? new string[0] : names.Split('\n');
    }

    /// <summary>
    /// Whether the last load that got through did so on the app version launched now.
    /// </summary>
    public static bool WasPreviousSuccessfulLoadSameVersion()
    {
        return GetString("SuccessfulLoadVersion") == LastLaunchedAppVersion;
    }

    public static void MarkSuccessfulLoadVersion()
    {
        SetString("SuccessfulLoadVersion", LastLaunchedAppVersion);
    }

    /// <summary>
    /// Numbers and dates are formatted and parsed the same way on every device.
    /// </summary>
    public static void UpdateCulture()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
    }

    private static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    private static string GetString(string key)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
    }

    private static void SetString(string key, string value)
    {
        if (value == null)
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
