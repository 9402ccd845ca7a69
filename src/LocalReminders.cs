/*
 * Rebuilds the device's local notifications from the player's profile and the shared notification
 * config. Invalidate only sets a flag, and the next Update runs Validate. Validate calls
 * ClearLocalNotifications on the plugin listener, then schedules each category in turn: building
 * upgrades, free crystals, troop returns, stone refill, minute-offset reminders, fixed-time
 * reminders and a time-limited bundle. Each category picks a random template whose requirement
 * passes and which isEnabled accepts. It fills the template's text through CreateLocalised and
 * hands the resulting LocalReminderData to Schdule, which converts the time to a UTC millisecond
 * timestamp for the plugin.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.profiler;
using raksha;
using com.torvinex.wolf.liveconfig;

public class LocalReminders: ISessionManaged {	
	private const string CH                   = "plugins";
	private Session session;
	/// <summary>
	/// Set by Invalidate and cleared by Validate, so several Invalidate calls before the next
	/// Update lead to a single reschedule.
	/// </summary>
	private bool invalidated = false;
	
	public LocalReminders(Session session) {
        this.session = session;
	}
	
	public void Update() {
        if(invalidated) {
		    Validate();    
		}	
	}

	public void Dispose() {
	}

	public void Invalidate() {
        Logger.DebugCh("notification", "Invalidate local reminders");
		invalidated = true;
	}
	
	/// <summary>
	/// The flag is cleared before the null-profile check, so a missing profile drops the request
	/// instead of retrying on every Update.
	/// </summary>
	public void Validate() {
		invalidated             = false;
		UserProfile profile     = session.Profile;
		
		if(profile == null) {
			return;	
		}

        LoadTimeProfiler.StartDebugRecord("schdulereminders");

        ClearAllNotifications();
		
		SchduleBuildings(profile);
		ScheduleCrystals(profile);
		ScheduleReturnTimes(profile);
		SchduleStone(profile);
		SchduleReminders(profile);
		SchduleTimeReminders(profile);
        ScheduleTimeLimitedBundle(profile);

        LoadTimeProfiler.EndDebugRecord("schdulereminders");
	}

    /// <summary>
    /// Returns true unless all of these hold: notification preferences are enabled in config, the
    /// world is loaded, a disabled list exists and the template has a known preference. Only then
    /// is the list checked. For example, with the feature on, a world loaded and the template's
    /// preference in the list, the result is false.
    /// </summary>
    bool isEnabled(UserProfile profile, NotificationTemplate template) {

        if(!ConfigUtils.Resolve(Config.Shared.feature.notificationPrefs,false)){
            // if it's not enabled in backend, always on
           return true; 
        }

        if (profile.World == null) {
            // Allow notifications before app is loaded up.
            return true;
        }

        if ( profile.snsPreferenceTO.disabledNotifications == null) {
            // if we don't know what to disable, nothing is disabled.
            return true;
        }

        if(template.preference == NotificationPref.NotificationPrefUnknown){
            return true;
        }

        return !profile.snsPreferenceTO.disabledNotifications.Contains(template.preference);
    }
	
	/// <summary>
	/// One notification per entry in times, each with its own random template. The fire time is the
	/// server-clock delta added to DateTime.Now, so a device clock that differs from the server
	/// does not shift it. For example, crystals free at server 12:30 with server now 12:00 gives
	/// local now plus 30 minutes.
	/// </summary>
	void ScheduleCrystals(UserProfile profile) {
        var times = ConfigUtils.GetTimesWhenFreeCrystalsBecomeAvailable(profile);


        if (times != null) {
            foreach(var pair in times) {
                var ntemplate = FindRandomForType( NotificationGroup.CrystalAvailable );
                if (ntemplate != null && isEnabled(profile,ntemplate) && pair.Key != null && pair.Key.chest != null && !string.IsNullOrEmpty(pair.Key.chest.name)) {

					var timeWhenCrystalsAreFree = pair.Value;
					var delta = timeWhenCrystalsAreFree - ServerTime.Instance.GetCurrentTime();
					Schdule(CreateLocalised(
							ntemplate,
							DateTime.Now + delta,
							new Dictionary<string, string>{
								{"item", Lang.Tran(pair.Key.chest.name, null)}
							}));
				}
			}
		}
    }

	/// <summary>
	/// Like the crystal path, this converts a server time to device time through a delta from
	/// server now.
	/// </summary>
	void ScheduleReturnTimes(UserProfile profile) {

        var time = TroopReturnTimeUtil.GetTimeWhenAllTroopsAreAvailable(profile);
		var diff = time - ServerTime.Instance.GetCurrentTime();

        var ntemplate = FindRandomForType( NotificationGroup.TroopsReturned );



        // Here the template's scheduleTime acts as a minimum lead in minutes. With a value of 10
        // and troops back in 5 minutes, nothing is scheduled.
        if (ntemplate != null && isEnabled(profile,ntemplate) && diff.TotalMinutes >= ntemplate.scheduleTime) {
            Schdule(CreateLocalised(
                ntemplate,
                DateTime.Now + diff,
                null));
		}
	}
	
	/// <summary>
	/// Every building shares one captured now, so their fire times are offsets from the same base.
	/// Each building with an upgrade target gets its own randomly picked template.
	/// </summary>
	void SchduleBuildings(UserProfile profile) {
		if (profile.World == null) {
			return;
		}
		
		DateTime now = DateTime.Now;
		profile.World.Entities.ForEachTargetableBuilding(delegate(EntityBuilding building) {
			if (building.UpgradeTarget != null) {
				var timeToFinish = building.GetTimeRemainingToFinish();
				// Upgrades finishing within a second are skipped.
				if (timeToFinish.TotalSeconds < 1) {
					return true;
				}
	
				// A building still being built uses the build-complete group, and any other
				// upgrade uses the upgrade-complete group.
				var ntemplate = FindRandomForType(building.BeingBuilt ? NotificationGroup.LocalBuildingComplete : NotificationGroup.LocalUpgradeComplete);
				if (ntemplate != null && isEnabled(profile,ntemplate)) {
					DateTime time = now.Add(timeToFinish);
					string item = EntityConfigUtils.GetName(building.Template);
                    Schdule(CreateLocalised(
							ntemplate,
							time,
							new Dictionary<string, string>{
								{"item", item},
								{"level", building.UpgradeTarget.level.ToString()}
							}));
				}
			}
			return true;
		});
	}
	
	/// <summary>
	/// Nothing is scheduled when no positive battle cost is configured or the resource is already
	/// at its cap. The template id is passed as the analytic value.
	/// </summary>
	void SchduleStone(UserProfile profile) {
		var battleCost = Config.Shared.battleConfig.battleCost;
		if (battleCost == null || battleCost.amount <= 0) {
			return;
		}
		var amount = profile.Resources.Get(battleCost.type);
		var max    = profile.Resources.GetCap(battleCost.type, true);
		if (amount >= max) {
			return;
		}
		
		var ntemplate = FindRandomForType(NotificationGroup.LocalStonesFull);
		if (ntemplate == null || !isEnabled(profile,ntemplate)) {
			return;
		}
		
		// The delta starts at the harvest time minus server now, then grows by one recharge
		// interval per missing stone. For example, amount 3, max 5, harvest 2 minutes away and
		// recharge 600 seconds gives 2 + 20 = 22 minutes.
		TimeSpan  diff          = profile.Records.stonesHarvestTime - ServerTime.Instance.GetCurrentTime();
		TimeSpan  rechargeTime  = new TimeSpan(0, 0, (int)Config.Globals.stoneRechargeTimeSeconds);
		while (amount < max) {
			amount++;
			diff = diff.Add(rechargeTime);
		}
				
		if (diff.TotalSeconds > 0) {
			DateTime time = DateTime.Now.Add(diff);
			Schdule(CreateLocalised(
					ntemplate,
					time,
					new Dictionary<string, string>{
						{"stones", max.ToString()}
					}), ntemplate.id);
		}
	}

	/// <summary>
	/// Templates of the minute-offset type are grouped by scheduleMinutes, and one random template
	/// per distinct value is scheduled. Two templates at 60 give one notification, while templates
	/// at 60 and 120 give two. isEnabled is checked only after the pick, so a disabled pick leaves
	/// that slot empty even if another template in the group is enabled.
	/// </summary>
	void SchduleReminders(UserProfile profile) {
		var schedulesForPeriod    = new Dictionary<float, List<NotificationTemplate>>();
		
		foreach(var template in Config.Shared.notifications) {
			var scheduleMinutes   = template.scheduleMinutes;
			if (template.type != NotificationGroup.LocalRemindInMins) continue;
			if (scheduleMinutes <= 0) continue;
			if (!RequirementsMet(template)) continue;
			
		    if (schedulesForPeriod.ContainsKey(scheduleMinutes)) {
		    	schedulesForPeriod[scheduleMinutes].Add(template);
		    } else {
		    	schedulesForPeriod[scheduleMinutes] = new List<NotificationTemplate> {template};
		    }
		}
		
		foreach(var templates in schedulesForPeriod.Values) {
			var ntemplate = templates[UnityEngine.Random.Range(0, templates.Count)];
			var time      = DateTime.Now.AddMinutes(ntemplate.scheduleMinutes);
			if (isEnabled(profile,ntemplate)){
				Schdule(CreateLocalised(ntemplate, time),ntemplate.id);
			}
		}
	}

	/// <summary>
	/// Same grouping as SchduleReminders, keyed by an absolute Unix time in seconds. Times already
	/// past are skipped.
	/// </summary>
	void SchduleTimeReminders(UserProfile profile) {
		var schedulesForTime    = new Dictionary<long, List<NotificationTemplate>>();
		
		foreach(var template in Config.Shared.notifications) {
			long scheduleTime   = template.scheduleTime;
			if (template.type != NotificationGroup.LocalRemindAtTime) continue;
			if (scheduleTime <= 0) continue;
			if (!RequirementsMet(template)) continue;
			
		    if (schedulesForTime.ContainsKey(scheduleTime)) {
		    	schedulesForTime[scheduleTime].Add(template);
		    } else {
		    	schedulesForTime[scheduleTime] = new List<NotificationTemplate> {template};
		    }
		}
		
		foreach(var templates in schedulesForTime.Values) {
			var ntemplate = templates[UnityEngine.Random.Range(0, templates.Count)];
			var time      = DateUtils.UnixTimeStampSecondsToDateTime(ntemplate.scheduleTime);
			if (isEnabled(profile,ntemplate) && time > DateTime.Now){
				Schdule(CreateLocalised(ntemplate, time),ntemplate.id);
			}
		}
	}

	/// <summary>
	/// Collects every template of the group whose requirement passes and picks one uniformly,
	/// because the integer Range excludes its upper bound. Returns null when none qualify, which
	/// every caller checks.
	/// </summary>
	private NotificationTemplate FindRandomForType(NotificationGroup group) {
		var templates = new List<NotificationTemplate>();
		foreach(var template in Config.Shared.notifications) {
			if (template.type == group && RequirementsMet(template)) {
				templates.Add(template);
			}
		}

		var count = templates.Count;
		return count > 0 ? templates[UnityEngine.Random.Range(0,count)] : null;
	}

	/// <summary>
	/// A null template fails and a null requirement passes. Otherwise a predicate is built from the
	/// requirement and evaluated against the session's requirement context on every call.
	/// </summary>
	private bool RequirementsMet(NotificationTemplate template) {
		return template != null
			&& (template.requirement == null 
				|| BasePredicate.Create(template.requirement).Evaluate( session.RequirementContext ));
	}
	
	/// <summary>
	/// Adds player, playername and, for alliance members, alliance into the given dictionary. These
	/// overwrite any same-named keys the caller supplied, and the caller's dictionary itself is
	/// changed. Text fields are translated with these values, image goes through
	/// ConfigUtils.Resolve, and bigImage and bigLargeIcon are copied as they are.
	/// </summary>
	LocalReminderData CreateLocalised(NotificationTemplate template, DateTime time, Dictionary<string, string> lang = null) {
		if (lang == null) {
			lang = new Dictionary<string, string>();
		}
		UserProfile profile = session.Profile;
		lang["player"] = profile.Name;
		lang["playername"] = profile.Name;
		if(profile.InAlliance) {
            //we don't want to show the AC icons even thou they are in the name, so we strip the symbols!
			lang["alliance"] = NGUIText.StripSymbols(profile.Alliance.Name);
		}

        var actions = template.actions != null? template.actions: null;
        var defaultAcction = template.defaultAction != null? template.defaultAction:null;

		return new LocalReminderData() {
			time          = time,
			title         = Lang.Tran(template.title, lang, null), 
			subtitle      = Lang.Tran(template.subtitle, lang, null),
			tickerText    = Lang.Tran(template.tickerText, lang, null), 
			iosText       = Lang.Tran(template.iosText, lang, null),		
			image         = ConfigUtils.Resolve(template.image, null),
            bigImage      = template.bigImage,
            bigTitle      = Lang.Tran(template.bigTitle, lang, null),
            bigLargeIcon  = template.bigLargeIcon,
            actions       = actions,
            defaultAction = defaultAcction

		};
	}

	void ClearAllNotifications() {
		Logger.InfoCh(CH, "Clear all local notifications @ "+DateTime.Now+"  (utc: "+DateTime.UtcNow+")");
		PluginListener.Instance.ClearLocalNotifications();
	}
	
	/// <summary>
	/// The log line shows iosText before the tickerText fallback below is applied.
	/// </summary>
	void Schdule(LocalReminderData notification, string analyticValue = null) {
		Logger.InfoCh(CH, String.Format("Schedule local notification: @{0}: {1} (utc: {2})", 
		                                notification.time.ToString(), 
		                                notification.iosText,
		                                notification.time.ToUniversalTime().ToString()));


        if(string.IsNullOrEmpty(notification.iosText)) {
            notification.iosText = notification.tickerText;
        }

        // With an analytic value, a reminderAnalytic parameter is appended to the default action,
        // creating the action when it is missing. The existing parameters are copied into an array
        // one longer.
        if(!string.IsNullOrEmpty(analyticValue)) {
            if(notification.defaultAction == null) {
                notification.defaultAction = new NotificationAction();
            }
            if(notification.defaultAction.parameters != null) {
                var newArray = new NotificationParameter[notification.defaultAction.parameters.Length + 1];
                for(var i = 0; i < notification.defaultAction.parameters.Length; ++i) {
                    newArray[i] = notification.defaultAction.parameters[i];
                }
                newArray[newArray.Length - 1] = new NotificationParameter { name = "reminderAnalytic", value = analyticValue };
                notification.defaultAction.parameters = newArray;
            } else {
                notification.defaultAction.parameters = new[] { new NotificationParameter { name = "reminderAnalytic", value = analyticValue } };
            }
        }


        // The plugin receives milliseconds since the Unix epoch in UTC, so the device-local time
        // is converted first.
        var convTime = notification.time.ToUniversalTime();

        long time    = DateUtils.DateTimeToUnixMSTimestamp(convTime);

        PluginListener.Instance.ScheduleNotification(time, notification.title, notification.subtitle, notification.image, 
			                                         notification.tickerText, notification.bigTitle, notification.bigLargeIcon, notification.bigImage,
			                                         notification.defaultAction, notification.actions);
    }
            
	/// <summary>
	/// Runs only when live config enables time-limited bundles and a bundle is chosen for the HUD.
	/// The notification fires the configured maximum minutes before the bundle ends. For example, a
	/// bundle ending in 180 minutes with a maximum of 60 fires in 120 minutes. With 60 minutes or
	/// less remaining, nothing is scheduled.
	/// </summary>
	void ScheduleTimeLimitedBundle(UserProfile profile) {
		
		if (!LiveConfigHandle.TimeLimitedBundlesEnabled)
			return;
		
		TimeLimitedBundle bundleToDisplay = Config.LiveHandle.GetBundleToShowOnHud(Config.Shared);
		
		if (null != bundleToDisplay) {
			TimeSpan timeRemaining = (DateUtils.UnixTimeStampToDateTime((long)bundleToDisplay.endTime) - ServerTime.Instance.GetCurrentTime());
			
			if (timeRemaining.TotalMinutes > Config.Shared.globals.maxMinutesForTimeLimitedBundleNotification) {
				var notification = FindRandomForType(NotificationGroup.LocalTimeLimitedBundle);
				if (notification != null && isEnabled(profile,notification)) {
					InAppPurchaseBundle purchaseBundle = Config.Shared.GetInAppPurchaseBundleById(bundleToDisplay.bundle);
                    string bundleNameKey = null;
					if (bundleToDisplay != null) {
						// The name key prefers the bundle's nameOverride, then the purchase
						// bundle's name. Otherwise it stays null when passed to Lang.Tran.
						if (!string.IsNullOrEmpty(bundleToDisplay.nameOverride)) {
							bundleNameKey = bundleToDisplay.nameOverride;
						} else if (purchaseBundle != null && purchaseBundle.bundleName != null) {
							bundleNameKey = purchaseBundle.bundleName;
						}
					}
					string tlbName = Lang.Tran(bundleNameKey);
					
					DateTime now = DateTime.Now;
					var tlbNotificationEndTime = now.Add(timeRemaining);
					
					Logger.InfoCh("notification", "Time now = " + DateTime.Now.ToString());
					Logger.InfoCh("notification", "TLB Notification End Time now = " + tlbNotificationEndTime.ToString());
					TimeSpan timeSpanToDeductFromNotification = new TimeSpan(0, (int)Config.Shared.globals.maxMinutesForTimeLimitedBundleNotification, 0);
					Logger.InfoCh("notification", "TLB Notification Deducting " + timeSpanToDeductFromNotification.ToString());
					tlbNotificationEndTime = tlbNotificationEndTime.Subtract(timeSpanToDeductFromNotification);
					Logger.InfoCh("notification", "TLB Notification time = " + tlbNotificationEndTime.ToString());
					
					Schdule(CreateLocalised(
						    notification,
						    tlbNotificationEndTime,
						    new Dictionary<string, string> {
							{ "tlbname", tlbName }
					}), notification.id);
				}
            }
        }
    }
}

/// <summary>
/// Carries translated text, time and actions from CreateLocalised to Schdule. Schdule may replace
/// iosText and extend defaultAction's parameters before passing the fields on.
/// </summary>
public class LocalReminderData {
	public String 											  title;
	public String											 subtitle;
	public String											  tickerText;
	public String											   iosText;
	public String                                              image;
    public String                                          bigImage;
    public String                                          bigTitle;
    public String                                     bigLargeIcon;
    public DateTime                                             time;
    public IEnumerable<NotificationAction>                   actions;
    public NotificationAction                          defaultAction;
}
