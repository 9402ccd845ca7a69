/*
 * Runs the hub menu dialog. Show loads its prefab from the UI config and adds it through RootUI,
 * and Start hides the elite-mode and personal-tournament buttons when they don't apply. The public
 * Open and Clicked methods send button presses to other dialogs or to world edit mode. Each
 * rooster symbol gets its counting delegate once in Start and is refreshed every time the object
 * is enabled, so its count is recomputed whenever the hub is shown again.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using System;
using com.torvinex.wolf.model;

public class HubDialog : BaseDialog
{
    [SerializeField] private GameObject eliteModeButton;
    [SerializeField] private GameObject personalTournamentButton;
    public RoosterSymbol QuestRooster;
    public RoosterSymbol LogRooster;
    public RoosterSymbol InventoryRooster;

    public static HubDialog Show()
    {
        return RootUI.AddDialogPrefab<HubDialog>
            (ResourceLoader.Instance.Load(Config.Shared.uiConfig.hubDialog) as GameObject);
    }

    protected override void Start()
    {
        base.Start();

        // The elite button stays visible only when the feature flag resolves true, with false
        // passed as the fallback value.
        if( eliteModeButton )
        {
            if( !ConfigUtils.Resolve(Config.Features.eliteMode, false) )
            {
                eliteModeButton.SetActive(false);
            }
        }

        if (personalTournamentButton != null)
        {
            var stage = UserProfile.Current.Contests.PersonalTournament;

            // The tournament button is kept if the stage is waiting, active or in its post phase,
            // or if a contest is still available. Otherwise it is hidden.
            if (stage.IsWaitingActiveOrPost() == false
                 && stage.FindAvailableContest() == null)
            {
                personalTournamentButton.SetActive(false);
            }
        }

        SetUpRoosters();
    }

    /// <summary>
    /// Runs on every re-enable, so rooster counts pick up changes made while the hub was hidden.
    /// </summary>
    void OnEnable() 
	{
		RefreshRoosters();
	}

    public void OpenSettings()
    {
		SettingsDialog.Show();
	}

	public void OpenInventory () 
	{
		InventoryDialog.Show();
	}

    public void OpenElite()
    {
        Session.Instance.Contests.EliteMode.ShowMainDialog();
    }

    public void OpenSpaceship()
    {
        TroopSelectorDialog.ShowTeamScreen();
    }

    public void OpenPersonalTournament()
    {
        Session.Instance.Contests.PersonalTournament.ShowMainDialog();
    }

    public void OpenBattleHistory()
    {
        BattleLogDialog.Show(false);
    }

    public void ContactUsClicked()
    {
        ContactUsDialog.Show();
    }

    public void EditModeClicked()
    {
        // Nothing happens unless there is a primary world that has an editor. Open dialogs are
        // closed before edit mode starts.
        if (TileWorld.Primary != null)
        {
            WorldEditor editor = TileWorld.Primary.Editor;

            if (editor != null)
            {
                RootUI.Instance.CloseAllDialogs();
                editor.StartEditMode(null);
            }
        }
    }

    private void RefreshRoosters()
    {
        RefreshRooster(LogRooster);
        RefreshRooster(InventoryRooster);
        RefreshRooster(QuestRooster);
    }

    /// <summary>
    /// Rooster fields are optional inspector references, so each one is skipped when unassigned.
    /// </summary>
    private void RefreshRooster(RoosterSymbol rooster)
    {
        if (rooster != null)
        {
            rooster.Refresh();
        }
    }

    private void SetUpRoosters()
    {
        SetUpRooster(LogRooster, GetLogRoosterCount);
        SetUpRooster(InventoryRooster, GetInventoryRoosterCount);
        SetUpRooster(QuestRooster, GetQuestRoosterCount);
    }

    private void SetUpRooster(RoosterSymbol rooster, RoosterDelegate formula)
    {
        if (rooster != null)
        {
            rooster.SetRoosterFormula(formula);
        }
    }

    private int GetInventoryRoosterCount()
    {
        return Session.Instance.Profile.Inventory.GetRoosterCount();
    }

    private int GetLogRoosterCount()
    {
        UserProfile profile = Session.Instance.Profile;
        var recentEvents = profile.Records.RecentDefences;
        // Only defences whose replay has at least one input and that have no campaign id can
        // count.
        recentEvents = recentEvents.FindAll(b=> b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && string.IsNullOrEmpty(b.campaignId));
        var at = 0;
        DateTime lastDefence = Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(RoosterType.LogViewTime);
        // The last view time is converted to Unix milliseconds so it compares directly with
        // defence timestamps. For example, with a last view of 1000 and defences at 900, 1000 and
        // 1200, only 1200 counts and the result is 1, because the test is strictly greater.
        var lastView = DateUtils.DateTimeToUnixMSTimestamp(lastDefence);
        foreach (var defence in recentEvents)
        {
            // If the defence hasn't been viewed the rooster goes up.
            if ((long)defence.timestamp > lastView)
            {
                at++;
            }
        }
        return at;
    }

    private int GetQuestRoosterCount()
    {
        return Session.Instance.Profile.Quests.GetNumberOfClaimableQuests();
    }

    public override bool IsBlocking { get { return false; } }
}
