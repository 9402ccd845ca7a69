/*
 * Holds a set of notification preference values and moves them over the keyed stream as unsigned
 * numbers under key 1.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
public class NotificationPrefCollectionTO : ProtoItem {
    public const int KEY_NOTIFICATIONS = 1;
    public NotificationPref[] notifications = new NotificationPref[0];
    public NotificationPrefCollectionTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        if (_key != 1) {
            _input.Skip();
            return;
        }
        // The key 1 payload is read as one unsigned array, and each value is cast through int into
        // the enum at the same index. The loop runs backwards but fills the same positions.
        uint[] values = _input.ReadUints();
        notifications = new NotificationPref[values.Length];
        for (int i = notifications.Length - 1; i >= 0; i--) {
            notifications[i] = (NotificationPref)(int)values[i];
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (notifications != null && notifications.Length > 0) {
            int j = 0;
            int count = notifications.Length;
            while (j < count) {
                // Each preference goes out as its own key 1 entry. A null or empty array writes
                // nothing.
                _output.Write((uint)KEY_NOTIFICATIONS, (uint)(int)notifications[j]);
                j++;
            }
        }
    }
}
}
