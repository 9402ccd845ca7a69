/*
 * Names an inventory reward to consume under key 1, with optional RewardClaimDataTO details under
 * key 2.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// consume inventory reward from main inventory
    /// </summary>


	public class ReqConsumeInventory : ProtoItem
	{
		[DefaultValue(null)]
		public com.torvinex.wolf.config.BaseReward reward = null;

		[DefaultValue(null)]
		public RewardClaimDataTO data = null;

		public ReqConsumeInventory () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            // The reward is created via BaseReward.ReadAndCreate, while data uses ReadObject
	            // with its fixed type.
	            case 1: reward = com.torvinex.wolf.config.BaseReward.ReadAndCreate(_input); break;
	            case 2: data = (RewardClaimDataTO) _input.ReadObject(typeof(RewardClaimDataTO)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // Each field is written only when non-null; a missing key leaves that field null after
	        // reading.
	        if (reward != null)
	        {
	            _output.Write(1u, reward);
	        }
	        if (data != null)
	        {
	            _output.Write(2u, data);
	        }
	    }
	}
}
