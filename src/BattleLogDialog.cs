/*
 * Dialog that lists recent attacks or defences. Show loads and adds the prefab and picks the
 * defences tab when asked. Start pauses the primary tile world, hooks tab changes and records the
 * log-view time, and OnDestroy unpauses the world. Each tab change sets showAttacks and calls
 * Refresh, which filters and sorts the list and passes it to Populate. Populate fills the pooled
 * grid and selects the first item. SetSelected fills the detail pane and keeps exactly one row
 * button disabled as the highlight.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleLogDialog : BaseDialog
{
    public SAPooledUITable Grid;
    public UILabel noRecentAttacks;

    public BattleLogItem LogItemPrefab;
    public BattleLogDetail Detail;

    public BooleanSwitcher BattleLogPanel;

    public SATabbedUI Tabs;

    private int initialTabIndex = 0;

    private bool showAttacks;
    private ButtonSymbol previousLogItemClicked;

	public static void Show(bool startWithDefence=false)
	{
        GameObject prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.battleLogDialog) as GameObject;
		BattleLogDialog dialog = RootUI.AddDialogPrefab<BattleLogDialog>(prefab);

        if(dialog != null)
        {
            if(startWithDefence)
            {
                // Index 1 is the defences tab, because HandleTabChanged treats only index 0 as
                // attacks.
                dialog.initialTabIndex = 1;
            }
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "battle_log";
    }

    protected override void Start()
    {
        base.Start();

        if (TileWorld.Primary != null)
        {
            TileWorld.Primary.Paused = true;
        }

        if(Tabs)
        {
            Tabs.TabChanged += HandleTabChanged;
            Tabs.SetActiveTab(initialTabIndex);
        }
        else
        {
            // Without tabs, showAttacks keeps its default of false, so the defences list is shown.
            Refresh();
        }

        Session.Instance.Profile.RoosterData.SetRoosterToCurrentTime(RoosterType.LogViewTime);
    }

    void HandleTabChanged (int tabIndex)
    {
        showAttacks = tabIndex == 0;
        Refresh();
    }

    private void Refresh()
    {
        List<BattleResultTO> attacks;

		var userProfile = Session.Instance.Profile;

        attacks = showAttacks ? userProfile.Records.RecentAttacks : userProfile.Records.RecentDefences;

        // remove invalid replays
        attacks = attacks.FindAll(b => b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && b.type != BattleType.BTWar && string.IsNullOrEmpty(b.campaignId));
        // Newest first: when right is later, right minus left is positive and right sorts ahead.
        // The difference is cast to int.
        attacks.Sort((left, right) => (int)(right.timestamp - left.timestamp));

        Populate(attacks);
    }

	public void SetSelected(BattleResultTO result, BattleLogItem ui)
	{
		if(Detail)
			Detail.Populate(result, showAttacks);

		// Re-enables the previously selected row so that only the new selection stays disabled.
		if (previousLogItemClicked)
			previousLogItemClicked.Enabled = true;

		ButtonSymbol buttonSymbol = ui.GetComponent<ButtonSymbol>();
		if (buttonSymbol)
		{
			buttonSymbol.Enabled = false;
		}
		previousLogItemClicked = buttonSymbol;
	}

 	public void Populate(List<BattleResultTO> battles)
    {
		var empty = battles == null || battles.Count == 0;
		BattleLogPanel.SetSwitch(!empty);

		// A fresh list drops the old selection so that the first new row can be selected
		// automatically.
		if (previousLogItemClicked)
		{
			previousLogItemClicked.Enabled = true;
			previousLogItemClicked = null;
		}

		if (!empty)
		{
			Grid.Populate(LogItemPrefab, battles, (ui, battleResult) =>
			                              {
				NGUITools.SetActive(ui.gameObject, true);
				ui.Populate(battleResult, showAttacks);

				ButtonSymbol buttonSymbol = ui.GetComponent<ButtonSymbol>();
				// Pooled rows are reused, so earlier click handlers are cleared before the new one
				// is added.
				buttonSymbol.ResetOnClick();
				buttonSymbol.OnClick += obj => SetSelected(battleResult, ui);

				// Only the first row populated auto-selects, because SetSelected sets
				// previousLogItemClicked.
				if (previousLogItemClicked == null)
				{
					SetSelected(battleResult, ui);
				}
			});
		}
	}

	void OnDestroy()
    {
        if (TileWorld.Primary != null)
        {
            TileWorld.Primary.Paused = false;
        }
    }
}
