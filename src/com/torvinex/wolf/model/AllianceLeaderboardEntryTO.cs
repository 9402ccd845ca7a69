/*
 * Pairs a nested alliance with a leaderboard score in raksha's field-numbered form. ReadKey reads
 * the alliance as a nested object and the score as an int. Write sends the score on every call but
 * leaves the alliance out when it is null.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
    public class AllianceLeaderboardEntryTO : ProtoItem
    {
        [DefaultValue(null)]
        public AllianceTO alliance;

        public int score;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    alliance = (AllianceTO)_input.ReadObject (typeof(AllianceTO));
                    break;
                case 2:
                    score = _input.ReadInt ();
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            if (alliance != null)
                _output.Write (1u, alliance);
            // The score is written even when it is 0, unlike the alliance.
            _output.Write (2u, score);
        }


        public AllianceLeaderboardEntryTO ()
        {
        }
    }
}
