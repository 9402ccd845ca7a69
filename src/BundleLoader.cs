/*
 * Downloads asset bundles into the engine's disk cache, loads them into memory and serves assets
 * out of them by asset id. A lazily loaded description lists each bundle's hash, CRC, size,
 * preload flag and dependencies. InitializeBundleStates turns it into a static name-to-status
 * table shared by all instances, and it must run before the methods that read that table. Each
 * AssetBundleStatus runs one bundle's download, with retries, progress and error events. Batch
 * loaders add dependencies and weight progress by byte size, while LoadAsync and LoadImmediate
 * pick a loaded or LOD-matching bundle for an asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ThreadPriority = UnityEngine.ThreadPriority;
using com.torvinex.wolf.config;

/// <summary>
/// This class provides all the functions around downloading and caching of asset bundles, and initializing resource with asset bundles.
/// There should be only one BundleLoader in a game, but this is not being enforced.
/// </summary>

public sealed class BundleLoader : MonoBehaviour
{
	public const string BUNDLE_EXTENSION = ".assetbundle";
	public const string LOD_ASSETBUNDLE_SUFFIX = "-lod.assetbundle";
	public const string SHARED_ASSETBUNDLE = "shared.assetbundle";
	public const string SHAREDLOD_ASSETBUNDLE = "shared-lod.assetbundle";

	public const string AUTOBOT_CANVAS_ASSETBUNDLE = "home_autobot-lod.assetbundle";
	public const string DECEPTICON_CANVAS_ASSETBUNDLE = "home_decepticon-lod.assetbundle";

	
	public const string SCENE_BUNDLE_PREFIX = "scene_";

	public const string ASSET_BUNDLE_VARIANT_LOW = "low";
	public const string ASSET_BUNDLE_VARIANT_HIGH = "high";

	public const string S3_ASSETS_ROOT = "https://assets.bundles.example";

	/// <summary>
	/// Static and writable, so any change made at runtime is seen by every later call;
	/// LoadAutoDownloadBundles copies it into a list before appending building bundles.
	/// </summary>
	public static string[] AUTO_DOWNLOAD_BUNDLE_NAMES = {"home_autobot-lod.assetbundle",
														 "home_decepticon-lod.assetbundle",
														 "spacebridge.assetbundle",
														 "interiors.assetbundle",
														 "alliance.assetbundle",
														 "war.assetbundle"};

	/// <summary>
	/// Applied as the engine cache's disk cap in Awake; 512 * 1024 * 1024 is 536,870,912, which
	/// still fits in int before widening to long.
	/// </summary>
	private const long MAX_CACHE_SIZE = 512 * 1024 * 1024; // 512 MB

	AssetBundlesDescription bundlesDescription;

	/// <summary>
	/// Loads the description from Resources on first access; a null result is not kept, so each
	/// later access tries again.
	/// </summary>
	AssetBundlesDescription BundlesDescription
	{
		get
		{
			if (bundlesDescription == null)
				bundlesDescription = LoadAssetBundlesDescription ();
			return bundlesDescription;
		}
	}

	// This data is separate because multiple instances of BundleLoader might exist, but the data is shared
	static Dictionary<string, AssetBundleStatus> bundleStates;

	/// <summary>
	/// Holds one bundle's description, download state and, after a non-preload load, its in-memory
	/// AssetBundle. The static table has one instance per bundle name, so every caller waiting on
	/// the same bundle shares these events and flags.
	/// </summary>
	public class AssetBundleStatus
	{
		internal AssetBundleStatus (AssetBundlesDescription.Bundle description)
		{
			this.description = description;
		}

		public event Action<AssetBundle> Loaded;
		public event Action<float> Progress;
		public event Action<string> Error;

		public string Name { get { return description.Name; } }
		public long BundleSize { get { return description.BundleSize; } }

		public AssetBundle AssetBundle { get; private set; }

		public bool ShouldPreload { get { return description.Preload; } }

		public bool IsLoading { get; private set; }
		public string[] DependencyBundleNames { get { return description.BundleDependencies; } }

		AssetBundlesDescription.Bundle description;

		/// <summary>
		/// Set by Load and cleared by LoadOrWaitLoad; Load reads it only after the download
		/// finishes, so a change during the download decides whether the bundle is kept or
		/// unloaded.
		/// </summary>
		public bool IsPreload;

		WWW www;

		public bool IsLoaded
		{
			get		
			{
				return AssetBundle != null;
			}
		}

		/** Returns true if the AssetBundle is in the disk cache */
		public bool IsCached()
		{
			// Cache entries are keyed by URL plus hash, and the URL itself carries hash and CRC,
			// so a changed bundle misses the old cache entry.
			Hash128 unityHash = Hash128.Parse (description.UnityHash);
			return Caching.IsVersionCached (GetAssetBundleUrl (Name), unityHash);
		}

		public bool IsMatchingLod()
		{
			// Names ending in the plain bundle extension have no variant and match every LOD
			// level. Otherwise ".high" counts as High and anything else as Low, e.g.
			// "ui.assetbundle.low" matches only when GeneralLOD is Low.
			if (Name.EndsWith (BundleLoader.BUNDLE_EXTENSION))
				return true;
			
			ELODLevel bundleLod;
			if (Name.EndsWith (".high"))
				bundleLod = ELODLevel.High;
			else
				bundleLod = ELODLevel.Low;
			return WolfDevice.GeneralLOD == bundleLod;
		}

		internal string GetAssetBundleUrl (string assetBundleName)
		{
			string platform = AssetBundleUtility.GetPlatformName ();
			// Builds root/AssetBundles/ptr/<platform>/<hash>-<crc>/<name>; hash and CRC always
			// come from this bundle's description, whatever name is passed.
			return string.Format ("{0}/AssetBundles/{1}/{2}/{3}-{4}/{5}", BundleLoader.S3_ASSETS_ROOT,
								  "ptr",
								  platform, description.UnityHash, description.UnityCrc, 
								  assetBundleName);
		}

		/// <summary>
		/// Downloads through LoadFromCacheOrDownload, retrying up to 10 times while attempts fail.
		/// Each failed attempt logs a warning and raises Error, so a listener can be called several
		/// times for one load; only after the tenth failure is the fatal error raised. A successful
		/// preload fires Loaded and then unloads the bundle, leaving AssetBundle null; a normal
		/// load keeps it.
		/// </summary>
		internal IEnumerator Load (bool preload)
		{
			string url = GetAssetBundleUrl (Name);

			Logger.InfoCh("asset", (preload?"Preloading":"Loading") + " asset bundle " + Name + " from " + 
				(!IsCached() ? url : "cache"));

			Hash128 bundleHash = Hash128.Parse (description.UnityHash);
			bool isCached = Caching.IsVersionCached (url, bundleHash);

			// Returns before IsLoading is set, so callers see the bundle as neither loading nor
			// loaded.
			if (preload && isCached)
			{
				// Avoid loading cached bundles in background
				yield break;
			}

			IsLoading = true;
			IsPreload = preload;

			// Taken once before the retry loop, so the reported timing covers all attempts so far.
			DateTime t0 = DateTime.Now;

			var trackingParameters = new Dictionary<string, string>()
				{
					{"prf_asset_type", this.Name},
					{"prf_asset_precached", isCached.ToString()},
					{"prf_asset_size", description.BundleSize.ToString()}
				};
			int attempts = 0;
			bool success = false;
			while (attempts < 10 && !success) { // Repeat downloads attempt 
				++attempts; 

				Analytics.TrackEvent("assetbundle.start", trackingParameters);

				www = WWW.LoadFromCacheOrDownload(url, bundleHash, description.UnityCrc);

				// HACK Loading WWW with low ThreadPriority runs whole download (main request) in the secondary thread,
				// which causes LOTS of lags and spikes. Use threadPriority only during the preloading, when we're load bundle
				// in the background, to avoid ANRs. See https://bugs.unity3d.com/issues/632381
				www.threadPriority = IsPreload ? ThreadPriority.Low : ThreadPriority.Normal;

				// Polls every 0.1 s instead of every frame, and stops as soon as an error string
				// appears.
				while (www != null && !www.isDone && string.IsNullOrEmpty(www.error))
				{
					if (Progress != null)
					{
						Progress(www.progress);
					}

					yield return new WaitForSeconds(0.1f); // Rough check for progress, to reduce load
				}

				TimeSpan time = (DateTime.Now - t0);
				trackingParameters["prf_timing"] = time.TotalSeconds.ToString("N3");

				if (www == null)
				{
					trackingParameters["prf_asset_error"] = "www-is-null";
					Analytics.TrackEvent("assetbundle.incomplete", trackingParameters);

					BundleLoader.LogBundleError("Error downloading asset bundle " + Name + " from " + url);
					
					if (Error != null) Error("Loading " + Name + ": Failed to initialize download");
				}
				else if (!string.IsNullOrEmpty(www.error))
				{
					trackingParameters["prf_asset_error"] = www.error;
					Analytics.TrackEvent("assetbundle.incomplete", trackingParameters);

					BundleLoader.LogBundleError(
						"Error downloading asset bundle " + Name + " from " + url + ": " + www.error);
					if (Error != null) Error("Loading " + Name + ": " + www.error);
				}
				else
				{
					success = true;
					if (Loaded != null)
					{
						// Loaded fires before the preload branch unloads the bundle, so handlers
						// get a live AssetBundle in both modes.
						Loaded(www.assetBundle);
					}

					if (!IsPreload)
					{
						AssetBundle = www.assetBundle;
					}
					else
					{
						// Unload(false) frees the bundle but keeps objects handlers already took
						// from it; the download stays in the disk cache.
						www.assetBundle.Unload(false);
					}

					Analytics.TrackEvent("assetbundle.end", trackingParameters);
				}

				Logger.InfoCh("asset", "Finished loading asset bundle " + Name);
				if (www != null)
				{
					// Disposed after every attempt, successful or not, so a retry starts with a
					// fresh request.
					www.Dispose();
					www = null;
				}
			} // end of attempts while loop 
			if (!success) {
				BundleLoader.LogFatalBundleError("Failed downloading asset bundle " + Name + " from " + url + " after " + attempts + " attempts");
			}

			// Cleared even after total failure; AwaitLoad callers then stop waiting with IsLoaded
			// still false.
			IsLoading = false;
		}

		// Wait until the bundle at least starts loading
		public IEnumerator AwaitLoad()
		{
			// Returns at once when no load is running, whether or not the bundle ever loaded.
			while (IsLoading && !IsLoaded)
				yield return null;
		}

		public IEnumerator LoadOrWaitLoad(bool preload=false)
		{
			if (IsLoading)
			{
				// A normal request joining a running preload raises the thread priority and clears
				// IsPreload, so the finished download is kept in memory instead of unloaded.
				if (!preload && IsPreload)
				{
					// Raising the priority
					Logger.InfoCh("asset", "Switched bundle load mode to non-preload for " + Name);
					www.threadPriority = ThreadPriority.Normal;
					IsPreload = false;
				}
				return AwaitLoad ();
			}

			return Load (preload);
		}

		public void Unload()
		{
			if (AssetBundle != null)
			{
				// Unload(true) also destroys objects loaded from this bundle, so assets still in
				// use lose their data.
				AssetBundle.Unload (true);
				AssetBundle = null;
				Logger.InfoCh("asset", "Unloaded asset bundle " + Name);
			}
		}
	}

	void Awake ()
	{
		// Caps the engine's disk cache at MAX_CACHE_SIZE when the component wakes.
		Caching.maximumAvailableDiskSpace = MAX_CACHE_SIZE;
	}

	/// <summary>
	/// Determines whether the specified assetId is in an asset bundle.
	/// </summary>
	/// <returns><c>true</c> if the specified assetId is in an asset bundle; otherwise, <c>false</c>.</returns>
	public bool IsInAssetBundle (string assetId)
	{
		bool retVal = false;
		// False whenever bundles are disabled in config, without touching the description.
		if (UseAssetBundles ())
		{
			retVal = BundlesDescription.IsInAssetBundle (assetId);
		}
		return retVal;
	}

	/// <summary>
	/// Gets the name of the asset bundle(s) an asset is in.
	/// </summary>
	/// <returns>The asset bundle names.</returns>
	/// <param name="assetId">Asset identifier.</param>
	public string[] GetAssetBundleNames (string assetId)
	{
		// Null, not an empty array, when bundles are disabled; LoadImmediate guards one of its
		// uses of this with ??.
		string[] retVal = null;

		if (UseAssetBundles ())
		{
			retVal = BundlesDescription.GetAssetBundleNames (assetId);
		}
		return retVal;
	}


	/// <summary>
	/// Returns the state
	/// </summary>
	public AssetBundleStatus GetLoadedAssetBundleStatus (string assetId)
	{
		AssetBundleStatus result = null;

		if (UseAssetBundles ())
		{
			// Returns the first listed bundle already in memory, in the description's order;
			// bundles still downloading are skipped.
			foreach (string bundleName in BundlesDescription.GetAssetBundleNames (assetId)) {
				AssetBundleStatus status;
				if (bundleStates.TryGetValue (bundleName, out status) && status.IsLoaded) {
					result = status;
					break;
				}
			}
		}

		return result;
	}


