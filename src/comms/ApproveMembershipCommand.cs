/*
 * Answers a pending alliance membership request. Approve and Decline each build a command for one
 * Clide, set the approval flag, add a message for a decline, and queue it. Execute then copies
 * these fields into the request payload.
 */
using com.torvinex.wolf.commands;

namespace comms
{
    public class ApproveMembershipCommand : WolfServiceCommand
    {
        private bool approved;
        private string clide;
        private string message;

        public ApproveMembershipCommand() 
        { 
        }

        public static void Approve(string clide)
        {
            var command = new ApproveMembershipCommand();
            command.clide = clide;
            command.approved = true;
            Session.Instance.Network.Enqueue(command);
        }

        /// <summary>
        /// Approve leaves message null, so only declines send a comment.
        /// </summary>
        public static void Decline(string clide, string message)
        {
            var command = new ApproveMembershipCommand();
            command.clide = clide;
            command.approved = false;
            command.message = message;
            Session.Instance.Network.Enqueue(command);
        }

		protected override void Execute(WolfServiceReq req)
		{
            // payload
            req.approveMembership = new ReqApproveMembership()
            {
                clide = clide,
                approved = approved,
                comment = message
            };
		}
    }
}
