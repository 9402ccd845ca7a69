/*
 * Queues the player's squad selections for the previous battle setup, and Execute puts the stored
 * array into the request.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	class UpdatePreviousBattleSetupCommand : WolfServiceCommand
    {
		private BattleSetupTO[] squadSelections;

		public static UpdatePreviousBattleSetupCommand CreateAndEnqueue(BattleSetupTO[] squadSelections)
		{
			UpdatePreviousBattleSetupCommand command = new UpdatePreviousBattleSetupCommand { squadSelections = squadSelections };
			Session.Instance.Network.Enqueue(command);
			return command;
		}

        protected override void Execute(WolfServiceReq req)
        {
            // The array reference is stored, not copied, so changes made to that array before
            // Execute runs appear in the request.
            req.updatePreviousBattleSetup = new ReqUpdatePreviousBattleSetup
            {
                squadSelections = squadSelections
            };
        }
    }
}
