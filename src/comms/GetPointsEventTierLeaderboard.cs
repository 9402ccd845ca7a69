/*
 * Requests one page of the tiered alliance leaderboard for a points event, optionally including
 * the player's own alliance position. Public fields set before execution are copied into the
 * request. The mocked path builds three fixed tiers plus the player's entry and passes them
 * through HandleResponse.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    class GetPointsEventTierLeaderboard : WolfServiceCommand
    {
        public int Offset;
        public int Count = 20;
        public bool MyPosition = false;
        /// <summary>
        /// Write-only from outside the class; only Execute reads it back.
        /// </summary>
        public string EventId { private get; set; }    
        
        public GetPointsEventTierLeaderboard() { }

        protected override void Execute(WolfServiceReq req)
        {
            var reqLeaderboard = new ReqAlliancePointsEventLeaderboard();
            reqLeaderboard.eventId = EventId;
            reqLeaderboard.offset = Offset;
            reqLeaderboard.returnMyPosition = MyPosition;
            // A Count of zero or less leaves the request's count unset.
            if (Count > 0) {
                reqLeaderboard.count = Count;
            }

            req.alliancePointsEventLeaderboard = reqLeaderboard;
        }
        
        internal override void HandleMocked()
        {
            var resp = new WolfServiceResp();
            var respBody = CreateMockedAllianceData();
            resp.alliancePointsEventLeaderboard = respBody;
            
            HandleResponse(resp);
        }

        /// <summary>
        /// Tiers numbered 1, 2 and -1 each get five entries. The player entry claims tier 2, rank
        /// 30, and is built from a one-entry set named "My Alliance".
        /// </summary>
        RespAlliancePointsEventLeaderboard CreateMockedAllianceData()
        {
            int mockCount = 5;
            var tier = new AllianceLeaderboardTierTO
            {
                tierNumber = 1,
                alliances = CreateMockAlliance(mockCount, "First Set")
            };
            var tier2 = new AllianceLeaderboardTierTO
            {
                tierNumber = 2,
                alliances = CreateMockAlliance(mockCount, "Second Set")
                
            };
            var tier3 = new AllianceLeaderboardTierTO
            {
                tierNumber = -1, // Unranked tier
                alliances = CreateMockAlliance(mockCount, "No Rank Set")
            };
            
            
            var tiers = new AllianceLeaderboardTierTO[]{tier, tier2, tier3};
            
            var playersRank = new MyAllianceLeaderboardEntryTO {
                entry = CreateMockAlliance(1, "My Alliance")[0],
                tierNumber = 2,
                rank = 30
            };

            return new RespAlliancePointsEventLeaderboard
            {
                tiers = tiers,
                playerEntry = playersRank
			};
        }

        /// <summary>
        /// Entry i is named name + (Offset + i), so with Offset 0 the first set runs from First
        /// Set0 to First Set4. Honor, level and wars won depend only on i. Score is i * 5 + 1,
        /// giving 1, 6, 11, 16 and 21 for five entries. Every entry uses the same flag argument.
        /// </summary>
        AllianceLeaderboardEntryTO[] CreateMockAlliance(int mockCount, String name)
        {
            AllianceLeaderboardEntryTO[] alliances = new AllianceLeaderboardEntryTO[mockCount];
            for (int i = 0; i < mockCount; i++)
            {
                // Offset shifts only the names and ids, not the numeric values.
                int index = Offset + i;
                AllianceLeaderboardEntryTO entryTo = new AllianceLeaderboardEntryTO { 
                    alliance = new AllianceTO 
                    {
                        id = name + index,
                        name = name + index,
                        honor = 100000/(i+1),
                        level = i,
                        modifyTime = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
                        warsWon = 87654/(i+1),
                        flag = ConfigUtils.RandomAllianceFlag(1)
					},
                    score = (i * 5) + 1
                };

                alliances[i] = entryTo;
            }

            return alliances;
        }
    }
}
