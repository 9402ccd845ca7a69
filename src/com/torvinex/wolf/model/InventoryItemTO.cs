/*
 * Pairs a reward with a count and a timestamp, and moves the three across the keyed protocol
 * stream. ReadKey fills one field per incoming key and skips unknown keys. Write emits them in key
 * order, leaving out the reward when it is null and the time when it is zero.
 */
using com.torvinex.wolf.config;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class InventoryItemTO : ProtoItem {
    public const int KEY_REWARD = 1;
    public const int KEY_COUNT = 2;
    public const int KEY_UPDATED_TIME = 3;
    [DefaultValueAttribute(null)]
    public BaseReward reward;
    /// <summary>
    /// Starts at 1, not 0, so a reader that never sees key 2 keeps a count of one. Write always
    /// emits count, so any value the sender holds reaches the reader.
    /// </summary>
    public int count = 1;
    [DefaultValueAttribute(0L)]
    public long updatedTime;
    public InventoryItemTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_REWARD:
            reward = BaseReward.ReadAndCreate(_input);
            break;
        case KEY_COUNT:
            count = _input.ReadInt();
            break;
        case KEY_UPDATED_TIME:
            updatedTime = _input.ReadLong();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (reward != null) {
            _output.Write((uint)KEY_REWARD, reward);
        }
        _output.Write((uint)KEY_COUNT, count);
        if (updatedTime != (long)0) {
            _output.Write((uint)KEY_UPDATED_TIME, updatedTime);
        }
    }
}
}
