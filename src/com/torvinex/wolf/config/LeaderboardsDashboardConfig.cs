/*
 * Groups the per-leaderboard panel configs into one array, plus extensions. Unlike the types above
 * that use key 100, extensions here sit under key 1000.
 */
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class LeaderboardsDashboardConfig : RakshaItem
    {
        public LeaderboardDashboardConfig[] leaderboards = new LeaderboardDashboardConfig[] {};

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {};
        public LeaderboardsDashboardConfig() : base() {
        }
        public LeaderboardsDashboardConfig(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                // The decoded array replaces the default empty one; both arrays are written
                // whenever they are non-null, even when empty.
                leaderboards = (LeaderboardDashboardConfig[])_input.ReadObjects(typeof(LeaderboardDashboardConfig));
                break;
            case 1000:
                extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (leaderboards != null) {
                _output.Write(1, (ProtoItem[])leaderboards);
            }
            if (extensions != null) {
                _output.Write(1000, (ProtoItem[])extensions);
            }
        }
    }
}
