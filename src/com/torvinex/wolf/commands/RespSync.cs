/*
 * Bundles the state returned in a sync reply: the player, configs for game, language and news,
 * notification and battle lists, contests, an active attack, shield and server times, a skill
 * factor and points-event data, each under its own key from 1 to 15. ReadKey stores whichever
 * field a key names, decoding nested items with ReadObject or ReadObjects and scalars with the
 * matching reader, and passes unknown keys to _input.Skip(). Write emits the same keys in
 * ascending order and leaves out null references and zero scalars, so a reader keeps its defaults
 * for those fields.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.newsconfig;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespSync: ProtoItem
    {
        #region Properties

        [DefaultValue(null)]
        public PlayerTO player;

        [DefaultValue(null)]
        public GameConfig gameConfig;

        /// <summary>
        /// The array fields start as empty arrays, not null, so a fresh instance can be iterated
        /// without a null check. A key missing from the input leaves the empty array in place.
        /// </summary>
        public AllianceMembershipRequestTO[] recentMembershipNotifications = new AllianceMembershipRequestTO[0];

        /// <summary>
        /// Historic and missed notifications share the NotificationTO type but travel under
        /// separate keys, 4 and 5.
        /// </summary>
        public NotificationTO[] historicNotifications = new NotificationTO[0];

        public NotificationTO[] missedNotifications = new NotificationTO[0];

        public BattleResultTO[] attackLog = new BattleResultTO[0];

        public ContestTO[] contest = new ContestTO[0];

        [DefaultValue(null)]
        public LangConfig langConfig;

        [DefaultValue(null)]
        public NewsConfig newsConfig;

        [DefaultValue(null)]
        public PlayerToAttackTO activeAttack;

        /// <summary>
        /// Zero means no value here. Write leaves shieldExpiry and serverTime out when they are 0,
        /// and ReadKey only sets them when their key appears.
        /// </summary>
        [DefaultValue(0L)]
        public long shieldExpiry;

        [DefaultValue(0L)]
        public long serverTime;

        /// <summary>
        /// As with the longs, 0.0f is the unset state, and -0.0f compares equal to it, so it is
        /// also left out of the output.
        /// </summary>
        [DefaultValue(0.0f)]
        public float skillFactor;

        public PointsEventParticipationTO[] pointsEventParticipations = new PointsEventParticipationTO[0];

        public PointsEventRewardRecord[] eventRewardRecord = new PointsEventRewardRecord[0];
        #endregion

        #region Constructors

        public RespSync()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                // If ReadKey is called twice for one key, the second value replaces the first.
                // Arrays are reassigned, not appended to.
                case 1:
                    player = (PlayerTO) _input.ReadObject(typeof(PlayerTO));
                    break;
                case 2:
                    gameConfig = (GameConfig) _input.ReadObject(typeof(GameConfig));
                    break;
                case 3:
                    // Each array case pairs the element type given to ReadObjects with the
                    // matching array cast, so both must change together.
                    recentMembershipNotifications = (AllianceMembershipRequestTO[]) _input.ReadObjects(typeof(AllianceMembershipRequestTO));
                    break;
                case 4:
                    historicNotifications = (NotificationTO[]) _input.ReadObjects(typeof(NotificationTO));
                    break;
                case 5:
                    missedNotifications = (NotificationTO[]) _input.ReadObjects(typeof(NotificationTO));
                    break;
                case 6:
                    attackLog = (BattleResultTO[]) _input.ReadObjects(typeof(BattleResultTO));
                    break;
                case 7:
                    contest = (ContestTO[]) _input.ReadObjects(typeof(ContestTO));
                    break;
                case 8:
                    langConfig = (LangConfig) _input.ReadObject(typeof(LangConfig));
                    break;
                case 9:
                    newsConfig = (NewsConfig) _input.ReadObject(typeof(NewsConfig));
                    break;
                case 10:
                    activeAttack = (PlayerToAttackTO) _input.ReadObject(typeof(PlayerToAttackTO));
                    break;
                case 11:
                    shieldExpiry = _input.ReadLong();
                    break;
                case 12:
                    serverTime = _input.ReadLong();
                    break;
                case 13:
                    skillFactor = _input.ReadFloat();
                    break;
                case 14:
                    pointsEventParticipations = (PointsEventParticipationTO[]) _input.ReadObjects(typeof(PointsEventParticipationTO));
                    break;
                case 15:
                    eventRewardRecord = (PointsEventRewardRecord[]) _input.ReadObjects(typeof(PointsEventRewardRecord));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Output order follows the key numbers 1 to 15, the same numbering that ReadKey uses.
            if (player != null)
            {
                _output.Write(1, (ProtoItem) player);
            }
            if (gameConfig != null)
            {
                _output.Write(2, (ProtoItem) gameConfig);
            }
            // Arrays are written whenever they are non-null, so the empty arrays set at
            // construction are still passed to Write under their keys.
            if (recentMembershipNotifications != null)
            {
                _output.Write(3, (ProtoItem[]) recentMembershipNotifications);
            }
            if (historicNotifications != null)
            {
                _output.Write(4, (ProtoItem[]) historicNotifications);
            }
            if (missedNotifications != null)
            {
                _output.Write(5, (ProtoItem[]) missedNotifications);
            }
            if (attackLog != null)
            {
                _output.Write(6, (ProtoItem[]) attackLog);
            }
            if (contest != null)
            {
                _output.Write(7, (ProtoItem[]) contest);
            }
            if (langConfig != null)
            {
                _output.Write(8, (ProtoItem) langConfig);
            }
            if (newsConfig != null)
            {
                _output.Write(9, (ProtoItem) newsConfig);
            }
            if (activeAttack != null)
            {
                _output.Write(10, (ProtoItem) activeAttack);
            }
            // Scalars are compared with zero instead of null, so a zero shieldExpiry, serverTime
            // or skillFactor produces no key.
            if (shieldExpiry != 0L)
            {
                _output.Write(11, shieldExpiry);
            }
            if (serverTime != 0L)
            {
                _output.Write(12, serverTime);
            }
            if (skillFactor != 0.0f)
            {
                _output.Write(13, skillFactor);
            }
            if (pointsEventParticipations != null)
            {
                _output.Write(14, (ProtoItem[]) pointsEventParticipations);
            }
            if (eventRewardRecord != null)
            {
                _output.Write(15, (ProtoItem[]) eventRewardRecord);
            }
        }
    }
}
