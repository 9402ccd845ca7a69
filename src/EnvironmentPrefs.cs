/*
 * Routes every read, write and delete through GetKey, so values saved under one environment name
 * never collide with another's. The environment name itself is stored under a fixed key without
 * the prefix. It is loaded lazily on first use and cached in _environment.
 */
using UnityEngine;


/// Convenient wrapper for Unity's player preferences.
/// Automatically adds a "env.{environment}." prefix to prefs keys for easy dev/prc/test environment switching.
/// Use EnvironmentPrefs.environment to change the current environment.
public static class EnvironmentPrefs
{
	private static string _environment;

	static EnvironmentPrefs()
	{
	}

	public static string environment
	{
		get
		{
			// Null means not loaded yet; the first read falls back to the stored name, or "ptr" if
			// none was ever saved.
			if (_environment == null)
			{
				_environment = PlayerPrefs.GetString("EnvironmentPrefs.environment", "ptr");
			}
			return _environment;
		}
		set
		{
			_environment = value;
			// Assigning null only clears the cache without touching storage, so the next get
			// reloads the previously saved name.
			if (_environment != null)
			{
				PlayerPrefs.SetString("EnvironmentPrefs.environment", _environment);
				PlayerPrefs.Save();
			}
		}
	}

	public static void DeleteKey (string key)
	{
		PlayerPrefs.DeleteKey(GetKey(key));
	}

	public static float GetFloat (string key, float defaultValue = 0.0f)
	{
		return PlayerPrefs.GetFloat(GetKey(key), defaultValue);
	}

	public static int GetInt (string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(GetKey(key), defaultValue);
	}

	public static string GetString (string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(GetKey(key), defaultValue);
	}

	public static long GetLong (string key, long defaultValue = 0L)
	{
		long result;
		// PlayerPrefs has no long type, so longs are kept as strings; an unparsable stored value
		// such as "abc" also returns defaultValue.
		string s = PlayerPrefs.GetString(GetKey(key), defaultValue.ToString());
		if (long.TryParse(s, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static bool HasKey (string key)
	{
		return PlayerPrefs.HasKey(GetKey(key));
	}

	public static void SetFloat (string key, float value)
	{
		PlayerPrefs.SetFloat(GetKey(key), value);
	}

	public static void SetInt (string key, int value)
	{
		PlayerPrefs.SetInt(GetKey(key), value);
	}

	public static void SetString (string key, string value)
	{
		// Unlike the environment setter, the value setters do not flush; call Save to persist
		// them.
		PlayerPrefs.SetString(GetKey(key), value);
	}

	public static void SetLong (string key, long value)
	{
		PlayerPrefs.SetString(GetKey(key), value.ToString());
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	private static string GetKey(string key)
	{
		// Example: environment "dev" and key "score" give "env.dev.score".
		return "env." + environment + "." + key;
	}
}
