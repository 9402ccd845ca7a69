/*
 * Describes moving one object, named by an unsigned id, from an old float position to a new one,
 * and serializes it over the keyed stream. ReadKey fills the id and the four coordinates from keys
 * 1 to 5 and skips other keys.
 */
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.model {
public class MoveBuildingTO : ProtoItem {
    public const int KEY_ID = 1;
    public const int KEY_PREV_X = 2;
    public const int KEY_PREV_Y = 3;
    public const int KEY_NEW_X = 4;
    public const int KEY_NEW_Y = 5;
    public uint id;
    public float previousX;
    public float previousY;
    public float newX;
    public float newY;
    public MoveBuildingTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_ID:
            id = _input.ReadUint();
            break;
        case KEY_PREV_X:
            previousX = _input.ReadFloat();
            break;
        case KEY_PREV_Y:
            previousY = _input.ReadFloat();
            break;
        case KEY_NEW_X:
            newX = _input.ReadFloat();
            break;
        case KEY_NEW_Y:
            newY = _input.ReadFloat();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        // No field is conditional, so a reader sees both positions even at the origin. For
        // example, previousX 0 and newX 3.5 both arrive.
        _output.Write((uint)KEY_ID, id);
        _output.Write((uint)KEY_PREV_X, previousX);
        _output.Write((uint)KEY_PREV_Y, previousY);
        _output.Write((uint)KEY_NEW_X, newX);
        _output.Write((uint)KEY_NEW_Y, newY);
    }
}
}
