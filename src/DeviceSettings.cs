using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;

/// <summary>
/// Settings kept on this device (in PlayerPrefs) across sessions: language and country, sound,
/// social sign-in states, the last login and the debug switches. MockedComms lives only as long
/// as the app runs.
/// </summary>
public static class DeviceSettings
{
	public enum SocialStatus
	{
		Unknown = 0,
		LoginEnabled = 1,
		LoginDisabled = 2,
	}

	private const string RECENT_USERNAMES_KEY = "RecentUsernames";
	private const char RECENT_USERNAMES_SEPARATOR = '\n';

	/// <summary>
	/// Set for an offline session, whose commands get mocked answers and whose profile is saved on
	/// the device.
	/// </summary>
	public static bool MockedComms;

	public static event Action<bool> ChatNotificationBubbleChanged;

	public static string Language
	{
		get { return PlayerPrefs.GetString("Language", null); }
		set { PlayerPrefs.SetString("Language", value); }
	}

	/// <summary>
	/// Set when the player picks another language, until the new language config is in.
	/// </summary>
	public static bool LanguageChanged
	{
		get { return GetBool("LanguageChanged", false); }
		set { SetBool("LanguageChanged", value); }
	}

	public static string Country
	{
		get { return PlayerPrefs.GetString("Country", null); }
		set { PlayerPrefs.SetString("Country", value); }
	}

	public static float MusicVolume
	{
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set { PlayerPrefs.SetFloat("MusicVolume", value); }
	}

	public static float SfxVolume
	{
		get { return PlayerPrefs.GetFloat("SfxVolume", 1f); }
		set { PlayerPrefs.SetFloat("SfxVolume", value); }
	}

	public static bool MusicEnabled
	{
		get { return GetBool("MusicEnabled", true); }
		set { SetBool("MusicEnabled", value); }
	}

	public static bool SfxEnabled
	{
		get { return GetBool("SfxEnabled", true); }
		set { SetBool("SfxEnabled", value); }
	}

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

	public static SocialStatus FacebookStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("FacebookStatus", 0); }
		set { PlayerPrefs.SetInt("FacebookStatus", (int)value); }
	}

	public static SocialStatus GameCenterStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("GameCenterStatus", 0); }
		set { PlayerPrefs.SetInt("GameCenterStatus", (int)value); }
	}

	public static SocialStatus GooglePlayStatus
	{
		get { return (SocialStatus)PlayerPrefs.GetInt("GooglePlayStatus", 0); }
		set { PlayerPrefs.SetInt("GooglePlayStatus", (int)value); }
	}

	/// <summary>
	/// The identity the player last signed in with.
	/// </summary>
	public static LoginBy AuthLoginBy
	{
		get { return (LoginBy)PlayerPrefs.GetInt("AuthLoginBy", 0); }
		set { PlayerPrefs.SetInt("AuthLoginBy", (int)value); }
	}

	public static long RegistrationTimestamp
	{
		get
		{
			long timestamp;
			return long.TryParse(EnvironmentPrefs.GetString("RegistrationTimestamp", "0"), out timestamp) ? timestamp : 0L;
		}
		set { EnvironmentPrefs.SetString("RegistrationTimestamp", value.ToString(CultureInfo.InvariantCulture)); }
	}

	public static string LastLaunchedAppVersion
	{
		get { return PlayerPrefs.GetString("LastLaunchedAppVersion", null); }
		set { PlayerPrefs.SetString("LastLaunchedAppVersion", value); }
	}

	/// <summary>
	/// The faction the player played last, kept by id so its bundles can be preloaded before the
	/// profile is in.
	/// </summary>
	public static FactionConfig LastFaction
	{
		get
		{
			string id = PlayerPrefs.GetString("LastFaction", null);
			return string.IsNullOrEmpty(id) || Config.Shared == null ? null : Config.Shared.GetFactionConfigById(id);
		}
		set { PlayerPrefs.SetString("LastFaction", value == null ? null : value.id); }
	}

	/// <summary>
	/// The campaign level a debug battle uses when it names none.
	/// </summary>
	public static string SavedVillageName
	{
		get { return PlayerPrefs.GetString("SavedVillageName", null); }
		set { PlayerPrefs.SetString("SavedVillageName", value); }
	}

	public static bool BackgroundPreloadBundles
	{
		get { return GetBool("BackgroundPreloadBundles", true); }
		set { SetBool("BackgroundPreloadBundles", value); }
	}

	public static bool DevLogin
	{
		get { return GetBool("DevLogin", false); }
		set { SetBool("DevLogin", value); }
	}

	public static bool DebugAllowed
	{
		get { return GetBool("DebugAllowed", false); }
		set { SetBool("DebugAllowed", value); }
	}

	public static bool DebugTroops
	{
		get { return GetBool("DebugTroops", false); }
		set { SetBool("DebugTroops", value); }
	}

	public static bool DebugShop
	{
		get { return GetBool("DebugShop", false); }
		set { SetBool("DebugShop", value); }
	}

	public static bool DebugTimelines
	{
		get { return GetBool("DebugTimelines", false); }
		set { SetBool("DebugTimelines", value); }
	}

	public static bool SkipReqs
	{
		get { return GetBool("SkipReqs", false); }
		set { SetBool("SkipReqs", value); }
	}

	public static bool SkipTutorial
	{
		get { return GetBool("SkipTutorial", false); }
		set { SetBool("SkipTutorial", value); }
	}

	public static bool TileLogger
	{
		get { return GetBool("TileLogger", false); }
		set { SetBool("TileLogger", value); }
	}

	public static bool UseWipCms
	{
		get { return GetBool("UseWipCms", false); }
		set { SetBool("UseWipCms", value); }
	}

	public static bool ShowPerformance
	{
		get { return GetBool("ShowPerformance", false); }
		set { SetBool("ShowPerformance", value); }
	}

	/// <summary>
	/// True when the last load that got through ran this same app version.
	/// </summary>
	public static bool WasPreviousSuccessfulLoadSameVersion()
	{
		return PlayerPrefs.GetString("SuccessfulLoadVersion", null) == Application.version;
	}

	public static void MarkSuccessfulLoadVersion()
	{
		PlayerPrefs.SetString("SuccessfulLoadVersion", Application.version);
	}

	public static IEnumerable<string> GetRecentUsernames()
	{
		string names = PlayerPrefs.GetString(RECENT_USERNAMES_KEY, string.Empty);
		return names.Split(new[] { RECENT_USERNAMES_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Numbers and dates are shown in the culture of the chosen language; one that .NET does not
	/// know keeps the current culture.
	/// </summary>
	public static void UpdateCulture()
	{
		try
		{
			SALang.Culture = string.IsNullOrEmpty(Language) ? CultureInfo.CurrentCulture : new CultureInfo(Language);
		}
		catch (ArgumentException)
		{
			SALang.Culture = CultureInfo.CurrentCulture;
		}
	}

	private static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
