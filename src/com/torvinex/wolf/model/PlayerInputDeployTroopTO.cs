/*
 * Describes deploying a troop, named by troopId, at a float x and y with a technique level, and
 * carries it over the keyed stream.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class PlayerInputDeployTroopTO : ProtoItem {
    public const int KEY_X = 1;
    public const int KEY_Y = 2;
    /// <summary>
    /// Key numbers jump from 2 to 8, so any of keys 3 to 7 falls to the default case and is skipped
    /// on read.
    /// </summary>
    public const int KEY_TROOP_ID = 8;
    public const int KEY_TECHNIQUE_LEVEL = 9;
    public float x;
    public float y;
    [DefaultValueAttribute("")]
    public string troopId = string.Empty;
    [DefaultValueAttribute(0)]
    public int techniqueLevel;
    public PlayerInputDeployTroopTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_X:
            x = _input.ReadFloat();
            break;
        case KEY_Y:
            y = _input.ReadFloat();
            break;
        case KEY_TROOP_ID:
            troopId = _input.ReadString();
            break;
        case KEY_TECHNIQUE_LEVEL:
            techniqueLevel = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write((uint)KEY_X, x);
        _output.Write((uint)KEY_Y, y);
        // Position is always sent, but the troop id only when non-empty and the level only when
        // non-zero. A reader missing those keys keeps an empty string and 0.
        if (!string.IsNullOrEmpty(troopId)) {
            _output.Write((uint)KEY_TROOP_ID, troopId);
        }
        if (techniqueLevel != 0) {
            _output.Write((uint)KEY_TECHNIQUE_LEVEL, techniqueLevel);
        }
    }
}
}
