/*
 * Records one player's donation state for an alliance project: the amount, the times, a cooldown
 * flag and an optional project id and player name. It is converted to and from raksha's
 * field-numbered form. Write sends clide and donated on every call and the other fields only when
 * they are non-default.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
    public class AllianceProjectDonationTO : ProtoItem
    {
        public string clide = string.Empty;

        /// <summary>
        /// Sent even when it is 0, so a zero donation is explicit in the output.
        /// </summary>
        public int donated;

        [DefaultValue(0L)]
        public long lastDonationTimestamp;

        [DefaultValue(0L)]
        public long cooldownTimestamp;

        [DefaultValue("")]
        public string projectTemplateId = string.Empty;

        /// <summary>
        /// Nothing here derives inCooldown from cooldownTimestamp. Each is set only from its own
        /// field number.
        /// </summary>
        [DefaultValue(false)]
        public bool inCooldown;

        [DefaultValue("")]
        public string playerName = string.Empty;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    clide = _input.ReadString ();
                    break;
                case 2:
                    donated = _input.ReadInt ();
                    break;
                case 3:
                    lastDonationTimestamp = _input.ReadLong ();
                    break;
                case 4:
                    cooldownTimestamp = _input.ReadLong ();
                    break;
                case 5:
                    projectTemplateId = _input.ReadString ();
                    break;
                case 6:
                    inCooldown = _input.ReadBool ();
                    break;
                case 7:
                    playerName = _input.ReadString ();
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        /// <summary>
        /// Example: clide set, donated 0, inCooldown false and everything else at its default
        /// writes only fields 1 and 2.
        /// </summary>
        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, clide);
            _output.Write (2u, donated);
            if (lastDonationTimestamp != 0L)
                _output.Write (3u, lastDonationTimestamp);
            if (cooldownTimestamp != 0L)
                _output.Write (4u, cooldownTimestamp);
            if (!string.IsNullOrEmpty (projectTemplateId))
                _output.Write (5u, projectTemplateId);
            // Only true is written. False is left out and reads back as false from the field's
            // default.
            if (inCooldown)
                _output.Write (6u, inCooldown);
            if (!string.IsNullOrEmpty (playerName))
                _output.Write (7u, playerName);
        }


        public AllianceProjectDonationTO ()
        {
        }
    }
}
