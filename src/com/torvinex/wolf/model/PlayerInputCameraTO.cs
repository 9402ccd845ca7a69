/*
 * Captures a camera state, float x, y and fov plus an unsigned tick count, for the keyed stream.
 * ReadKey maps keys 1 to 4 and skips others. Write sends all four on every call, so a zero
 * coordinate or tick is still transmitted.
 */
using raksha;

namespace com.torvinex.wolf.model {
public class PlayerInputCameraTO : ProtoItem {
    public const int KEY_X = 1;
    public const int KEY_Y = 2;
    public const int KEY_FOV = 3;
    public const int KEY_TICK_COUNT = 4;
    public float x;
    public float y;
    public float fov;
    public uint tickCount;
    public PlayerInputCameraTO()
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
        case KEY_FOV:
            fov = _input.ReadFloat();
            break;
        case KEY_TICK_COUNT:
            tickCount = _input.ReadUint();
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
        _output.Write((uint)KEY_FOV, fov);
        _output.Write((uint)KEY_TICK_COUNT, tickCount);
    }
}
}
