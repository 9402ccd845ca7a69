// =============================================================================
// player persisted information
// =============================================================================

using System;
using System.Collections.Generic;
using System.Linq;

using comms;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;


/// <summary>
/// Tracks the player's points in the current visible points event, derives a prestige level from
/// them, queues start and end dialogs for live events and hands out per-event contribution caches.
/// Setup runs on every live config change. Update does nothing until both Setup and PopulateFromTOs
/// have run.
/// </summary>
public class UserEventPoints : PlayerComponent
{
	/// <summary>
	/// PointsChanged passes the new total eventPoints as the argument.
	/// </summary>
	public delegate void EventPointsChangedDelegate(int delta);
	public event EventPointsChangedDelegate Changed;
	public event Action Prestiged;

	public int eventPoints { get; private set; }
	public MyAllianceLeaderboardEntryTO MyAllianceLeaderboardEntry { get; private set; }

	/// <summary>
	/// Latest ended live event found by Setup; ProcessLastEvent uses it once and then sets it to
	/// null.
	/// </summary>
	private PointsEvent LastPointsEvent = null;
	/// <summary>
	/// Event ids already checked for a dialog. An id is recorded even when no popup is queued, so
	/// each event is considered once per instance.
	/// </summary>
	private List<string> HasShownStartDialog = new List<string>();
	private List<string> HasShownOverDialog = new List<string>();
	private List<PointsEvent> UpcomingEvents = new List<PointsEvent>();

	/// <summary>
	/// These two flags gate Update until both points and live config have been loaded.
	/// </summary>
	private bool setPoints = false;
	private bool setEvents = false;

	/// <summary>
	/// Running event id seen at the previous Setup, used to detect a switch to another event.
	/// </summary>
	private string previousPointsEventId = null;
	private string runningPointsEventId = null;

	/// <summary>
	/// Server participation records. SetPoints writes into the current event's record so a later
	/// SetCurrentEventData reads the same value back.
	/// </summary>
	private PointsEventParticipationTO[] pointsEventParticipations;

	public readonly Dictionary<string, UserEventContributions> Contributions = new Dictionary<string, UserEventContributions>();
	private DateTime myAllianceLeaderboardEntryFetchTime;

	/// <summary>
	/// The cap is maxEventRunThroughs times the first totaliser reward's requirement. With 3
	/// run-throughs, a requirement of 1000 and 4200 points, 3000 is shown. If maxEventRunThroughs
	/// is 0 or less, there is no cap.
	/// </summary>
	public int TotaliserEventPointsToDisplay
	{
		get
		{
			int calculatedPoints = eventPoints;

			PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

			if (pointsEvent != null
				&& pointsEvent.totaliserRewards != null
				&& pointsEvent.totaliserRewards.Length > 0)
			{
				TotaliserReward totaliserReward = pointsEvent.totaliserRewards[0];
				int levelEventPoints = totaliserReward.eventPointsRequired;

				if (pointsEvent.maxEventRunThroughs > 0)
				{
					levelEventPoints = pointsEvent.maxEventRunThroughs
									 * totaliserReward.eventPointsRequired;

					if (calculatedPoints > levelEventPoints)
					{
						calculatedPoints = levelEventPoints;
					}
				}
			}

			return calculatedPoints;
		}
	}

	public int previousPrestigeLevel { get; private set; }
	/// <summary>
	/// Whole completions of the highest totaliser reward, clamped to maxEventRunThroughs - 1. A
	/// requirement of 1000 and 2500 points give 2, and with a maximum of 2 the result is 1. With no
	/// visible event the level is 0.
	/// </summary>
	public int prestigeLevel
	{
		get
		{
			int level = 0;
			PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

			if (pointsEvent != null)
			{
				TotaliserReward totaliserReward = LiveConfigUtils.GetHighestTotaliserReward(pointsEvent);

				if (totaliserReward != null
					&& totaliserReward.eventPointsRequired > 0)
				{
					level = eventPoints / totaliserReward.eventPointsRequired;
				}

				if (pointsEvent.maxEventRunThroughs > 0
					&& level >= pointsEvent.maxEventRunThroughs)
				{
					level = pointsEvent.maxEventRunThroughs - 1;
				}
			}

			return level;
		}
	}

	/// <summary>
	/// True when the level has grown since the last UpdatePreviousPrestigePoints snapshot.
	/// </summary>
	public bool HasPrestiged
	{
		get { return previousPrestigeLevel < prestigeLevel; }
	}

	public bool InteractedWithEvents { get; set; }

	// =============================================================================
	// Constructors
	// =============================================================================

	public UserEventPoints()
	{
		Logger.DebugCh("liveevent", new object[] { "Connecting ", this, " to live config changed handler" });
		// Setup is rerun on every live config change; Dispose removes it.
		Config.LiveHandle.ConfigChanged += Setup;
	}

