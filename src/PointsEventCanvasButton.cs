/*
 * Drives a HUD button for the currently visible points event: it shows or hides the button and
 * sets its headline, upcoming or running background, badge formula and a countdown to the event's
 * start or end. Setup is the single refresh entry point. It is called on live config changes,
 * event point changes and countdown completion, and by a coroutine that runs while the object is
 * enabled. The coroutine sleeps until the nearest of the event's visible, start and end times, or
 * the configured interval if that is sooner. pointsEventShown and pointsEventRunning hold what is
 * on screen, so visuals are rebuilt only when the event or its running state changes.
 */
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventCanvasButton : MonoBehaviour
{
	[SerializeField] private GameObject switchRoot;
	[SerializeField] private ButtonSymbol button;
	[SerializeField] private Countdown countdown;
	[SerializeField] private UILabel headline;
	[SerializeField] private UIScalingSprite buttonImage;
	[SerializeField] private GameObject upcomingBG;
	[SerializeField] private GameObject runningBG;
	[SerializeField] private RoosterSymbol EngagementRooster;

	private PointsEvent pointsEventShown;
	private bool pointsEventRunning;
	private Coroutine eventCheck;

	/// <summary>
	/// Cleared whenever ShowEventDialog runs.
	/// </summary>
	public static bool HasQueuedPointsEventsDialog;

	private void Start()
	{
		// Subscribed in Start and removed in OnDestroy, so these handlers live as long as the
		// object, while the refresh coroutine only runs while it is enabled.
		Config.LiveHandle.ConfigChanged += Setup;

		if (Session.HasProfile)
		{
			Session.Instance.Profile.EventPoints.Changed += EventPointsChanged;
		}
	}

	private void OnEnable()
	{
		// The coroutine calls Setup at once, so the button is refreshed on every enable without
		// waiting for a config or points change.
		eventCheck = StartCoroutine(RefreshButton());

		if (EngagementRooster)
		{
			EngagementRooster.Refresh();
		}
	}

	private void OnDisable()
	{
		if (eventCheck != null)
		{
			StopCoroutine(eventCheck);
		}
	}

	private void OnDestroy()
	{
		Config.LiveHandle.ConfigChanged -= Setup;

		if (Session.HasProfile)
		{
			Session.Instance.Profile.EventPoints.Changed -= EventPointsChanged;
		}
	}

	private void EventPointsChanged(int delta)
	{
		Setup();
	}

	private void Setup()
	{
		// Unity's destroyed-object check, since the subscribed handlers can fire after this
		// component is destroyed.
		if (!this) return;

		bool showUI = SetUpPointsEventToShow();

		if (switchRoot)
		{
			switchRoot.SetActive(showUI);
		}

		// Clearing the flag means a running event shown later counts as a state change and
		// triggers a rebuild.
		if (!showUI)
		{
			pointsEventRunning = false;
		}
	}

	private bool SetUpPointsEventToShow()
	{
		if (LiveConfigHandle.PointsEventsEnabled)
		{
			PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
			if (pointsEvent != null)
			{
				bool nowRunningIfNecessary = Config.LiveHandle.IsRunningForUser(pointsEvent);
				// AreEventsDifferent compares the id and all four timestamps, so a rescheduled
				// event with the same id also forces a rebuild.
				bool pointsEventsDiffer = pointsEventShown == null || AreEventsDifferent(pointsEvent, pointsEventShown);
				bool pointsEventRunningHasChanged = pointsEventRunning != nowRunningIfNecessary;

				if (pointsEventsDiffer || pointsEventRunningHasChanged)
				{
					// Captured before the overwrite so the badge choice can tell an event that
					// just stopped running from one that has not started yet.
					bool wasRunningIfNecessary = pointsEventRunning;
					pointsEventShown = pointsEvent;
					pointsEventRunning = nowRunningIfNecessary;

					if (headline != null)
					{
						headline.text = Lang.Tran(pointsEventShown.eventName);
					}

					GameObjectUtils.SetActiveIfExists(upcomingBG, !pointsEventRunning);
					GameObjectUtils.SetActiveIfExists(runningBG, pointsEventRunning);

					if (EngagementRooster != null)
					{
						// Running uses the running formula; not running and not previously running
						// uses the pre-contest formula; running before but not now uses the empty
						// formula.
						if (pointsEventRunning)
						{
							EngagementRooster.SetRoosterFormula(GetRunningContestRooster);
						}
						else if (!wasRunningIfNecessary)
						{
							EngagementRooster.SetRoosterFormula(GetPreContestRooster);
						}
						else
						{
							EngagementRooster.SetRoosterFormula(GetNoRooster);
						}
						
						EngagementRooster.Refresh();
					}

					SetupCountdown();
				}

				// Visibility is re-checked on every call, even when nothing was rebuilt.
				return Config.LiveHandle.IsVisible(pointsEventShown);
			}
		}

		// Forgetting the shown event makes the next visible event count as different and rebuild
		// fully.
		pointsEventShown = null;
		return false;
	}

	private void EventClicked()
	{
		ShowEventDialog(pointsEventShown);
	}

	private void SetupCountdown()
	{
		if (countdown)
		{
			ulong time = (ulong)ServerTime.Instance.GetCurrentTimeLong();
			bool isFinished = Config.LiveHandle.IsEventFinishedForUser(pointsEventShown);

			countdown.gameObject.SetActive(true);
			if (isFinished)
			{
				countdown.enabled = false;
				countdown.OverrideLabel(Lang.Tran("pointsevent-complete", "Completed!"));
			}
			else
			{
				countdown.enabled = true;
				if (pointsEventRunning)
				{
					countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)pointsEventShown.eventEndTime));
				}
				else
				{
					countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)pointsEventShown.eventStartTime));
				}
				// When the countdown ends, Setup runs again, so the button moves from upcoming to
				// running or from running to finished.
				countdown.OnFinished += Setup;
			}
		}
	}

	public static void ShowEventDialog(PointsEvent pointsEvent)
	{
		HasQueuedPointsEventsDialog = false;

		if (pointsEvent != null)
		{
			// The full dialog is chosen when ShouldShowFullDialog allows it; otherwise the
			// upcoming dialog opens.
			if (Config.LiveHandle.ShouldShowFullDialog(pointsEvent))
			{
				PointsEventsDialog.Show(pointsEvent, false);
			}
			else
			{
				PointsEventUpcomingDialog.Show(pointsEvent, true);
			}
		}
	}

	private IEnumerator RefreshButton()
	{
		while (true)
		{
			Setup();

			float waitTime = Config.Shared.uiConfig.pointsEventCanvasButtonRefreshInterval;
			if (pointsEventShown != null)
			{
				// Milliseconds become seconds. If every threshold has passed, TimeTilNextThreshold
				// returns long.MaxValue and the configured interval is used. With a start 90,000
				// ms ahead and a 300 s interval, the wait is 90 s.
				float nextTime = TimeTilNextThreshold(pointsEventShown.visibleStartTime, pointsEventShown.eventStartTime, pointsEventShown.eventEndTime, pointsEventShown.visibleEndTime) / 1000f;
				if (nextTime < waitTime)
				{
					waitTime = nextTime;
				}
			}

			Logger.DebugCh("liveevent", "HUD button refreshing in " + waitTime);

			yield return new WaitForSeconds(waitTime);
		}
	}

	/// <summary>
	/// Returns the smallest gap from now to any given time still in the future; past or current
	/// times are ignored, and long.MaxValue comes back when none remain.
	/// </summary>
	private long TimeTilNextThreshold(params ulong[] times)
	{
		long now = ServerTime.Instance.GetCurrentTimeLong();

		long minTime = long.MaxValue;
		foreach (ulong time in times)
		{
			if (now < (long) time)
			{
				long delta = (long) time - now;
				if (delta < minTime)
				{
					minTime = delta;
				}
			}
		}

		return minTime;
	}

	private bool AreEventsDifferent(PointsEvent current, PointsEvent shown)
	{
		if (current == null && shown == null) return false;
		if (current == null && shown != null) return true;
		if (current != null && shown == null) return true;

		bool isDifferent = current.id != shown.id ||
			current.visibleStartTime != shown.visibleStartTime ||
			current.visibleEndTime != shown.visibleEndTime ||
			current.eventStartTime != shown.eventStartTime ||
			current.eventEndTime != shown.eventEndTime;
		return isDifferent;
	}

	private int GetPreContestRooster()
	{
		// Returns 1000 only when the player neither meets the event's requirements nor has any
		// event points; otherwise 0.
		return !Config.LiveHandle.MeetsRequirements(pointsEventShown) && Session.Instance.Profile.EventPoints.eventPoints <= 0 ? 1000 : 0;
	}

	private int GetRunningContestRooster()
	{
		// Returns 1000 while the player has no event points in a running event, 0 once they have
		// some.
		return Session.Instance.Profile.EventPoints.eventPoints <= 0 ? 1000 : 0;
	}

	private int GetNoRooster()
	{
		return 0;
	}
}
