/*
 * Changes a building's variant: Enqueue queues the command, and Execute fills the switch request
 * and sets the entity's variant name locally.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms {
    public class SwitchBuildingVariantCommand : WolfServiceCommand {
        private EntityBuilding building;
        private string variant;

        public SwitchBuildingVariantCommand() {
        }

        public static bool Enqueue(EntityBuilding building, string variant) {
            var cmd = new SwitchBuildingVariantCommand() {building=building, variant=variant};
            Session.Instance.Network.Enqueue(cmd);
            // Returns true in every case once the command is queued.
            return true;
        }

        protected override void Execute(WolfServiceReq req) {
            // With no building or no entity, the request gets no switch data and nothing changes
            // locally.
            if (building != null && building.Entity != null) {
                req.switchBuildingVariant = new ReqSwitchBuildingVariant {
                    buildingId = building.Entity.Id,
                    variantId = variant
                };

                req.type = ReqRepType.SwitchBuildingVariant;
                building.Entity.VariantName = variant;
            }
        }
    }
}
