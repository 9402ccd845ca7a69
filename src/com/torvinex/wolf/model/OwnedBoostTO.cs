/*
 * Pairs a string id with an integer count and moves both across the keyed stream. ReadKey skips
 * keys other than 1 and 2, and Write sends both fields on every call, even an empty id or a zero
 * count.
 */
using raksha;
using com.torvinex.wolf.model;
using UnityEngine;

namespace com.torvinex.wolf.model {
public class OwnedBoostTO : ProtoItem {
    public const int KEY_ID = 1;
    public const int KEY_COUNT = 2;
    public string id = string.Empty;
    public int count;
    public OwnedBoostTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_ID:
            id = _input.ReadString();
            break;
        case KEY_COUNT:
            count = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write((uint)KEY_ID, id);
        _output.Write((uint)KEY_COUNT, count);
    }
}
}
