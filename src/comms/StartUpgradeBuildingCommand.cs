/*
 * Starts either an upgrade to a target template or, when no target is given, the removal of an
 * obstacle, then charges the costs, reports them and fills the upgrade request. CreateAndEnqueue
 * rejects a null building, a building with no target that is not a removable obstacle, and a
 * building already at work. It then queues the command and may start a FinishBuildingWorkCommand
 * sequence. Execute applies the change locally first, so WorkStartTime is set before it goes into
 * the request.
 */
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

namespace comms {
    public class StartUpgradeBuildingCommand : WolfServiceCommand {
        private EntityBuilding building;
        private BuildingTemplate targetUpgrade;

        public StartUpgradeBuildingCommand() {
        }

        /// <summary>
        /// Used for starting removal of buildings if targetUpgrade is null, or upgrades for regular buildings.
        /// </summary>
        public static void CreateAndEnqueue(EntityBuilding building, BuildingTemplate targetUpgrade = null) {
            if (building == null) {
                return;
            }

            // A null target means removal, so the building must be a removable obstacle.
            if (targetUpgrade == null && !building.IsRemovableObstacle()) {
                Logger.Error(ErrorCodes.BuildingError, "Trying to remove building where it is not removable: " + building.TemplateAsBuilding.id);
                return;
            }

            // A building holds one work item at a time; a second start is dropped with a warning.
            if (building.WorkInProgress) {
                Logger.Warn("Building already work in progress: " + building + " Cancelling upgrade action." );
                return;
            }

            var cmd = new StartUpgradeBuildingCommand() {building=building, targetUpgrade = targetUpgrade};
            Session.Instance.Network.Enqueue(cmd);

            // Create command to automatically finish the building after some seconds
            if (building.CanFinishWork()) {
                var finishBuildingWorkCommand = new FinishBuildingWorkCommand(building);
                finishBuildingWorkCommand.StartSequence();
            }
        }

        protected override void Execute(WolfServiceReq req) {
            // Quests are notified before resources and building state change.
            Session.Instance.Quests.PreStateChange();
            // Two separate lists of the same costs: costs1 goes to Spend and to analytics, and
            // costs2 goes into the request.
            var costs1 = new List<Resource>();
            var costs2 = new List<Resource>();
            if( targetUpgrade != null ) {
                costs1.AddRange(targetUpgrade.costs);
                costs2.AddRange(targetUpgrade.costs);
            } else {
                // A removal charges the costs of the building's current template.
                costs1.AddRange(building.Template.costs);
                costs2.AddRange(building.Template.costs);
            }
            if (targetUpgrade != null)
            {
                building.StartUpgrade(targetUpgrade); // Reassure the client side building is started as well at this point.
            }
            else
            {
                building.StartRemove();
            }

            var profile = Session.Instance.Profile;
            profile.Resources.Spend(costs1);

            // Analytics is sent at building start rather than complete, as this is now, in the context of IAP, a payment event.
            var upgradeTarget = targetUpgrade == null ? building.TemplateAsBuilding.id : targetUpgrade.id;
            for (int i = 0; i < costs1.Count; i++) {
                var c = costs1[i];
                // As in StartBuildingCommand, only the first cost reports quantity 1 (i=0 gives 1,
                // later entries give 0); the group is removeObstacle for removals.
                Analytics.TrackEvent("ig.buy", new Dictionary<string, string> {
                    { "ig_item", upgradeTarget},
                    { "ig_item_quantity", Mathf.Max(1 - i, 0).ToString()},
                    { "ig_currency_type_spend", c.type.ToString()},
                    { "ig_currency_quantity_spend", c.amount.ToString()},
                    { "ig_item_group", targetUpgrade == null ? "removeObstacle" : "building"}
                });
            }

            // The server gets a null target id for a removal.
            req.upgradeBuilding = new ReqUpgradeBuilding {
                buildingId = building.Entity.Id,
                startTime = DateUtils.DateTimeToUnixMSTimestamp(building.WorkStartTime),
                upgradeTargetTemplateId = targetUpgrade == null ? null : targetUpgrade.id,
            };

            ArrayUtils.AddToArray(ref req.upgradeBuilding.costs, costs2);
            Session.Instance.Reminders.Invalidate();
        }
    }
}
