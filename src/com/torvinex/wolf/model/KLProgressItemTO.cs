/*
 * Carries one alliance's standing: the alliance object plus six integer tallies for points, raid
 * points, matches, wins and a time in seconds. ReadKey maps keys 1 to 7 onto these fields, and
 * keys outside that range are passed over rather than failing. Write omits the alliance when it is
 * null but emits each tally unconditionally.
 */
using raksha;
using com.torvinex.wolf.config;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class KLProgressItemTO : ProtoItem {
    public const int KEY_ALLIANCE = 1;
    public const int KEY_POINTS = 2;
    public const int KEY_TOTALRAIDPOINTS = 3;
    public const int KEY_CURRENTRAIDPOINTS = 4;
    public const int KEY_MATCHESPLAYED = 5;
    public const int KEY_WINS = 6;
    public const int KEY_SECONDSTOACHIEVESCORE = 7;
    [DefaultValueAttribute(null)]
    public AllianceTO alliance;
    public int points;
    public int totalRaidPoints;
    public int currentRaidPoints;
    public int matchesPlayed;
    public int wins;
    public int secondsToAchieveScore;
    public KLProgressItemTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_ALLIANCE:
            // The nested alliance is decoded as one whole object through ReadObject with its
            // element type, then cast back to AllianceTO.
            alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
            break;
        case KEY_POINTS:
            points = _input.ReadInt();
            break;
        case KEY_TOTALRAIDPOINTS:
            totalRaidPoints = _input.ReadInt();
            break;
        case KEY_CURRENTRAIDPOINTS:
            currentRaidPoints = _input.ReadInt();
            break;
        case KEY_MATCHESPLAYED:
            matchesPlayed = _input.ReadInt();
            break;
        case KEY_WINS:
            wins = _input.ReadInt();
            break;
        case KEY_SECONDSTOACHIEVESCORE:
            secondsToAchieveScore = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (alliance != null) {
            _output.Write((uint)KEY_ALLIANCE, alliance);
        }
        // Every tally is written even at zero, so a decoder sees all six keys. A reader that
        // somehow gets no key for a tally keeps the field's default of 0, which gives the same
        // value.
        _output.Write((uint)KEY_POINTS, points);
        _output.Write((uint)KEY_TOTALRAIDPOINTS, totalRaidPoints);
        _output.Write((uint)KEY_CURRENTRAIDPOINTS, currentRaidPoints);
        _output.Write((uint)KEY_MATCHESPLAYED, matchesPlayed);
        _output.Write((uint)KEY_WINS, wins);
        _output.Write((uint)KEY_SECONDSTOACHIEVESCORE, secondsToAchieveScore);
    }
}
}
