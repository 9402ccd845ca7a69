/*
 * Assigns a troop to a building, or clears the assignment when no troop is given. The change is
 * applied locally as soon as the request is built. HandleOffline applies it again so the building
 * keeps it while offline.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    public class AssignTroopToBuildingCommand : WolfServiceCommand
    {
        private TroopAssignableBuilding building;
        private TroopTemplate troop;

        public AssignTroopToBuildingCommand()
        {
        }

        /// <summary>
        /// Always returns true; the request is only queued here, so the result says nothing about
        /// the server outcome.
        /// </summary>
        public static bool Enqueue(TroopAssignableBuilding building, TroopTemplate troop = null)
        {
            var cmd = new AssignTroopToBuildingCommand();
            cmd.building = building;
            cmd.troop = troop;
            Session.Instance.Network.Enqueue(cmd);
            return true;
        }

		protected override void Execute(WolfServiceReq req)
		{
            // A null troop leaves troopId null and still reaches SetAssignedTroop(null) below.
            string troopId = null;
            if (troop != null)
            {
                troopId = troop.id;
            }

            req.assignTroopToBuilding = new ReqAssignTroopToBuilding()
            {
                buildingId = building.Entity.Id,
                troopId = troopId
            };
            req.type = ReqRepType.AssignTroopToBuilding;

            UserProfile profile = Session.Instance.Profile;
            if (profile != null)
            {
                PlayerTroops troops = profile.Troops;
                if (troops != null)
                {
                    troops.AssignTroopToBuilding(troop, building);
                }
            }
            // The building is updated even when there is no profile or troop list.
            building.SetAssignedTroop(troop);
		}

        internal override void HandleOffline()
        {
            base.HandleOffline();

            // to stop them going back when they are still offline.
            if (building != null)
            {
                building.SetAssignedTroop(troop);
            }
        }
    }
}
