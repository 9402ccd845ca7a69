/*
 * Pages through the alliance tier leaderboard of the currently visible points event and flattens
 * each response into table rows: one header per tier followed by that tier's alliances, numbered
 * continuously from the request offset. The first response carrying the player's own entry fills
 * two pinned rows and fixes which tier header is highlighted. Each frame, Update shows the top
 * pin, the bottom pin or neither. That choice depends on where the player's own alliance row sits
 * in the scrolled table or, when that row is not in the table, on where its index falls in the
 * visible range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class PointsEventTierLeaderboardLoader : LeaderboardLoader<AllianceOrHeader>
{
    [SerializeField] private PointsEventTierLeaderboardHeader TierHeader;

    [SerializeField] private LeaderboardItem myLeaderboardTop;
    [SerializeField] private LeaderboardItem myLeaderboard;

    /// <summary>
    /// Resolved lazily on first access and then cached; while no points event is visible it stays
    /// null and is queried again on the next access.
    /// </summary>
    private PointsEvent pointsEvent;

    private PointsEvent PointsEvent
    {
        get
        {
            if (pointsEvent == null)
            {
                pointsEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
            }
            return pointsEvent;
        }
    }

    /// <summary>
    /// Table cell currently showing the player's own alliance; Update clears it when the pooled
    /// cell is reused for another alliance or the player's alliance changes.
    /// </summary>
    LeaderboardItem myAllianceItemInTheTable;
    /// <summary>
    /// Player's own entry from the first response that carried one; while it is null, each request
    /// asks the server for it.
    /// </summary>
    MyAllianceLeaderboardEntryTO myLeaderboardItem;
    /// <summary>
    /// Starts at -2, which differs from the -1 that Array.FindIndex gives when no configured tier's
    /// rank range holds the player's rank.
    /// </summary>
    private int myLeaderboardTierIndex = -2;
    /// <summary>
    /// Lowest and highest PositionIndex among visible rows; resetting them to int.MaxValue and
    /// int.MinValue marks the range stale until UpdateVisibleCellsRange recomputes it.
    /// </summary>
    private int visibleCellPositionTop;
    private int visibleCellPositionBottom;
    /// <summary>
    /// Offset of the last request sent, used as the first position when numbering the alliances in
    /// its response.
    /// </summary>
    private int requestOffset;

    public override string trackingTag
    {
        get
        {
            return "leaderboard_alliance_tier_tab";
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Both pinned rows stay hidden until a response brings the player's own entry.
        GameObjectUtils.SetActiveIfExists(myLeaderboardTop, false);
        GameObjectUtils.SetActiveIfExists(myLeaderboard, false);
        // Any change in the visible cells makes the cached range stale.
        Table.VisibleCellsChanged += ClearVisibleCellsRange;
    }

    protected override void SendNextRequest(int offset)
    {
        // Without a visible points event no request is sent and the loader reports offline at
        // once.
        if (PointsEvent != null)
        {
            requestOffset = offset;
            // MyPosition is requested only until the player's entry has been received.
            new GetPointsEventTierLeaderboard
            {
                EventId = PointsEvent.id,
                Offset = offset,
                Count = RequestCount,
                MyPosition = myLeaderboardItem == null
            }.Execute(OnResponse, OnOffline);
        }
        else
        {
            OnOffline();
        }
    }

    protected override int GetNextOffsetFor(List<AllianceOrHeader> list)
    {
        // Only alliance rows count toward the next offset, so tier headers do not shift paging; a
        // page with 3 headers and 30 alliances gives 30.
        return list.Count(a => a.alliance != null);
    }

    private void ClearVisibleCellsRange()
    {
        visibleCellPositionTop = int.MaxValue;
        visibleCellPositionBottom = int.MinValue;
    }

    private void UpdateVisibleCellsRange()
    {
        // Recomputed only when stale; cells without a LeaderboardItem are ignored, and if none has
        // one the range stays at MaxValue/MinValue.
        if (visibleCellPositionBottom < visibleCellPositionTop)
        {
            foreach (var vc in Table.VisibleCells)
            {
                var li = vc.GetComponent<LeaderboardItem>();
                if (li != null)
                {
                    if (li.PositionIndex < visibleCellPositionTop)
                    {
                        visibleCellPositionTop = li.PositionIndex;
                    }
                    if (li.PositionIndex > visibleCellPositionBottom)
                    {
                        visibleCellPositionBottom = li.PositionIndex;
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (myLeaderboard)
        {
            if (myAllianceItemInTheTable)
            {
                Alliance alliance = myAllianceItemInTheTable.Item as Alliance;
                // Cells are pooled, so the cached item may now show a different alliance, or the
                // player may have left or changed alliance; either way it no longer marks the
                // player's row.
                bool clearItem = alliance == null || Session.Instance.MyAlliance == null || Session.Instance.MyAlliance.Id != alliance.Id;

                if (clearItem)
                {
                    myAllianceItemInTheTable = null;
                }
            }

            // Nothing is pinned until the player's own entry is known.
            if (myLeaderboardItem != null)
            {
                if (myAllianceItemInTheTable)
                {
                    // The player's row is in the table: the top pin shows when the row has
                    // scrolled above it, the bottom pin when it has scrolled below it, and neither
                    // while the row lies between them.
                    float posY = myAllianceItemInTheTable.transform.position.y;
                    bool active = false;
                    bool leaderboardTopActive = false;

                    if (posY > myLeaderboardTop.transform.position.y)
                    {
                        leaderboardTopActive = true;
                    }
                    else if (posY < myLeaderboard.transform.position.y)
                    {
                        active = true;
                    }

                    GameObjectUtils.SetActiveIfExists(myLeaderboard, active);
                    GameObjectUtils.SetActiveIfExists(myLeaderboardTop, leaderboardTopActive);
                }
                else
                {
                    UpdateVisibleCellsRange();
                    // The player's row is not in the table, so its index is compared with the
                    // middle of the visible range: with top 10 and bottom 20 the middle is 15, so
                    // index 12 shows the top pin and index 18 the bottom one. With no visible
                    // rows, int.MinValue plus int.MaxValue is -1 and the middle is -1, so the top
                    // pin stays hidden for any non-negative index.
                    var leaderboardTopActive = myLeaderboardTop && myLeaderboard.PositionIndex < (visibleCellPositionBottom + visibleCellPositionTop) >> 1;
                    GameObjectUtils.SetActiveIfExists(myLeaderboardTop, leaderboardTopActive);
                    GameObjectUtils.SetActiveIfExists(myLeaderboard, !leaderboardTopActive);
                }
            }
        }
    }

    private void OnResponse(com.torvinex.wolf.commands.WolfServiceResp resp)
    {
        RespAlliancePointsEventLeaderboard pointsEventLeaderboard = resp.alliancePointsEventLeaderboard;
        // The check on this skips responses that arrive after the component has been destroyed.
        // The player's entry is handled before the page, so the highlighted tier index is already
        // set when header cells are populated.
        if (this && pointsEventLeaderboard != null)
        {
            MyLeaderboardData(pointsEventLeaderboard);
            List<AllianceOrHeader> alliancesAndHeaders = GetAllianceAndHeaders(pointsEventLeaderboard);
            RecieveNextRequest(alliancesAndHeaders);
        }
    }

    private List<AllianceOrHeader> GetAllianceAndHeaders(com.torvinex.wolf.commands.RespAlliancePointsEventLeaderboard pointsEventLeaderboard)
    {
        // Position runs across all tiers and starts from the request offset of this page.
        var position = requestOffset;
        List<AllianceOrHeader> allianceAndHeaders = new List<AllianceOrHeader>();
        // A response without tiers gives an empty page.
        if (pointsEventLeaderboard.tiers != null)
        {
            foreach (var tier in pointsEventLeaderboard.tiers)
            {
                AllianceOrHeader header = CreateHeader(tier);
                allianceAndHeaders.Add(header);
                foreach (var leaderboardEntry in tier.alliances)
                {
                    AllianceOrHeader alliance = CreateAlliance(leaderboardEntry, position);
                    allianceAndHeaders.Add(alliance);
                    position++;
                }
            }
        }
        return allianceAndHeaders;
    }

    private AllianceOrHeader CreateHeader(AllianceLeaderboardTierTO tier)
    {
        // Server tier numbers start at 1 while configured tiers are indexed from 0; a number
        // outside the configured tiers leaves the header with the default element.
        var tierIndex = tier.tierNumber - 1;
        var pointsEventLeaderboardTier = PointsEvent.leaderboard.tiers.ElementAtOrDefault(tierIndex);
        AllianceOrHeader header = new AllianceOrHeader();
        header.leaderboardTier = pointsEventLeaderboardTier;
        header.tierIndex = tierIndex;
        return header;
    }

    private AllianceOrHeader CreateAlliance(AllianceLeaderboardEntryTO leaderboardEntry, int position)
    {
        Alliance alliance = Session.Instance.Alliances.PopulateFromTO(leaderboardEntry.alliance, true);
        AllianceOrHeader allianceOrHeader = new AllianceOrHeader();
        allianceOrHeader.alliance = alliance;
        allianceOrHeader.score = leaderboardEntry.score;
        allianceOrHeader.position = position;
        return allianceOrHeader;
    }

    protected override GameObject PopulateTableCell(SAPooledUITable table, AllianceOrHeader allianceOrHeader, int cellIndex)
    {
        if (allianceOrHeader.alliance != null)
        {
            return GenerateLeaderBoardItem(table, allianceOrHeader);
        }
        else
        {
            return GenerateTierLeadboardHeader(table, allianceOrHeader);
        }
    }

    private GameObject GenerateLeaderBoardItem(SAPooledUITable table, AllianceOrHeader allianceOrHeader)
    {
        // Position -1 is shown as 0.
        int pos = allianceOrHeader.position == -1 ? 0 : allianceOrHeader.position;
        LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(this.Prefab);
        item.SetLeaderboardType(LeaderboardType.PointsEventLeaderboard);
        item.Populate(pos, allianceOrHeader.alliance, allianceOrHeader.score);
        // Remembers the cell showing the player's own alliance so Update can place the pinned rows
        // against it.
        if (Session.Instance.MyAlliance != null && allianceOrHeader.alliance.Id == Session.Instance.MyAlliance.Id)
        {
            myAllianceItemInTheTable = item;
        }

        return item.gameObject;
    }

    private GameObject GenerateTierLeadboardHeader(SAPooledUITable table, AllianceOrHeader allianceOrHeader)
    {
        var header = table.GetPooledInstance<PointsEventTierLeaderboardHeader>(TierHeader);
        // The header is highlighted when its tier is the one holding the player's rank.
        header.Populate(allianceOrHeader.leaderboardTier, allianceOrHeader.tierIndex, myLeaderboardTierIndex == allianceOrHeader.tierIndex);
        return header.gameObject;
    }

    private void MyLeaderboardData(com.torvinex.wolf.commands.RespAlliancePointsEventLeaderboard pointsEventLeaderboard)
    {
        // Pages without a player entry leave the stored entry and tier index unchanged.
        if (pointsEventLeaderboard.playerEntry != null)
        {
            myLeaderboardItem = pointsEventLeaderboard.playerEntry;
            PopulateMyLeaderboardItem(myLeaderboard, myLeaderboardItem);
            PopulateMyLeaderboardItem(myLeaderboardTop, myLeaderboardItem);

            // The bottom pin is shown first; Update then switches pins every frame.
            myLeaderboard.gameObject.SetActive(true);
            myLeaderboardTop.gameObject.SetActive(false);

            // Picks the first configured tier whose rank range, bounds included, contains the
            // player's rank.
            myLeaderboardTierIndex = Array.FindIndex(PointsEvent.leaderboard.tiers, t => t.ranks != null && t.ranks.InRangeInclusive(myLeaderboardItem.rank));
        }
    }

    private static void PopulateMyLeaderboardItem(LeaderboardItem myLeaderboard, MyAllianceLeaderboardEntryTO playerEntry)
    {
        if (myLeaderboard)
        {
            myLeaderboard.SetLeaderboardType(LeaderboardType.PointsEventLeaderboard);
            var leaderboardEntry = playerEntry.entry;
            var userProfile = Session.Instance.Profile;
            // Also stores the entry in the profile's event points each time a pinned row is
            // populated.
            userProfile.EventPoints.SetMyAllianceLeaderboardEntry(playerEntry);
            var alliance = userProfile.Alliance;
            // Rank is 1-based and the row takes a 0-based position, so rank 1 populates position
            // 0; nothing is populated unless both the entry and a profile alliance exist.
            if (leaderboardEntry != null && alliance != null)
            {
                myLeaderboard.Populate(playerEntry.rank - 1, alliance, leaderboardEntry.score);
            }
        }
    }
}
