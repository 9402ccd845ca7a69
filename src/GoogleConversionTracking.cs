/*
 * Sends one conversion report at startup by calling a static Java reporter through Unity's Android
 * bridge, and skips this in the editor. Every failed lookup logs an error and returns before the
 * static alreadyTracked flag is set, so a later call tries again.
 */
using UnityEngine;

public class GoogleConversionTracking {

	private static bool alreadyTracked;

	public static void TrackStartup() {
		if (alreadyTracked || Application.isEditor) {
			return;
		}

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (unityPlayer == null) {
			Logger.ErrorCh("analytics", "Failed to find UnityPlayer class in java");
			return;
		}

		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		if (activity == null) {
			Logger.ErrorCh("analytics", "Failed to get UnityPlayer currentActivity in java");
			return;
		}

		AndroidJavaClass conversionReporter = new AndroidJavaClass("com.google.ads.conversiontracking.DoubleClickConversionReporter");
		if (conversionReporter == null) {
			Logger.ErrorCh("analytics", "Failed to get DoubleClickConversionReporter class in java");
			return;
		}

		conversionReporter.CallStatic("reportWithConversionId", activity, "YOUR_CONVERSION_ID", null, null, false);
		Logger.InfoCh("analytics", "Called DoubleClickConversionReporter.reportWithConversionId in java with code YOUR_CONVERSION_ID");
		// Set only after the report call, so an exception thrown by CallStatic leaves tracking
		// unmarked.
		alreadyTracked = true;
	}
}
