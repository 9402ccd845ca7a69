/*
 * Places a boost, named by a string id, at integer x and y, and moves that over the keyed stream.
 * Keys 1 to 3 are read into x, y and boostId, and other keys are skipped. Write sends all three,
 * including an empty id.
 */
using raksha;

namespace com.torvinex.wolf.model {
public class PlayerInputDeployBattleBoostTO : ProtoItem {
    public const int KEY_X = 1;
    public const int KEY_Y = 2;
    public const int KEY_BOOST_ID = 3;
    public int x;
    public int y;
    public string boostId = string.Empty;
    public PlayerInputDeployBattleBoostTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_X:
            x = _input.ReadInt();
            break;
        case KEY_Y:
            y = _input.ReadInt();
            break;
        case KEY_BOOST_ID:
            boostId = _input.ReadString();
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
        _output.Write((uint)KEY_BOOST_ID, boostId);
    }
}
}
