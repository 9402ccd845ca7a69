/*
 * Pages through the daily platinum leaderboard of player items, passing each returned page
 * straight to RecieveNextRequest and filling one pooled LeaderboardItem per row.
 */
using com.torvinex.wolf.model;

public class DailyLeaderboardLoader : LeaderboardLoader<PlayerLeaderBoardItemTO>
{
    public int DaysAgo;

    public override string trackingTag { get { return "leaderboard_daily_tab"; } }

	protected override void SendNextRequest (int offset)
	{
		// A DaysAgo of 0 requests DailyPlatinum; any other value, such as 1 or 5, selects
		// DailyPlatinumYesterday.
		comms.GetLeaderboardCommand command = 
			new comms.GetLeaderboardCommand {
				Offset = offset,
				Count = RequestCount, 
				Type = DaysAgo == 0? 
					com.torvinex.wolf.config.LeaderboardType.DailyPlatinum : 
					com.torvinex.wolf.config.LeaderboardType.DailyPlatinumYesterday,
			};
		command.Execute(OnResponse, OnOffline);
	}

	private void OnResponse(com.torvinex.wolf.commands.WolfServiceResp resp)
	{
		RecieveNextRequest (resp.leaderboard.leaderboard.items);
	}

	protected override UnityEngine.GameObject PopulateTableCell (SAPooledUITable table, PlayerLeaderBoardItemTO data, int cellIndex)
	{
		LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(Prefab);
        item.SetLeaderboardType(Type);
		item.Populate(data, cellIndex);
		OnPopulatedCellIndex(cellIndex);
		return item.gameObject;
	}
}
