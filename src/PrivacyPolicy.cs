/*
 * Tracks whether the privacy policy was shown on the load screen during this run, and opens the
 * policy page from its button.
 */
using com.torvinex.wolf.config;
using JsonFx.Json;
using UnityEngine;

class PrivacyPolicy
{
	/// <summary>
	/// Static and not stored, so it resets each time the app starts.
	/// </summary>
	private static bool hasShownOnLoadScreen;

	public static bool ShouldShowOnLoadScreen()
    {
        return !hasShownOnLoadScreen;
    }

    public static void MarkShownOnLoadScreen()
    {
        hasShownOnLoadScreen = true; 
    }

	public static void PrivacyPolicyButtonClicked()
	{
		string url = Lang.TranWithoutDebug( "privacy-policy-button-url", "http://www.game-studio.example/help/privacy-policy-3/" );
		if (!string.IsNullOrEmpty( url ))
        {
            Application.OpenURL( url );
        }
	}
}
