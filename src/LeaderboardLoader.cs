/*
 * Generic paged leaderboard list feeding a pooled table. Subclasses send a request for an offset
 * and hand results back through RecieveNextRequest; the loader keeps the full list plus a filtered
 * list built with ShowItem, and the table is always populated from the filtered list. As cells are
 * populated, OnPopulatedCellIndex asks for the next page once a cell is within NextRequestOffset
 * of the filtered end. The requesting flag allows one request at a time and reachedEnd stops
 * further requests; OnOffline clears requesting and raises Failed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public static class LeaderboardUtil
{
    /// <summary>
    /// Maps a leaderboard type to the resource shown beside the score; unlisted types give NA.
    /// </summary>
    public static ResourceType GetResourceType(LeaderboardType type) {
        switch(type) {
            case LeaderboardType.DailyPlatinum:
            case LeaderboardType.DailyPlatinumYesterday:
                return ResourceType.Platinum;
            case LeaderboardType.PlayerHonour:
            case LeaderboardType.AllianceRank:
                return ResourceType.Honour;
            case LeaderboardType.AllianceWarsWon:
            case LeaderboardType.PointsEventLeaderboard:
                return ResourceType.EventPoints;
            default:
                return ResourceType.NA;
        }
    }
}

public abstract class LeaderboardLoader<ItemType> : BaseLeaderboardLoader
{
    public LeaderboardItem Prefab;
    /// <summary>
    /// Page size for subclasses' requests, and how many cells before the end of the filtered list
    /// the next page is requested.
    /// </summary>
    public int RequestCount = 30;
    public int NextRequestOffset = 5;
    public SAPooledUITable Table;
	
	public abstract string trackingTag {
		get;
	}

    public List<ItemType> list = new List<ItemType>();

    protected bool requesting = false;
	protected bool reachedEnd = false;
    protected bool loaded = false;

    public System.Action<LeaderboardItem> OnItemClicked;

    private List<ItemType> filteredList = new List<ItemType>();

    private bool isStarted = false;

    public virtual void Awake() {
        if(Table == null) {
            Table = GetComponent<SAPooledUITable>();
        }
    }

    protected abstract void SendNextRequest(int offset);

    protected abstract GameObject PopulateTableCell(SAPooledUITable table, ItemType data, int cellIndex);

    protected virtual bool ShowItem(ItemType item) {
        return true;
    }

    public override bool HasLoaded() {
        return loaded;
    }

    /// <summary>
    /// Empties both lists and the table, resets reachedEnd and requests from the start; if a
    /// request is already in flight, RequestNext does nothing and loading continues from that
    /// response.
    /// </summary>
    public override void Clear() {
        if(list != null) {
            list.Clear();
        }
        if(filteredList != null) {
            filteredList.Clear();
        }

        if(Table != null) {
            Table.RemoveAll();
        }

        reachedEnd = false;
        RequestNext();
    }

    public bool HasFirstLoad() {
        return loaded;
    }

    public bool IsLoading() {
        return requesting;
    }

    /// <summary>
    /// Populates only when active; later activations populate through OnEnable, and isStarted keeps
    /// OnEnable, which Unity runs before Start on first activation, from populating early.
    /// </summary>
    public virtual void Start() {
        if(gameObject.activeInHierarchy) {
            Populate();
        }
        isStarted = true;
    }

    public void OnEnable() {
		if(isStarted) {
			Populate ();

            if(!String.IsNullOrEmpty(trackingTag))  {
                Analytics.TrackEvent("app.view",
                                     new Dictionary<String,String> {
                                         { "app_funnel_page", trackingTag }
                                     });
            }
        }
    }

    protected void RebuildFilteredList() {
        filteredList.Clear();
        // Rebuilt from the full list so a changed ShowItem rule applies to items already loaded.
        filteredList.AddRange(list.Where(ShowItem));
        Populate();
    }

    public virtual void Populate()
    {
        Logger.InfoCh("UI", "Leaderboard "+GetType()+".Populate");

        Table.Populate(PopulateTableCell, filteredList);

        // An empty full list is what triggers the first request.
        if(list.Count == 0) {
            RequestNext();
        }
    }

    protected virtual int GetNextOffsetFor(List<ItemType> itemList) {
        return itemList.Count;
    }

    /// <summary>
    /// The default offset is the loaded count; e.g. with 30 items loaded, the next request starts
    /// at 30.
    /// </summary>
    protected void RequestNext() {
        if(!requesting && !reachedEnd) {
			requesting = true;
			SendNextRequest(GetNextOffsetFor(list));
		}
    }

    protected void RecieveNextRequest(IEnumerable<ItemType> queue) {
        // Unity's destroyed-object check: a response arriving after this component is destroyed is
        // dropped.
        if(this) {
			// A response is accepted only while a request is marked in flight; otherwise this
			// throws.
			if(!requesting)
				throw new Exception("Not expecting to RecieveNextRequest.");

			// Loaded fires before the new items are added, so handlers see the list as it was
			// before this response.
			TriggerLoaded();
			loaded = true;
            requesting = false;

            AddRange(queue);

            // reachedEnd is set only when the full list is still empty after a response; a short
            // but non-empty page does not set it.
            if(list.Count == 0)
                reachedEnd = true;
		}
    }

    /// <summary>
    /// Seeds items without a request; skipped while a request is in flight, and elements of other
    /// types are dropped.
    /// </summary>
    public override void AddItems(IList queue) {
        if (requesting) {
            Logger.ErrorCh("UI", "Not seeding leaderboard items because we're already requesting");
            return;
        }

        if (queue is List<ItemType>) {
            AddRange((List<ItemType>)queue);
            return;
        }

        // Hack because to get this to work we can't determine that the initial Native data is of type List<PointsEventLeaderboardItemTO> vs List<AllianceLeaderboardItemTO>
        List<ItemType> newQueue = new List<ItemType>();
        foreach (object item in queue) {
            if (item is ItemType) {
                newQueue.Add((ItemType)item);
            }
        }
        if (newQueue.Count > 0) {
            AddRange(newQueue);
        }
    }

    private void AddRange(IEnumerable<ItemType> range) {
        list.AddRange(range);
        filteredList.AddRange(range.Where(ShowItem));
    }

    protected void OnPopulatedCellIndex(int cellIndex) {
        // With 20 filtered items and NextRequestOffset 5, populating cell 15 or later requests the
        // next page.
        if(cellIndex >= filteredList.Count - NextRequestOffset) {
            RequestNext();
        }
    }

    protected void OnOffline()
    {
        // Clearing requesting lets a later RequestNext retry the same offset.
        requesting = false;
        if(this) {
			TriggerFailed();
		}
    }
}
