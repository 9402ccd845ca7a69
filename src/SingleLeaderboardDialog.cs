/*
 * Hosts a set of leaderboard loaders in one dialog and keeps at most one active, chosen by
 * leaderboard type from the tab buttons or from callers. Each loader reports back through Loaded
 * and Failed, and those events drive the status label. Setup sets the title from the matching
 * config entry and maps the type to a loader class. SetLeaderboard then finds and activates that
 * loader, retyping it and clearing it when its type changes.
 */
using comms;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

public class SingleLeaderboardDialog : BaseDialog
{
    protected const int RequestCount = 30;
    protected const int NextRequestOffset = 5;

    public UILabel screenMessage;

    [SerializeField] private ButtonSymbol searchButton;
    [SerializeField] private ButtonSymbol playerButton;
    [SerializeField] private ButtonSymbol alliancesButton;
    [SerializeField] private ButtonSymbol warsButton;

    private BaseLeaderboardLoader loader;

    public BaseLeaderboardLoader[] Leaderboards;

    private LeaderboardType currentLeaderboardType;

    public static SingleLeaderboardDialog Show()
    {
        return RootUI.AddDialogPrefab((GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.singleLeaderboardDialog)).GetComponent<SingleLeaderboardDialog>();
    }

    private void Awake()
    {
        // Loaders listed in the inspector take priority; otherwise all child loaders are used.
        if (Leaderboards == null || Leaderboards.Length == 0)
        {
            Leaderboards = GetComponentsInChildren<BaseLeaderboardLoader>().ToArray();
        }

        // Each loader gets a back reference to the dialog and reports its load results to the
        // status label.
        foreach (var loader in Leaderboards)
        {
            loader.Dialog = this;
            loader.Failed += OnFailed;
            loader.Loaded += OnLoaded;
        }

        // Only three tabs exist: players by honour, alliances by rank and alliance wars won.
        if (playerButton != null)
        {
            playerButton.ResetOnClick(res =>
            {
                Setup(LeaderboardType.PlayerHonour);
            });
        }

        if (alliancesButton != null)
        {
            alliancesButton.ResetOnClick(res =>
            {
                Setup(LeaderboardType.AllianceRank);
            });
        }

        if (warsButton != null)
        {
            warsButton.ResetOnClick(res =>
            {
                Setup(LeaderboardType.AllianceWarsWon);
            });
        }
    }

    public BaseLeaderboardLoader Setup(LeaderboardDashboardConfig config)
    {
        return Setup(config.type);
    }

    public BaseLeaderboardLoader Setup(LeaderboardType config)
    {
        // The title comes from the first config entry of the same type; without one, the previous
        // title stays.
        foreach (var c in Config.Shared.leaderboardConfig.leaderboards)
        {
            if(c.type == config)
            {
                Dialog.Title = Lang.Tran(c.title);
                break;
            }
        }

        // Types with no case here keep the previously selected loader, which is what gets
        // returned.
        switch (config)
        {
            case LeaderboardType.AllianceWarsWon:
                loader = SetLeaderboard<AllianceLeaderboardLoader>(config);
                break;
            case LeaderboardType.AllianceRank:
            case LeaderboardType.AllianceTitanMastery:
                loader = SetLeaderboard<AllianceLeaderboardLoader>(config);
                break;

            case LeaderboardType.DailyPlatinum:
                loader = SetLeaderboard<DailyLeaderboardLoader>(config, dll => dll.DaysAgo == 0);
                break;

            case LeaderboardType.DailyPlatinumYesterday:
                loader = SetLeaderboard<DailyLeaderboardLoader>(config, dll => dll.DaysAgo == 1);
                break;

            case LeaderboardType.PlayerHonour:
            case LeaderboardType.PlayerTitanMastery:
                loader = SetLeaderboard<PlayerLeaderboardLoader>(config);
                break;
        }

        currentLeaderboardType = config;

        UpdateTabs();

        return loader;
    }

    private void UpdateTabs()
    {
        // Types without a tab, such as daily platinum, leave every tab in its normal state.
        if (playerButton != null)
        {
            bool state = currentLeaderboardType == LeaderboardType.PlayerHonour;
            playerButton.SetState(state ? ButtonSymbol.ButtonState.Pressed : ButtonSymbol.ButtonState.Normal);
        }

        if (alliancesButton != null)
        {
            bool state = currentLeaderboardType == LeaderboardType.AllianceRank;
            alliancesButton.SetState(state ? ButtonSymbol.ButtonState.Pressed : ButtonSymbol.ButtonState.Normal);
        }

        if (warsButton != null)
        {
            bool state = currentLeaderboardType == LeaderboardType.AllianceWarsWon;
            warsButton.SetState(state ? ButtonSymbol.ButtonState.Pressed : ButtonSymbol.ButtonState.Normal);
        }
    }

    public T SetLeaderboard<T>(LeaderboardType type, Func<T, bool> predicate = null) where T : BaseLeaderboardLoader
    {
        // The loading message stays until the chosen loader raises Loaded or Failed, or is found
        // already loaded.
        OnLoading();

        // An exact type match wins over a subclass match, so a derived loader is used only when no
        // loader is exactly of type T; the predicate narrows both searches.
        loader = Array.Find(Leaderboards, bll => bll.GetType() == typeof(T) && ( predicate == null ? true : predicate((T)bll)) );
        
        if(loader == null) 
        {
            loader = Array.Find(Leaderboards, bll => bll is T && ( predicate == null ? true : predicate((T)bll)) );
        }

        // Every other loader is deactivated; if none matched, all of them are.
        foreach (var l in Leaderboards)
        {
            l.gameObject.SetActive(l == loader);
        }

        if (loader != null)
        {
            // A loader switched from one known type to another drops its old rows; one still at
            // UnknownLeaderboard has nothing to drop.
            if (loader.Type != type)
            {
                if (loader.Type != LeaderboardType.UnknownLeaderboard)
                {
                    loader.Type = type;
                    loader.Clear();
                }
                else
                {
                    loader.Type = type;
                }
            }
            else
            {
                // For the same type, data already loaded is reused and the loading message is
                // cleared at once.
                if (loader.HasLoaded())
                {
                    OnLoaded();
                }
            }

            // Search is hidden whenever a leaderboard is shown.
            GameObjectUtils.SetActiveIfExists(searchButton, false);
        }

        return (T)loader;
    }

    public T FindLeaderboard<T>(Func<T, bool> predicate = null) where T : BaseLeaderboardLoader
    {
        return (T)Array.Find(Leaderboards, bll => bll.GetType() == typeof(T) && (predicate == null ? true : predicate((T)bll)));
    }

    public void SetMembersLeaderboard(
        System.Collections.Generic.List<AllianceMember> members = null,
        Action<LeaderboardItem> itemCallback = null,
        LeaderboardType leaderboardType = LeaderboardType.UnknownLeaderboard)
    {
        // Members and the click callback are assigned before SetLeaderboard activates the loader
        // and possibly clears it.
        MemberLeaderboardLoader memberLoader = FindLeaderboard<MemberLeaderboardLoader>();
        memberLoader.Members = members;
        memberLoader.OnItemClicked = itemCallback;
        SetLeaderboard<MemberLeaderboardLoader>(leaderboardType);
    }

    public void OnSearchClicked()
    {
        if (loader != null)
        {
            loader.OnSearchClicked();
        }
    }

    private void OnLoading()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("loading"));
    }

    private void OnLoaded()
    {
        PopulateUtil.Activate(screenMessage, string.Empty);
    }

    private void OnFailed()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("offline"));
    }
}
