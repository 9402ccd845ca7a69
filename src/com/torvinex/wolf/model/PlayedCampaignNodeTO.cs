/*
 * Records the outcome of one played node: its id, a destruction amount, a completed flag, a battle
 * id, resources taken, a paid flag and a completion time. ReadKey decodes keys 1 to 7 into these
 * fields. Write sends the id and the completed flag unconditionally and each other field only when
 * it differs from its default, so a reader that gets no key keeps the matching initializer.
 */
using raksha;
using com.torvinex.wolf.config;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
public class PlayedCampaignNodeTO : ProtoItem {
    public const int KEY_NODE_ID = 1;
    public const int KEY_DESTRUCTION = 2;
    public const int KEY_COMPLETED = 3;
    public const int KEY_BATTLE_ID = 4;
    public const int KEY_RAIDED = 5;
    public const int KEY_PAID = 6;
    public const int KEY_COMPLETED_ON = 7;
    public string nodeId = string.Empty;
    [DefaultValueAttribute(0)]
    public int destruction;
    public bool completed;
    [DefaultValueAttribute("")]
    public string battleId = string.Empty;
    public Resource[] raided = new Resource[0];
    [DefaultValueAttribute(false)]
    public bool paid;
    [DefaultValueAttribute(0L)]
    public long completedOn;
    public PlayedCampaignNodeTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_NODE_ID:
            nodeId = _input.ReadString();
            break;
        case KEY_DESTRUCTION:
            destruction = _input.ReadInt();
            break;
        case KEY_COMPLETED:
            completed = _input.ReadBool();
            break;
        case KEY_BATTLE_ID:
            battleId = _input.ReadString();
            break;
        case KEY_RAIDED:
            // The resources are decoded as a sequence of objects and cast to Resource[]. When key
            // 5 is absent, the field stays the empty array from its initializer.
            raided = (Resource[])_input.ReadObjects(typeof(Resource));
            break;
        case KEY_PAID:
            paid = _input.ReadBool();
            break;
        case KEY_COMPLETED_ON:
            completedOn = _input.ReadLong();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write((uint)KEY_NODE_ID, nodeId);
        if (destruction != 0) {
            _output.Write((uint)KEY_DESTRUCTION, destruction);
        }
        _output.Write((uint)KEY_COMPLETED, completed);
        if (!string.IsNullOrEmpty(battleId)) {
            _output.Write((uint)KEY_BATTLE_ID, battleId);
        }
        if (raided != null) {
            _output.Write((uint)KEY_RAIDED, raided);
        }
        // The paid flag is written only when true. False is conveyed by leaving key 6 off, which
        // matches the reader's default of false.
        if (paid) {
            _output.Write((uint)KEY_PAID, paid);
        }
        if (completedOn != 0) {
            _output.Write((uint)KEY_COMPLETED_ON, completedOn);
        }
    }
}
}
