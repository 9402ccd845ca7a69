/*
 * Claims a tutorial gift once. CreateAndEnqueue skips any gift whose id is already in the
 * profile's claimed list. Execute sends the claim, records the id and applies the gift's rewards
 * locally.
 */
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;
using UnityEngine;

namespace comms {
    class ClaimTutorialGiftCommand : WolfServiceCommand {
        private TutorialGift gift;

        public ClaimTutorialGiftCommand() {  
        }

        public static void CreateAndEnqueue(TutorialGift gift) {
            UserProfile profile = Session.Instance.Profile;
            if (ArrayUtils.Contains(profile.ClaimedTutorialGiftIds, gift.id)) {
                Logger.InfoCh("actions", "Already claimed gift '" + gift.id + "'");
                return;
            }

            ClaimTutorialGiftCommand command = new ClaimTutorialGiftCommand {
                gift = gift
            };
            
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req) {
            req.claimTutorialGift = new ReqClaimTutorialGift {
                tutorialGiftId = gift.id
            };
            
            UserProfile profile = Session.Instance.Profile;
            // Recording the id here makes a later CreateAndEnqueue for the same gift return early.
            ArrayUtils.AddToArray(ref profile.ClaimedTutorialGiftIds, gift.id);

            foreach (BaseReward reward in gift.rewards) {
                UserInventory inventory = profile.Inventory;
                UserRecords.RewardResults results = profile.Records.ApplyReward(reward, inventory);
                // A chest reward that ApplyReward did not apply is put into the inventory instead;
                // other unapplied rewards get no further handling.
                if (!results.applied && reward is ChestReward) {
                    inventory.add(reward);
                }
            }
        }
    }
}
