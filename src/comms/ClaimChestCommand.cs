/*
 * Command whose Execute adds nothing to the request.
 */
using com.torvinex.wolf.commands;

namespace comms {
    class ClaimChestCommand : WolfServiceCommand {
        public ClaimChestCommand() {
        }

        protected override void Execute(WolfServiceReq req) {
        }
    }
}
