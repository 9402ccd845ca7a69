/*
 * Describes one alliance: its identity, access type, progress counters, flag, timestamps,
 * messages, verification and faction. It is converted to and from raksha's field-numbered form.
 * ReadKey fills members by number and skips numbers 7, 14 and any unlisted one. Write leaves out
 * each field that equals its default, except perkIds and faction, which it sends on every call.
 * Because the initializers match the DefaultValue attributes, the omitted fields come back
 * unchanged on read.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model
{
    public class AllianceTO : ProtoItem
    {
        /// <summary>
        /// The members take 0, 1 and 2 in order, so Open is the zero value that Write leaves out.
        /// </summary>
        public enum AllianceType
        {
            Open,
            Closed,
            ByRequest
        }

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string name = string.Empty;

        [DefaultValue(AllianceType.Open)]
        public AllianceType type = AllianceType.Open;

        [DefaultValue(0)]
        public int nameId;

        /// <summary>
        /// Starts as an empty array and is written on every call with no null check.
        /// </summary>
        public string[] perkIds = new string[0];

        [DefaultValue(0)]
        public int level;

        [DefaultValue(0)]
        public int honor;

        [DefaultValue(0)]
        public int warsWon;

        [DefaultValue(0uL)]
        public ulong modifyTime;

        [DefaultValue(null)]
        public AllianceFlag flag;

        [DefaultValue(0)]
        public int league;

        [DefaultValue(0)]
        public int membersCount;

        [DefaultValue(0)]
        public int offenceReportCount;

        /// <summary>
        /// Only true is written. False is left out and reads back as false.
        /// </summary>
        [DefaultValue(false)]
        public bool whiteListed;

        [DefaultValue(0L)]
        public long creationTimestamp;

        [DefaultValue(0L)]
        public long lastRecruitmentTimestamp;

        [DefaultValue("")]
        public string motd = string.Empty;

        /// <summary>
        /// NotVerified is both the initializer and the default, so only other values are sent as
        /// field 20.
        /// </summary>
        [DefaultValue(VerificationType.NotVerified)]
        public VerificationType verification = VerificationType.NotVerified;

        [DefaultValue(0L)]
        public long motdTimestamp;

        [DefaultValue("")]
        public string moto = string.Empty;

        /// <summary>
        /// Has no DefaultValue attribute and is written even when empty.
        /// </summary>
        public string faction = string.Empty;

        [DefaultValue(0)]
        public int leagueProgress;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    id = (_input.ReadString ());
                    break;
                case 2:
                    name = (_input.ReadString ());
                    break;
                case 3:
                    // The uint is cast to AllianceType with no check, so a value above 2 is kept
                    // as an unnamed type.
                    type = (AllianceType)_input.ReadUint ();
                    break;
                case 4:
                    nameId = (_input.ReadInt ());
                    break;
                case 5:
                    perkIds = (_input.ReadStrings ());
                    break;
                case 6:
                    level = (_input.ReadInt ());
                    break;
                case 8:
                    honor = (_input.ReadInt ());
                    break;
                case 9:
                    warsWon = (_input.ReadInt ());
                    break;
                case 10:
                    modifyTime = (_input.ReadUlong ());
                    break;
                case 11:
                    flag = (AllianceFlag)_input.ReadObject (typeof(AllianceFlag));
                    break;
                case 12:
                    league = (_input.ReadInt ());
                    break;
                case 13:
                    membersCount = (_input.ReadInt ());
                    break;
                case 15:
                    offenceReportCount = (_input.ReadInt ());
                    break;
                case 16:
                    whiteListed = (_input.ReadBool ());
                    break;
                case 17:
                    creationTimestamp = (_input.ReadLong ());
                    break;
                case 18:
                    lastRecruitmentTimestamp = (_input.ReadLong ());
                    break;
                case 19:
                    motd = (_input.ReadString ());
                    break;
                case 20:
                    // Cast to VerificationType with no range check, the same as type.
                    verification = (VerificationType)_input.ReadUint ();
                    break;
                case 21:
                    motdTimestamp = (_input.ReadLong ());
                    break;
                case 22:
                    moto = (_input.ReadString ());
                    break;
                case 23:
                    faction = (_input.ReadString ());
                    break;
                case 24:
                    leagueProgress = (_input.ReadInt ());
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        /// <summary>
        /// Example: a new instance writes only field 5, which is the empty perk array, and field
        /// 23, which is the empty faction. All other members are empty, 0, false, null, Open or
        /// NotVerified and are left out.
        /// </summary>
        public override void Write (ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty (id))
                _output.Write (1u, id);
            if (!string.IsNullOrEmpty (name))
                _output.Write (2u, name);
            // Example: Closed is written as uint 1 and ByRequest as 2.
            if (type != AllianceType.Open)
                _output.Write (3u, (uint)type);
            if (nameId != 0)
                _output.Write (4u, nameId);
            _output.Write (5u, perkIds);
            if (level != 0)
                _output.Write (6u, level);
            if (honor != 0)
                _output.Write (8u, honor);
            if (warsWon != 0)
                _output.Write (9u, warsWon);
            if (modifyTime != 0uL)
                _output.Write (10u, modifyTime);
            if (flag != null)
                _output.Write (11u, flag);
            if (league != 0)
                _output.Write (12u, league);
            if (membersCount != 0)
                _output.Write (13u, membersCount);
            if (offenceReportCount != 0)
                _output.Write (15u, offenceReportCount);
            if (whiteListed)
                _output.Write (16u, whiteListed);
            if (creationTimestamp != 0L)
                _output.Write (17u, creationTimestamp);
            if (lastRecruitmentTimestamp != 0L)
                _output.Write (18u, lastRecruitmentTimestamp);
            if (!string.IsNullOrEmpty (motd))
                _output.Write (19u, motd);
            if (verification != VerificationType.NotVerified)
                _output.Write (20u, (uint)verification);
            if (motdTimestamp != 0L)
                _output.Write (21u, motdTimestamp);
            if (!string.IsNullOrEmpty (moto))
                _output.Write (22u, moto);
            _output.Write (23u, faction);
            if (leagueProgress != 0)
                _output.Write (24u, leagueProgress);
        }


        public AllianceTO ()
        {
        }
    }
}
