using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// The raid's path of nodes for one alliance: each node shows how many of the alliance's players
/// stand at it, and the player's own marker sits on the node they are at (their wins so far).
/// </summary>
public class AllianceLeagueRaidMap : MonoBehaviour
{
	[SerializeField] private UILabel[] nodePlayerCounts;
	[SerializeField] private GameObject[] nodePlayerMarkers;

	public void Setup(WarContestStage warStage, string allianceId, string clide)
	{
		WarProgressItemTO progress = warStage.GetProgressOfAlliance(allianceId);
		WarNodeTO[] nodes = (progress == null || progress.nodes == null) ? new WarNodeTO[0] : progress.nodes;
		WarPlayerProgressTO player = warStage.FindPlayerProgress(clide, allianceId);

		for (int i = 0; i < nodePlayerCounts.Length; i++)
		{
			if (nodePlayerCounts[i])
			{
				nodePlayerCounts[i].gameObject.SetActive(i < nodes.Length);
				if (i < nodes.Length)
				{
					PopulateUtil.Populate(nodePlayerCounts[i], warStage.GetPlayerCountAtNode(nodes[i]));
				}
			}
		}

		for (int i = 0; i < nodePlayerMarkers.Length; i++)
		{
			GameObjectUtils.SetActiveIfExists(nodePlayerMarkers[i], player != null && player.wins == i);
		}
	}
}
