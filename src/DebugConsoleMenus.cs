/*
 * Registers the developer console's menu items, each a lambda that the console runs when its path
 * is picked: logging diagnostics, flipping DeviceSettings flags, shifting debug server time,
 * spawning troops, testing logging and crash reporting, and loading or clearing asset bundles. All
 * items are registered from the constructor through RegisterMenus; some are generated from loaded
 * config, one per troop identity or bundle. The private static helpers serve single menus:
 * LoadAllBundles runs as a coroutine on the session, SpawnTroop loads a prefab and adds a level-1
 * troop to the current world, and RecursivePrint formats the scene hierarchy.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using comms;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class DebugConsoleMenus
{
	/// <summary>
	/// Registration happens here, so the menus exist only once an instance has been created;
	/// Config.Shared and the bundle description must already be loaded, because RegisterMenus reads
	/// them to build the generated entries.
	/// </summary>
	public DebugConsoleMenus ()
	{
		RegisterMenus();
	}
	
	
	/// <summary>
	/// Slash-separated paths become nested console submenus, so "hack/Spawn/Troop/..." lands three
	/// levels deep. Most items that open a dialog or a test scene also hide the console afterwards
	/// so the result is not covered.
	/// </summary>
	private void RegisterMenus()
	{
		JBConsole.AddMenu("Performance/ResourceCache/Info", () =>{
			Logger.Info(string.Format("ResourceLoader Cache hits: {0}, estimated saving: {1}s, estimated cost: {2}", ResourceLoader.Instance.CacheHits, ResourceLoader.Instance.CacheSavingEstimate, ResourceLoader.Instance.CacheCostEstimate));
		});

		JBConsole.AddMenu("Logout", () =>{
			// DevLogin is set before Restart so the restarted app reads it.
			DeviceSettings.DevLogin = true;
			App.Instance.Restart();
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu( "Info", () => {
			Logger.Info("EnvConfigs: " + JsonFx.Json.JsonWriter.Serialize(AppConfig.envConfigs, new JsonFx.Json.JsonWriterSettings{ PrettyPrint = true }));
			Logger.InfoCh("config", "Env Properties. Default env:", AppConfig.environment, "Env Pref Env:", EnvironmentPrefs.environment, "Env Group:", AppConfig.Selected().group);
			// Looks up the "inprogress" stage of the "kl-war" contest and logs its resolved
			// duration in seconds.
			Logger.InfoCh("config", "kl-war.inprogress.envDurationSeconds", Array.Find(Config.Shared.GetContestById("kl-war").stages, stage => stage.id == "inprogress").envDurationSeconds.Resolve());
			WolfDevice.PrintSysInfo();
		});


		JBConsole.AddMenu("FeatureFlags", () => {
			FeatureFlagsUI.Create();
			JBConsole.instance.Visible = false;
		});

		JBConsole.AddMenu("test/Troop Battle", () => {
			BattleTroopTestRunner.Run();
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu("Tutorial/Skip TutorialOnce", () => {
			Session.Instance.SkipTutorial();
		});
		
		JBConsole.AddMenu("Tutorial/ToggleTutorial", () => {
			DeviceSettings.SkipTutorial = !DeviceSettings.SkipTutorial;
			Logger.Debug("DeviceSettings.SkipTutorial = " + DeviceSettings.SkipTutorial);
		});


		JBConsole.AddMenu("test/TestFont", () => {
			SystemFontTest.Show();
			JBConsole.instance.Visible = false;
		});

		JBConsole.AddMenu("test/BattleAnim", () => {
			TestBattleAnimations();
			JBConsole.instance.Visible = false;
		});

		JBConsole.AddMenu("dev/TileLogger", () => {
			DeviceSettings.TileLogger = !DeviceSettings.TileLogger;
			Logger.Debug("Tile Logger Enabled = " + DeviceSettings.TileLogger);
		});
		
		JBConsole.AddMenu( "test/DumpTextures", () => {
				
			// FindObjectsOfType returns only active ViewComponents, but the inner
			// GetComponentsInChildren(true) also reaches inactive child renderers.
			ViewComponent[] viewCom = UnityEngine.Object.FindObjectsOfType<ViewComponent>();
			// Many renderers share one texture; the set keeps each texture object to a single log
			// line.
			HashSet<object> dumpedOnce = new HashSet<object>();
				
			foreach ( ViewComponent viewComponent in viewCom )
			{
				Renderer[] rendererComponents = viewComponent.GetComponentsInChildren<Renderer>(true);
				foreach ( Renderer component in rendererComponents )
				{
					foreach ( Material m in component.sharedMaterials )
					{
						if ( m.mainTexture != null && m.mainTexture is Texture2D && !dumpedOnce.Contains(m.mainTexture) )
						{
							Texture2D source = m.mainTexture as Texture2D;
								
							Logger.Log(source.name + " " + source.format);
								
							dumpedOnce.Add (source);
						}
					}
				}
			}
		});
		
		JBConsole.AddMenu( "hack/Hack Time - 2m", () => {
			// AddDebugMinutes(-2) shifts the debug offset back two minutes; repeated picks
			// accumulate, so three picks give minus six minutes, and the log shows the running
			// offset.
			ServerTime.Instance.AddDebugMinutes(-2);
			Logger.Debug("Server time offset =" + ServerTime.Instance.serverTimeMsOffset);
		});
		
		JBConsole.AddMenu( "hack/Hack Time + 2m", () => {
			ServerTime.Instance.AddDebugMinutes(2);
			Logger.Debug("Server time offset =" + ServerTime.Instance.serverTimeMsOffset);
		});
		
		JBConsole.AddMenu( "hack/Debug Shop", () => {
			DeviceSettings.DebugShop = !DeviceSettings.DebugShop;
			Logger.Debug("Debug Shop = " + DeviceSettings.DebugShop);
		});
		
		JBConsole.AddMenu( "hack/Debug Troops", () => {
			DeviceSettings.DebugTroops = !DeviceSettings.DebugTroops;
			Logger.Debug("Debug Troops = " + DeviceSettings.DebugTroops);
		});
		
		JBConsole.AddMenu( "hack/Skip Reqs", () => {
			DeviceSettings.SkipReqs = !DeviceSettings.SkipReqs;
			Logger.Debug("SkipReqs = " + DeviceSettings.SkipReqs);
		});
		
		JBConsole.AddMenu( "dev/Debug Timelines", () => {
			DeviceSettings.DebugTimelines = !DeviceSettings.DebugTimelines;
			Logger.Debug("DebugTimelines = " + DeviceSettings.DebugTimelines);
		});
		
		JBConsole.AddMenu( "dev/Name", () => {
			JBConsole.instance.Visible = false;
			NamePlayerDialog.Show();
		});
		
		JBConsole.AddMenu( "dev/TroopInfo", () => {
			JBConsole.instance.Visible = false;
			TroopInfoDialog.Show(Config.Shared.troops[0]);
		});

		JBConsole.AddMenu("gfx/ToggleCanvas", () => {
			// Swaps the profile to the opposite faction's config; the log tells the user to stop
			// and play again before the canvas changes.
			Session.Instance.Profile.Faction.SetFaction(Session.Instance.Profile.GetOppositeFactionConfig());
			Logger.Info("Swapped faction to " + Session.Instance.Profile.GetFactionConfig().id + " -- stop and play again to see the canvas change.");
		});
		
		JBConsole.AddMenu("dev/ClearSwitches", () => {
			var p = Session.Instance.Profile;
			if (p != null) {
				// Only runs when a profile exists, clearing its switches array in place through
				// the ref argument.
				ArrayUtils.ClearArray(ref p.profileExtraTo.switches); 
			}
		});
		
		JBConsole.AddMenu("dev/Canvas View Info", () => {
			WorldView.Current.ShowWorldViewInfo();
		});
		
		JBConsole.AddMenu("gfx/Debug Cam", () => {
			Logger.InfoCh("config", "pan", WorldView.Current.Camera.GetCurrentPan(), "height", WorldView.Current.Camera.CameraHeight);
		});

		JBConsole.AddMenu("gfx/Destroy Shadows", () => {
			// Turns off shadow casting and receiving on every renderer found at the time of the
			// pick; renderers created later still cast shadows.
			foreach (Renderer r in UnityEngine.Object.FindObjectsOfType(typeof(Renderer))) {
				r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				r.receiveShadows = false;
			}
		});
		
		JBConsole.AddMenu( "hack/Make Me Rich", () => {
			// Only under mocked comms; otherwise it just logs a warning, so live server data is
			// never touched from here.
			if (DeviceSettings.MockedComms) { 
				var resourceTypes = Enum.GetValues(typeof(ResourceType));
				foreach (ResourceType resourceType in resourceTypes) {
					// Sets every ResourceType value to 1,000,000,000.
					Session.Instance.Profile.Resources.Set(resourceType, 1000000000);
				} 
			} else {
				Logger.Warn("NICE TRY... you can't use it online.");
			}
		});
		
		JBConsole.AddMenu( "dev/PowerLevels", () => {
			TileWorld tileWorld = Session.Instance.Profile.World;
			Logger.InfoCh("tileworld", "Defensive Power", PowerLevel.GetDefensivePower(tileWorld));
			Logger.InfoCh("tileworld", "Offensive Power = ", "troop power", PowerLevel.GetTroopPower(tileWorld),
				"=", PowerLevel.GetOffensivePower(tileWorld));
		});

		JBConsole.AddMenu("gfx/ResPool", () => {
			Logger.Info(ResourceLoader.Instance.Pool.GetDebugReportString());			
		});

		JBConsole.AddMenu("gfx/Quality0", () => {
			QualitySettings.SetQualityLevel(0);
		});
		
		JBConsole.AddMenu("gfx/Quality1", () => {
			QualitySettings.SetQualityLevel(1, true);
		});
		
		JBConsole.AddMenu("gfx/Quality2", () => {
			QualitySettings.SetQualityLevel(2, true);
		});
		
		JBConsole.AddMenu("dev/Forget Rating", () => {
			Session.Instance.Profile.ClearRateGame();
		});
			
		JBConsole.AddMenu("push/Forget Push", () => {
			Session.Instance.Profile.ClearPushNotification();
		});
		
		JBConsole.AddMenu("dev/Push/Register Push", () => {
			PluginListener.Instance.RegisterForPush();
		});
		
		
		JBConsole.AddMenu("dev/CountryCode", () => {
			Logger.InfoCh("analytics", "CountryCode", comms.SyncCommand.GetCountryCode2LetterIso3166());
		});

		JBConsole.AddMenu("test/Hide UI", () =>
		{
			var rootUi = RootUI.Instance;
			// The debug visibility follows the new enabled state, so a second pick restores both.
			rootUi.enabled = !rootUi.enabled;
			rootUi.SetDebugVisible(rootUi.enabled);
			JBConsole.instance.Visible = false;
		});

		JBConsole.AddMenu("test/Print Hierarchy", () =>
		{
			var allTransforms = UnityEngine.Object.FindObjectsOfType<Transform>();
			// Only parentless transforms start a walk; RecursivePrint reaches the rest through
			// their children.
			var rootTransforms = allTransforms.Where(t => t.parent == null).ToArray();
			// Sorting by sibling index lists the roots in scene order, not in the order
			// FindObjectsOfType returned them.
			Array.Sort(rootTransforms, (a, b) => a.GetSiblingIndex().CompareTo(b.GetSiblingIndex()));
			
			var stringBuilder = new StringBuilder();
			
			foreach (var t in rootTransforms)
			{
				RecursivePrint(t, stringBuilder, "-");
			}
			
			Logger.Info(stringBuilder.ToString());
		});

		JBConsole.AddMenu("test/PauseWorld", () =>
		{
			if (WorldView.Current) {
				WorldView.Current.DebugPaused = !WorldView.Current.DebugPaused;
				JBConsole.instance.Visible = false;
			}
		});

		JBConsole.AddMenu("crash/Out of Range", () =>
		{
			Debug.Log("Force crash");
			int[] iarr = new int[1];
			// The array has length 1, so index 100 throws an IndexOutOfRangeException on purpose.
			iarr[100] = 0;
		});

		JBConsole.AddMenu("crash/Integrity", () =>
		{
			// Logs the same error twenty times, so anything watching the error log sees it
			// repeated.
			for(int i = 0; i < 20; i++)
				Debug.LogError("Inflate Error: invalid stored block lengths (file zip crc32 : 00000000)");
		});

		JBConsole.AddMenu("crash/Storage", () =>
		{
			Debug.LogError("IOException");
		});

		// One counter is captured by every Logstash menu below, so sequence numbers keep rising
		// across all of them and across repeated picks, letting sent messages be matched up.
		int logstashSequence = 0;
		JBConsole.AddMenu("test/Logstash", () =>
		{
			// Unlike the other Logstash items, this goes through SendMessageWithJBLog with a null
			// second argument rather than ReportLog.
			string message = "Test logstash call @ " + System.DateTime.Now + " seq " + (logstashSequence ++);
			LogstashLogger.Instance.SendMessageWithJBLog(message, null);
		});

		JBConsole.AddMenu("test/Logstash UTF-8", () =>
		{
			// Singleish check
			LogstashLogger.Instance.ReportLog("Test UTF-8 logstash call Testing UTF-8😍 公式twitterをフォローして、アップデートやキャンペーン情報などを受け取ろう。 @ " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>() { { "test", "\uf602" } });
			
			// Individual check
			LogstashLogger.Instance.ReportLog("Test UTF-8 heart eyes 1 😍 " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>());
			// Each character sample goes in its own call so a failure can be traced to one
			// message.
			LogstashLogger.Instance.ReportLog("Test UTF-8 heart eyes 2 😍 " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>());
			LogstashLogger.Instance.ReportLog("Test UTF-8 g with caron Ǧ " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>());
			LogstashLogger.Instance.ReportLog("Test UTF-8 345f 㑟 " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>());
			LogstashLogger.Instance.ReportLog("Test UTF-8 2a7ed � " + System.DateTime.Now + " seq " + (logstashSequence ++), new Dictionary<string, string>());
		});

		JBConsole.AddMenu("test/Logstash x100", () =>
		{
			// Random.Range(0, 100) on ints returns 0 to 99, and the loop runs down to 0 inclusive,
			// so one pick sends 1 to 100 messages.
			for(int i = UnityEngine.Random.Range(0, 100); i >= 0; i--)
			{
				string message = "Test logstash call @ " + System.DateTime.Now + " seq " + (logstashSequence ++);
				LogstashLogger.Instance.ReportLog(message, new Dictionary<string, string>());
			}
		});

		JBConsole.AddMenu("test/Logstash >2MB", () =>
		{
			// The builder is given its capacity up front so it does not regrow while filling.
			StringBuilder bigMessage = new StringBuilder(1041000);
			bigMessage.Append("Test logstash call @ " + System.DateTime.Now + " seq " + (logstashSequence ++) + "\n");
			// 500 batches of 25 lines, 'a' through 'y' since the loop stops before 'z', each 64
			// letters plus a newline: 500 × 25 × 65 = 812,500 characters after the header line.
			for(int batches = 0; batches < 500; batches ++)
			{
				for(char c = 'a'; c < 'z'; c++)
				{
					for(int i = 0; i < 64; i++)
					{
						bigMessage.Append(c);
					}
					bigMessage.Append('\n');
				}
			}
			LogstashLogger.Instance.ReportLog(bigMessage.ToString(), new Dictionary<string, string>());
		});

		JBConsole.AddMenu( "gfx/Batching/Check Batching", () =>
		{
			if(WorldView.Current != null)
			{
				MeshRenderer[] renderers = WorldView.Current.gameObject.GetComponentsInChildren<MeshRenderer>();
				
				for(int i = 0; i < renderers.Length; i++)
				{
					// A renderer is reported only if its GameObject is static, its MeshFilter has
					// a mesh, and it is not part of a static batch.
					if(renderers[i].gameObject.isStatic && 
					   renderers[i].GetComponent<MeshFilter>().sharedMesh != null && 
					   !renderers[i].isPartOfStaticBatch)
					{
						Logger.Log(renderers[i].name + " is marked as static but is not batched!");
					}
				}
			}
		});
		
		JBConsole.AddMenu( "gfx/Batching/Force Batching", () =>
		{
			if(WorldView.Current != null)
			{
				// Combines the world's static children at runtime, so Check Batching can be run
				// afterwards to see what remains unbatched.
				StaticBatchingUtility.Combine(WorldView.Current.gameObject);
			}
		});

		JBConsole.AddMenu("test/Send Massive Chat", () =>
		{
			StringBuilder tooMuchDebugData = new StringBuilder();
			// Builds a 100,000-character string of dots and queues it as one global chat message.
			for(int i = 0; i < 100000; i++)
			{
				tooMuchDebugData.Append(".");
			}
			SendChatCommand.CreateAndEnqueue(tooMuchDebugData.ToString(), Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Global, true));
		});

		JBConsole.AddMenu("gfx/Toggle Rocks", () =>
		{
			if(WorldView.Current != null)
			{
				// Passing true includes inactive renderers, so a second pick can turn hidden rocks
				// back on.
				var renderers = WorldView.Current.gameObject.GetComponentsInChildren(typeof(MeshRenderer), true);
				foreach(var renderer in renderers)
				{
					// Each GameObject whose name contains "Rock_Dressing" has its active state
					// flipped on its own, so rocks that started in different states stay out of
					// step.
					if(renderer.gameObject != null && renderer.gameObject.name.Contains("Rock_Dressing"))
					{
						renderer.gameObject.SetActive(!renderer.gameObject.activeSelf);
					}
				}
			}
		});
		
		JBConsole.AddMenu("gfx/Toggle Reflection Probe", () =>
		{
			if(DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance != null)
			{
				// Inactive probes are included, so each probe's state is flipped on every pick.
				var reflectionProbes = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance.gameObject.GetComponentsInChildren(typeof(ReflectionProbe), true);
				foreach(var probe in reflectionProbes)
				{
					probe.gameObject.SetActive(!probe.gameObject.activeSelf);
				}
			}
		});
		
		JBConsole.AddMenu("test/Conflict Dialog", () =>
		{
			var session = Session.Instance;
			var list = new System.Collections.Generic.List<com.torvinex.rpc.userservice.LoginConflict>();

			// Two conflicting logins are made, one using the current profile's id, and set on the
			// session before the dialog is shown.
			list.Add (new com.torvinex.rpc.userservice.LoginConflict {
				type = com.torvinex.rpc.userservice.LoginBy.CINTA,
				clide = Session.Instance.Profile.Clide,
			});
			list.Add (new com.torvinex.rpc.userservice.LoginConflict {
				type = com.torvinex.rpc.userservice.LoginBy.GOOGLE_PLAY,
				clide = "00000000-0000-4000-8000-000000000001",
			});
			session.ProfileConflicts = list;
			JBConsole.instance.Visible = false;
			ProfileConflictDialog.Show();
		});
		
		JBConsole.AddMenu("login/GooglePlay Login", () =>
		{
			WolfSocial.InGameGoogleLogin(null);
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu("login/GooglePlay Logout", () =>
		{
			WolfSocial.InGameGoogleLogout();
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu("login/Facebook Login", () =>
		{
			WolfSocial.InGameFacebookLogin(null);
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu("login/Facebook Logout", () =>
		{
			WolfSocial.InGameFacebookLogout();
			JBConsole.instance.Visible = false;
		});
		
		JBConsole.AddMenu("test/Memory/Fill 16mb Mem", () =>
		{
			// Each call allocates one 2048×2048 RGBA32 texture: 2048 × 2048 × 4 bytes = 16 MiB.
			AddJunk16MbMem();
		});
		
		JBConsole.AddMenu("test/Memory/Fill 256mb Mem", () =>
		{
			// Sixteen 16 MiB textures give 256 MiB.
			for (int i = 0; i < 16; i++) 	AddJunk16MbMem();
		});

		JBConsole.AddMenu("test/DrawCalls", () =>
		{
			UIUtils.DetectDrawCallCount(0);
		});
		
		JBConsole.AddMenu("test/low LOD", () =>
		{
			WolfDevice.IsLowMemory = true;
			WolfDevice.IsLowPerformance = true;
			// Sets both device flags as well as the LOD level, so code checking any of them takes
			// the low path.
			WolfDevice.GeneralLOD = ELODLevel.Low;
			Logger.Info("Set IsLowMemory, IsLowPerformance, Low LOD");
		});
		
		JBConsole.AddMenu("dev/Clear prefs", () =>
		{
			PlayerPrefs.DeleteAll();
		});
		
	    JBConsole.AddMenu("Server/New Account", () => {
			// Deletes the stored profile, the registration timestamp and auth data, destroys the
			// session and restarts, so the next start has no account to reuse.
			UserProfile.Delete();
			EnvironmentPrefs.DeleteKey("RegistrationTimestamp");
			AuthSettings.Instance.Clear();
			Session.Instance.Destroy();
			App.Instance.Restart();
			UserProfile.Delete();
		});
		
		JBConsole.AddMenu("dev/Promo", () =>
		{
			PromoCode.IPromoCodes code = new PromoCode.PromoCodes();
			var deeplinking = new PromoCode.DeepLinking();
			deeplinking.Init(code);
			// Redeems the code "failplease" through the same deep-link path a real link would
			// take.
			Dictionary<string,string> parameters = new Dictionary<string, string>{
				{"promoCode", "failplease"}
			};
			deeplinking.RedeemPromoCode(parameters);
		});
		
		// find a representaive template for each troop representartion and add spawn debug menu items
		foreach (var id in Config.Shared.troopIdentities)
		{
			// identity and upgradePath are declared inside the loop body, so each generated menu
			// lambda captures its own path.
			var identity = id.id;
			// Only the first upgrade path whose troopIdentity_id matches is used; identities with
			// no path get no menu.
			var upgradePath = ArrayUtils.Find(Config.Shared.troopUpgradePaths, tup => tup.troopIdentity_id == identity);
			if (upgradePath != null)
			{
				// The regex turns a leading "a-" or "d-" into a submenu level: an id "a-knight-A"
				// becomes "hack/Spawn/Troop/a/knight-A". Ids without that prefix keep their
				// hyphens.
				JBConsole.AddMenu("hack/Spawn/Troop/" + Regex.Replace(upgradePath.id, "^([ad])-", "$1/"), () =>
				{
					SpawnTroop(upgradePath, false);
				});
			}
		}
		
		JBConsole.AddMenu("hack/Spawn/All Troops", () =>
		{
			HashSet<string> representativeUpgradePath = new HashSet<string>();
			
			foreach( TroopUpgradePath path in Config.Shared.troopUpgradePaths )
			{
				// HashSet.Add runs first and returns true only for the first path of each
				// identity, so later paths of that identity are never tried even when the first
				// fails the id pattern, the troopClass null check or the "minion" check. The
				// pattern is unanchored and matches "d-archer-B".
				if(representativeUpgradePath.Add(path.troopIdentity_id) && Regex.IsMatch(path.id, @"[ad]-\w+-[ABC]") && path.troopIdentity.troopClass != null && path.troopIdentity.troopClass_id != "minion")
					SpawnTroop(path, true);
			}
			
		});

		JBConsole.AddMenu("bundles/Clear Cache", () => {
			Logger.Info("Clearing cache. Space occupied " + Caching.spaceOccupied + " free " + Caching.spaceFree);
			// Assets are unloaded both before and after the bundles are unloaded, so assets
			// released by the bundle unloads are freed before the disk cache is cleaned.
			Resources.UnloadUnusedAssets();
			var bundles = BundleLoader.GetBundleStates(BundleLoader.LoadAssetBundlesDescription().Bundles.Select(b => b.Name));
			foreach (var b in bundles) {
				b.Unload();
			}
			Resources.UnloadUnusedAssets();
			// CleanCache returns false while the cache is in use, which the log turns into advice
			// to retry after logging out.
			var pass = Caching.CleanCache();
			Logger.Info(!pass ? "Failed to clean cache - currently in use. Logout, kill the app, and try again before logging in?" : "Cleaned cache. Space occupied " + Caching.spaceOccupied + " free " + Caching.spaceFree);
		});
		
		JBConsole.AddMenu("bundles/Load all", () => {
			// Runs on the session so the coroutine is driven by an object that persists beyond the
			// console.
			Session.Instance.StartCoroutine(LoadAllBundles());
		});
		
		// Per-bundle menus are only created when asset bundles are in use at registration time and
		// the description loads.
		if (BundleLoader.UseAssetBundles()) {
			var description = BundleLoader.LoadAssetBundlesDescription();
			if (description != null) {
				foreach (var b in description.Bundles) {
					// Underscores become submenu levels and the extension is removed:
					// "ui_main.assetbundle" becomes "bundles/Load/ui/main".
					JBConsole.AddMenu("bundles/Load/" + b.Name.Replace("_", "/").Replace(".assetbundle", string.Empty), () => {
						var bs = BundleLoader.GetBundleStates(new []{b.Name}).FirstOrDefault();
						// Loads only when the bundle has a status entry that matches the current
						// LOD; otherwise the pick does nothing.
						if (bs != null && bs.IsMatchingLod()) ResourceLoader.Instance.LoadBundlesAsync(new [] {b.Name});
					});
				}
			}
		}
	}

	/// <summary>
	/// Coroutine behind "bundles/Load all". With no description it ends at once without showing the
	/// transition.
	/// </summary>
	private static IEnumerator LoadAllBundles() {
		AssetBundlesDescription description = BundleLoader.LoadAssetBundlesDescription();
		if (description != null) {
			// The transition lock is released in the finally block, so it is freed when the
			// coroutine finishes or is stopped and disposed.
			Transition.Lock transitionLock = Transition.Show();
			try {
				IEnumerable<BundleLoader.AssetBundleStatus> bundles = BundleLoader.GetBundleStates(description.Bundles.Select(b => b.Name));

				// Only bundles matching the current LOD are requested; the progress callback
				// passes total progress and text to the transition screen and ignores per-bundle
				// progress.
				yield return new object[] {
					ResourceLoader.Instance.LoadBundlesAsync(bundles.Where(bs => bs.IsMatchingLod()).Select(bs => bs.Name),
					(totalProgress, bundleProgress, text) => {
					    Transition.SetProgress(totalProgress);
					    Transition.SetText(text);
					})
				};
			} finally {
				transitionLock.Release();
			}
		}
	}

	
	/// <summary>
	/// Uses the level-1 template of the path and needs a prefab id; if either is missing nothing
	/// happens. The spawn itself runs in the LoadAsync callback, so it reads WorldView.Current as
	/// it is when loading finishes.
	/// </summary>
	private static void SpawnTroop(TroopUpgradePath troopUpgradePath, bool randomPosition)
	{
		TroopTemplate template = TroopUtils.GetTroopLevel(troopUpgradePath, 1);
		if (template != null && !string.IsNullOrEmpty(troopUpgradePath.troopPrefab_id))
		{
			ResourceLoader.Instance.LoadAsync(troopUpgradePath.troopPrefab_id, (prefab) =>
			{
				TileEntity entity = null;
				// The troop joins the defensive owner unless its faction differs from that owner's
				// and the world has an offensive owner.
				EntityOwner owner =  WorldView.Current.World.DefensiveOwner;
					
				BattleDirector battleDirector = WorldView.Current.World.BattleDirector;
				if (battleDirector != null)
				{
					// DebugStart is called before the troop is added, when the world has a battle
					// director.
					battleDirector.DebugStart();
				}
				
				if (troopUpgradePath.troopIdentity.faction_id != owner.Faction.id && WorldView.Current.World.HasOffensiveOwner())
				{
					owner = WorldView.Current.World.OffensiveOwner;
				}
				
				float x;
				float z;
				
				if (randomPosition)
				{
					// Random placement falls anywhere from 10 to 30 on each axis, which keeps "All
					// Troops" from stacking every troop on one spot.
					x = UnityEngine.Random.Range(10f, 30f);
					z = UnityEngine.Random.Range(10f, 30f);	
				}
				else
				{
					// The camera's ground centre is converted to model coordinates; the model
					// point's y is used as the tile z.
					Vector3 position = WorldView.Current.Camera.GetCameraCenterInGround();
					position = TileViewUtils.ViewToModel(position);
					x = position.x;
					z = position.y;
				}

				entity = WorldView.Current.World.Factory.Add(template, owner, WorldView.Current.World.Factory.GenerateId(),
				                                             (x), (z), 0);
				
				if(entity != null)
				{
					var controller = WorldView.Current.World.FindComponent<CanvasTroopController>();
					// Registered with the troop controller only if the add succeeded and the world
					// has one.
					if(controller != null) 
						controller.AddTroopDebug(entity);
				}
				
			});
		}
	}
	private void TestBattleAnimations()
	{
		// Does nothing without a primary world. It needs the "troop-test" campaign level; the
		// setup skips the battle intro and, when configured, applies the fight-self prototype.
		if(TileWorld.Primary != null)
		{
			// Defenders start without a technique so the animations are tested from a plain state.
			GameFeatures.Instance.Battle_DefendersStartWithTechnique = false;

			CampaignLevel level = ArrayUtils.Find(Config.Shared.campaignLevels, (cl) => cl.id == "troop-test");
			Debug.Log("using level " + level);

			CampaignWorldSetup worldSetup = new CampaignWorldSetup( level, null, false );

			worldSetup.BattleIntro = false;

			if(Config.Shared.globals.fightSelfPrototypeConfig != null)
			{
				Debug.Log ("Loading prototype config " + Config.Shared.globals.fightSelfPrototypeConfig.id);

				worldSetup.SetPrototype( Config.Shared.globals.fightSelfPrototypeConfig );
			}

			Session.Instance.Scenes.GoToWorldSetup(worldSetup);
			// The tester is created right after the scene change is requested.
			TroopBattleAnimationTester.Create();
		}
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
	    yield return www;
	}
	
	private static void AddJunk16MbMem()
	{
		Texture2D tex = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
		// The name comes from the texture's hash code, so each junk texture gets its own pool id
		// and can be found in the ResPool report.
		var id = "memtest_" + tex.GetHashCode();
		tex.name = id;
		// Retaining the texture in the pool keeps a reference to it, so the memory stays in use.
		ResourceLoader.Instance.Pool.Retain(id, tex);
		Logger.Info("Adding junk memory of 16mb, pool id: " + id);
	}

	/// <summary>
	/// Depth-first, parent before children, in child index order. The pad grows by " - " per level:
	/// a root prints as "-Root", its child as "- - Child", a grandchild as "- -  - Grandchild".
	/// </summary>
	private static void RecursivePrint(Transform t, StringBuilder stringB, string leftPad)
	{
		stringB.Append(leftPad);
		stringB.AppendLine(t.gameObject.name);
		
		leftPad += " - ";
		
		var numChildren = t.childCount;
		for (int i = 0; i < numChildren; i++)
		{
			var child = t.GetChild(i);
			RecursivePrint(child, stringB, leftPad);
		}
	}
}
