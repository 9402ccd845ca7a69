/*
 * Coroutine that downloads an expansion file with WWW, reports progress and errors through
 * optional callbacks, writes the bytes under the expansion path, then starts a restarter activity
 * through JNI. Load first calls CheckForObbOnStart and stops at once when it returns true.
 * Otherwise it polls the request, saves or reports the result, and calls
 * RestartGameAfterOBBDownload between two one-second waits.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public static class ObbLoader
{
	public static IEnumerator Load(System.Action<float> onProgress, System.Action<string> onError)
	{
		if (CheckForObbOnStart()) {
			yield break;
		}

		string mainPath = string.Empty;
		WWW www = null;

		if (www == null) {
			try {
				www = new WWW(mainPath);
			} catch (System.Exception e) {
				if (onError != null) {
					onError(e.Message);
				} else {
					Debug.LogError(e.Message);
				}
				yield break;
			}

			// Polls every 0.2 seconds and reports progress after each wait, so even a request that
			// finishes during the first wait reports once.
			while (www != null && !www.isDone) {
				yield return new WaitForSeconds(0.2f);

				if (www != null && onProgress != null) {
					onProgress(www.progress);
				}
				
			}
		}

		if (www.error != null) {

			Debug.Log("www load obb error: " + www.error);
			if (onError != null) {
				onError(www.error);
			} else {
				Debug.LogError(www.error);
			}
		} else {
			// The folder is created before writing so that WriteAllBytes does not fail on a
			// missing directory; it does nothing if the folder already exists.
			Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
			byte[] bytesData = www.bytes;
			if (bytesData != null) {
				File.WriteAllBytes(GooglePlayDownloader.GetPathForSavingOBB(), bytesData);
			} else {
				Debug.Log("load obb: Bytes were null");
			}
		}

		// The restart runs whether the download failed or succeeded.
		yield return new WaitForSeconds(1.0f);

		RestartGameAfterOBBDownload();

		yield return new WaitForSeconds(1.0f);
	}

	private static void RestartGameAfterOBBDownload()
	{
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {

			var currentActivityObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
			

			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", currentActivityObject, new AndroidJavaClass("com.torvinex.unity3d.obb_downloader.ObbDownloaderGameRestarterActivity"));
			int intent_flags = 65536; 
			intentObject.Call<AndroidJavaObject>("addFlags", intent_flags);
			currentActivityObject.Call("startActivity", intentObject);
			
			// A Java exception raised by these calls is printed and cleared so that it does not
			// stay pending for later JNI calls.
			if (AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero) {
				AndroidJNI.ExceptionDescribe();
				AndroidJNI.ExceptionClear();
			}
		}
	}

	private static bool CheckForObbOnStart()
	{
		if (string.IsNullOrEmpty(string.Empty)) {
			return true;
		}

		Debug.Log("Start Preloading Obb");

		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		Debug.Log("Exp path: " + expPath);
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		Debug.Log("Main path: " + mainPath);
		if (mainPath == null) {
			return false;
		}

		return true;
	}
}
