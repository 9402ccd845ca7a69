/*
 * Wraps the list of played campaign groups under key 1; every other key is skipped on read.
 */
using raksha;

namespace com.torvinex.wolf.model
{
	public class CampaignInfoTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_key != 1)
			{
				_input.Skip();
			}
			else
			{
				campaignGroups = (PlayedCampaignGroupTO[])_input.ReadObjects(typeof(PlayedCampaignGroupTO));
			}
		}

		public CampaignInfoTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			// A null array is left out entirely, and a reader then keeps the empty-array
			// initializer.
			if (this.campaignGroups != null)
			{
				_output.Write(1u, this.campaignGroups);
			}
		}

		public PlayedCampaignGroupTO[] campaignGroups = new PlayedCampaignGroupTO[0];
	}
}
