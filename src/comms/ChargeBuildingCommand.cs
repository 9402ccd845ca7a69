/*
 * Charges a building by one step. TryAndEnqueue checks the costs of the next chargeable step
 * through Requirements.Act and queues the command only when that check succeeds. Execute spends
 * those costs locally, advances the charge count and start time, and sends the new state to the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine;

namespace comms {
    public class ChargeBuildingCommand : WolfServiceCommand {
        private EntityBuildingCharges buildingCharges;

        public ChargeBuildingCommand() {   
        }

        public static void TryAndEnqueue(EntityBuildingCharges buildingCharges) {
            if (buildingCharges == null) {
                return;
            }

            // Nothing is queued when there is no next step to charge.
            var target = buildingCharges.GetNextChargable();
            if(target == null) {
                return;
            }

            Requirements.Act(((IEnumerable<Resource>)target.costs).GetEnumerator(), result => {
                if (result.Success) {
                    ChargeBuildingCommand command = new ChargeBuildingCommand {
                        buildingCharges = buildingCharges
                    };

                    Session.Instance.Network.Enqueue(command);

                } else {
                    Logger.InfoCh("UI", "Failed requirements for ChargeBuildingCommand");
                }
            } );
        }

        protected override void Execute(WolfServiceReq req) {
            
            Session.Instance.Quests.PreStateChange();
            // The next step is looked up again at execution time instead of being carried over
            // from TryAndEnqueue.
            BuildingCharge charge = buildingCharges.GetNextChargable();
            UserProfile profile = Session.Instance.Profile;

            foreach (var cost in charge.costs) {
                profile.Resources.Spend(cost);
            }

            DateTime nextStart;

            // If the next step is the one currently charging, the new charge starts when the
            // current one ends: a ChargedTime of T with durationSeconds 600 gives T plus 600
            // seconds. Otherwise the new charge starts at the current server time.
            if (charge == buildingCharges.GetCurrentCharge()) {
                DateTime prevTime = buildingCharges.ChargedTime;
                nextStart = prevTime.AddSeconds(buildingCharges.GetCurrentCharge().durationSeconds);
            }
            else {
                nextStart = ServerTime.Instance.GetCurrentTime();
            }

            // The count is capped at the template's number of charges, so Charges 3 with 3 defined
            // charges stays at 3.
            int nextX = Mathf.Min((buildingCharges.Charges + 1), buildingCharges.TemplateAsBuilding.charges.Length);
            buildingCharges.SetCharges(nextX, nextStart, true);

            // The request carries the values after SetCharges, with the start time as a Unix
            // millisecond timestamp.
            req.chargeBuilding = new ReqChargeBuilding {
                buildingId = buildingCharges.Entity.Id,
                newCharge = buildingCharges.Charges,
                startTime = DateUtils.DateTimeToUnixMSTimestamp(buildingCharges.ChargedTime)
            };

            Session.Instance.Context.InvalidateContext();
        }
    }
}
