using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Keeps in PlayerPrefs whether the app is running, paused or ended, and the screen and context it
/// was last in. A start that finds the app still marked running reports that the last run crashed.
/// </summary>
public static class AppCrashDetection
{
	private const string StateKey = "AppCrashDetection.State";
	private const string ScreenKey = "AppCrashDetection.Screen";
	private const string ContextKey = "AppCrashDetection.Context";

	public static void InitAndDetect()
	{
		if (PlayerPrefs.GetString(StateKey, "") == "running")
		{
			Logger.Warn("App crashed on its last run", "screen", PlayerPrefs.GetString(ScreenKey, ""), "context", PlayerPrefs.GetString(ContextKey, ""));
		}
		Mark("running");
	}

	public static void MarkAppPaused() { Mark("paused"); }

	public static void MarkAppResumed() { Mark("running"); }

	public static void MarkAppEnded() { Mark("ended"); }

	public static void MarkAppScreen(string screen)
	{
		PlayerPrefs.SetString(ScreenKey, screen);
	}

	public static void MarkAppContext(ClientContext context)
	{
		PlayerPrefs.SetString(ContextKey, context == null ? "" : context.GetType().Name);
	}

	private static void Mark(string state)
	{
		PlayerPrefs.SetString(StateKey, state);
		PlayerPrefs.Save();
	}
}
