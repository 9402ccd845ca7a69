/*
 * Panel for a finished event: after the base sets the text and images, it shows the processing
 * indicator only when the event has a leaderboard.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class PointsEventFinishedPanel : PointsEventPanel
{
	[SerializeField] private GameObject processingIndicator; 

	public override void SetEvent(PointsEvent pointsEvent)
	{
		base.SetEvent(pointsEvent);

		GameObjectUtils.SetActiveIfExists(processingIndicator, LiveConfigUtils.HasLeaderboard(pointsEvent));
	}
}
