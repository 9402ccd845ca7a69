/*
 * Queues the player's faction choice. Execute sends the faction id and, when the request is built,
 * sets the faction and its seeded troops on the local profile. CreateAndEnqueue returns the queued
 * command and does not request a flush.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms
{
    class SelectFactionCommand : WolfServiceCommand
    {
        public FactionConfig faction;

        public SelectFactionCommand() : base()
        {
        }

        public static SelectFactionCommand CreateAndEnqueue(FactionConfig faction)
        {
            SelectFactionCommand command = new SelectFactionCommand();
            command.faction = faction;
            Session.Instance.Network.Enqueue(command);
            return command;
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.selectFaction = new ReqSelectFaction();
            // The faction must be set before the command runs, because its id is read here without
            // a null check.
            req.selectFaction.faction = faction.id;

            UserProfile profile = Session.Instance.Profile;
            profile.Faction.SetFaction(faction);
            // The faction's seeded troops are given to the profile along with the faction itself.
            profile.Troops.SetNewTroops(faction.seededTroops, true, 1);
        }
    }
}