#region Initialize and Load Bundle Data
	public static AssetBundlesDescription LoadAssetBundlesDescription ()
	{
		// Path inside Resources is <platform>/AssetBundlesDescription.
		string path = AssetBundleUtility.GetPlatformName () + "/" + "AssetBundlesDescription";

		AssetBundlesDescription result = Resources.Load<AssetBundlesDescription> (path);
		Logger.InfoCh("asset", "Load asset bundles description from " + path + 
			" got " + 
			(result == null || result.Bundles == null ? "null" : result.Bundles.Count.ToString()));
		return result;
	}


	public void InitializeBundleStates()
	{
		// Builds the shared table once per process; later calls and other instances reuse it.
		// Dictionary.Add throws if the description lists a name twice.
		if (bundleStates == null)
		{
			bundleStates = new Dictionary<string, AssetBundleStatus> ();

			foreach (var bundle in BundlesDescription.Bundles)
			{
				bundleStates.Add(bundle.Name, new AssetBundleStatus(bundle));
			}
			// Checks space for all bundles at once, counting only those not yet cached.
			CheckForDiskSpace(new List<string>(bundleStates.Keys));
		}
	}

	void CheckForDiskSpace(List<string> bundleNames) {
		long totalSize = GetSizeToDownload(bundleNames);
		long diskSpace = AvailableDiskSpace.GetAvailableDiskSpaceBytes();
		// Let's take into account that we're creating temporary WWW files and assetBundle copies to bind to actuall assets.
		totalSize *= 2;
		
		// The uncached size has been doubled, e.g. 150 MB to download needs more than 300 MB free;
		// exactly equal counts as too little.
		if (totalSize >= diskSpace) {
			string errorText = Lang.Tran("asset-bundle-not-enough-space", "Not enough disk space to install.");
			ErrorIncident incident = new ErrorIncident(ErrorCodes.NotEnoughDiskSpaceForAssetBundles, errorText, "Not enough disk space to install Asset Bundles.");
			App.Instance.Errors.Throw(incident);
		} else {
			Logger.InfoCh("asset", "BundleLoader.CheckForDiskSpace diskSpace=" + diskSpace + " totalSize=" + totalSize);
		}
	}
	
	public static IEnumerable<string> GetPreloadBundleNames ()
	{
		// Reads the static table directly, so InitializeBundleStates must have run. Bundles whose
		// variant differs from the device LOD are left out.
		return bundleStates.Values
		  .Where (bs => (bs.ShouldPreload && bs.IsMatchingLod()))  // e.g. light or heavy bundles, depending on graphics setting
		  .Select (bs => bs.Name);
	}

	public static bool AreRequiredStartupBundlesCached()
	{
		if (UseAssetBundles())
		{
			IEnumerable<string> bundlesToPreload = GetPreloadBundleNames();
			IEnumerable<AssetBundleStatus> preloadBundleStatuses = GetBundleStates(bundlesToPreload);
			// Only the preload bundles themselves are checked, not their dependencies; with no
			// preload bundles All returns true.
			return preloadBundleStatuses.All(bs => bs.IsCached());
		}

		// Else return false
		return false;		
	}

	public static bool UseAssetBundles ()
	{
		return AppConfig.ASSET_BUNDLES;
	}

	public IEnumerator LoadAutoDownloadBundles (Action<float> onProgress, Action<string> onError)
	{
		// Does nothing when bundles are off or background preloading is disabled on the device.
		if (!UseAssetBundles() || !DeviceSettings.BackgroundPreloadBundles)
			yield break;

		Action<float, float, string> onProgress2 = null;
		if (onProgress != null)
			onProgress2 = (totalProgress, bundleProgress, message) => onProgress (totalProgress);

		// Let's download autobot/decepticon bundles and some others
		var bundleNames = AUTO_DOWNLOAD_BUNDLE_NAMES.ToList ();

		// Let's download castle bundles up to 2 levels above the current one
		if (Session.HasProfile)
		{
			var profile = Session.Instance.Profile;

			// Starts from the first two configured factions; a profile with a faction replaces
			// them with that faction and its rival, keeping two entries.
			var factions = Config.Shared.factionConfigs.Take (2).ToArray ();
			if (profile.Faction.Faction != null)
			{
				factions [0] = profile.Faction.Faction;
				factions [1] = profile.Faction.Faction.rivalFaction;
			}

			// Covers levels 1 to CastleLevel + 2, e.g. castle level 3 gives levels 1 to 5 for both
			// factions, as names like building-<id>-4 plus the extension; names absent from the
			// table are dropped.
			int maxCastleLevel = profile.CastleLevel + 2;
			for (int castleLevel = 1; castleLevel <= maxCastleLevel; ++castleLevel)
			{
				foreach (var faction in factions)
				{
					string bundleName = "building-" + faction.id + "-" + castleLevel + BUNDLE_EXTENSION;
					if (bundleStates.ContainsKey (bundleName))
						bundleNames.Add (bundleName);
				}
			}
		}

		// Preload mode, so these bundles end up in the disk cache but are not kept in memory.
		yield return StartCoroutine (LoadBundles (bundleNames, onProgress2, onError, true));
	}

	public IEnumerator LoadBundles (IEnumerable<string> bundleNames, Action<float, float, string> onProgress = null, 
		Action<string> onError = null, bool preload = false)
	{
		if (!UseAssetBundles ())
			yield break;

		// Dependencies come first in the list, so the loop below downloads them before the bundles
		// that need them.
		List<AssetBundleStatus> loadBundleStates = AddBundleDependencies (GetBundleStates (bundleNames)).ToList();
		long totalSize = CalculateTotalSize (loadBundleStates);

		// Load each bundle

		float baseProgress = 0.0f;
		
		for (int i = 0; i < loadBundleStates.Count; ++i) {
			AssetBundleStatus bundleState = loadBundleStates [i];
			Action<float> onBundleProgress = null;
			
			// Each bundle's share of the bar is its byte fraction, e.g. sizes 30 and 70 give 0.3
			// and 0.7; halfway through the second bundle the total reads 0.3 + 0.35 = 0.65.
			float bundleProportion = (float)bundleState.BundleSize / totalSize;

			if (onProgress != null)
			{
				onBundleProgress = bundleProgress => { 
					float fractionalProgress = bundleProportion * bundleProgress;
					onProgress (baseProgress + fractionalProgress, bundleProgress, bundleState.Name); 
				};
			}
			// Bundles load one after another, and baseProgress advances only after each finishes,
			// so the closure above adds to the right offset.
			yield return StartCoroutine (LoadBundle (bundleState.Name, onBundleProgress, onError, preload));
			baseProgress += bundleProportion;
		}
	}

	public static IEnumerable<AssetBundleStatus> GetBundleStates (IEnumerable<string> bundleNames)
	{
		// Names missing from the table, or every name before the table exists, are silently
		// dropped.
		return bundleNames.Select (bn => GetBundleStatus(bn)).Where (b => b != null);
	}

	public static AssetBundleStatus GetBundleStatus (string bundleName)
	{
		AssetBundleStatus status = null;

		if (bundleStates != null)
			bundleStates.TryGetValue (bundleName, out status);

		return status;
	}

	// Total size of bundles, including dependencies
	public static long GetTotalSize (IEnumerable<string> bundleNames)
	{
		return CalculateTotalSize (GetBundleStates (bundleNames));
	}
	
	public static long GetSizeToDownload (IEnumerable<string> bundleNames)
	{
		// Adds direct dependencies, then drops bundles already in the disk cache, so the sum is
		// what still has to be downloaded.
		return CalculateTotalSize (AddBundleDependencies (GetBundleStates (bundleNames)).Where(bs=>(!bs.IsCached())));
	}

	public static IEnumerable<AssetBundleStatus> AddBundleDependencies (IEnumerable<AssetBundleStatus> loadBundleStates)
	{
		// Only direct dependencies are added. Distinct compares instances, which works because
		// each name has one status object, and keeps first occurrences, so dependencies stay ahead
		// of the bundles that list them.
		return (loadBundleStates
			.SelectMany (lbs => GetBundleStates (lbs.DependencyBundleNames))
			.Concat (loadBundleStates).Distinct ());
	}

	public static long CalculateTotalSize (IEnumerable<AssetBundleStatus> loadBundleStates)
	{
		long totalSize = 0;
		foreach (AssetBundleStatus status in loadBundleStates)
			totalSize += status.BundleSize;
		return totalSize;
	}
