/*
 * Hands the alliance creator role from one member to another. CreateAndEnqueue stores both members
 * and queues the command on the session network. Execute later fills the request with the new
 * holder's Clide and swaps the two roles locally before any reply arrives. HandleResponse records
 * an analytics event on success and shows a refusal dialog otherwise.
 */
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.commands;

namespace comms
{
    public class AbdicateAllianceRoleCommand : WolfServiceCommand
    {
        private AllianceMember newKing;
        private AllianceMember oldKing;

        public AbdicateAllianceRoleCommand() 
        { 
        }

        /// <summary>
        /// Neither member is checked here; Execute dereferences both and HandleResponse
        /// dereferences the new one, so callers must pass real members.
        /// </summary>
        public static void CreateAndEnqueue(AllianceMember kingNew, AllianceMember kingOld)
        {
            var command = new AbdicateAllianceRoleCommand();

            command.newKing = kingNew;
            command.oldKing = kingOld;
            
            Session.Instance.Network.Enqueue(command);
        }

		/// <summary>
		/// The roles are swapped while the request is built, so the client shows the new roles
		/// before the server has answered.
		/// </summary>
		protected override void Execute(WolfServiceReq req)
		{
            // payload
            req.abdicate = new ReqAbdicate()
            {
                newKingClide = newKing.Clide,

            };

            // local change for now
            newKing.Role = AllianceUtils.GetCreatorRole();
            newKing.OnChanged();

            oldKing.Role = AllianceUtils.GetDefaultRole();
            oldKing.OnChanged();
		}

        internal override void HandleResponse(WolfServiceResp resp)
        {
            // A response with no abdicate part skips both branches and goes straight to the base
            // handling.
            if (resp.abdicate != null)
            {
                // Any status other than OkAbdicateStatus counts as a refusal.
                if (resp.abdicate.status == AbdicateStatus.OkAbdicateStatus)
                {
                    // analytics track
                    var analyticsParameters = new System.Collections.Generic.Dictionary<string, string>();
                    analyticsParameters["target_clide"] = newKing.Clide;
                    analyticsParameters["target_new_role"] = AllianceUtils.GetCreatorRole().id;
                    Analytics.TrackEvent("alliance.role.update", analyticsParameters);
                }
                else
                {
                    var dialogData = new BasicDialog.DialogData("title-headline-2");
                    dialogData.Title = Lang.Tran("alliance-changerole-notallowed-title", "Role Change");
                    dialogData.Headline = Lang.Tran("alliance-changerole-notallowed-healine", "Sorry!");
                    dialogData.Body = Lang.Tran("alliance-changerole-notallowed", "You are not allowed to make this change.");

                    BasicDialog.Show(dialogData);
                }
            }
            
            // Base handling runs in every case, after the success or refusal branch.
            base.HandleResponse(resp);
        }
    }
}
