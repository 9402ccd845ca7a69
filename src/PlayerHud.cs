/*
 * Keeps the player's heads-up display in step with the session profile: name, alliance, level, XP
 * bar, event points, contest widgets and toast notifications. Awake subscribes seven handlers to
 * profile events and calls all but the XP and resource ones once, so the widgets show current
 * values before any event fires; OnDestroy removes the same seven subscriptions. XP gains either
 * tween the bar sprites directly or spawn an overlay that refreshes the level label when it ends.
 * Escape opens a quit prompt unless a dialog is open, a scene change is under way, or an override
 * is set.
 */
using com.torvinex.wolf.config;
using Holoville.HOTween;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.liveconfig;

public class PlayerHud : MonoBehaviour {

	/// <summary>
	/// -1 means no level has been read yet, so the first HandleLevelUpdate only records the level
	/// and plays no level-up effects.
	/// </summary>
	private int lastLevel = -1;

	[SerializeField]
	private UILabel villageName;
	[SerializeField]
	private UILabel allianceName;
	[SerializeField]
	private UIWidget contestDisplayArea;

	[SerializeField]
	private Toast notificationPrefab;

	[SerializeField]
	private UILabel level;
	[SerializeField]
	private List<GameObject> levelUpObjects;
	[SerializeField]
	private List<UISprite> xpSprites;

	public List<UIAnchor> ScreenAnchors;
	public ToastStacker NotificationsToaster;

	public ToastStacker DispatchMissionToaster;
	
	public ResourceAmountSymbol StonesRes;

	public GameObject TopLeft;
	public GameObject TopRight;
	public GameObject TopCenter;
	
	public GameObject MoraleObject;

	public Action EscKeyHandleOverride = null;

	private ContestType lastContestType;

	public XpEarnedOverlay XpEarnedPrefab;

	public CustomTextTooltipAnchor InternalTooltip;

	public EventPointsAmountSymbol EventPoints;

	/// <summary>
	/// Each handler is subscribed and then run once, so profile state set before the HUD existed is
	/// still shown; XpEarned is only subscribed because it needs an amount and a source.
	/// </summary>
	private void Awake() {
		gameObject.AddComponent<HideOnDialog>();
		UserProfile profile = Session.Instance.Profile;
		profile.NameChanged += HandleNameChanged;
		HandleNameChanged();

		profile.Contests.StageChanged += HandleContestStageChanged;
		HandleContestStageChanged(ContestType.ContestTypeUnknown);
		profile.AllianceMembershipChanged += HandleAllianceMembershipChanged;
		HandleAllianceMembershipChanged();

		profile.Info.LevelChanged += HandleLevelUpdate;
		HandleLevelUpdate();
		profile.Resources.XpEarned += XpEarned;

		profile.Resources.Changed += HandleResourceChanged; // Player XP, Stones
		UpdateTooltip();

		profile.EventPoints.Changed += OnEventPointsChanged;
		OnEventPointsChanged(0);
		
		CanvasHudConfig uiconfig = Config.Shared.uiConfig.canvasHudConfig;
		// Each configured default notification becomes a toast; a prefab that fails to load is
		// skipped without stopping the rest.
		if(uiconfig != null && uiconfig.notifications != null && NotificationsToaster) {
			foreach(DefaultNotification notif in uiconfig.notifications) {
				Logger.InfoCh("resource", "Adding toast " + notif);
				UnityEngine.Object pfb = ResourceLoader.Instance.Load(notif.prefab);
				if(pfb) {
					GameObject toast = (GameObject)ResourceLoader.Instantiate(pfb);
					Toast t = NotificationsToaster.AddToast(toast);
					t.SetNotification(notif);
				}
			}
		}

		SideBar.EnsureInit(this.gameObject);

		// Init XP to previously saved value
		if (xpSprites != null) {
			foreach (UISprite xpSprite in xpSprites) {
				HOTween.To(xpSprite, 0.5f, "fillAmount", Session.Instance.Profile.Info.GetXpAsProportionOfNextLevel());
			}
		}
		RefreshLevel();
	}

	/// <summary>
	/// Deactivating the object stops this component's coroutines, so StopLevelUpObjects may never
	/// have hidden the level-up objects; hiding them here clears any left on, and the contest
	/// widgets are rebuilt from the stored stage.
	/// </summary>
	private void OnEnable() {
		HandleContestStageChanged(lastContestType);
		if (levelUpObjects != null) {
			foreach (GameObject go in levelUpObjects) {
				go.SetActive(false);
			}
		}
	}

