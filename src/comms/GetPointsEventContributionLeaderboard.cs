/*
 * Requests the per-member contribution leaderboard for one alliance in one points event. Request
 * fills in both ids and sends the command at once. It unwraps the response so that onSuccess
 * receives only the leaderboard data, and it returns the command to the caller.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    class GetPointsEventContributionLeaderboard : WolfServiceCommand
    {
        private String allianceId;
        private String eventId;

        public GetPointsEventContributionLeaderboard() { }

        public static GetPointsEventContributionLeaderboard Request(String allianceId, String eventId, Action<LeaderboardDataTO> onSuccess, Action onOffline)
        {
            var request = new GetPointsEventContributionLeaderboard() { 
                allianceId = allianceId,
                eventId = eventId
            };
            request.Execute(
                delegate(WolfServiceResp resp) {
                    // Reads contributionLeaderboard directly, so this relies on the success
                    // response carrying that field.
                    onSuccess(resp.contributionLeaderboard.leaderboard);
                },
                onOffline
            );
            return request;
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.contributionLeaderboard = new ReqPointsEventContributionLeaderboard()
            {
                allianceId = allianceId,
                eventId = eventId
            };
        }
    }
}