	public override void Dispose()
	{
		Logger.DebugCh("liveevent", new object[] { "Disconnecting ", this, " from live config changed handler" });
		Config.LiveHandle.ConfigChanged -= Setup;
	}

	/// <summary>
	/// Points worth the given prestige levels: the highest reward's requirement times prestige, so
	/// 1000 × 2 = 2000. Returns 0 when there is no reward.
	/// </summary>
	public int GetAmountToRemoveFromEventPoints(int prestige)
	{
		TotaliserReward totaliserReward = Config.LiveHandle.GetHighestTotaliserReward();

		return totaliserReward == null 
				? 0
				: totaliserReward.eventPointsRequired * prestige;
	}

	// =============================================================================
	// Populate From TOs
	// =============================================================================

	public void PopulateFromTOs(PointsEventParticipationTO[] tos)
	{
		// Stores the records first, because SetCurrentEventData and SetPoints search them;
		// setPoints then opens the Update gate.
		pointsEventParticipations = tos;

		SetCurrentEventData();
		UpdatePreviousPrestigePoints();

		setPoints = true;
	}

	private void SetCurrentEventData()
	{
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

		// With no visible event or no records, eventPoints is left unchanged.
		if (pointsEvent != null && pointsEventParticipations != null)
		{
			PointsEventParticipationTO currentEvent = GetPointsEventParticipation(pointsEvent.id);

			if (currentEvent != null)
			{
				SetPoints(currentEvent.points);
			}
		}
	}

	private PointsEventParticipationTO GetPointsEventParticipation(string id)
	{
		PointsEventParticipationTO result = null;

		// Returns the first record with a matching eventId, or null. Callers check
		// pointsEventParticipations for null before calling.
		foreach (PointsEventParticipationTO participation in pointsEventParticipations) 
		{	
			if (participation.eventId == id)
			{
				result = participation;
				break;
			}
		}

		return result;
	}

	// =============================================================================
	// Set points
	// =============================================================================

	public void Add(int points)
	{
		SetPoints(eventPoints + points);
	}

	public void Reset()
	{
		SetPoints(0);
	}

	public void SetPoints(int points)
	{
		Logger.InfoCh("liveevent", new object[] { "Set Event Points, before " + this.eventPoints + ", after " + points });

		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

		if (pointsEvent != null && pointsEventParticipations != null)
		{
			PointsEventParticipationTO currentEvent = GetPointsEventParticipation(pointsEvent.id);

			if (currentEvent != null)
			{
				currentEvent.points = points;
			}
		}
			
		this.eventPoints = points;
		PointsChanged();
	}

	private void PointsChanged()
	{
		// Any point change discards the cached alliance leaderboard entry, so the next
		// EnsureMyAllianceLeaderboardEntry call refetches it.
		MyAllianceLeaderboardEntry = null;

		if (Changed != null)
		{
			Changed(eventPoints);
		}
	}

	// =============================================================================
	// Alliance contribution leaderboard
	// =============================================================================

	public UserEventContributions GetContributions(string eventId)
	{
		UserEventContributions contributions;

		// One UserEventContributions per event id, created on first request and kept in
		// Contributions.
		if (Contributions.TryGetValue(eventId, out contributions) == false)
		{
			contributions = new UserEventContributions(Profile, eventId);
			Contributions.Add(eventId, contributions);
		}

		return contributions;
	}

	// =============================================================================
	// Prestige
	// =============================================================================

	public void UpdatePreviousPrestigePoints()
	{
		// Prestiged is raised after every snapshot, even when the level did not change.
		previousPrestigeLevel = prestigeLevel;

		if (Prestiged != null)
		{
			Prestiged();
		}
	}

	// =============================================================================
	// Setup
	// =============================================================================

	private void Setup()
	{
		LastPointsEvent = null;
		UpcomingEvents.Clear();

		// Splits live events: ended ones set LastPointsEvent, and the last one in list order wins.
		// The others go to UpcomingEvents.
		ulong n = (ulong)ServerTime.Instance.GetCurrentTimeLong();
		foreach (PointsEvent e in Config.LiveHandle.Data.pointsEvents)
		{
			if (e.liveStatus != LiveStatus.Live)
				continue;

			if (n > e.eventEndTime)
				LastPointsEvent = e;
			else
				UpcomingEvents.Add(e);
		}

		SetCurrentEventData();

		setEvents = true;

		// The prestige snapshot is taken after SetCurrentEventData so it reflects the loaded
		// points; the reset check comes last.
		UpdatePreviousPrestigePoints();
		MaybeResetEventPoints();
	}

