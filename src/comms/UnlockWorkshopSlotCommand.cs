/*
 * Unlocks a workshop upgrade slot and charges its cost. Apply does both and is shared by
 * HandleMocked and Execute. Execute also records in the request how many slots are non-null before
 * and after Apply.
 */
using System;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    class UnlockWorkshopSlotCommand : WolfServiceCommand {
        public UnlockWorkshopSlotCommand() {
        }

        public static void CreateAndEnqueue(int slotIndex) {
            Session.Instance.Network.Enqueue(new UnlockWorkshopSlotCommand() {slotIndex = slotIndex});
        }

        /// <summary>
        /// Mocked handling applies the unlock and the cost without building a request.
        /// </summary>
        internal override void HandleMocked() {
            Apply();
        }

        protected override void Execute(WolfServiceReq req) {
            var slots = Session.Instance.Profile.Troops.GetUpgradeSlots();
            req.unlockWorkshopSlot = new ReqUnlockWorkshopSlot { slotsBefore = slots.Count( slot => slot != null ) };
            Apply();
            // Counted on the same list that was fetched before Apply.
            req.unlockWorkshopSlot.slotsAfter = slots.Count( slot => slot != null );
        }

        private void Apply() {
            var profile = Session.Instance.Profile;
            var playerTroops = profile.Troops;
            playerTroops.ApplyUnlockSlot(slotIndex);

            var globals = Config.Globals;
            // The slot index also selects the cost, so unlocking slot 2 charges workshopSlots[2].
            var cost = globals.workshopSlots[slotIndex];
            profile.Resources.Spend(cost);
        }

        private int slotIndex;
    }
}
