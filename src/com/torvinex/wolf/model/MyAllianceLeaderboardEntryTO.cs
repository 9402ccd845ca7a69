/*
 * Pairs an alliance leaderboard entry with its rank and a tier number for the keyed stream.
 * ReadKey reads keys 1 to 3 and skips others. Write sends the rank always and the entry only when
 * it is non-null.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class MyAllianceLeaderboardEntryTO : ProtoItem {
    public const int KEY_ENTRY = 1;
    public const int KEY_RANK = 2;
    public const int KEY_TIERNUMBER = 3;
    [DefaultValueAttribute(null)]
    public AllianceLeaderboardEntryTO entry;
    public int rank;
    [DefaultValueAttribute(-1)]
    public int tierNumber = -1;
    public MyAllianceLeaderboardEntryTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_ENTRY:
            entry = (AllianceLeaderboardEntryTO)_input.ReadObject(typeof(AllianceLeaderboardEntryTO));
            break;
        case KEY_RANK:
            rank = _input.ReadInt();
            break;
        case KEY_TIERNUMBER:
            tierNumber = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (entry != null) {
            _output.Write((uint)KEY_ENTRY, entry);
        }
        _output.Write((uint)KEY_RANK, rank);
        if (tierNumber != -1) {
            _output.Write((uint)KEY_TIERNUMBER, tierNumber);
        }
    }
}
}
