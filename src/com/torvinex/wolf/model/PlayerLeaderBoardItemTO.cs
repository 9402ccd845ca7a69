/*
 * Holds one player row of a leaderboard: the clide string, a playerName string, a score and
 * score2, a position, and optional nested alliance and player objects. ReadKey decodes keys 1 to 7
 * and skips others. Write sends score on every call, but each other field only when it is
 * non-empty, non-zero or non-null.
 */
using raksha;
using com.torvinex.wolf.model;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class PlayerLeaderBoardItemTO : ProtoItem {
    public const int KEY_CLIDE = 1;
    public const int KEY_NAME = 2;
    public const int KEY_SCORE = 3;
    public const int KEY_POSITION = 4;
    public const int KEY_ALLIANCE = 5;
    public const int KEY_PLAYER = 6;
    public const int KEY_SCORE2 = 7;
    [DefaultValueAttribute("")]
    public string clide = string.Empty;
    [DefaultValueAttribute("")]
    public string playerName = string.Empty;
    /// <summary>
    /// score carries no default attribute and is written even at 0, so a zero score is sent
    /// explicitly while a zero score2 is not.
    /// </summary>
    public int score;
    [DefaultValueAttribute(0)]
    public int position;
    [DefaultValueAttribute(null)]
    public AllianceTO alliance;
    [DefaultValueAttribute(null)]
    public PlayerTO player;
    [DefaultValueAttribute(0)]
    public int score2;
    public PlayerLeaderBoardItemTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_CLIDE:
            clide = _input.ReadString();
            break;
        case KEY_NAME:
            playerName = _input.ReadString();
            break;
        case KEY_SCORE:
            score = _input.ReadInt();
            break;
        case KEY_POSITION:
            position = _input.ReadInt();
            break;
        case KEY_ALLIANCE:
            alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
            break;
        case KEY_PLAYER:
            // A row can embed a full PlayerTO, which itself nests alliance, inventory and other
            // objects, so one row may carry far more than a name and a score.
            player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
            break;
        case KEY_SCORE2:
            score2 = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (!string.IsNullOrEmpty(clide)) {
            _output.Write((uint)KEY_CLIDE, clide);
        }
        if (!string.IsNullOrEmpty(playerName)) {
            _output.Write((uint)KEY_NAME, playerName);
        }
        _output.Write((uint)KEY_SCORE, score);
        if (position != 0) {
            _output.Write((uint)KEY_POSITION, position);
        }
        if (alliance != null) {
            _output.Write((uint)KEY_ALLIANCE, alliance);
        }
        if (player != null) {
            _output.Write((uint)KEY_PLAYER, player);
        }
        if (score2 != 0) {
            _output.Write((uint)KEY_SCORE2, score2);
        }
    }
}
}