	private void HandleNameChanged() {
		string playerName = Session.Instance.Profile.Name;
		if(villageName) {
			villageName.text = playerName;
		}
	}
	private void HandleAllianceMembershipChanged() {
		if(allianceName) {
			UserProfile profile = Session.Instance.Profile;
			allianceName.text = profile.Alliance == null ? string.Empty : profile.Alliance.Name;
		}
	}
	/// <summary>
	/// Effects play only on a real change after the first reading and only while the HUD is active,
	/// since StartCoroutine needs an active object; StopLevelUpObjects hides them after three
	/// seconds. The tooltip refreshes on every call.
	/// </summary>
	private void HandleLevelUpdate() {
		int level = Session.Instance.Profile.Info.GetLevel();
		if (level != lastLevel) {
			if (lastLevel != -1 && this != null && gameObject.activeInHierarchy) {
				if (levelUpObjects != null) {
					foreach (GameObject go in levelUpObjects) {
						go.SetActive(true);
					}
					if (this != null) {
						StartCoroutine(StopLevelUpObjects());
					}
				}
			}
			lastLevel = level;
		}
		UpdateTooltip();
	}
	public IEnumerator StopLevelUpObjects() {
		if (this != null) {
			yield return new WaitForSeconds(3);
			if (this != null && gameObject.activeInHierarchy && levelUpObjects != null) {
				foreach (GameObject levelUpObject in levelUpObjects) {
					levelUpObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// An active HUD defers the rebuild by one frame through a coroutine; an inactive one cannot
	/// start coroutines, so it rebuilds at once.
	/// </summary>
	private void HandleContestStageChanged(ContestType type) {
		if (this != null && gameObject.activeInHierarchy) {
			StartCoroutine(DelayCanvasDisplays(type));
		} else {
			DoContestStageChanged(type);
		}
	}
	private IEnumerator DelayCanvasDisplays(ContestType type) {
		yield return null;
		DoContestStageChanged(type);
	}
	/// <summary>
	/// lastContestType only changes when a display area is assigned, and old children are destroyed
	/// before the session's contests repopulate it, so widgets never stack.
	/// </summary>
	private void DoContestStageChanged(ContestType type) {
		if(contestDisplayArea) {
			lastContestType = type;
			GameObjectUtils.DestroyChildren(contestDisplayArea);
			if(Session.Instance.Contests != null) {
				Session.Instance.Contests.PopulateCanvasDisplays(contestDisplayArea);
			}
		}
	}

	private void HandleResourceChanged(ResourceType type, int amount, int diff) {
		if(type == ResourceType.PlayerXp) {
			UpdateTooltip();
		}
		
		// The sound needs a gain that leaves stones at or above the cap: with a cap of 500, amount
		// 500 and diff 5 play it, while a diff of 0 or less never does.
		if(diff > 0 && type == ResourceType.Stones && amount >= Session.Instance.Profile.Resources.GetCap(ResourceType.Stones)) {
			FactionUtils.PostSoundEvent("fuel_cells");
		}
	}

	protected void Update() {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			if(!RootUI.Instance.HasDialog && !Session.Instance.Scenes.TravellingOrTransitioning) {
				if(EscKeyHandleOverride != null) {
					EscKeyHandleOverride();
				}else{
					PerformEscKeyAction();
				}
			}
		}
	}

	/// <summary>
	/// The widget needs points events enabled and one running; when a profile exists it also needs
	/// a positive balance, but without a profile the running event alone decides.
	/// </summary>
	private void OnEventPointsChanged(int delta) {
		bool show = LiveConfigHandle.PointsEventsEnabled && Config.LiveHandle.GetCurrentRunningPointsEvent() != null;
		if(show && Session.HasProfile) {
			show = Session.Instance.Profile.EventPoints.eventPoints > 0;
		}
		GameObjectUtils.SetActiveIfExists(EventPoints, show);
	}

	public void PerformEscKeyAction() {
		string bodyText = Lang.Tran("quit-prompt", "Do you really want to quit now?");

		BaseDialog dialog = null;

		var buttons = new Dictionary<string, Action>();

		buttons.Add(Lang.Tran("quit-confirm", "Yes"), () => {
			Application.Quit();
		});

		// dialog is assigned only after BasicDialog.Show returns, but the lambda captures the
		// variable, not its value, so by the time No is clicked it closes the shown dialog.
		buttons.Add(Lang.Tran("quit-cancel", "No, don't quit!"), () => {
			dialog.Close();
		});

		dialog = BasicDialog.Show(bodyText, buttons);
	}

	public Toast SpawnNotification() {
		return SpawnNotification(notificationPrefab);
	}
	/// <summary>
	/// Returns the new copy's Toast at once, before it appears, or null without a prefab. The
	/// display coroutine runs on the session object, so it outlives a disabled HUD and checks
	/// whether the HUD still exists.
	/// </summary>
	public Toast SpawnNotification(Toast notificationPrefab, float delay=0f) {
		if(notificationPrefab != null && notificationPrefab.gameObject != null) {
			GameObject newNotification = (GameObject)ResourceLoader.Instantiate(notificationPrefab.gameObject);
			Session.Instance.StartCoroutine(SpawnNotificationTask(newNotification, delay));
			if(newNotification != null) {
				return newNotification.GetComponent<Toast>();
			}
		}
		return null;
	}

	/// <summary>
	/// The four seconds count from when the toast has actually appeared, so any scheduling delay
	/// pushes its removal back as well.
	/// </summary>
	private IEnumerator SpawnNotificationTask(GameObject newNotification, float delay) {
		NGUITools.SetActive(newNotification, true);

		Toast toast = NotificationsToaster.ScheduleToast(newNotification, delay);
		while(!toast.HasAppeared) {
			yield return null;
		}
		if(!this) {
			yield break;
		}
		yield return new WaitForSeconds(4);
		if(!this) {
			yield break;
		}
		NotificationsToaster.RemoveToast(newNotification);
	}

	public void NotificationClicked() {
		BattleLogDialog.Show(false);
	}
	public void QuestClicked() {
		DispatchMissionDialog.Show();
	}

	public void PlayerIconClicked() {
		// PlayerProfileDialog.Show returns null when the profile screen is off or its prefab can't
		// load, and the avatar creator opens instead.
		if(PlayerProfileDialog.Show(Session.Instance.Profile) == null) {
			AvatarDialog.ShowAvatarOrLegacyFlagCreator();
		}
	}

	public void PlayerNameClicked() {
		if(Session.Exists && Session.Instance.Profile != null) {
			UserProfile profile = Session.Instance.Profile;
			if(profile.Info.NameChangesAvailable > 0) {
				SettingsDialog.Show();
			}
		}
	}

	/// <summary>
	/// Unsubscribes only when a session and profile still exist; the list mirrors the seven
	/// subscriptions in Awake so the profile keeps no handlers of a destroyed HUD.
	/// </summary>
	public void OnDestroy() {
		if(Session.Exists) {
			
			UserProfile profile = Session.Instance.Profile;
			if(profile != null) {
				profile.Contests.StageChanged -= HandleContestStageChanged;
				profile.AllianceMembershipChanged -= HandleAllianceMembershipChanged;
				profile.NameChanged -= HandleNameChanged;
				profile.Info.LevelChanged -= HandleLevelUpdate;
				profile.Resources.Changed -= HandleResourceChanged;
				profile.Resources.XpEarned -= XpEarned;
				profile.EventPoints.Changed -= OnEventPointsChanged;
			}
		}
	}

	private void UpdateTooltip() {
		if(InternalTooltip) {
			int current, next;
			Session.Instance.Profile.Info.GetCurrentAndNextXP(out current, out next, false);
			Dictionary<string, string> args = new Dictionary<string, string>();
			args["xpLevel"] = current.ToString();
			// A next value of 0 or below means no further level, so the translated "Max" replaces
			// it; current 1500 with next 0 fills the template as 1500 / Max.
			args["xpNext"] = (next <= 0) ? Lang.Tran("MaxLevelReached", "Max") : next.ToString();
			string msg = "PLAYER XP: [xpLevel] / [xpNext]";
			InternalTooltip.Set(string.Empty, Lang.Tran("PlayerXPTooltip", args, msg));
		}
	}
	/// <summary>
	/// A gain tied to a building is queued for the canvas and plays an overlay that refreshes the
	/// level label when finished; a gain without one pops the player XP queue and tweens the bar
	/// now, refreshing the label as each tween step completes. Amounts of 0 or less do nothing.
	/// </summary>
	private void XpEarned(int amount, EntityBuilding building) {
		if (amount > 0 && this.gameObject != null) {
			if(building != null) {
				Session.Instance.Queues.QueueCanvas((a) => {
					if(this.gameObject != null && XpEarnedPrefab != null) {
						XpEarnedOverlay overlay = NGUITools.AddChild(this.gameObject, XpEarnedPrefab.gameObject).GetComponent<XpEarnedOverlay>();
						if(overlay != null) {
							overlay.Init(amount, building, level != null ? level.gameObject : null,xpSprites);
							overlay.OnFinished = RefreshLevel;
						}
					}
				});
			}else{
				Session.Instance.Queues.PopPlayerXPQueue();
				if (xpSprites != null) {
					foreach (UISprite xpSprite in xpSprites) {
						HOTween.To(xpSprite, 0.5f, "fillAmount",
							Session.Instance.Profile.Info.GetXpAsProportionOfNextLevel()).ApplyCallback(CallbackType.OnStepComplete, RefreshLevel);
					}
				}
			}
		}
	}

	private void RefreshLevel() {
		int level = Session.Instance.Profile.Info.GetLevel();
		if (this.level) {
			this.level.text = level.ToString();
		}
	}
}
