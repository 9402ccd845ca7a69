using com.torvinex.wolf.commands;

namespace comms {
	/**
	 * Gets history of chat from server.
	**/
	class GetChatCommand : WolfServiceCommand {

		/// <summary>
		/// No mocked reply is defined here, so offline behaviour comes from the base command.
		/// </summary>
		public GetChatCommand() : base() { }

		protected override void Execute(WolfServiceReq req) {
			req.getChat = new ReqGetChat();
		}

	}

}
