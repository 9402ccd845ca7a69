/*
 * Requests one page of a leaderboard, selected by Type, starting at Offset and sized by Count. In
 * mocked mode it builds the page with GetLeaderboardDashboardCommand's generators, using the
 * alliance generator for alliance-ranked types.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms {
    class GetLeaderboardCommand : WolfServiceCommand {
        public LeaderboardType Type;
        public int Offset;
        public int Count = 20;

        public GetLeaderboardCommand() { }

        protected override void Execute(WolfServiceReq req) {
            var reqLeaderboard = new ReqLeaderboard();
            reqLeaderboard.type = Type;
            reqLeaderboard.offset = Offset;
            // A Count of zero or less leaves count unset on the request.
            if (Count > 0) {
                reqLeaderboard.count = Count;
            }
            req.leaderboard = reqLeaderboard;
        }

        internal override void HandleMocked() {
            var resp = new WolfServiceResp();
            resp.leaderboard = new RespLeaderboard();

            // Alliance boards fill the alliance list, and every other type fills player items.
            switch (Type) {
                case LeaderboardType.AllianceRank:
                case LeaderboardType.AllianceWarsWon:
                    resp.leaderboard.leaderboard = GetLeaderboardDashboardCommand.CreateMockedAllianceData(Type, Count, Offset);
                    break;
                default:
                    resp.leaderboard.leaderboard = GetLeaderboardDashboardCommand.CreateMockedData(Type, Count, Offset);
                    break;
            }

            HandleResponse(resp);

        }
    }
}
