/*
 * Dialog that lays leaderboard tiles out on a rows-by-columns grid and fills them from one server
 * request. Start instantiates a tile for each enabled config, places it with FindFreeSpace and
 * sizes it from its cell span, destroying tiles that do not fit, then requests the dashboard with
 * three entries per board while the grid stays hidden. OnResponse matches returned boards to tiles
 * by type, marks unmatched tiles as having no data and shows the grid. OnOffline shows the offline
 * text and keeps the grid hidden.
 */
using System.Collections.Generic;
using System.Linq;
using comms;
using UnityEngine;

public class LeaderboardDashboard : BaseDialog
{
    public UIWidget Grid;
    public int rows = 2;
    public int columns = 4;
    public int padding = 10;
    public UILabel LoadingLabel;

    private readonly List<LeaderboardDashboardItem> items = new List<LeaderboardDashboardItem>();
    /// <summary>
    /// Occupied grid cells indexed [row, column]; created in Start before any tile is placed.
    /// </summary>
    private bool[,] usedGrid;

    public static LeaderboardDashboard Show()
    {
        return RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.leaderboardDialog)).GetComponent<LeaderboardDashboard>();
    }

    protected override void Start()
    {
        Grid.gameObject.SetActive(false);
        base.Start();
        com.torvinex.wolf.config.LeaderboardDashboardConfig[] configs = Config.Shared.leaderboardConfig.leaderboards;
        usedGrid = new bool[rows, columns];
        foreach (var config in configs)
        {
            if (config.enabled)
            {
                var obj = (GameObject)ResourceLoader.Instance.Load(config.DashboardItemPrefab);
                GameObject go = NGUITools.AddChild(Grid.gameObject, obj);
                var item = go.GetComponent<LeaderboardDashboardItem>();

                int y, x;
                var freeArea = FindFreeSpace(item, out y, out x);
                if (freeArea)
                {
                    // Example with a 400 by 200 grid, 4 columns, 2 rows and padding 10: cell (y 1,
                    // x 2) sits at (200, -100), and a tile 2 cells wide and 1 high is 2*400/4-10 =
                    // 190 wide and 1*200/2-10 = 90 high.
                    item.transform.localPosition = new Vector3(x * Grid.width / columns, -y * Grid.height / rows);
                    item.Widget.width = item.cellsWide * Grid.width / columns - padding;
                    item.Widget.height = item.cellsHigh * Grid.height / rows - padding;
                    item.Setup(config);
                    items.Add(item);
                }
                else
                {
                    Destroy(go);
                }
            }
        }

        LoadingLabel.Activate(Lang.Tran("loading"));
        var cmd = new GetLeaderboardDashboardCommand { Count = 3 };
        cmd.Execute(OnResponse, OnOffline);
    }

    private void OnResponse(com.torvinex.wolf.commands.WolfServiceResp resp)
    {
        // The dialog may be destroyed before the reply arrives; Unity's overloaded bool check
        // catches that.
        if (!this)
            return;

        var result = resp.leaderboardDashboard;

        // ToDictionary throws if two tiles share a type. Matched tiles are removed so the ones
        // left over can be marked with no data.
        var dictionary = items.ToDictionary(i => i.Type);
        foreach (var it in result.leaderboards)
        {
            LeaderboardDashboardItem item;
            if (dictionary.TryGetValue(it.type, out item))
            {
                item.Populate(it);
                dictionary.Remove(it.type);
            }
        }

        foreach (var remainingItem in dictionary.Values)
        {
            remainingItem.SetNoData();
        }

        LoadingLabel.Activate(string.Empty);
        Grid.gameObject.SetActive(true);
    }

    private void OnOffline()
    {
        if (!this)
            return;

        LoadingLabel.Activate(Lang.Tran("offline"));
        Grid.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scans rows, then columns, and takes the first top-left cell whose whole cellsWide by
    /// cellsHigh block is unused, then marks that block used. Example: in a 2 by 4 grid with [0,0]
    /// used, a tile 2 wide and 1 high lands at row 0, column 1. Returns false and leaves the grid
    /// unchanged when nothing fits.
    /// </summary>
    private bool FindFreeSpace(LeaderboardDashboardItem item, out int y, out int x)
    {
        x = 0;
        y = 0;
        for (y = 0; y < rows; y++)
        {
            if (y + item.cellsHigh > rows)
                continue;

            for (x = 0; x < columns; x++)
            {
                if (x + item.cellsWide > columns)
                    continue;

                bool free = true;
                for (var a = 0; a < item.cellsHigh && free; a++)
                {
                    for (var b = 0; b < item.cellsWide && free; b++)
                    {
                        if (usedGrid[y + a, x + b])
                            free = false;
                    }
                }

                if (!free)
                    continue;

                for (var a = 0; a < item.cellsHigh; a++)
                {
                    for (var b = 0; b < item.cellsWide; b++)
                    {
                        usedGrid[y + a, x + b] = true;
                    }
                }

                return true;
            }
        }

        return false;
    }
}
