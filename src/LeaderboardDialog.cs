/*
 * Tabbed leaderboard dialog whose child loader components fill the shared table. Awake indexes the
 * loaders by concrete type and subscribes to their Loaded and Failed events, so the status label
 * clears on load and the table is emptied with an offline message on failure. Start enables each
 * tab button only when its content's loader has its feature enabled, then opens the first tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf;
using comms;
using UnityEngine;

public class LeaderboardDialog : BaseDialog
{
    protected const int RequestCount = 30;
    protected const int NextRequestOffset = 5;

    public SATabbedUI Tabs;
    public SAPooledUITable Table;
    public LeaderboardItem LeaderboardItemPrefab;
    public LeaderboardItem MemberItemPrefab;
    public UILabel screenMessage;
    Dictionary<Type, BaseLeaderboardLoader> loaders;

    public static LeaderboardDialog Show()
    {
        return RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(Config.Shared.uiConfig.leaderboardDialog)).GetComponent<LeaderboardDialog>();
    }

    private void Awake()
    {
        // ToDictionary throws if two child loaders share a type, so each loader type may appear
        // once.
        loaders = GetComponentsInChildren<BaseLeaderboardLoader>().ToDictionary(l => l.GetType(), l => l);
        foreach (var kvp in loaders)
        {
            kvp.Value.Failed += OnFailed;
            kvp.Value.Loaded += OnLoaded;
        }
    }

    protected override void Start()
    {
        base.Start();
        for (int i = 0, length = Tabs.Tabs.Count; i < length; i++)
        {
            var tabButton = Tabs.Tabs[i];
            // A tab without a matching content entry keeps its current enabled state.
            var tabContents = i < Tabs.TabContents.Count ? Tabs.TabContents[i] : null;
            if (tabContents)
            {
                var watch = tabContents.GetComponent<BaseLeaderboardLoader>();
                if (watch && tabButton)
                {
                    tabButton.Enabled = watch.FeatureEnabled;
                }
            }
        }
        Tabs.SetActiveTab(0);
    }

    public void SetMembersLeaderboard(List<AllianceMember> members, Action<LeaderboardItem> itemCallback = null)
    {
        // Throws if no MemberLeaderboardLoader child exists; loaders is filled in Awake, so call
        // this afterwards.
        var loader = (MemberLeaderboardLoader) loaders[typeof(MemberLeaderboardLoader)];
        loader.Members = members;
        loader.OnItemClicked = itemCallback;
    }

    public void SetTabsVisibile(bool state)
    {
        Tabs.gameObject.SetActive(state);
    }

    public void SetLeaderboard<T>(Func<T, bool> predicate = null) where T : BaseLeaderboardLoader
    {
        // Opens the first tab whose content has a T loader passing the predicate; with no match
        // FindIndex yields -1, which is passed to SetActiveTab unchanged.
        Tabs.SetActiveTab(Tabs.TabContents.FindIndex(tc =>
        {
            var loader = tc.GetComponent<T>();
            return loader != null && (predicate == null || predicate(loader));
        }));
    }

    private void OnLoading()
    {
        screenMessage.Activate(Lang.Tran("loading"));
    }

    private void OnLoaded()
    {
        screenMessage.Activate(string.Empty);
    }

    private void OnFailed()
    {
        Table.RemoveAll();
        screenMessage.Activate(Lang.Tran("offline"));
    }
}