	private void MaybeResetEventPoints()
	{
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentRunningPointsEvent();
		runningPointsEventId = (pointsEvent == null) ? null : pointsEvent.id;

		// Resets only when one non-empty id follows another. Sequence "A", none, "B": at none,
		// previous becomes null, so the later "B" causes no reset.
		if(!string.IsNullOrEmpty(previousPointsEventId) 
		   && !string.IsNullOrEmpty(runningPointsEventId) 
		   && previousPointsEventId != runningPointsEventId)
		{
			Logger.InfoCh("liveevent", new object[] {"Resetting event points because " 
									 + runningPointsEventId + " != " +previousPointsEventId });

			Reset();
		}

		previousPointsEventId = runningPointsEventId;
	}

	// =============================================================================
	// Update
	// =============================================================================

	public void Update()
	{
		// Both Setup and PopulateFromTOs must have run first.
		if (!setEvents || !setPoints)
			return;

		ProcessLastEvent();
		ProcessEvents();
	}

	private void QueueEventPopUp(PointsEvent pointsEvent)
	{
		Logger.DebugCh("UI", new object[] { "Enqueuing points event upcoming dialog" });

		// The start and over cases both show this same dialog under the same queue key.
		Session.Instance.Queues.QueueCanvasUnique(
		(canvas) =>
		{
			PointsEventUpcomingDialog.Show(pointsEvent, true);
		}, "ShowEventDialog", SessionCallbackQueues.CanvasPriority.Standard);
	}

	private void ProcessEvents()
	{
		List<PointsEvent> expiredEvents = new List<PointsEvent>();
		ulong n = (ulong)ServerTime.Instance.GetCurrentTimeLong();
		foreach (PointsEvent e in UpcomingEvents)
		{
			// The start popup is queued only if the player has no points, and the over popup only
			// if they have some. Expired events are removed after the loop because changing a List
			// during foreach throws.
			if (n > e.eventStartTime)
			{
				if (!HasShownStartDialog.Contains(e.id))
				{
					HasShownStartDialog.Add(e.id);
					if (eventPoints == 0)
						QueueEventPopUp(e);
				}

				if (n > e.eventEndTime)
				{
					if (!HasShownOverDialog.Contains(e.id))
					{
						HasShownOverDialog.Add(e.id);
						if (eventPoints > 0)
							QueueEventPopUp(e);
					}

					expiredEvents.Add(e);
				}
			}
		}
		
		foreach (PointsEvent e in expiredEvents)
			UpcomingEvents.Remove(e);

		expiredEvents.Clear();
	}

	private void ProcessLastEvent()
	{
		if (LastPointsEvent != null)
		{
			// Only events that ended after the last login get an over dialog. LastPointsEvent is
			// cleared in every case, so it is checked on one Update only, even when there is no
			// profile.
			if (!HasShownOverDialog.Contains(LastPointsEvent.id) && Session.HasProfile)
			{
				long timestamp = ServerTime.Instance.GetCurrentTimeLong();
				if ((ulong)timestamp > LastPointsEvent.eventEndTime && (long)LastPointsEvent.eventEndTime > Session.Instance.Profile.LastLoginTime)
				{
					HasShownOverDialog.Add(LastPointsEvent.id);
					if (eventPoints > 0)
						QueueEventPopUp(LastPointsEvent);
				}
			}

			LastPointsEvent = null;
		}
	}

	// =====================================================================
	// My Alliance Leaderboard Entry for the current event
	// =====================================================================

	public void SetMyAllianceLeaderboardEntry(MyAllianceLeaderboardEntryTO entry)
	{
		MyAllianceLeaderboardEntry = entry;
		myAllianceLeaderboardEntryFetchTime = DateTime.Now;
	}

	public void EnsureMyAllianceLeaderboardEntry(Action<MyAllianceLeaderboardEntryTO> result)
	{
		// The expiry is in milliseconds from config. The default fetch time is DateTime.MinValue,
		// so the first call always fetches.
		if (DateTime.Now >= myAllianceLeaderboardEntryFetchTime.AddMilliseconds(Config.Shared.globals.pointsEventMyLeaderboardEntryExpiry))
		{
			MyAllianceLeaderboardEntry = null;
		}

		if (MyAllianceLeaderboardEntry != null)
		{
			result(MyAllianceLeaderboardEntry);
		}
		else
		{
			var currentPointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

			// Get tier leaderboard with offset = 0, count = 0 and myposition = true
			var cmd = new GetPointsEventTierLeaderboard
			{
				Count = 0,
				Offset = 0,
				EventId = currentPointsEvent.id,
				MyPosition = true,
			};

			cmd.Execute(
				(resp) =>
				{
					// If the response has no alliance leaderboard, the cached entry is kept
					// (possibly null) and passed on. On failure the callback gets null.
					if (resp.alliancePointsEventLeaderboard != null)
					{
						SetMyAllianceLeaderboardEntry(resp.alliancePointsEventLeaderboard.playerEntry);
					}

					result(MyAllianceLeaderboardEntry);
				},
				() =>
				{
					result(null);
				});
		}
	}
}
