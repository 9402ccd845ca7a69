/*
 * Queues a request that cancels the player's alliance membership; Execute only attaches an empty
 * cancel-membership request.
 */
using com.torvinex.wolf.commands;

namespace comms {
    public class CancelAllianceJoinCommand : WolfServiceCommand {
        public CancelAllianceJoinCommand() {
        }

        public static void Enqueue() {
            Session.Instance.Network.Enqueue(new CancelAllianceJoinCommand());
        }

        protected override void Execute(WolfServiceReq req) {
            req.cancelMembership = new ReqCancelMembership();
        }
    }
}