#endregion


#region Asset Bundle Loading

	/// <summary>
	/// Swaps the variant suffix to suit device performance: on a low-performance device
	/// "x.assetbundle.high" loses its four letters "high" and becomes "x.assetbundle.low";
	/// otherwise ".low" names become ".high". Other names come back unchanged.
	/// </summary>
	public string GetLodCorrectBundleName(string bundleNameIn)
	{
		string bundleNameOut;
		if(WolfDevice.IsLowPerformance)
		{
			if(bundleNameIn.EndsWith(".assetbundle.high"))
			{
				bundleNameOut = bundleNameIn.Substring(0, bundleNameIn.Length - ASSET_BUNDLE_VARIANT_HIGH.Length) + ASSET_BUNDLE_VARIANT_LOW;
			}
			else
			{
				bundleNameOut = bundleNameIn;
			}

		} 
		else {
			if(bundleNameIn.EndsWith(".assetbundle.low"))
			{
				bundleNameOut = bundleNameIn.Substring(0, bundleNameIn.Length - ASSET_BUNDLE_VARIANT_LOW.Length) + ASSET_BUNDLE_VARIANT_HIGH;
			}
			else
			{
				bundleNameOut = bundleNameIn;
			}
		}
		
		return bundleNameOut;
	}

	/// <param name="preload">If true, the bundle will be downloaded to cache, but not loaded to memory (unloaded after download)</param>
	IEnumerator
	LoadBundle (string bundleName, Action<float> onProgress = null, Action<string> onError = null, bool preload = false)
	{
		// Without a handler, a failure of this single bundle raises the fatal error incident.
		if (onError == null)
		{
			onError = LogFatalBundleError;
		}

		if (!String.IsNullOrEmpty (bundleName))
		{
			List<string> bundleNames = new List<string>();
			bundleNames.Add(bundleName);
			// Checks disk space for this one bundle before looking at its state; a cached bundle
			// adds nothing to the size.
			CheckForDiskSpace(bundleNames);

			AssetBundleStatus bundleState = null;
			bundleStates.TryGetValue (bundleName, out bundleState);
			if (bundleState != null) {
				if (!bundleState.IsLoaded)
				{
					// Handlers are attached only for this wait and removed after, so they don't
					// fire for later loads of the same bundle.
					if (onProgress != null) bundleState.Progress += onProgress;
					bundleState.Error += onError;
					yield return StartCoroutine (bundleState.LoadOrWaitLoad (preload)); 
					if (onProgress != null) bundleState.Progress -= onProgress;
					bundleState.Error -= onError;
				}

				// A preload never leaves the bundle in memory, so a missing bundle is only an
				// error when it was meant to stay loaded.
				if (!bundleState.IsPreload && !bundleState.IsLoaded)
				{
					onError ("Bundle " + bundleName + " not downloaded");
				}
			} else {
				onError ("No such bundle: " + bundleName);
			}
		}
	}

	/** Used by UI etc to avoid coroutines for already loaded assets */
	public UnityEngine.Object LoadImmediate (string assetId)
	{
		// Works only when a bundle holding the asset is already in memory; it never starts a
		// download and otherwise logs and returns null.
		var bundleStatus = GetLoadedAssetBundleStatus (assetId);
		UnityEngine.Object asset = null;
		if (bundleStatus != null)
		{
			// Assets are stored as ResourceLink objects under their asset id.
			asset = bundleStatus.AssetBundle.LoadAsset<ResourceLink> (assetId);

			if (!asset)
			{
				var bundlesNames = GetAssetBundleNames (assetId);
				var assetPath = ResourceLoader.TryGetResPath(assetId);
				Logger.ErrorCh("asset", ErrorCodes.AssetBundleError, "Error loading asset " + assetId + " " + assetPath + 
					" from bundle: " + bundleStatus.Name, new Dictionary<string, string> {
						{ "bundleName", bundleStatus.Name },
						{ "bundleNames", string.Join(",", bundlesNames) },
						{ "assetId", assetId },
						{ "assetPath", assetPath }
					});
			}
		}
		else
		{
			var bundlesNames = GetAssetBundleNames (assetId);
			var assetPath = ResourceLoader.TryGetResPath(assetId);
			Logger.ErrorCh("asset", ErrorCodes.AssetBundleError, "Error loading asset " + assetId + " " + assetPath + 
				" - no bundles loaded: " + string.Join(",", bundlesNames ?? new string[0]), new Dictionary<string, string> {
					{ "bundleNames", string.Join(",", bundlesNames ?? new string[0]) },
					{ "assetId", assetId },
					{ "assetPath", assetPath }
				});

		}
		return asset; 
	}


