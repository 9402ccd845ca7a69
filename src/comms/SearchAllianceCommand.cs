/*
 * Searches alliances by a term, optionally limited to a faction, and passes the reply to the
 * caller's callbacks. Request runs the command straight away through the base Execute with the
 * response and offline callbacks, instead of queueing it. HandleMocked builds a fake reply of 30
 * alliances and hands it to HandleResponse.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    public class SearchAllianceCommand : WolfServiceCommand
    {
        private string searchTerm;
        private com.torvinex.wolf.config.FactionConfig faction;

        public SearchAllianceCommand() : base()
        {
        }

        public static void Request(string searchTerm, System.Action<WolfServiceResp> onResponse, System.Action onOffline, com.torvinex.wolf.config.FactionConfig faction)
        {
            SearchAllianceCommand command = new SearchAllianceCommand();
            command.searchTerm = searchTerm;
            command.faction = faction;
            command.Execute(onResponse, onOffline);
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.findAlliance = new ReqFindAlliance();
            req.findAlliance.searchTerm = searchTerm;
            // The faction id is set only when a faction was given, and it is left unset otherwise.
            if (faction != null)
            {
                req.findAlliance.factionId = faction.id;
            }
        }

        internal override void HandleMocked()
        {
            WolfServiceResp resp = new WolfServiceResp();
            resp.findAlliance = new RespFindAlliance();

            // The mock names alliances after the search term. For the term "ab", ids run from "0"
            // to "29", names from "ab0" to "ab29", and level equals i. Honour is the integer
            // 100000/(i+1), so it is 100000 for i=0, 50000 for i=1 and 3333 for i=29.
            for (int i = 0; i < 30; i++)
            {
                AllianceSearchTO searchResult = new AllianceSearchTO()
                {
                    alliance = new AllianceTO()
                {
                    id = i.ToString(),
                    name = searchTerm + i.ToString(),
                    honor = 100000/(i+1),
                    level = i
                }
            };
                ArrayUtils.AddToArray<AllianceSearchTO>(ref resp.findAlliance.allianceSearch, searchResult);
            }
            HandleResponse(resp);
        }
    }
}
