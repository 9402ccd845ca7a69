/*
 * Shows loading and offline states for a tier leaderboard whose data the assigned loader fetches.
 * Awake starts in the loading state. Each enable takes the visible event's id and, when there is
 * an id, a profile and a loader, subscribes to the loader's Loaded and Failed events. Loaded hides
 * the loading list; Failed swaps it for the offline list.
 */
using System;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class PointsEventTierLeaderboardPanel : PointsEventPanel
{
	[SerializeField] private PointsEventTierLeaderboardLoader leaderboardLoader;
	[SerializeField] private GameObject offlineMembersList;
	[SerializeField] private GameObject loadingMembersList;

	private string eventId;

	private void Awake()
	{
		GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
		GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
	}

	public void OnEnable()
	{
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
		if (pointsEvent != null)
		{
			eventId = pointsEvent.id;
		}
		
		PopulateMembers();
	}
	
	private void PopulateMembers()
	{
		if (!String.IsNullOrEmpty(eventId) && Session.HasProfile && leaderboardLoader != null)
		{
			// Removing before adding keeps one handler per event across repeated enables.
			leaderboardLoader.Loaded -= DataLoaded;
			leaderboardLoader.Loaded += DataLoaded;

			leaderboardLoader.Failed -= Offline;
			leaderboardLoader.Failed += Offline;
		}
		else
		{
			Logger.WarnCh("liveevent", "No leaderboard to load");
		}
	}

	private void Offline()
	{
		// Loader events can arrive after this component is destroyed.
		if (!this) return;

		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
	}

	private void DataLoaded()
	{
		if (!this) return;

		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
	}
}
