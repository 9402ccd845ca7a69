/*
 * Maps the running Unity player platform to the name used for asset bundles; GetPlatformName reads
 * Application.platform and hands it to the private switch.
 */
using UnityEngine;

public static class AssetBundleUtility {
	public static string GetPlatformName() {
		return GetPlatformForAssetBundles(Application.platform);
	}

	private static string GetPlatformForAssetBundles(RuntimePlatform platform) {
		switch(platform) {
			case RuntimePlatform.Android:
				return "Android";

			case RuntimePlatform.IPhonePlayer:
				return "iOS";

			case RuntimePlatform.WebGLPlayer:
				return "WebGL";

			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.OSXWebPlayer:
				return "WebPlayer";

			case RuntimePlatform.WindowsPlayer:
				return "Windows";

			case RuntimePlatform.OSXPlayer:
				return "OSX";

			// Any other platform, the editor included, yields null, so callers must cope with a
			// missing name.
			default:
				return null;
		}
	}
}
