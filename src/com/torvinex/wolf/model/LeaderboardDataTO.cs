/*
 * Carries one leaderboard result: its kind, ranked player rows, ranked alliance rows, and the
 * caller's own position and rows. ReadKey decodes keys 1 to 6 into their fields and skips others.
 * Write emits the kind first, then each remaining field only when it differs from its default, so
 * null rows, null arrays and a zero position are left off.
 */
using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.model {
public class LeaderboardDataTO : ProtoItem {
    public const int KEY_TYPE = 1;
    public const int KEY_ITEMS = 2;
    public const int KEY_ALLIANCEITEMS = 3;
    public const int KEY_MYPOSITION = 4;
    public const int KEY_MYITEM = 5;
    public const int KEY_MYALLIANCEITEM = 6;
    public LeaderboardType type;
    /// <summary>
    /// Both row arrays start empty, so whichever one the stream omits reads as zero length instead
    /// of null.
    /// </summary>
    public PlayerLeaderBoardItemTO[] items = new PlayerLeaderBoardItemTO[0];
    public AllianceSearchTO[] allianceItems = new AllianceSearchTO[0];
    [DefaultValueAttribute(0)]
    public int myPosition;
    [DefaultValueAttribute(null)]
    public PlayerLeaderBoardItemTO myItem;
    [DefaultValueAttribute(null)]
    public AllianceSearchTO myAllianceItem;
    public LeaderboardDataTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_TYPE:
            // The kind travels as an unsigned number and is cast through int to the enum. A number
            // with no named member still becomes an enum value; it is not rejected here.
            type = (LeaderboardType)(int)_input.ReadUint();
            break;
        case KEY_ITEMS:
            items = (PlayerLeaderBoardItemTO[])_input.ReadObjects(typeof(PlayerLeaderBoardItemTO));
            break;
        case KEY_ALLIANCEITEMS:
            allianceItems = (AllianceSearchTO[])_input.ReadObjects(typeof(AllianceSearchTO));
            break;
        case KEY_MYPOSITION:
            myPosition = _input.ReadInt();
            break;
        case KEY_MYITEM:
            myItem = (PlayerLeaderBoardItemTO)_input.ReadObject(typeof(PlayerLeaderBoardItemTO));
            break;
        case KEY_MYALLIANCEITEM:
            myAllianceItem = (AllianceSearchTO)_input.ReadObject(typeof(AllianceSearchTO));
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write((uint)KEY_TYPE, (uint)(int)type);
        if (items != null) {
            _output.Write((uint)KEY_ITEMS, items);
        }
        if (allianceItems != null) {
            _output.Write((uint)KEY_ALLIANCEITEMS, allianceItems);
        }
        // A position of 0 counts as unset and is not sent. The reader's field then stays at its
        // default of 0, so both sides agree.
        if (myPosition != 0) {
            _output.Write((uint)KEY_MYPOSITION, myPosition);
        }
        if (myItem != null) {
            _output.Write((uint)KEY_MYITEM, myItem);
        }
        if (myAllianceItem != null) {
            _output.Write((uint)KEY_MYALLIANCEITEM, myAllianceItem);
        }
    }
}
}
