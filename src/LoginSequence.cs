/*
 * Runs login as a coroutine that adds LoadingTask components to the session's game object, links
 * them through dependencies and shows their combined progress on a transition screen. LoginTask
 * takes the handed lock or shows a transition, then builds tasks for initial bundles, connect,
 * sync, remaining faction bundles, asset preload, shader warmup and world loading. It adds a
 * presync step when the previous load was not marked successful or startup bundles are not cached.
 * StartLoadTasks scales weights and subscribes the text and progress handlers, then starts every
 * task. The coroutine yields each frame until every task reports full progress, then tracks boot
 * time on first load, processes start parameters and marks the load version.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.profiler;

public class LoginSequence {
    /// <summary>
    /// Task weights are scaled to sum to LOADING_PERCENT on top of INITIAL_PERCENT, so the summed
    /// progress runs from INITIAL_PERCENT up to their sum.
    /// </summary>
    const float LOADING_PERCENT = .96875f;
    const float INITIAL_PERCENT = .015625f;
	
	public int OverrideTutorialGroup       = 0;

	public bool IsFirstAppLoad = false;
	
	DateTime startTime;

	List<LoadingTask> tasks = new List<LoadingTask>();
	
	// Prevents any input to the game until it's done
	Transition.Lock transition;
	
	public IEnumerator LoginTask(Session session, string environment, Transition.Lock handedLock) {
        // Ensure we don't start a login sequence twice.
		if (transition != null) {
			Debug.LogError("Why are you logging in twice?");
			yield break;
		}
		startTime = DateTime.UtcNow;
		
		Logger.InfoCh("config", "LoginSequence using environment " + environment);
		EnvironmentPrefs.environment = environment;
		
		//Clean up
		DeviceSettings.MockedComms = false;

		LoadTimeProfiler.StartAnalyticRecord( this.IsFirstAppLoad ? "login-first" : "login" );

		// A handed lock lets an already shown transition carry on instead of opening a new one.
		if (handedLock != null)
		{
			transition = handedLock;
		}
		else
		{
			transition = Transition.Show(TransitionType.Wolf);
		}
		Transition.SetText("...");
		Transition.SetProgress(INITIAL_PERCENT);
		
		if (BundleLoader.UseAssetBundles()) {
			ResourceLoader.Instance.InitializeBundleStates();
		}

        // Load asset bundles to get enough userdata so that world setup can proceed.
        var initialBundleLoad = session.gameObject.AddComponent<BundleLoadingTask>();
        if (BundleLoader.UseAssetBundles()) {
            var initialBundleNames = BundleLoader.GetPreloadBundleNames();
            var initialBundleStates = BundleLoader.GetBundleStates(initialBundleNames);
            var initialBundleStatesWithDependencies = BundleLoader.AddBundleDependencies(initialBundleStates);
            initialBundleLoad.SetBundleNames(initialBundleStatesWithDependencies.Select(b => b.Name));
			initialBundleLoad.ComputeTaskWeight();
        }
        tasks.Add(initialBundleLoad);


        // Establish connection to the game backend.
		var connectTask = session.gameObject.AddComponent<ConnectTask>();
		// These multipliers set relative shares before normalisation: connect and sync are
		// doubled, shader warmup is halved and world loading is quadrupled.
		connectTask.TaskWeight *= 2;
		tasks.Add(connectTask);

        // Sync data down from the backend.
		var syncTask = session.gameObject.AddComponent<SyncLoadingTask>();
		syncTask.OverrideTutorialGroup = OverrideTutorialGroup;
		syncTask.TaskWeight *= 2;
		syncTask.Dependencies.Add(connectTask);
		tasks.Add(syncTask);

        // Load the remaining faction asset bundles.
        var remainingBundleLoad = session.gameObject.AddComponent<BundleLoadingTask>();
        if (BundleLoader.UseAssetBundles()) {
			// The weight becomes the estimated download size, so after normalisation this task's
			// share grows with the bytes still to fetch.
			remainingBundleLoad.TaskWeight = EstimateFactionDownloadSize(initialBundleLoad.BundleNames);
        }
		remainingBundleLoad.Dependencies.Add(connectTask);
        remainingBundleLoad.Dependencies.Add(initialBundleLoad); 
		tasks.Add(remainingBundleLoad);

        // Preload important assets.
		var assetPreloadTask = session.gameObject.AddComponent<AssetPreloadTask>();
        assetPreloadTask.Dependencies.Add(initialBundleLoad);
		tasks.Add(assetPreloadTask);
		
        // Pre-compile all shaders that will click World to scene and thus cause hiccups.
        var shaderWarmup = session.gameObject.AddComponent<ShaderWarmupTask>();
        shaderWarmup.TaskWeight *= .5f;
        shaderWarmup.Dependencies.Add(assetPreloadTask);
        tasks.Add(shaderWarmup);

        // Set up the world scene/view (player's base).
        var worldLoadingTask = session.gameObject.AddComponent<WorldLoadingTask>();        
        worldLoadingTask.TaskWeight *= 4;
        worldLoadingTask.SyncTask = syncTask;
        worldLoadingTask.Dependencies.Add(syncTask);
        worldLoadingTask.Dependencies.Add(assetPreloadTask);
        worldLoadingTask.Dependencies.Add(shaderWarmup);
        tasks.Add(worldLoadingTask);
		
		// Just presyncing if the previous load took too long or the bundles aren't cached
		var successfulPreviousLoad = DeviceSettings.WasPreviousSuccessfulLoadSameVersion();
		var bundlesAreCached = BundleLoader.AreRequiredStartupBundlesCached();
        Logger.InfoCh("load", "previousLoadSuccess=", successfulPreviousLoad, " bundlesAreaCached=", bundlesAreCached);
		// With presync, the order becomes connect, then presync, then the remaining bundles, then
		// sync, then world loading.
		if (!successfulPreviousLoad || !bundlesAreCached) {
			var presyncTask = session.gameObject.AddComponent<PresyncTask>();
			tasks.Add(presyncTask);
			
			presyncTask.Dependencies.Add(connectTask);
			presyncTask.BundleTaskForPresync = remainingBundleLoad;
            remainingBundleLoad.Dependencies.Add(presyncTask);
			syncTask.Dependencies.Add(remainingBundleLoad);
		} 

		
		// Tasks are wired and started before the transition lock is released.
		StartLoadTasks();

		// Show the transition
		transition.Release();
		
		// Progress below 1 on any task keeps the coroutine yielding once per frame.
		while (tasks.Any(t => t.Progress < 1.0f)) {
			yield return null;
		}
		
		Transition.SetProgress(LOADING_PERCENT);

		LoadTimeProfiler.EndAnalyticRecord( this.IsFirstAppLoad ? "login-first" : "login" );

		// Track the total loading time
		if (IsFirstAppLoad) {
			var parameters = new Dictionary<string, string>() {
				{ "prf_timing", (DateTime.UtcNow - startTime).TotalSeconds.ToString() }
			};
			Analytics.AddDeviceParams(parameters);
			Analytics.TrackEvent("performance.track.boottime", parameters);
		}	
		
		App.Instance.ProcessStartParams();
				
		DeviceSettings.MarkSuccessfulLoadVersion(); //We'll do this even if presyncing is not done yet.
	}

	/// <summary>
	/// With a known last faction, sums the sizes of that faction's preload bundles and their
	/// dependencies, excluding the given bundles and any already cached. Otherwise it returns the
	/// largest such sum over every faction config, or 0 if there are none.
	/// </summary>
	private static long EstimateFactionDownloadSize(string[] excludeBundles) {
		if (DeviceSettings.LastFaction != null) {
			var assets = new List<string>();
			FactionUtils.GetPreloadAssetBundleNames(DeviceSettings.LastFaction, assets);
			var requiredBundles = BundleLoader.GetBundleStates(assets);
			var requiredBundlesWithDependencies = BundleLoader.AddBundleDependencies(requiredBundles);

			var missingBundles = from bundle in requiredBundlesWithDependencies.Except(BundleLoader.GetBundleStates(excludeBundles))
								 where !bundle.IsCached()
								 select bundle;
			var totalSize = BundleLoader.CalculateTotalSize(missingBundles);
			return totalSize;
		} else {
			long largestSeen = 0;
			foreach (var faction in Config.Shared.factionConfigs) {
				var assets = new List<string>();
				FactionUtils.GetPreloadAssetBundleNames(faction, assets);
				var requiredBundles = BundleLoader.GetBundleStates(assets);
				var requiredBundlesWithDependencies = BundleLoader.AddBundleDependencies(requiredBundles);
	
				var missingBundles = from bundle in requiredBundlesWithDependencies.Except(BundleLoader.GetBundleStates(excludeBundles))
								     where !bundle.IsCached()
									 select bundle;
				var totalSize = BundleLoader.CalculateTotalSize(missingBundles);
				if (totalSize > largestSeen) {
					largestSeen = totalSize;
				}
			}
			return largestSeen;
		}
	}

    /// <summary>
    /// Each weight is multiplied by LOADING_PERCENT divided by the total. Weights 1, 2, 2 and 1
    /// each become weight × .96875/6. A total at or below Single.Epsilon leaves the weights
    /// unscaled.
    /// </summary>
    void StartLoadTasks() {

        var totalWeight = 0f;
		foreach (var task in tasks) {
			totalWeight += task.TaskWeight;
			task.TextUpdated += UpdateTransitionText;
			task.ProgressUpdated += UpdateTransitionProgress;
		}

        if (totalWeight > Single.Epsilon) {
            var multiplier = LOADING_PERCENT / totalWeight;

            foreach (var task in tasks) {
                task.TaskWeight = task.TaskWeight * multiplier;
            }
        }

        foreach (var task in tasks) {
            task.StartLoad();
        }
	}
	
	
	/// <summary>
	/// Shows the text of the first running task, in list order, that has non-empty text.
	/// </summary>
	void UpdateTransitionText() {
		foreach (var loadTask in tasks) {
			if (loadTask.Running && !string.IsNullOrEmpty(loadTask.Text)) {
				Transition.SetText(loadTask.Text);
				break;
			}
		}
	}
	
	/// <summary>
	/// Example: weights .5 and .46875, with the first task done and the second half done, give
	/// .015625 + .5 + .234375 = .75.
	/// </summary>
	void UpdateTransitionProgress() {
		var progression = INITIAL_PERCENT;
		
		foreach (var task in tasks) {
			progression += task.Progress * task.TaskWeight;
		}
		
		Transition.SetProgress(progression);
	}
}
