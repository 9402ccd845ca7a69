// =============================================================================
// player persisted information
// =============================================================================

using System.Collections.Generic;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

/// <summary>
/// Counts how often each totaliser reward was earned in the current visible event and limits
/// further earnings by the event's run-through count taken from live config.
/// </summary>
public class UserEventPointsRewards : PlayerComponent
{
	// =============================================================================
	// Constructors
	// =============================================================================

	public UserEventPointsRewards()
	{
		this.eventRewardCounts = new List<PointsEventRewardCount>();
		// Refreshes the event type and limit on every live config change; Dispose removes the
		// handler.
		Config.LiveHandle.ConfigChanged += UpdateData;
	}

	public List<PointsEventRewardCount> eventRewardCounts { private get; set; }
	public int prestigeTotal { private get; set; }
	public PointsEventType pointsEventType { private get; set; }

	public override void Dispose()
	{
		Config.LiveHandle.ConfigChanged -= UpdateData;
	}

	// =============================================================================
	// Data Updates
	// =============================================================================

	private void UpdateData()
	{
		// Values are overwritten only while an event is running; otherwise the previous ones stay.
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentRunningPointsEvent();

		if(pointsEvent != null)
		{
			pointsEventType = Config.LiveHandle.GetCurrentEventType();
			prestigeTotal = pointsEvent.maxEventRunThroughs;
		}
	}

	public void PopulateFromTOs(PointsEventRewardRecord[] rewardRecords)
	{
		// Records for other events are skipped. Counts are added to existing ones, so populating
		// twice doubles them.
		foreach(PointsEventRewardRecord rewardRecord in rewardRecords)
		{
			PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();

			if (pointsEvent != null && rewardRecord.eventId == pointsEvent.id)
			{
				foreach(PointsEventRewardCount rewardCount in rewardRecord.rewards)
				{
					AddReward(rewardCount.rewardId, rewardCount.count);
				}
			}
		}

		UpdateData();
	}

	public bool CanEarnMoreTotalizerRewards(string rewardId)
	{
		int rewardCount = 0;

		if (eventRewardCounts != null) 
		{
			rewardCount = AmountOfReward(rewardId);
		}

		// -1 means unlimited. With prestigeTotal 3, a count of 2 returns true and 3 returns false.
		// Before UpdateData sets a value, prestigeTotal is 0, so the result is false.
		return prestigeTotal == -1 || prestigeTotal > rewardCount;
	}

	public int AmountOfReward(string rewardId)
	{
		int count = 0;

		// Uses the first matching entry, or 0 if none matches.
		PointsEventRewardCount pointsEventRewardCount = eventRewardCounts.Find((PointsEventRewardCount r) => r.rewardId == rewardId);

		if (pointsEventRewardCount != null)
		{
			count = pointsEventRewardCount.count;
		}

		return count;
	}

	public void AddReward(string rewardId, int count = 1)
	{
		Logger.DebugCh("liveevent", new object[] { "AddReward :" + rewardId + ", count: " + count });

		bool isNewReward = true;

		// Adds to the first matching entry, otherwise appends a new one.
		foreach(PointsEventRewardCount rewardCount in eventRewardCounts)
		{
			if(rewardCount.rewardId == rewardId)
			{
				rewardCount.count += count;
				isNewReward = false;
				break;
			}
		}

		// New Reward Added to PointsEventRewardCount
		if (isNewReward)
		{
			PointsEventRewardCount newReward = new PointsEventRewardCount();
			newReward.rewardId = rewardId;
			newReward.count = count;
			eventRewardCounts.Add(newReward);
		}
	}
}
