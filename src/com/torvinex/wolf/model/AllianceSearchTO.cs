/*
 * Ties a nested alliance to a search result position and score, converted to and from raksha's
 * field-numbered form. Its field numbers start at 7.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
    public class AllianceSearchTO : ProtoItem
    {
        [DefaultValue(null)]
        public AllianceTO alliance;

        [DefaultValue(0)]
        public int position;

        [DefaultValue(0)]
        public int score;

        /// <summary>
        /// Only numbers 7 to 9 are handled. Numbers 1 to 6 and any others are skipped.
        /// </summary>
        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 7:
                    alliance = (AllianceTO)_input.ReadObject (typeof(AllianceTO));
                    break;
                case 8:
                    position = _input.ReadInt ();
                    break;
                case 9:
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
                _output.Write (7u, alliance);
            // A position or score of 0 is left out and reads back as 0 from the field's default.
            if (position != 0)
                _output.Write (8u, position);
            if (score != 0)
                _output.Write (9u, score);
        }


        public AllianceSearchTO ()
        {
        }
    }
}
