/*
 * Queues a single village edit request that carries a batch of building moves, to be sent through
 * the session's network queue rather than as an immediate call.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	public class EditVillageCommand : WolfServiceCommand
	{
		private ReqEditVillage editVillageRequest;

		public static void CreateAndEnqueue( List<MoveBuildingTO> moveBuildings )
		{
			var command = new EditVillageCommand();
			command.editVillageRequest = new ReqEditVillage();
			// The request object is built up front and is only attached to the outgoing request in
			// Execute.
			ArrayUtils.AddToArray( ref command.editVillageRequest.moveBuildings, moveBuildings );

			Session.Instance.Network.Enqueue( command );
		}

		protected override void Execute( WolfServiceReq req )
		{
			req.editVillage = editVillageRequest;
		}
		
	}
}
