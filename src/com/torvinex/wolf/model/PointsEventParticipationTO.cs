/*
 * Pairs an event id string with a points total and serializes both over the keyed stream. Keys
 * other than 1 and 2 are skipped on read, and Write sends both fields on every call, even an empty
 * id or zero points.
 */
using raksha;

namespace com.torvinex.wolf.model {
public class PointsEventParticipationTO : ProtoItem {
    public const int KEY_EVENT_ID = 1;
    public const int KEY_POINTS = 2;
    public string eventId = string.Empty;
    public int points;
    public PointsEventParticipationTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_EVENT_ID:
            eventId = _input.ReadString();
            break;
        case KEY_POINTS:
            points = _input.ReadInt();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write((uint)KEY_EVENT_ID, eventId);
        _output.Write((uint)KEY_POINTS, points);
    }
}
}
