/*
 * Groups the alliance entries of one leaderboard tier under a tier number, converted to and from
 * raksha's field-numbered form. The entries are read as nested AllianceLeaderboardEntryTO objects.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
    public class AllianceLeaderboardTierTO : ProtoItem
    {
        /// <summary>
        /// -1 is both the initializer and the default, so Write leaves it out and a reader gets -1
        /// back. Tier 0 differs from -1, so it is sent.
        /// </summary>
        [DefaultValue(-1)]
        public int tierNumber = -1;

        public AllianceLeaderboardEntryTO[] alliances = new AllianceLeaderboardEntryTO[0];

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    tierNumber = _input.ReadInt ();
                    break;
                case 2:
                    alliances = (AllianceLeaderboardEntryTO[])_input.ReadObjects (typeof(AllianceLeaderboardEntryTO));
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            if (tierNumber != -1)
                _output.Write (1u, tierNumber);
            // Sends the array whenever it is non-null, including the empty array the field starts
            // with.
            if (alliances != null)
                _output.Write (2u, alliances);
        }


        public AllianceLeaderboardTierTO ()
        {
        }
    }
}