#endregion

#region Loading errors

	static void LogBundleError (string errorMessage)
	{
		Logger.Warn (ErrorCodes.AssetError, errorMessage);
	}

	static void LogFatalBundleError (string errorMessage)
	{
		App.Instance.Errors.Throw (
			new ErrorIncident (ErrorCodes.AssetBundleError, Lang.Tran("bundle-failed", "Failed to download required assets"), errorMessage));
	}
#endregion

#region Async resource loading

	public bool HaveBundleNamed (string bundleName)
	{
		return bundleStates.ContainsKey(bundleName);
	}
			
	/// <summary>
	/// First pass prefers a bundle already in memory; the second takes the first whose variant
	/// suits the device LOD, in array order. Null for null input or no match.
	/// </summary>
	public AssetBundleStatus GetBestMatchBundleStatus (string[] bundleNames)
	{
		if (bundleNames != null) {
			// Just return the first loaded bundle name
			for (int i = 0; i < bundleNames.Length; ++i) {
				AssetBundleStatus status = null;
				bundleStates.TryGetValue (bundleNames [i], out status);
				if (status != null && status.IsLoaded)
					return status;
			}

			for (int i = 0; i < bundleNames.Length; ++i) {
				AssetBundleStatus status = null;
				bundleStates.TryGetValue (bundleNames [i], out status);
				if (status != null && status.IsMatchingLod ())
					return status;
			}
		}
			
		return null;
	}

	public IEnumerator
	LoadAsync (
		string assetId,
		Action<ResourceLink> onLoad,
		Action<float> onProgress = null, 
		Action<string> onError = null)
	{
		// Unlike LoadBundle, a failure here is only logged as a warning by default.
		if (onError == null)
		{
			onError = LogBundleError;
		}

		var bundleNames = GetAssetBundleNames (assetId);
		AssetBundleStatus bundleState = GetBestMatchBundleStatus (bundleNames);
		if (bundleState != null) {
			if (!bundleState.IsLoaded) {
				if (onProgress != null) bundleState.Progress += onProgress;
				bundleState.Error += onError;
				// Always a non-preload load, so the bundle stays in memory and a running preload
				// is switched over.
				yield return StartCoroutine(bundleState.LoadOrWaitLoad(false)); 

				if (onProgress != null) bundleState.Progress -= onProgress;
				bundleState.Error -= onError;
			}
			
			if (bundleState.IsLoaded) {
				AssetBundleRequest request = bundleState.AssetBundle.LoadAssetAsync<ResourceLink> (assetId);
				yield return request;
				// onLoad receives null if the asset is missing or is not a ResourceLink.
				onLoad (request.asset as ResourceLink);
			} else {
				onError ("Bundle " + bundleState.Name + " not downloaded");
			}
		}
		else {
			onError("No such bundle for " + assetId + 
				(bundleNames != null ? " candidates: " + string.Join(",", bundleNames) : " NO CANDIDATES"));
		}
	}
#endregion
}
