/*
 * Starts moving a troop to its next level in a workshop upgrade slot. CreateAndEnqueue looks up
 * the next level on the troop's upgrade path, refuses when there is none or when the slot already
 * holds a troop, and otherwise queues the command. Execute charges the target level's costs and
 * writes one server-time start into both the request and the local troop state. It then sends one
 * analytics event per non-null cost.
 */
using System;
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public class StartUpgradeTroopStageCommand : WolfServiceCommand {
        private TroopTemplate sourceTroopTemplate;
        private TroopTemplate targetTroopTemplate;
        private int slotIndex;

        public StartUpgradeTroopStageCommand() {
        }

        public static void CreateAndEnqueue(TroopTemplate sourceTroopTemplate, int slotIndex) {
            // Looks up level + 1 on the same path; a null result means there is no next level, and
            // nothing is queued.
            TroopTemplate targetTroopTemplate = TroopUtils.GetTroopLevel( sourceTroopTemplate.troopUpgradePath, sourceTroopTemplate.level + 1 );
            if (targetTroopTemplate == null) {
                return;
            }

            UserProfile profile = Session.Instance.Profile;
            List<WorkshopSlotTO> upgradeSlots = profile.Troops.GetUpgradeSlots();
            // slotIndex must be a valid index into the upgrade slot list; a null slot counts as
            // free, and a slot with a troop id counts as busy.
            WorkshopSlotTO freeSlot = upgradeSlots[slotIndex];
            if (freeSlot != null && !string.IsNullOrEmpty(freeSlot.troopId)) {
                Logger.Warn("Slot " + slotIndex + "(" + freeSlot + ") cannot upgrade: " + sourceTroopTemplate);
                return;
            }

            WolfNetwork network = Session.Instance.Network;
            StartUpgradeTroopStageCommand item = new StartUpgradeTroopStageCommand {
                sourceTroopTemplate = sourceTroopTemplate,
                targetTroopTemplate = targetTroopTemplate,
                slotIndex = slotIndex
            };
            network.Enqueue(item);
        }

        protected override void Execute(WolfServiceReq req) {
            Session.Instance.Quests.PreStateChange();
            UserProfile profile = Session.Instance.Profile;
            // The costs charged are those of the target level, not the current one.
            profile.Resources.Spend(targetTroopTemplate.costs);
            // One timestamp feeds both the request and ApplyStartUpgradeTroopStage, so the local
            // state and the server get the same start.
            DateTime startTime = ServerTime.Instance.GetCurrentTime();
            req.upgradeTroopStage = new ReqUpgradeTroopStage {
                startTime = DateUtils.DateTimeToUnixMSTimestamp(startTime),
                slotIndex = this.slotIndex,
                troopId = this.sourceTroopTemplate.id
            };
            profile.Troops.ApplyStartUpgradeTroopStage(slotIndex, sourceTroopTemplate, targetTroopTemplate, startTime);
            Session.Instance.Reminders.Invalidate();

            // ANALYTICS
            foreach (Resource cost in targetTroopTemplate.costs) {
                if (cost != null) {
                    Dictionary<string, string> eventData;
                    eventData = new Dictionary<string, string>();
                    eventData.Add("ig_item", targetTroopTemplate.id);
                    // Concatenating with string.Empty turns the type and the amount into text.
                    eventData.Add("ig_currency_type_spend", string.Empty + cost.type);
                    eventData.Add("ig_currency_quantity_spend", string.Empty + cost.amount);
                    eventData.Add("ig_item_group", "troop|upgrade");
                    Analytics.TrackEvent("ig.buy", eventData);
                }
            }
        }
    }
}
