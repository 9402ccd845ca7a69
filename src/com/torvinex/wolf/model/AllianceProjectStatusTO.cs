/*
 * Holds one alliance project's template id, total donated, completion flag, per-player donations
 * and current perk ids, converted to and from raksha's field-numbered form. The donations are read
 * as nested AllianceProjectDonationTO objects.
 */
using raksha;

namespace com.torvinex.wolf.model
{
    public class AllianceProjectStatusTO : ProtoItem
    {
        public string projectTemplateId = string.Empty;

        public int totalDonated;

        /// <summary>
        /// Has no DefaultValue attribute and is written even when false, unlike the boolean in the
        /// donation type.
        /// </summary>
        public bool completed;

        public AllianceProjectDonationTO[] donations = new AllianceProjectDonationTO[0];

        public string[] currentPerkIds = new string[0];

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    projectTemplateId = _input.ReadString ();
                    break;
                case 2:
                    totalDonated = _input.ReadInt ();
                    break;
                case 3:
                    completed = _input.ReadBool ();
                    break;
                case 4:
                    donations = (AllianceProjectDonationTO[])_input.ReadObjects (typeof(AllianceProjectDonationTO));
                    break;
                case 5:
                    currentPerkIds = _input.ReadStrings ();
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, projectTemplateId);
            _output.Write (2u, totalDonated);
            // Written on every call, so both false and true appear in the output.
            _output.Write (3u, completed);
            if (donations != null)
                _output.Write (4u, donations);
            // Sent with no null check, unlike donations.
            _output.Write (5u, currentPerkIds);
        }


        public AllianceProjectStatusTO ()
        {
        }
    }
}
