/*
 * One tile of the leaderboard dashboard. Setup takes the board type and title from its config,
 * shows the loading overlay and wires the button to open a SingleLeaderboardDialog seeded from the
 * tile's cells. Populate fills the player's own row and the fixed set of cells from a server
 * result, then hides the loading overlay and shows the no-data overlay only when neither the own
 * row nor the cells were filled.
 */
using System;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class LeaderboardDashboardItem : MonoBehaviour
{
    public GameObject NoDataOverlay;
    public GameObject LoadingOverlay;
    public ButtonSymbol Button;
    public UILabel LeaderboardTitleLabel;
    public LeaderboardItem MyLeaderboardItem;
    public LeaderboardItem[] items = new LeaderboardItem[0];
    public int cellsWide = 1;
    public int cellsHigh = 1;
    
    public LeaderboardType Type { get; private set; }

    /// <summary>
    /// Looked up on each access, not cached.
    /// </summary>
    public UIWidget Widget { get { return GetComponent<UIWidget>(); } }

    public void Setup(LeaderboardDashboardConfig config)
    {
        Type = config.type;
        LeaderboardTitleLabel.Populate(Lang.Tran(config.title));
        Button.ResetOnClick(sym =>
        {
            var dialog = SingleLeaderboardDialog.Show();
            var loader = dialog.Setup(config);
            // Passes the Item of every cell in the items array, hidden cells included.
            loader.AddItems(items.ToList().ConvertAll(i => i.Item));
        });
        if (LoadingOverlay)
            LoadingOverlay.SetActive(true);
        if (NoDataOverlay)
            NoDataOverlay.SetActive(false);
    }

	public void Populate(LeaderboardDataTO leaderboardResult)
	{
		// The own row is chosen in order: player item, alliance item, then a bare myPosition.
		// Positions are 1-based, so the cell index is position - 1; position 1 gives index 0.
		bool populatedMy = false;
	    if (MyLeaderboardItem != null)
	    {
	        MyLeaderboardItem.SetLeaderboardType(Type);
	        if (leaderboardResult.myItem != null)
	        {
	            MyLeaderboardItem.gameObject.SetActive(true);
	            MyLeaderboardItem.Populate(leaderboardResult.myItem, leaderboardResult.myItem.position - 1);
                populatedMy = true;
	        }
	        else if (leaderboardResult.myAllianceItem != null)
	        {
	            MyLeaderboardItem.gameObject.SetActive(true);
				Alliance alliance = Session.Instance.Alliances.PopulateFromTO(leaderboardResult.myAllianceItem.alliance, true);
				// Joining from this row closes all dialogs, skipped if the tile has already been
				// destroyed.
				MyLeaderboardItem.Populate(alliance, leaderboardResult.myAllianceItem.position - 1, () =>
				    {
				        if (this) RootUI.Instance.CloseAllDialogs();
				    });
                populatedMy = true;
	        }
	        else if (leaderboardResult.myPosition > 0)
	        {
	            MyLeaderboardItem.gameObject.SetActive(true);
                UserProfile profile = Session.Instance.Profile;
	            MyLeaderboardItem.Populate(new PlayerLeaderBoardItemTO { clide = profile.Clide, playerName = profile.Name, player = profile.PopulateToTO(), score = 0, position = leaderboardResult.myPosition }, leaderboardResult.myPosition - 1);
	        }
	        else
	        {
	            MyLeaderboardItem.gameObject.SetActive(false);
	        }
	    }

		bool popluatedItems = PopulateItems(leaderboardResult);
        if (LoadingOverlay)
            LoadingOverlay.SetActive(false);
        if (NoDataOverlay)
            NoDataOverlay.SetActive(!populatedMy && !popluatedItems);
	}

    public void SetNoData()
    {
        if (LoadingOverlay)
            LoadingOverlay.SetActive(false);
        if (NoDataOverlay)
            NoDataOverlay.SetActive(true);
    }

	/// <summary>
	/// Fills the cells in order from player items, or else from alliance items, and hides any cells
	/// left over. Returns false only when the tile has cells and both lists are null or empty; a
	/// tile without cells counts as filled. Example: 3 cells and 5 results fill all three and
	/// return true early.
	/// </summary>
	private bool PopulateItems(LeaderboardDataTO leaderboardResult)
	{
        if (items != null && items.Length > 0)
        {
            bool populated = true;
            var enumerator = items.GetEnumerator();
            if (leaderboardResult.items != null && leaderboardResult.items.Length > 0)
		    {
                int cellIndex = 0;
				foreach (var item in leaderboardResult.items)
				{
					if (enumerator.MoveNext())
					{
						var cell = (LeaderboardItem)enumerator.Current;
					    cell.SetLeaderboardType(Type);
					    cell.Populate(item, cellIndex++);
					    cell.gameObject.SetActive(true);
					}
					else
					{
					    // More results than cells: return at once, leaving the extra results
					    // undisplayed.
					    return true;
					}
				}
            }
			else if (leaderboardResult.allianceItems != null && leaderboardResult.allianceItems.Length > 0)
			{
                int cellIndex = 0;
				foreach(var item in leaderboardResult.allianceItems)
				{
					if (enumerator.MoveNext())
					{
					    var cell = (LeaderboardItem) enumerator.Current;
                        cell.SetLeaderboardType(Type);
						// A row with no alliance data stops filling and returns true at once.
						if (item.alliance != null)
						{
							Alliance alliance = Session.Instance.Alliances.PopulateFromTO(item.alliance, true);
							cell.Populate(alliance, cellIndex++);
							cell.gameObject.SetActive(true);
						}
					    else
					    {
					        return true;
					    }
                    }
					else
					{
                        return true;
					}
				}
			}
			else
			{
				populated = false;
			}
			// Hides the cells after the last one filled, or all of them when there were no
			// results.
			while (enumerator.MoveNext())
			{
				var cell = (LeaderboardItem)enumerator.Current;
				cell.gameObject.SetActive(false);
			}
			return populated;
        }
        return true;
    }
}
