/*
 * Lets the player edit their alliance's message of the day, motto, open type and flag. The
 * settings component is cached in Awake, and Start picks which alliance to use. Submit then writes
 * only the changed values into the alliance info and queues the matching server commands before
 * closing. Edits go to the session profile's alliance, stored in alliance; ShowingAlliance only
 * decides whether the dialog stays open.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class AllianceProfileSettingsDialog : BaseDialog
{
    private AllianceSettingsComponent allianceSettingsComponent;
    private Alliance alliance;

    public Alliance ShowingAlliance { get; private set; }

    private void Awake()
    {
        // The edited values are read from an AllianceSettingsComponent on the same GameObject;
        // without one, Submit changes nothing.
        allianceSettingsComponent = GetComponent<AllianceSettingsComponent>();
    }

    protected override void Start()
    {
        base.Start();
        if (ShowingAlliance == null)
        {
            Session.Instance.InitUserProfile();
            ShowingAlliance = Session.Instance.MyAlliance;
        }
        if (ShowingAlliance == null)
        {
            Close();
            return;
        }
        if (Dialog != null)
            Dialog.Title = Lang.Tran("alliance-settings", "Alliance Settings");
        // Start leaves this null when it closes early for want of an alliance.
        alliance = Session.Instance.Profile.Alliance;
    }

    public void Submit()
    {
        // The info is updated before the flag, and the dialog closes only after both.
        UpdateAllianceInfo();
        UpdateFlag();
        Close();
    }
    private void UpdateAllianceInfo()
    {
        if (allianceSettingsComponent != null && alliance.Info != null)
        {
            // A change to any one of the three fields sends all of them in one command. The types
            // are compared as strings.
            if (alliance.Info.MotD != allianceSettingsComponent.MessageOfTheDay || alliance.Info.Motto != allianceSettingsComponent.Motto || alliance.Info.Type.ToString() != allianceSettingsComponent.Type.ToString())
            {
                alliance.Info.MotD = allianceSettingsComponent.MessageOfTheDay;
                // The message-of-the-day time is reset to the server's current time whenever
                // anything in this group changes, even when the message itself is unchanged.
                alliance.Info.MotdDate = ServerTime.Instance.GetCurrentTime();
                alliance.Info.Motto = allianceSettingsComponent.Motto;
                alliance.Info.Type = allianceSettingsComponent.Type;
                comms.UpdateAllianceSettingsCommand.CreateAndEnqueue();
            }
        }
    }

    private void UpdateFlag()
    {
        if (allianceSettingsComponent != null && allianceSettingsComponent.Flag != null && alliance.Info != null)
        {
            // A missing current flag counts as a change, as does a different background,
            // foreground or emblem id.
            if (alliance.Info.Flag == null || alliance.Info.Flag.background_id != allianceSettingsComponent.Flag.background_id || alliance.Info.Flag.foreground_id != allianceSettingsComponent.Flag.foreground_id || alliance.Info.Flag.emblem_id != allianceSettingsComponent.Flag.emblem_id)
            {
                // The flag is always set locally, but it is only sent to the server when the
                // profile is allowed to change it.
                alliance.Info.SetFlag(allianceSettingsComponent.Flag);
                if (Session.Instance.Profile.CanChangeAllianceFlag())
                    comms.SetAllianceFlagCommand.CreateAndEnqueue(allianceSettingsComponent.Flag);
            }
        }
    }

    public static AllianceProfileSettingsDialog Show(Alliance alliance)
    {
        // The shared config is tried first, and the baked config only when the shared one yields
        // no prefab.
        Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.allianceSettingsDialog);
        if (prefab == null)
        {
            prefab = ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.allianceSettingsDialog);
        }
        if (prefab != null)
        {
            AllianceProfileSettingsDialog allianceProfileDialog = RootUI.AddDialogPrefab<AllianceProfileSettingsDialog>(prefab);
            if (allianceProfileDialog != null)
            {
                allianceProfileDialog.ShowingAlliance = alliance;
            }
            return allianceProfileDialog;
        }
        return null;
    }

}
