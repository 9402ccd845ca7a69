/*
 * Names the campaign group and node that a battle belongs to, serialized under keys 1 and 2.
 */
using raksha;

namespace com.torvinex.wolf.model
{
	public class CampaignBattleInfoTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				campaignGroupId = _input.ReadString();
				return;
			case 2:
				campaignNodeId = _input.ReadString();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public CampaignBattleInfoTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			// Both ids are passed to Write on every call with no empty check, unlike most strings
			// in these classes.
			_output.Write(1u, this.campaignGroupId);
			_output.Write(2u, this.campaignNodeId);
		}

		public string campaignGroupId = string.Empty;

		public string campaignNodeId = string.Empty;
	}
}
