/*
 * Starts a kingdom league contest through the shared contest flow. The static StartCoroutine sets
 * the template and runs StartContestCoroutine on the Session, Execute sends the template id, and
 * the response's startKingdomLeague field supplies the status and the contest.
 */
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public class StartKingdomLeagueCommand : StartContestCommand {
        public StartKingdomLeagueCommand() {
        }

        protected override void Execute(WolfServiceReq req) {
            req.startKingdomLeague = new ReqStartKingdomLeague {
                contestTemplateId = this.contest.id
            };
        }

        /// <summary>
        /// new hides the inherited StartCoroutine, so this flow runs only when the method is called
        /// through this class.
        /// </summary>
        public static new Coroutine StartCoroutine(ContestTemplate contest) {
            var command = new StartKingdomLeagueCommand();
            command.contest = contest;
            return Session.Instance.StartCoroutine(command.StartContestCoroutine());
        }

        protected override StartStatus getStatus(WolfServiceResp resp) {
            return resp.startKingdomLeague.status;
        }

        protected override ContestTO getContest(WolfServiceResp resp) {
            return resp.startKingdomLeague.contest;
        }
    }
}
