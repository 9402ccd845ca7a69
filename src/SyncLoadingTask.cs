/*
 * Runs the sync request during loading and, on a usable response, applies it: server time,
 * configs, profile, notifications, polling and push registration. It then optionally loads a
 * localized font bundle, advancing the progress bar in steps. Each yield gives up a frame so text
 * and progress updates render between heavy steps. CommsLoginFinished is set only when this path
 * completes; otherwise the response state selects an offline dialog or a LoadProfile error.
 * ActiveAttack keeps the sync's ongoing battle for the world loading step.
 */
using System.Linq;
using System.Collections;
using comms;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class SyncLoadingTask : LoadingTask
{
	/// <summary>
	/// Copied into the SyncCommand's overrideTutorialGroup before it runs.
	/// </summary>
	public int OverrideTutorialGroup;

	public PlayerToAttackTO ActiveAttack { get; private set; }

	protected override IEnumerable Load()
	{
		Config.LiveHandle.Reset();

		var session = GetComponent<Session>();
		var profile = session.Profile;

		SetText(Lang.Tran("loading-sync", "Syncing..."));

		var syncResult = new WolfServiceResult();
		var cmd = new SyncCommand();
		cmd.overrideTutorialGroup = OverrideTutorialGroup;

		yield return session.StartCoroutine(cmd.Execute(syncResult));

		// Only a response whose respSync and player are both non-null counts as success; every
		// other case goes to the else branch.
		if (syncResult.Response != null && syncResult.Response.respSync != null && syncResult.Response.respSync.player != null)
		{
			AddProgress(.1f);

			var sync = syncResult.Response.respSync;
			ServerTime.Instance.SetCurrentTime(syncResult.Response.respSync.serverTime);

			// Skipped when neither language nor game config came back; if either is present, both
			// SetAndSave calls run.
			if (sync.langConfig != null || sync.gameConfig != null)
			{
				SetText(Lang.Tran("loading-config", "Gathering ancient powers"));
				yield return null;

				Config.LangHandle.SetAndSave(sync.langConfig);
				Config.GameHandle.SetAndSave(sync.gameConfig);

				yield return null;
			}

			Config.NewsHandle.SetAndSave(sync.newsConfig);

			AddProgress(.1f);

			SetText(Lang.Tran("loading-postsync", "Unleashing ancient powers"));
			yield return null;

			LogCollator.GetInstance().SetSync(sync);

			Logger.InfoCh("comms", "Sync profile", sync.player.villageLayout.entities.Length, sync.player.profile.name, sync.player.profile.nameId);
			profile.PopulateFromSync(sync);

			profile.Info.SetVersionSwitch();

			DeviceSettings.RegistrationTimestamp = sync.player.profile.registrationTimestamp;

			Sound.LoadUISFX();
			FactionUtils.LoadSFXForFaction();

			Logger.InfoCh("comms", "Player clide: ", profile.Clide);

			Analytics.StartSession();
			WolfDevice.UpdateUsingConfig();

			this.ActiveAttack = sync.activeAttack;

			profile.World.Entities.SyncValidatedBuildings();
			// Pre-sync live notifications are flushed before the historic and missed lists are
			// added.
			session.Notifications.FlushPreSyncLiveNotifications();
			session.Notifications.Add(sync.historicNotifications, NotificationPeriod.Historic);
			session.Notifications.Add(sync.missedNotifications, NotificationPeriod.AtSync);

			session.Reminders.Invalidate();

			Poller.Create(session);

			PluginListener.Instance.RegisterForPush();

			if (sync.player.profile.debug)
			{
				WolfLogging.StartConsole();
			}

			var fontBundleStatus = BundleLoader.GetBundleStatus("font-" + DeviceSettings.Language + ".assetbundle");
			if (fontBundleStatus != null)
			{
				var progressProportion = 0.08f;
				var progressPrevious = 0f;
				// Callbacks report an absolute fraction, and only the rise since the last recorded
				// value, scaled by progressProportion, is added. For example, going from 0.5 to
				// 0.75 adds 0.25 * 0.08 = 0.02; rises of 0.0001 or less, and drops, are ignored.
				System.Action<float> onProgress = (progress) =>
				{
					var progressUpdate = progress - progressPrevious;
					if (progressUpdate > 0.0001f)
					{
						AddProgress(progressUpdate * progressProportion);
						progressPrevious = progress;
					}
				};

				if (!fontBundleStatus.IsLoaded)
				{
					fontBundleStatus.Progress += onProgress;

					System.Action<string> onError = (message) =>
					{
						Logger.WarnCh("asset", "Failed to download font bundle " + fontBundleStatus.Name);
					};
					fontBundleStatus.Error += onError;

					this.SetText(Lang.Tran("downloading-font", null));
					yield return this.StartCoroutine(fontBundleStatus.LoadOrWaitLoad(false));

					// Unsubscribing stops the bundle status from calling this task's handlers
					// after the load.
					fontBundleStatus.Progress -= onProgress;
					fontBundleStatus.Error -= onError;
				}

				if (fontBundleStatus.IsLoaded)
				{
					var op = fontBundleStatus.AssetBundle.LoadAssetAsync<FontReplacementSet>("FontReplacementSet");

					// Asset loading reuses onProgress with a smaller share of the bar.
					progressProportion = 0.02f;
					while (!op.isDone)
					{
						onProgress(op.progress);

						yield return null;
					}

					var replacementSet = op.asset as FontReplacementSet;
					if (replacementSet != null)
					{
						replacementSet.Replace();
					}
					else
					{
						Logger.WarnCh("asset", "Tried to load font replacement asset from bundle ", fontBundleStatus.AssetBundle, " but got ", op.asset);
					}
				}
				else
				{
					Logger.WarnCh("asset", "Loaded font bundle, but doesn't appear to be open.");
				}
			}

			AddProgress(.1f);

			yield return null;

			// Queued only when the user confirmed push at some point but this device has no record
			// of registering.
			if (profile.LastTimeWeAskedUserConfirmedPushRegistration() && !PushNotificationUtils.CanRememberThatWeRegisteredForPushOnThisDevice())
			{
				//Toggling push on a new device will ask the user to allow notifications - do not queue otherwise.
				session.Queues.QueueCanvas((hud) => { PushNotificationUtils.NewDeviceAskForPushNotification(); });
			}
			// Reached only on the successful path, after all sync data has been applied.
			session.CommsLoginFinished = true;
		}
		else
		{
			// A null response is treated as a connection problem; a non-OK status or missing sync
			// data raises a LoadProfile error.
			if (syncResult.Response == null)
			{
				// Probably not a valid session response. Tell them to check their connection.
				OfflineUtils.ShowOfflineDialog();
			}
			else if (syncResult.Response.status != RespStatus.OK)
			{
				App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.LoadProfile, null, "Sync.status was not ok: " + syncResult.Response.status));
			}
			else if (syncResult.Response.respSync == null || syncResult.Response.respSync.player == null)
			{
				App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.LoadProfile, null, "Sync had null values."));
			}
			else
			{
				OfflineUtils.ShowOfflineDialog();
			}
		}
	}
}
