/*
 * Paged player leaderboard fetched from the server with GetLeaderboardCommand for the current
 * Type, with optional faction filter buttons and a pinned row for the user's own entry. Each
 * response first updates the pinned row, then passes the page's items to the base loader. Choosing
 * a faction changes the ShowItem rule and rebuilds the filtered list from items already loaded,
 * without a new request.
 */
using UnityEngine;
using System;

using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

internal class PlayerLeaderboardLoader : LeaderboardLoader<PlayerLeaderBoardItemTO>
{
	public override string trackingTag {
		get {
			return "leaderboard_player_tab";
		}
	}
	
    [SerializeField]
    private FactionFilter[] factionFilters;

    [SerializeField]
    private LeaderboardItem myItem;

    private string selectedFactionId;

    public override void Start() {
        base.Start();

        SetupFilterButtons();
        UpdateFilterButtons();

        // The pinned row stays hidden until a response carries the user's own entry.
        if(myItem != null) {
            myItem.gameObject.SetActive(false);
        }
    }

    private void SetupFilterButtons() {
        if(factionFilters != null) {
            foreach(FactionFilter filter in factionFilters) {
                if(filter != null) {
                    FactionConfig faction = Config.Shared.GetFactionConfigById(filter.FactionId);
                    // The faction config is looked up once here; a null config clears the
                    // selection, as SetSelectedFaction treats it as no faction.
                    filter.Button.ResetOnClick(delegate(ButtonSymbol sym) {
                        SetSelectedFaction(faction);
                    });
                }
            }
        }
    }

    protected override bool ShowItem(PlayerLeaderBoardItemTO item) {
        bool show = true;
        // Entries without a profile always stay visible; with a faction selected, only entries
        // whose profile faction equals its id are kept.
        if(!String.IsNullOrEmpty(selectedFactionId) && item != null && item.player != null && item.player.profile != null) {
            show = item.player.profile.faction == selectedFactionId;
        }
        return show;
    }

    private void SetSelectedFaction(FactionConfig faction) {
        string selected = faction == null ? null : faction.id;
        // Selecting the current faction again does nothing, avoiding a rebuild.
        if(selected != selectedFactionId) {
            this.selectedFactionId = selected;

            UpdateFilterButtons();

            RebuildFilteredList();
        }
    }

    private void UpdateFilterButtons() {
        if(factionFilters != null) {
            foreach(FactionFilter filter in factionFilters) {
                if(filter != null) {
                    // With no faction selected the filter with an empty FactionId is pressed;
                    // otherwise the filter whose id matches.
                    bool selected = !String.IsNullOrEmpty(selectedFactionId) ?
                        selectedFactionId == filter.FactionId :
                        String.IsNullOrEmpty(filter.FactionId);
                    filter.Button.SetState(selected ?
                        ButtonSymbol.ButtonState.Pressed : ButtonSymbol.ButtonState.Normal);
                }
            }
        }
    }

    protected override void SendNextRequest(int offset) {
        GetLeaderboardCommand cmd = new GetLeaderboardCommand() {
            Type = this.Type,
            Offset = offset,
            Count = this.RequestCount,
        };
		
		cmd.Execute(
            OnResponse,
            OnOffline);
    }

	private void OnResponse(WolfServiceResp resp) {
        UpdateMyItem(resp);
        RecieveNextRequest(resp.leaderboard.leaderboard.items);
    }

    private void UpdateMyItem(WolfServiceResp resp) {
        if(myItem != null) {
            if(resp != null && resp.leaderboard != null && 
                resp.leaderboard.leaderboard != null && 
                resp.leaderboard.leaderboard.myItem != null) {
                myItem.gameObject.SetActive(true);

                // The pinned entry's player is replaced with the local profile so its name,
                // faction and own-row highlight come from the current session.
                resp.leaderboard.leaderboard.myItem.player = Session.Instance.Profile.PopulateToTO();
                myItem.SetLeaderboardType(Type);
                // Index 0 only shows when the entry has no position, in which case it reads 1.
                myItem.Populate(resp.leaderboard.leaderboard.myItem, 0);
            }
            else {
                myItem.gameObject.SetActive(false);
            }
        }
    }

    protected override GameObject PopulateTableCell(SAPooledUITable table, PlayerLeaderBoardItemTO data, int cellIndex) {
        LeaderboardItem cell = table.GetPooledInstance<LeaderboardItem>(Prefab);

        // Type is set first because Populate reads it for the streak score swap.
        cell.SetLeaderboardType(Type);
        cell.Populate(data, cellIndex);

        OnPopulatedCellIndex(cellIndex);
		
		return cell.gameObject;
	}
}
