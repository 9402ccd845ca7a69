/*
 * Requests the leaderboard dashboard and provides the static generators that build fake
 * leaderboard pages for this command and for GetLeaderboardCommand. Each row's values come from
 * the shared seed, the row's absolute index and the board type, so rows differ by type and between
 * runs but stay the same for one index within a run. In mocked mode the dashboard gets one page
 * per configured leaderboard, each with Count rows starting from offset zero.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms {
    class GetLeaderboardDashboardCommand : WolfServiceCommand {
        /// <summary>
        /// Rows per dashboard page. Only the mocked response uses it, because Execute sends an
        /// empty request.
        /// </summary>
        public int Count = 3;

        public GetLeaderboardDashboardCommand() { }

        protected override void Execute(WolfServiceReq req) {
            var reqLeaderboardDashboard = new ReqLeaderboardDashboard();
            req.leaderboardDashboard = reqLeaderboardDashboard;
        }

        /// <summary>
        /// The low 16 bits of the file time, taken once when the class is initialized, giving a
        /// value from 0 to 65535.
        /// </summary>
        static int seed = (int)(DateTime.Now.ToFileTime() & 0xFFFF);
        public static LeaderboardDataTO CreateMockedData(LeaderboardType type, int Count, int Offset = 0) {
            var data = new LeaderboardDataTO();
            data.myPosition = 1234;
            data.type = type;
            // No rows are produced once Offset + Count reaches 100. For example, Offset 80 with
            // Count 20 returns an empty page.
            for (int i = 0; i < Count && Offset + Count < 100; i++) {
                var item = new PlayerLeaderBoardItemTO();
                int index = Offset + i;
                item.position = index + 1;
                // Score falls with the row's place in this page, not its absolute index: 1000000,
                // 500000 and 333333 for i = 0, 1 and 2.
                item.score = 1000000 / (i + 1);
                // s*s&1 is 1 exactly when s is odd, so the faction chosen below alternates between
                // the first two configs as s changes parity.
                int s = seed + index + (int)type;
                item.player = new PlayerTO {
                    alliance = new AllianceTO {
                        id = "alliance" + index,
                        name = "Alliance " + index,
                        flag = ConfigUtils.RandomAllianceFlag(s ^ (s >> 12)),
                        faction = Config.Shared.factionConfigs.ElementAtClamped(s*s&1).id
                    },
                    profile = new ProfileTO {
                        clide = "CLIDE" + index,
                        name = NameGen.MakeName(),
                        flag = ConfigUtils.RandomPersonalFlag(index),
                        faction = Config.Shared.factionConfigs.ElementAtClamped(s*s&1).id
                    }
                };

                ArrayUtils.AddToArray(ref data.items, item);
            }
            return data;
        }

        public static LeaderboardDataTO CreateMockedAllianceData(LeaderboardType type, int Count, int Offset = 0) {
            var data = new LeaderboardDataTO();
            data.myPosition = 1234;
            data.type = type;
            // Uses the same 100-row limit. Honor and wars won shrink as i grows, and level equals
            // i.
            for (int i = 0; i < Count && Offset + Count < 100; i++) {
                int index = Offset + i;
                int s = seed + index + (int)type;
                var alliance = new AllianceSearchTO {
                    alliance = new AllianceTO {
                        id = index.ToString(),
                        name = "Alliance " + index,
                        honor = 100000/(i+1),
                        level = i,
                        modifyTime = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
                        warsWon = 87654/(i+1),
                        flag = ConfigUtils.RandomAllianceFlag(s)
                    }
                };
                ArrayUtils.AddToArray(ref data.allianceItems, alliance);
            }
            return data;
        }

        internal override void HandleMocked() {
            var resp = new WolfServiceResp();
            resp.leaderboardDashboard = new RespLeaderboardDashboard();
            // Config order decides the order of the dashboard pages.
            foreach(var db in Config.Shared.leaderboardConfig.leaderboards) {
                switch (db.type) {
                    case LeaderboardType.AllianceRank:
                    case LeaderboardType.AllianceWarsWon:
                        ArrayUtils.AddToArray(ref resp.leaderboardDashboard.leaderboards, CreateMockedAllianceData(db.type, Count));
                        break;
                    default:
                        ArrayUtils.AddToArray(ref resp.leaderboardDashboard.leaderboards, CreateMockedData(db.type, Count));
                        break;
                }
            }

            HandleResponse(resp);
        }
    }



}
