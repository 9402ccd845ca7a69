/*
 * Shows the contributions leaderboard for the currently visible points event. Each enable takes
 * the event id from live config and calls PopulateMembers. PopulateMembers shows the loading
 * state, requests contributions with loaded and offline callbacks, and subscribes to later updates
 * so the table refills when data changes. Each table cell is a pooled LeaderboardItem.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class PointsEventLeaderboardPanel : PointsEventPanel
{
	[SerializeField] private LeaderboardItem memberItemPrefab;
	[SerializeField] private GameObject offlineMembersList;
	[SerializeField] private GameObject loadingMembersList;
	[SerializeField] private SAPooledUITable table;

	private string eventId;

	public void OnEnable()
	{
		// When no event is visible, eventId keeps the value from an earlier enable.
		PointsEvent pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
		if (pointsEvent != null)
		{
			eventId = pointsEvent.id;
		}
		
		PopulateMembers();
	}

	public override void SetEvent(PointsEvent pointsEvent)
	{
		base.SetEvent(pointsEvent);
	}

	private void PopulateMembers()
	{
		GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
		GameObjectUtils.SetActiveIfExists(loadingMembersList, true);

		if (!String.IsNullOrEmpty(eventId) && Session.HasProfile)
		{
			UserEventContributions contributions = Session.Instance.Profile.EventPoints.GetContributions(eventId);
			contributions.GetContributions(onMembersLoaded, onMembersLoadOffline);

			// Removing before adding keeps one subscription across repeated enables;
			// LeaderboardOutOfDate reruns the whole load, LeaderboardUpdated only refills the
			// table.
			contributions.LeaderboardOutOfDate -= PopulateMembers;
			contributions.LeaderboardOutOfDate += PopulateMembers;

			contributions.LeaderboardUpdated -= onMembersLoaded;
			contributions.LeaderboardUpdated += onMembersLoaded;
		}
		else
		{
			Logger.WarnCh("liveevent", "No leaderboard to load");
		}
	}

	private GameObject PopulateTableCell(SAPooledUITable table, PlayerLeaderBoardItemTO member, int cellIndex)
	{
		var memberUI = table.GetPooledInstance<LeaderboardItem>(memberItemPrefab);
		memberUI.SetLeaderboardType(LeaderboardType.PointsEventLeaderboard);
		memberUI.Populate(member, cellIndex, true);

		return memberUI.gameObject;
	}

	private void onMembersLoadOffline()
	{
		// Load callbacks can arrive after this component is destroyed.
		if (!this) return;

		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
	}

	private void onMembersLoaded(LeaderboardDataTO data)
	{
		if (!this) return;

		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);

		// The offline list stays inactive, as PopulateMembers left it.
		table.Populate<PlayerLeaderBoardItemTO>(PopulateTableCell, data.items);
	}
}
