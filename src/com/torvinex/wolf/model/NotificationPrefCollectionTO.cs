using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/// <summary>
/// Set of enabled notification preferences, stored as one repeated key.
/// </summary>
public class NotificationPrefCollectionTO : ProtoItem {
    public const int KEY_NOTIFICATIONS = 1;
    public NotificationPref[] notifications = new NotificationPref[0];
    public NotificationPrefCollectionTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        int num = _key;
        // Key 1 is KEY_NOTIFICATIONS. Everything else is skipped.
        if (num != 1) {
            _input.Skip();
            return;
        }
        uint[] num2 = _input.ReadUints();
        notifications = new NotificationPref[num2.Length];
        // The array is built from the read values in the same index order. The reverse loop does
        // not change the order.
        for (int i = notifications.Length - 1; i >= 0; i--) {
            notifications[i] = (NotificationPref)(int)num2[i];
        }
    }

    public override void Write(ProtoOutput _output)
    {
        // One Write per value under the same key. An empty or null array writes nothing.
        if (notifications != null && notifications.Length > 0) {
            int j = 0;
            int num = notifications.Length;
            while (j < num) {
                _output.Write((uint)KEY_NOTIFICATIONS, (uint)(int)notifications[j]);
                j++;
            }
        }
    }
}
}
