/*
 * Confirms the player's faction, first swapping to the rival faction when the chosen faction
 * differs from the current one.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms {
    class ConfirmFactionCommand : WolfServiceCommand {
        private bool swap;

        public ConfirmFactionCommand() {        
        }

        public static ConfirmFactionCommand CreateAndEnqueue(FactionConfig faction) {
            // Returns null and queues nothing when there is no profile or the profile has no
            // faction.
            if (!Session.HasProfile) {
                return null;
            }

            UserProfile profile = Session.Instance.Profile;
            PlayerFaction playerFaction = profile.Faction;
            if (!playerFaction.HasFaction()) {
                Logger.Error(ErrorCodes.NoFaction, "Cannot confirm faction, user has no faction");
                return null;
            }

            // swap is true when the passed faction is not the current one.
            ConfirmFactionCommand command = new ConfirmFactionCommand {
                swap = playerFaction.Faction != faction
            };
            Session.Instance.Network.Enqueue(command);

            return command;
        }

        protected override void Execute(WolfServiceReq req) {
            req.confirmFaction = new ReqConfirmFaction {
                swap = swap
            };

            UserProfile profile = Session.Instance.Profile;

            // A swap sets the current faction's rival and replaces the troops with that faction's
            // seeded troops.
            if (swap) {
                PlayerFaction pf = profile.Faction;
                pf.SetFaction(pf.Faction.rivalFaction);
                profile.Troops.SetNewTroops(pf.Faction.seededTroops, true, 1);
            }

            // The confirmed switch is set whether or not a swap happened.
            profile.Info.SetSwitch("faction-confirmed", true, false);
        }
    }
}
