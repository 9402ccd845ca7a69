/*
 * Lists both alliances' players side by side in a pooled table, each side ranked by points. Setup
 * stores the alliance and war, hooks Refresh to the war's ProgressUpdated event and refreshes
 * once. Refresh rebuilds both sorted lists and sets the cell count to the longer list.
 * PopulateCellHandle pairs the players at each index, passing null for a side that has run out. A
 * refresh that arrives while the panel is inactive is held back until OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class WarPlayersLeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    WarPlayersLeaderboardItem ItemPrefab = null;

    [SerializeField]
    SAPooledUITable Table = null;

    Alliance alliance;
    WarContestStage War;

    List<WarPlayerProgressTO> ourPlayers;
    List<WarPlayerProgressTO> theirPlayers;

    bool refreshedWhileInactive;

    public void Setup(Alliance myAlliance, WarContestStage war)
    {
        alliance = myAlliance;
        War = war;

        // The table starts with zero cells and Refresh sets the real count. If war is null, the
        // table stays empty and the player lists are never built.
        Table.Populate(PopulateCellHandle, 0);

        if (war != null)
        {
            // Removing before adding stops repeated Setup calls with the same war from subscribing
            // twice.
            War.ProgressUpdated -= Refresh;
            War.ProgressUpdated += Refresh;

            Refresh();
        }
    }

    void OnDestroy()
    {
        if (War != null)
        {
            War.ProgressUpdated -= Refresh;
        }
    }

    void OnEnable()
    {
        if( refreshedWhileInactive )
        {
            refreshedWhileInactive = false;
            Refresh();
        }
    }

    void Refresh()
    {
        // The bool check on this is false once the component is destroyed, so a late event on a
        // destroyed panel does no work.
        if (this && gameObject.activeInHierarchy)
        {
            var myProgress = War.GetProgressOfAlliance(alliance.Id);

            var rival = War.GetRivalAlliance();

            var theirProgress = rival == null ? new WarProgressItemTO() :  War.GetProgressOfAlliance(rival.Id);

            if (myProgress == null)
            {
                myProgress = new WarProgressItemTO();
            }

            if (theirProgress == null)
            {
                theirProgress = new WarProgressItemTO();
            }
	
			// If either alliance has forfeited, both lists are emptied and the table shows no
			// rows.
			if( myProgress.forfeited || theirProgress.forfeited ) {
                ourPlayers = new List<WarPlayerProgressTO>();
                theirPlayers = new List<WarPlayerProgressTO>();
			}
			else {
	            ourPlayers = CreateSortedPlayers(myProgress.playerProgress);
	            theirPlayers = CreateSortedPlayers(theirProgress.playerProgress);
			}

            Table.NumberOfCells = GetTotalCount();

            Table.Refresh(true);
        }
        else
        {
            refreshedWhileInactive = true;
        }
    }

    /// <summary>
    /// Sorts a copy, highest points first, with ties going to the larger clide. For example, with a
    /// at 500 points and b at 300, 300 - 500 = -200, so a comes first.
    /// </summary>
    List<WarPlayerProgressTO> CreateSortedPlayers(WarPlayerProgressTO[] list)
    {
        var temp = new List<WarPlayerProgressTO>(list);

        temp.Sort((a, b) =>
            {
                var byPoint = b.points - a.points;

                if (byPoint == 0)
                {
                    return b.clide.CompareTo(a.clide);
                }
                else
                {
                    return byPoint;
                }
            });

        return temp;
    }

    GameObject PopulateCellHandle(SAPooledUITable table, int cellIndex)
    {
        if (cellIndex < GetTotalCount())
        {
            // With 5 of our players and 3 of theirs, the table has 5 rows, and rows 3 and 4 have a
            // null right side.
            var l = cellIndex >= ourPlayers.Count ? null : ourPlayers[cellIndex];
            var r = cellIndex >= theirPlayers.Count ? null : theirPlayers[cellIndex];

            var item = table.GetPooledInstance<WarPlayersLeaderboardItem>(ItemPrefab);
            item.Repopulate(l, r);
            return item.gameObject;
        }
        return null;
    }

    int GetTotalCount()
    {
        return Mathf.Max(ourPlayers.Count, theirPlayers.Count);
    }

}
