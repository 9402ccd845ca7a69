/*
 * Holds a troop id and a float x and y for a unit technique input and carries them over the keyed
 * stream under keys 1 to 3, skipping other keys on read.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class PlayerInputUnitTechniqueTO : ProtoItem {
    public const int KEY_TROOP_ID = 1;
    public const int KEY_X = 2;
    public const int KEY_Y = 3;
    [DefaultValueAttribute("")]
    public string troopId = string.Empty;
    [DefaultValueAttribute(0f)]
    public float x;
    [DefaultValueAttribute(0f)]
    public float y;
    public PlayerInputUnitTechniqueTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_TROOP_ID:
            troopId = _input.ReadString();
            break;
        case KEY_X:
            x = _input.ReadFloat();
            break;
        case KEY_Y:
            y = _input.ReadFloat();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (!string.IsNullOrEmpty(troopId)) {
            _output.Write((uint)KEY_TROOP_ID, troopId);
        }
        // Each field is sent only when it differs from its default. An x of exactly 0 is left off
        // and reads back as 0; the float is widened and compared with the double literal 0.0.
        if (x != 0.0) {
            _output.Write((uint)KEY_X, x);
        }
        if (y != 0.0) {
            _output.Write((uint)KEY_Y, y);
        }
    }
}
}
