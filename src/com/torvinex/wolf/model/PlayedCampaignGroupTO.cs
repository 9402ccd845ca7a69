/*
 * Groups an array of played node records under a string group id for the keyed stream. Key 1 holds
 * the id, key 2 the node array, and other keys are skipped on read.
 */
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.model {
public class PlayedCampaignGroupTO : ProtoItem {
    public const int KEY_GROUP_ID = 1;
    public const int KEY_PLAYED_NODES = 2;
    public string groupId = string.Empty;
    public PlayedCampaignNodeTO[] playedNodes = new PlayedCampaignNodeTO[0];
    public PlayedCampaignGroupTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_GROUP_ID:
            groupId = _input.ReadString();
            break;
        case KEY_PLAYED_NODES:
            playedNodes = (PlayedCampaignNodeTO[])_input.ReadObjects(typeof(PlayedCampaignNodeTO));
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        // The id is sent even when empty. The node array is left out only when it is null, so an
        // empty array is still handed to the writer.
        _output.Write((uint)KEY_GROUP_ID, groupId);
        if (playedNodes != null) {
            _output.Write((uint)KEY_PLAYED_NODES, playedNodes);
        }
    }
}
}
