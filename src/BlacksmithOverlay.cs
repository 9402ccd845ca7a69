/*
 * Shows an overlay above a blacksmith building in one of three states: ready when troop upgrade
 * stages are pending, in progress with a countdown to the earliest stage to finish, or upgrade
 * available when a further stage can be started. Start hooks troop upgrade, resource and building
 * work events, and each handler simply re-runs Setup, which rebuilds the state from scratch.
 * Update switches from in progress to ready as soon as server time passes the earliest finish
 * time, and hides the whole overlay while the building is being upgraded. OnDestroy removes the
 * same subscriptions, using the building cached in Start.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Linq;

using UnityEngine;


/// <summary>
/// Use to indicate a troop in Blacksmith is ready for upgrade or in in progress
/// </summary>
public class BlacksmithOverlay : WorldCanvasOverlayUI
{
    [SerializeField]
    private Countdown CountdownLabel;
    [SerializeField]
    private GameObject inProgress;
    [SerializeField]
    private GameObject ready;
    [SerializeField]
    private GameObject upgradeAvailable;
    [SerializeField]
    private GameObject overlayHolder;

    /// <summary>
    /// Earliest finish time among upgrading stages, set only by Setup; while it is null, Update
    /// leaves the ready and in-progress indicators as Setup left them.
    /// </summary>
    private DateTime? nextUpgradeFinishTime = null;
    /// <summary>
    /// Cached in Start so that OnDestroy unsubscribes WorkFinished from the same instance; it stays
    /// null if no entity was tracked when Start ran.
    /// </summary>
    private EntityBuilding building;

    protected override void Start()
    {
        base.Start();
        GameObjectUtils.SetActiveIfExists(inProgress, false);
        GameObjectUtils.SetActiveIfExists(ready, false);

        // Without a session and a profile no events are hooked, so the overlay shows only what the
        // Setup call below computes.
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var playerTroops = Session.Instance.Profile.Troops;
            playerTroops.UpgradeStarted += HandleUpgradeStarted;
            playerTroops.UpgradeFinished += HandleUpgradeFinished;

            var res = Session.Instance.Profile.Resources;
            // Every resource change re-runs Setup, because the upgrade-available check below reads
            // the profile.
            res.Changed += HandleResourceChange;

            if (TrackingEntity != null)
            {
                building = TrackingEntity.Building;
                building.WorkFinished += HandleBuildingWorkFinished;
            }
        }
        Setup();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unhooks the same events as Start; the session is checked again because it may be gone by
        // the time the overlay is destroyed.
        if (Session.Exists && Session.Instance.Profile != null)
        {
            var playerTroops = Session.Instance.Profile.Troops;
            playerTroops.UpgradeStarted -= HandleUpgradeStarted;
            playerTroops.UpgradeFinished -= HandleUpgradeFinished;

            var res = Session.Instance.Profile.Resources;
            res.Changed -= HandleResourceChange;

            if (building != null)
            {
                building.WorkFinished -= HandleBuildingWorkFinished;
            }
        }
    }

    private void Setup()
    {
        // Every call starts with all indicators hidden and no countdown, and then turns on at most
        // one of the three states.
        nextUpgradeFinishTime = null;

        GameObjectUtils.SetActiveIfExists(ready, false);
        GameObjectUtils.SetActiveIfExists(inProgress, false);
        GameObjectUtils.SetActiveIfExists(upgradeAvailable, false);

        if (Session.HasProfile)
        {
            var profile = Session.Instance.Profile;
            var playerTroops = profile.Troops;

            var pending = playerTroops.IteratePendingUpgradeStages().ToList();
            // Pending stages take priority over upgrading stages, which take priority over the
            // upgrade-available hint.
            if (pending.Count > 0)
            {
                GameObjectUtils.SetActiveIfExists(ready, true);
            }
            else
            {
                var upgrading = playerTroops.IterateUpgradingStages().ToList();

                if (upgrading.Count > 0)
                {
                    GameObjectUtils.SetActiveIfExists(inProgress, true);

                    // With no countdown label, nextUpgradeFinishTime stays null, so Update never
                    // switches this overlay from in progress to ready.
                    if (CountdownLabel)
                    {
                        // Keeps the smallest finish time. For example, stages ending in 5 and 2
                        // minutes leave the countdown aimed at the one ending in 2 minutes.
                        foreach (var stage in upgrading)
                        {
                            var timeEnd = TroopUtils.GetUpgradingFinishTime(stage);

                            if (nextUpgradeFinishTime == null || timeEnd < nextUpgradeFinishTime)
                                nextUpgradeFinishTime = timeEnd;
                        }

                        CountdownLabel.SetTargetTime(nextUpgradeFinishTime.Value);
                    }
                }
                else if (!TrackingEntity.Building.WorkInProgress)
                {
                    // The hint appears only while the building itself is idle and at least one
                    // troop level has a further stage and is below its cap; the loop stops at the
                    // first match.
                    foreach (var level in playerTroops.GetTroopLevels())
                    {
                        var template = TroopUtils.GetTemplate(level);
                        if (TroopUtils.IsStageUpgradeAvailable(template) && !TroopUtils.IsTroopAtCap(template, profile))
                        {
                            GameObjectUtils.SetActiveIfExists(upgradeAvailable, true);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each handler ignores its arguments and rebuilds the whole state, so the order in which these
    /// events arrive makes no difference.
    /// </summary>
    private void HandleBuildingWorkFinished(BuildingTemplate obj)
    {
        Setup();
    }

    private void HandleUpgradeStarted(int slotIndex, TroopLevelTO troopLevel)
    {
        Setup();
    }

    private void HandleUpgradeFinished(int slotIndex, TroopLevelTO troopLevel)
    {
        Setup();
    }

    private void HandleResourceChange(ResourceType type, int total, int delta)
    {
        Setup();
    }

    protected void Update()
    {
        // Checked every frame against server time, so the overlay moves to ready once the earliest
        // stage ends without waiting for an event.
        if (nextUpgradeFinishTime != null)
        {
            DateTime curTime = ServerTime.Instance.GetCurrentTime();
            if(nextUpgradeFinishTime != null && curTime > nextUpgradeFinishTime)
            {
                GameObjectUtils.SetActiveIfExists(inProgress, false);
                GameObjectUtils.SetActiveIfExists(ready, true);
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(inProgress, true);
                GameObjectUtils.SetActiveIfExists(ready, false);
            }
        }

        if (building != null)
        {
            // The overlay holder is hidden while the building is being upgraded, whatever the
            // troop indicators show.
            GameObjectUtils.SetActiveIfExists(overlayHolder, !building.BeingUpgraded);
        }
    }

    /// <summary>
    /// Asks the troop list to finish upgrades; any UpgradeFinished events that follow re-run Setup.
    /// </summary>
    public void OnReadyClicked()
    {
        if (TrackingEntity != null)
        {
            var playerTroops = Session.Instance.Profile.Troops;
            playerTroops.TryFinishUpgrades();
        }
    }

    //-------------------------------------------------------------------------
    public static BlacksmithOverlay Create(TileEntity entity)
    {
        // Returns null when the prefab fails to load or no world view is current; if the prefab
        // lacks this component, it logs an error and returns the null result.
        var uiGo = ResourceLoader.Instance.Load(Config.UIConfig.blacksmithOverlay);

        if (uiGo != null && WorldView.Current)
        {

            var ui = WorldView.Current.AddOverlayUiPrefab<BlacksmithOverlay>(uiGo);
            if (ui != null)
            {
                ui.Track(entity);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not BlacksmithOverlay.");
            }
            return ui;
        }
        return null;
    }

    /// <summary>
    /// Selects the tracked building in the current world's editor, and does nothing if there is no
    /// world or no editor.
    /// </summary>
    public void OnAvailableClicked()
    {
        if (TrackingEntity != null)
        {
            var world = WorldView.Current.World;

            if (world != null)
            {
                var editor = world.Editor;

                if (editor != null)
                {
                    editor.Select(TrackingEntity);
                }
            }
        }
    }
}
