/*
 * Loads pages of the alliance leaderboard and turns each row into a table cell. SendNextRequest
 * asks the server for RequestCount entries starting at the given offset. OnResponse converts every
 * returned alliance item through the session's alliance store and hands the array back via
 * RecieveNextRequest. PopulateTableCell fills a pooled LeaderboardItem for each alliance and
 * reports its index, and joining an alliance from a cell closes all dialogs.
 */
using com.torvinex.wolf.commands;
using System.Collections.Generic;
using comms;

class AllianceLeaderboardLoader : LeaderboardLoader<Alliance>
{
    public override string trackingTag { get { return "leaderboard_alliance_tab"; } }

    public override bool HasSearchFeature()
    {
        return true;
    }

    public override void OnSearchClicked()
    {
        // The current dialog is closed first so the search dialog opens in its place.
        RootUI.Instance.CloseCurrentDialog();
        SearchAllianceDialog.Show();
    }

    protected override void SendNextRequest(int offset)
    {
        var command = new GetLeaderboardCommand { Type = Type, Offset = offset, Count = RequestCount };
        command.Execute(OnResponse, OnOffline);
    }

    private void OnResponse(WolfServiceResp resp)
    {
        List<Alliance> list = new List<Alliance>();
        foreach (var search in resp.leaderboard.leaderboard.allianceItems)
        {
            list.Add(Session.Instance.Alliances.PopulateFromTO(search.alliance, true));
        }
        RecieveNextRequest(list.ToArray());
    }

    protected override UnityEngine.GameObject PopulateTableCell(SAPooledUITable table, Alliance data, int cellIndex)
    {
        LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(Prefab);
        item.SetLeaderboardType(Type);
        item.Populate(data, cellIndex, onJoined);
        OnPopulatedCellIndex(cellIndex);
        return item.gameObject;
    }

    void onJoined()
    {
        RootUI.Instance.CloseAllDialogs();
    }
}
