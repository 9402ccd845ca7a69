/*
 * Shows the achievements list in a tabbed dialog. Show loads the prefab and records tab 1 as the
 * starting tab, and Start applies that tab, wires tab changes to Refresh and configures the
 * achievements button. Refresh looks up the active tab in refreshActions, which Awake fills only
 * for the second tab, so the other tabs trigger no refresh here. RefreshAchievements gathers the
 * suggested quests plus the completed visible ones and shows the achievement grid instead of the
 * dispatch grid. It fills that grid with pooled QuestItem rows, and their claim button completes
 * the quest and refreshes again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;
using System;

public class DispatchMissionDialog : BaseDialog
{
    /// <summary>
    /// Static, so while it is set it affects every instance: RefreshAchievements then lists every
    /// configured quest instead of only the suggested ones.
    /// </summary>
    public static bool debugShowAllMode = false;
    [SerializeField] SAPooledUITable dispatchGrid;
    [SerializeField] SAPooledUITable achievementGrid;
    [SerializeField] SATabbedUI categoryTabRoot;
    [SerializeField] RoosterSymbol dispatchRooster;
    [SerializeField] RoosterSymbol achievementRooster;
    [SerializeField] ButtonSymbol achievementsButton;
    [SerializeField] GameObject infoPanel;

    QuestItem questItem;

    /// <summary>
    /// Written by SetTab and read once in Start. SetTab therefore has to run before Start to change
    /// the opening tab, as Show does right after creating the dialog.
    /// </summary>
    int initialTabIndex;

    Dictionary<ButtonSymbol, Action> refreshActions;

    protected override void Start()
    {
        base.Start();
        categoryTabRoot.TabChanged += (int index) => { Refresh(); };

        if (achievementRooster != null)
        {
            // The rooster gets a function rather than a number, so the count comes from the
            // profile's claimable quests whenever the rooster evaluates it.
            achievementRooster.SetRoosterFormula(GetAchievementRoosterCount);
        }

        if (initialTabIndex < categoryTabRoot.Tabs.Count)
        {
            var targetTab = categoryTabRoot.Tabs[initialTabIndex];
            categoryTabRoot.SetActiveTab(targetTab);
        }

        if (achievementsButton)
        {
            bool playServicesEnabled = false;
            playServicesEnabled = ConfigUtils.Resolve(Config.Shared.feature.googlePlayLoginAndroid, false);

            if (playServicesEnabled)
            {
                achievementsButton.gameObject.SetActive(true);
                achievementsButton.ResetOnClick(obj => WolfSocial.ShowAchievementsUI());
            }
            else
            {
                achievementsButton.gameObject.SetActive(false);
                // When the achievements button is hidden, the grid height is set to 490.
                if (achievementGrid != null)
                {
                    achievementGrid.height = 490;
                }
            }
        }
    }

    public static void Show()
    {
        Logger.LogCh("UI", "DispatchMissionDialog.Show");
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.dispatchMissionDialog);
        var dialog = RootUI.AddDialogPrefab<DispatchMissionDialog>(prefab);
        dialog.SetTab(1);
    }

    void Awake()
    {
        // The quest row prefab is loaded once here and used as the template for every pooled row.
        questItem = (ResourceLoader.Instance.Load((Config.Shared.uiConfig.questAvailableItem)) as GameObject).GetComponent<QuestItem>();

        refreshActions = new Dictionary<ButtonSymbol, Action>();
        // Only tab index 1 gets a refresh action. With fewer than two tabs the dictionary stays
        // empty and Refresh does nothing.
        if (categoryTabRoot.Tabs.Count > 1)
        {
            refreshActions.Add(categoryTabRoot.Tabs[1], RefreshAchievements);
        }
    }

    /// <summary>
    /// An out-of-range index is ignored and the previous value, which starts at 0, is kept. For
    /// example, with 2 tabs, SetTab(2) changes nothing.
    /// </summary>
    public void SetTab (int tabIndex)
    {
        if (categoryTabRoot.Tabs.Count > 0 && tabIndex < categoryTabRoot.Tabs.Count)
        {
            initialTabIndex = tabIndex;
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        Action doRefresh;
        if (refreshActions != null && categoryTabRoot.ActiveTab != null && refreshActions.TryGetValue(categoryTabRoot.ActiveTab, out doRefresh))
        {
            doRefresh();
        }
    }

    void RefreshAchievements()
    {
        if (achievementRooster != null)
        {
            achievementRooster.Refresh();
        }

        UserQuests quests = Session.Instance.Quests;

        IList <com.torvinex.wolf.config.QuestTemplate> suggested;
        if (debugShowAllMode)
        {
            suggested = Config.Shared.quests.Cast<com.torvinex.wolf.config.QuestTemplate>().ToList();
        }
        else
        {
            suggested = quests.GetSuggestedQuests();
        }

        // Visible quests are filtered down to the completed ones, which are appended after the
        // suggestions and so are listed last.
        var completedQuests = new List<com.torvinex.wolf.config.QuestTemplate>(quests.FindAllVisibleQuests());
        completedQuests.RemoveAll((com.torvinex.wolf.config.QuestTemplate a) => { return !quests.IsQuestCompleted(a); });
        foreach (var completedQuest in completedQuests)
        {
            suggested.Add(completedQuest);
        }
        achievementGrid.gameObject.SetActive(true);
        dispatchGrid.gameObject.SetActive(false);

        achievementGrid.Populate<QuestItem, com.torvinex.wolf.config.QuestTemplate>(questItem, suggested, (item, quest) =>
        {
            item.OnShowMeClicked = ConfigUtils.ShowQuest;
            item.OnClaimClicked = CompleteQuest;
            item.Setup(quest);
        }
        );
        GameObjectUtils.SetActiveIfExists(infoPanel, false);
    }

    /// <summary>
    /// Completes the quest only if it has a status, is not yet completed and reports that it can
    /// complete. The list is refreshed afterwards in every case.
    /// </summary>
    private void CompleteQuest(com.torvinex.wolf.config.QuestTemplate to)
    {
        var status = Session.Instance.Quests.GetQuestStatus(to.id);

        if (status != null && !status.IsCompleted() && status.CanComplete())
        {
            status.Complete();
        }
        Refresh();
    }

    public override bool IsBlocking
    {
        get
        {
            return false;
        }
    }

    private int GetAchievementRoosterCount()
    {
        return Session.Instance.Profile.Quests.GetNumberOfClaimableQuests();
    }

}
