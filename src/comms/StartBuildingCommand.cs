/*
 * Places a new building from a template at a tile, charges its costs, reports each cost to
 * analytics and fills a buy-building request for the server. CreateAndEnqueue stores the template
 * and position and queues the command. It then reads CreatedEntity, which Execute sets, to decide
 * whether to start a FinishBuildingWorkCommand sequence. Execute makes all local changes before it
 * fills req.buyBuilding, so the request carries the new entity's id and its work start time.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms {
    public class StartBuildingCommand : WolfServiceCommand {
        /// <summary>
        /// Set only by CreateAndEnqueue; Execute reads both to create the entity and to fill the
        /// request.
        /// </summary>
        private BuildingTemplate template;
        private TilePosition position;

        public StartBuildingCommand() {
        }

        /// <summary>
        /// Null until Execute creates the entity, and stays null when Execute finds no profile.
        /// </summary>
        public TileEntity CreatedEntity { get; private set; }

        public static StartBuildingCommand CreateAndEnqueue(BuildingTemplate template, TilePosition position) {
            var cmd = new StartBuildingCommand();
            cmd.template = template;
            cmd.position = position;

            Session.Instance.Network.Enqueue(cmd);

            // Create command to automatically finish the building after some seconds
            var building = cmd.CreatedEntity;
            // CreatedEntity is set inside Execute, which ran as the command was queued. If the
            // profile was null, it is null and no auto-finish sequence starts.
            if (building != null && building.Building.CanFinishWork()) {
                var finishBuildingWorkCommand = new FinishBuildingWorkCommand(building.Building);
                finishBuildingWorkCommand.StartSequence();
            }

            return cmd;
        }

        protected override void Execute(WolfServiceReq req) {
            var profile = Session.Instance.Profile;
            if (profile != null) {
                var world = profile.World;
                // The building goes to the owner at index 0, and the factory generates the id that
                // is later sent as buildingId.
                var entity = world.Factory.Add(template, world.Owners.GetOwner(0), world.Factory.GenerateId(), position.x, position.y, 0);
                this.CreatedEntity = entity;
                entity.Building.StartBuilding(); // Reassure the client side building is started as well at this point.
                profile.Resources.Spend(template.costs);

                // Analytics is sent at building start rather than complete, as this is now, in the context of IAP, a payment event.
                for (int i = 0; i < template.costs.Length; i++) {
                    Resource resource = template.costs[i];
                    if (resource != null) {
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("ig_item", template.id);
                        // Only the first cost entry reports quantity 1: i=0 gives max(1,0)=1, i=1
                        // gives 0, and i=2 gives max(-1,0)=0, so a building paid in several
                        // currencies is counted once.
                        dictionary.Add("ig_item_quantity", Mathf.Max(1 - i, 0).ToString());
                        dictionary.Add("ig_currency_type_spend", resource.type.ToString());
                        dictionary.Add("ig_currency_quantity_spend", resource.amount.ToString());
                        dictionary.Add("ig_item_group", "building");
                        Dictionary<string, string> eventData = dictionary;
                        // The transaction id is added only when Session holds a non-empty one.
                        if (!string.IsNullOrEmpty(Session.TransactionTrackingId)) {
                            eventData["transaction_id"] = Session.TransactionTrackingId;
                        }
                        Analytics.TrackEvent("ig.buy", eventData);
                    }
                }

                // WorkStartTime is read after StartBuilding above, so the server gets the time at
                // which the local building began.
                req.buyBuilding = new ReqBuyBuilding {
                    buildingId = entity.Id,
                    x = position.x,
                    y = position.y,
                    startTime = DateUtils.DateTimeToUnixMSTimestamp(entity.Building.WorkStartTime),
                    targetTemplateId = template.id
                };

                // The template costs are appended to the request after it is built, matching what
                // Spend charged above.
                ArrayUtils.AddToArray(ref req.buyBuilding.costs, template.costs);

                WorldEditor editor = world.Editor;
                // With no editor, the building is placed without entering edit mode or being
                // selected.
                if (editor != null) {
                    editor.StartEditMode(entity);
                    editor.Select(entity);
                }

                Session.Instance.Reminders.Invalidate();
            }
            else {
                Logger.WarnCh( "comms", "Executed StartUpgradeBuildingCommand but owner's profile is null." );
            }
        }
    }
}
