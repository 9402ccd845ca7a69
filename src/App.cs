/*
 * Holds the app-wide singleton that sets up engine timing and services once, restarts the game,
 * and reacts to pause, resume and quit. The first read of Instance finds or creates a game object
 * named "App" and runs Init once. Restart tears down the session, tweens, UI, sound and world
 * view, passes through a blank scene to free assets, then loads the main scene. On resume, a
 * session either picks up where it left off or the whole app restarts, depending on how long it
 * was paused.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

using com.torvinex.wolf.config;

using com.torvinex.wolf;

public class App : MonoBehaviour {
	private bool initialised = false;
	private static App _instance;

	public readonly ErrorIncidents Errors = new ErrorIncidents();
	public string LastLaunchedAppVersion {get; private set;}
	
	private DateTime pausedTime;

	public static App Instance {
		get {
			EnsureInit();
			return _instance;
		}
	}
	
	/// <summary>
	/// The null check runs on every access, and the initialised flag inside Init makes a second
	/// Init on the same object do nothing.
	/// </summary>
	public static void EnsureInit() {
		if (_instance == null) {
			_instance = AppUtils.GetOrCreateStaticGameObject<App>("App");
			_instance.Init();
		}
	}
		
	protected void Init() {
		if (initialised == true) {
			return;
		}
	
		initialised = true;

		Time.fixedDeltaTime = Constants.WORLD_DELTA_TIME;
		Time.maximumDeltaTime = 0.2f;
		
		// The previous launch's version must be read before the current one is stored, so
		// LastLaunchedAppVersion keeps the old value for the whole run; swapping these lines would
		// make DidAppVersionChange always return false.
		LastLaunchedAppVersion = DeviceSettings.LastLaunchedAppVersion;
		DeviceSettings.LastLaunchedAppVersion = "1.28.0.13061";
		
		WolfLogging.Init();
		AppCrashDetection.InitAndDetect();
		WolfIAP.Initialise();
		SALang.Translator = Config.LangHandle;
		WolfDevice.UpdateDeviceDetails();
		
		GoogleConversionTracking.TrackStartup();
		Analytics.AttributionInit();
		
		AppUtils.GetOrCreateStaticGameObject<FpsRecorder>("FpsRecorder");
		
		Logger.Info("App Initialised...", this, "Version", "1.28.0.13061", "Unity version", Application.unityVersion);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		DeviceSettings.UpdateCulture();
	}

	public bool DidAppVersionChange() {
		return LastLaunchedAppVersion != "1.28.0.13061";
	}

	public void RestartWithTransition() {
		Transition.Lock transition = Transition.Show(TransitionType.Wolf);
		Restart(transition);
	}

	public void Restart(Transition.Lock transition) {
		StartCoroutine(RestartCoroutine(() => {
			transition.Release();
		}));
	}

	public void Restart() {
		StartCoroutine(RestartCoroutine(null));
	}

	/// <summary>
	/// The session is stopped and the current world view is cleared before any scene change.
	/// Loading "Blank" and waiting a frame lets the old scene go before UnloadUnusedAssets runs.
	/// The second frame passes before transition locks are released and "Main" is requested, and
	/// onDone runs only after that.
	/// </summary>
	IEnumerator RestartCoroutine(Action onDone) {
		Logger.Info("App Restart");
		
		if (Session.Exists) {
			Session.Instance.Stop();
		}
		
		HOTween.Kill();
		RootUI.RemoveElements();
		Sound.StopMusic();
		Sound.RemoveAllDynamicAudio();
		
		if (WorldView.Current != null) {
			WorldView currentView = WorldView.Current;
			// The static reference is cleared before Destroy, so WorldView.Current never points at
			// a view that is being destroyed.
			WorldView.ClearCurrent();
			Destroy(currentView.gameObject);
		}
				
		LoadScene("Blank");
		
		yield return null;
		
		Resources.UnloadUnusedAssets();
		
		yield return null;
		
		Transition.ReleaseAllLocks();
		
		LoadScene("Main");
		
		if (onDone != null) {
			onDone();
		}
	}
	
	public static void LoadScene(string sceneName) {
		Application.LoadLevel(sceneName);
	}

	public void ProcessStartParams() {
		Dictionary<string, string> startParams = PluginListener.Instance.SyncStartParams();
		foreach (string key in startParams.Keys) {
			Logger.InfoCh ("plugins", "start param", key, startParams [key]);
		}

		// A "reminderAnalytic" start parameter means the app was opened from a local notification,
		// and its value becomes the notification id in the event.
		if (startParams.ContainsKey ("reminderAnalytic")) {
			string eventValue = startParams ["reminderAnalytic"];
            Analytics.TrackEvent("game_open_from_local_notif", "local_notif_id", eventValue);
		}

		startParams.Clear ();
	}
	
	void OnApplicationPause(bool paused) {
		if (paused) {
			pausedTime = DateTime.UtcNow;
			    
			if (Session.Exists) {
				Session.Instance.Pause();
			}

			AppCrashDetection.MarkAppPaused();
		} else {
			AppCrashDetection.MarkAppResumed();
			if (Session.Exists) {
				DateTime now = DateTime.UtcNow;
				
				GameConfig gameConfig = Config.Shared;
				// The threshold is at least 10 seconds; a missing config gives 0, which becomes
				// 10. A configured 300 stays 300, and 5 becomes 10.
				int restartThresholdSeconds = Math.Max(10, gameConfig == null || gameConfig.globals == null ? 0 : gameConfig.globals.resumeRestartAfterSecs);
				// With a 10 second threshold and a pause at 12:00:00, resuming at 12:00:11
				// restarts the app, while resuming at 12:00:05 resumes the session. A clock
				// earlier than pausedTime also forces a restart.
				if (now < pausedTime || now > pausedTime.AddSeconds(restartThresholdSeconds)) {					
					Logger.InfoCh ("UI", "Restart app due to sleeping for " + (now - pausedTime).TotalSeconds + " seconds.");
					Instance.Restart();	
				} else {				
					Session.Instance.Resume();
		
					Instance.ProcessStartParams();
				}
			}
		}
	}
	
	void OnApplicationQuit() {
		if (Session.Exists) {
			Session.Instance.Stop();
		}

		AppCrashDetection.MarkAppEnded();
	}
}
