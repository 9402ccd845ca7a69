/*
 * Hosts a running or finished points event in one of three layouts, chosen by event type and by
 * whether the event has a leaderboard: tab sets for alliance events, or a tab set or a single
 * header panel for other events. SetPointsEvent sets the title and asks TabSetToDisplay which
 * layout to activate. It then swaps the battle tabs' content for the finished view when the event
 * is not running, and hands the event to every tab's PointsEventPanel. Start sends first-time
 * players to the info dialog unless opened with interactionOverride, and Update closes the dialog
 * once the live config stops allowing it. An alliance membership change closes alliance events,
 * and Close first dismisses the battle panel overlay if it is open.
 */
using System;

using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventsDialog : BaseDialog
{
    [SerializeField]
    private PointsEventBattlePanel battlePanel;

    [SerializeField]
    private GameObject ive;

    [SerializeField]
    private GameObject iveHeaderNoTabs;

    [SerializeField]
    private SATabbedUI iveTabRewards;

    [SerializeField]
    private UILabel iveHeaderTitle;

    [SerializeField]
    private GameObject ave;

    [SerializeField]
    private SATabbedUI aveTabsNoRewards;

    [SerializeField]
    private SATabbedUI aveTabsRewards;

    /// <summary>
    /// These tab buttons have their content swapped between battleContent and finishedContent.
    /// </summary>
    [SerializeField]
    private ButtonSymbol[] battleTabs;

    [SerializeField]
    private GameObject battleContent;

    [SerializeField]
    private GameObject finishedContent;

    private PointsEvent PointsEvent;
    /// <summary>
    /// Set by Show before SetPointsEvent; when true, Start never opens the info screen.
    /// </summary>
    private bool interactionOverride;

    public override bool IsBlocking { get { return false; } }

    protected override void Start()
    {
        base.Start();

        if(battlePanel != null)
        {
            // The battle panel starts hidden, and only GoToBattleTab shows it.
            battlePanel.gameObject.SetActive(false);
        }

        if(Session.HasProfile)
        {
            UserEventPoints eventPoints = Session.Instance.Profile.EventPoints;
            if(!interactionOverride)
            {
                // A player counts as new only if not yet marked as interacted and holding no event
                // points. They are marked as interacted straight after this check.
                bool hasShownDialogToUser = eventPoints.InteractedWithEvents || eventPoints.eventPoints > 0;
                if(!hasShownDialogToUser)
                {
                    GoToInfoScreen();
                }
            }
            eventPoints.InteractedWithEvents = true;
        }
    }

    protected override void Update()
    {
        base.Update();
        // This check runs every frame. If the battle panel is open, the first Close only hides it,
        // and the next frame's call closes the dialog.
        if(!Config.LiveHandle.ShouldShowFullDialog(PointsEvent))
        {
            Close();
        }
    }

    public void SetPointsEvent(PointsEvent pointsEvent)
    {
        PointsEvent = pointsEvent;

        if(Dialog != null)
        {
            Dialog.Title = Lang.Tran(PointsEvent.eventName);
        }

        // TabSetToDisplay both activates the chosen layout and returns its tab set. It returns
        // null for the single-panel layout, which it has already populated.
        var battle = TabSetToDisplay();
        SwapBattleAndFinishedTabs(pointsEvent, battle);
        SetActiveTab(battle);
    }

    protected void OnEnable()
    {
        var battle = TabSetToDisplay();
        if(battle != null)
        {
            // Re-activates the selected tab's content object when the dialog is enabled again.
            // Before an event is set, the tab set is null and nothing changes.
            GameObjectUtils.SetActiveIfExists(battle.TabContents[battle.ActiveTabIndex], true);
        }

        // The alliance handler is subscribed only while the profile has an alliance.
        if(Session.HasProfile && Session.Instance.MyAlliance != null)
        {
            Session.Instance.Profile.AllianceMembershipChanged -= HandleAllianceMembershipChanged;
            Session.Instance.Profile.AllianceMembershipChanged += HandleAllianceMembershipChanged;
        }
    }

    protected void OnDestroy()
    {
        if(Session.HasProfile && Session.Instance.MyAlliance != null)
        {
            Session.Instance.Profile.AllianceMembershipChanged -= HandleAllianceMembershipChanged;
        }
    }

    private void HandleAllianceMembershipChanged()
    {
        if(this)
        {
            // Closes when no event is set or the event is an alliance event; other events stay
            // open.
            if((PointsEvent == null || PointsEvent.eventType == PointsEventType.Alliance) )
            {
                Close();
            }
        }
    }

    private void SwapBattleAndFinishedTabs(PointsEvent pointsEvent, SATabbedUI tabs)
    {
        // special casing here. if the shown tab is actually the battle tab,
        // then we need to create an event over tab and set it active
        // need to bear in mind that there can be multiple tabs and one needs to be swapped in each one
        if(tabs)
        {
            for(int i = 0; i < tabs.Tabs.Count; ++i)
            {
                ButtonSymbol tab = tabs.Tabs[i];
                // When the event is running, a tab listed in battleTabs gets battleContent and the
                // "Battle" label; otherwise it gets finishedContent and "Event Over". The swap
                // writes into TabContents, so the tab set later shows the chosen object.
                if(ArrayUtils.Contains(battleTabs, tab))
                {
                    if(Config.LiveHandle.IsRunningForUser(pointsEvent))
                    {
                        tabs.TabContents[i] = battleContent;
                        tab.SetText(Lang.Tran("battle-select-title", "Battle"));
                    }
                    else
                    {
                        tabs.TabContents[i] = finishedContent;
                        tab.SetText(Lang.Tran("pointsevent-finished", "Event Over"));
                    }
                }
            }
        }

        // Whichever content was not chosen is hidden, even when tabs is null.
        if(Config.LiveHandle.IsRunningForUser(pointsEvent))
        {
            GameObjectUtils.SetActiveIfExists(finishedContent, false);
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(battleContent, false);
        }
    }

    private SATabbedUI TabSetToDisplay()
    {
        SATabbedUI battle = null;
        if(PointsEvent != null)
        {
            // A leaderboard means the layout carries a rewards tab.
            bool hasRewardsTab = LiveConfigUtils.HasLeaderboard(PointsEvent);

            if(PointsEvent.eventType == PointsEventType.Alliance)
            {
                GameObjectUtils.SetActiveIfExists(ive, false);
                GameObjectUtils.SetActiveIfExists(ave, true);

                GameObjectUtils.SetActiveIfExists(aveTabsRewards, hasRewardsTab);
                GameObjectUtils.SetActiveIfExists(aveTabsNoRewards, !hasRewardsTab);

                battle = hasRewardsTab ? aveTabsRewards : aveTabsNoRewards;
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(ive, true);
                GameObjectUtils.SetActiveIfExists(ave, false);

                GameObjectUtils.SetActiveIfExists(iveTabRewards, hasRewardsTab);
                GameObjectUtils.SetActiveIfExists(iveHeaderNoTabs, !hasRewardsTab);

                if(!hasRewardsTab)
                {
                    if(iveHeaderTitle != null)
                    {
                        iveHeaderTitle.text = Lang.Tran(PointsEvent.eventName);
                    }
                    // The header-only layout has no tab set, so battleContent's panel gets the
                    // event here directly.
                    if(battleContent != null)
                    {
                        var panel = battleContent.GetComponent<PointsEventPanel>();
                        if(panel != null)
                        {
                            panel.SetEvent(PointsEvent);
                        }
                    }
                }

                battle = hasRewardsTab ? iveTabRewards : null;
            }
        }
        return battle;
    }

    private void SetActiveTab(SATabbedUI tabs)
    {
        if(tabs != null)
        {
            // Every tab's panel receives the event, not just the visible one, and then the first
            // tab is selected.
            foreach(var tab in tabs.TabContents)
            {
                if(tab != null)
                {
                    var panel = tab.GetComponent<PointsEventPanel>();
                    if(panel != null)
                    {
                        panel.SetEvent(PointsEvent);
                    }
                }
                tabs.gameObject.SetActive(true);
                tabs.SetActiveTab(0);
            }
        }
    }

    /// <summary>
    /// Returns null when the feature is off, the prefab does not load or the dialog cannot be
    /// added.
    /// </summary>
    public static PointsEventsDialog Show(PointsEvent pointsEvent, bool interactionOverride)
    {
        if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PointsEvents))
        {
            var prefabHandle = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.pointsEventDialog);
            if(prefabHandle == null)
            {
                return null;
            }

            var dlg = RootUI.AddDialogPrefab<PointsEventsDialog>(prefabHandle);
            if(dlg != null)
            {
                dlg.interactionOverride = interactionOverride;
                dlg.SetPointsEvent(pointsEvent);
                return dlg;
            }
        }

        return null;
    }

    public void GoToBattleTab()
    {
        if(battlePanel != null)
        {
            // Shows the battle panel over the dialog; Close hides it again.
            battlePanel.SetEvent(PointsEvent);
            battlePanel.gameObject.SetActive(true);
        }
    }
    public void GoToInfoScreen()
    {
        // Passing false stops the info dialog's Take Part button from opening a second copy of
        // this dialog.
        PointsEventUpcomingDialog.Show(PointsEvent, false);
    }

    public override void Close()
    {
        // Acts as a back step: an open battle panel is hidden and the dialog stays.
        if(battlePanel != null && battlePanel.gameObject.activeSelf)
        {
            battlePanel.gameObject.SetActive(false);
        }
        else
        {
            base.Close();
        }
    }
}
