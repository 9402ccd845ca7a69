/*
 * Wraps an array of played node records under key 2, the only key this type reads or writes. Key 1
 * is not used, and any key other than 2 is skipped on read.
 */
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.model {
public class PlayedCampaignNodesTO : ProtoItem {
    public const int KEY_NODES = 2;
    public PlayedCampaignNodeTO[] playedNodes = new PlayedCampaignNodeTO[0];
    public PlayedCampaignNodesTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        if (_key != 2) {
            _input.Skip();
            return;
        }
        playedNodes = (PlayedCampaignNodeTO[])_input.ReadObjects(typeof(PlayedCampaignNodeTO));
    }

    public override void Write(ProtoOutput _output)
    {
        if (playedNodes != null) {
            _output.Write((uint)KEY_NODES, playedNodes);
        }
    }
}
}
