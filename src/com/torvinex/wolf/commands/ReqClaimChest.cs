/*
 * Wraps a single reward for claiming a chest under key 1.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// claim chest reward request
    /// </summary>


	public class ReqClaimChest : ProtoItem
	{
		[DefaultValue(null)]
		public com.torvinex.wolf.config.BaseReward reward = null;

		public ReqClaimChest () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            // Unlike Resource fields in other requests, the reward is built through
	            // BaseReward.ReadAndCreate rather than ReadObject with a fixed type.
	            case 1: reward = com.torvinex.wolf.config.BaseReward.ReadAndCreate(_input); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null reward is omitted, leaving an empty message.
	        if (reward != null)
	        {
	            _output.Write(1u, reward);
	        }
	    }
	}
}
