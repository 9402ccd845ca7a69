/*
 * Records one alliance membership request or event: who it is about, which alliance, a status and
 * optional text, role and flag data. It is converted to and from raksha's field-numbered form.
 * ReadKey fills members by number and skips numbers 2, 8 and any unlisted one. Write sends id,
 * clide, playerName and status on every call, and each other field only when it is set.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;


namespace com.torvinex.wolf.model
{
    public class AllianceMembershipRequestTO : ProtoItem
    {
        /// <summary>
        /// Unknown to Joined run from 0 to 3. Declined is fixed at 5, so Cancelled to RoleChanged
        /// are 6 to 11 and no member has the value 4. A wire value of 4 therefore casts to an
        /// unnamed status.
        /// </summary>
        public enum AllianceMembershipStatus
        {
            Unknown,
            Requested,
            Approved,
            Joined,
            Declined = 5,
            Cancelled,
            Left,
            Invited,
            RejectedAsFull,
            Kicked,
            RoleChanged
        }

        public string id = string.Empty;

        /// <summary>
        /// 0 means no timestamp. Write leaves it out, and a reader keeps the 0 from the field's
        /// default.
        /// </summary>
        [DefaultValue(0L)]
        public long timestamp;

        public string clide = string.Empty;

        public string playerName = string.Empty;

        /// <summary>
        /// Unknown is the initializer but has no DefaultValue attribute, and Write sends the status
        /// even when it is Unknown.
        /// </summary>
        public AllianceMembershipStatus status = AllianceMembershipStatus.Unknown;

        [DefaultValue("")]
        public string comment = string.Empty;

        [DefaultValue("")]
        public string alliancePlayerName = string.Empty;

        [DefaultValue("")]
        public string role = string.Empty;

        [DefaultValue("")]
        public string allianceId = string.Empty;

        [DefaultValue("")]
        public string allianceName = string.Empty;

        [DefaultValue("")]
        public string alliancePlayerRole = string.Empty;

        [DefaultValue("")]
        public string previousRole = string.Empty;

        [DefaultValue(null)]
        public PersonalFlag playerFlag;

        [DefaultValue(null)]
        public AllianceFlag allianceFlag;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    id = _input.ReadString ();
                    break;
                case 3:
                    timestamp = _input.ReadLong ();
                    break;
                case 4:
                    clide = _input.ReadString ();
                    break;
                case 5:
                    playerName = _input.ReadString ();
                    break;
                case 6:
                    // The uint is cast to the nested enum with no check. Example: wire value 5
                    // becomes Declined, and 12 is kept as an unnamed value.
                    status = (AllianceMembershipStatus)_input.ReadUint ();
                    break;
                case 7:
                    comment = _input.ReadString ();
                    break;
                case 9:
                    alliancePlayerName = _input.ReadString ();
                    break;
                case 10:
                    role = _input.ReadString ();
                    break;
                case 11:
                    allianceId = _input.ReadString ();
                    break;
                case 12:
                    allianceName = _input.ReadString ();
                    break;
                case 13:
                    alliancePlayerRole = _input.ReadString ();
                    break;
                case 14:
                    previousRole = _input.ReadString ();
                    break;
                case 15:
                    playerFlag = (PersonalFlag)_input.ReadObject (typeof(PersonalFlag));
                    break;
                case 16:
                    allianceFlag = (AllianceFlag)_input.ReadObject (typeof(AllianceFlag));
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        /// <summary>
        /// Example: a request with only id, clide, playerName and status Approved set writes fields
        /// 1, 4, 5 and 6, with 6 carrying 2. Every other field is empty, 0 or null and is left out.
        /// </summary>
        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, id);
            if (timestamp != 0L)
                _output.Write (3u, timestamp);
            _output.Write (4u, clide);
            _output.Write (5u, playerName);
            // Written as a uint even at Unknown (0), so this field is present in every output.
            _output.Write (6u, (uint)status);
            if (!string.IsNullOrEmpty (comment))
                _output.Write (7u, comment);
            if (!string.IsNullOrEmpty (alliancePlayerName))
                _output.Write (9u, alliancePlayerName);
            if (!string.IsNullOrEmpty (role))
                _output.Write (10u, role);
            if (!string.IsNullOrEmpty (allianceId))
                _output.Write (11u, allianceId);
            if (!string.IsNullOrEmpty (allianceName))
                _output.Write (12u, allianceName);
            if (!string.IsNullOrEmpty (alliancePlayerRole))
                _output.Write (13u, alliancePlayerRole);
            // Like the other role strings, this is sent only when it is non-empty, so empty and
            // null both read back as empty.
            if (!string.IsNullOrEmpty (previousRole))
                _output.Write (14u, previousRole);
            if (playerFlag != null)
                _output.Write (15u, playerFlag);
            if (allianceFlag != null)
                _output.Write (16u, allianceFlag);
        }


        public AllianceMembershipRequestTO ()
        {
        }
    }
}
