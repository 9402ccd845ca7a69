/*
 * Asks the service for alliance recommendations with an empty request body. The mocked path
 * answers with an empty recommendations response through HandleResponse.
 */
using com.torvinex.wolf.commands;

namespace comms {
	class GetAllianceRecommendationsCommand : WolfServiceCommand {
		
		public GetAllianceRecommendationsCommand() : base() {
		}

		protected override void Execute(WolfServiceReq req) {
			req.getAllianceRecommendations = new ReqGetAllianceRecommendations();
		}

		internal override void HandleMocked() {
			var resp = new WolfServiceResp();
			resp.getAllianceRecommendations = new RespGetAllianceRecommendations();

			HandleResponse(resp);
		}

	}

}
