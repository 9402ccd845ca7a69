/*
 * Dialog listing recommended alliances. Awake hooks tab changes, and Start dispatches the default
 * tab. Choosing the recommended tab clears the pooled table, shows a loading indicator and runs
 * the recommendations command. The command's callback hides the indicator and fills one item per
 * returned alliance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class FindAllianceDialog : BaseDialog
{
    [SerializeField]
    SATabbedUI               tab;

    [SerializeField]
    int                      recommendedTabIndex;

    [SerializeField]
    SAPooledUITable          recommendedGrid;

    [SerializeField]
    AllianceRecommendedItem  recommendedItemPrefab;

    [SerializeField]
    GameObject               loadingRecommendedPrefab;

    public static void Show()
    {
        // Uses the baked config's prefab when the shared config has none.
        var uiPrefab = Config.Shared.uiConfig.findAllianceDialog ??
            Config.SharedBaked.uiConfig.findAllianceDialog;

        RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(uiPrefab));
    }

    void Awake()
    {
        tab.TabChanged += DispatchTabIndex;

        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);
    }

    protected override void Start()
    {
        base.Start();

        DispatchTabIndex(tab.DefaultTabIndex);
    }

    void DispatchTabIndex(int index)
    {
        // Other tab indices are ignored here.
        if (index == recommendedTabIndex)
			RecommendedTabClicked();
    }

    void RecommendedTabClicked()
    {
        // clean up first
        recommendedGrid.RemoveAll();

        // Each time the tab is chosen, a new command is issued.
        comms.GetAllianceRecommendationsCommand cmd = new comms.GetAllianceRecommendationsCommand();

        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, true);

        cmd.Execute((response) =>
            {
                PopulateWithRecommendedAlliances(response.getAllianceRecommendations.alliances.ToList());
            });
    }

    void PopulateWithRecommendedAlliances(List<AllianceTO> alliances)
    {
        // Unity's overloaded equality reports a destroyed object as null, so a response that
        // arrives after the dialog has closed is dropped.
        if (this == null)
            return;

        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);

        // Each AllianceTO gets one pooled item, filled through its Set method.
        recommendedGrid.Populate<AllianceRecommendedItem, AllianceTO>(recommendedItemPrefab, alliances,
            (item, alliance) => item.Set(alliance));
    }
}
