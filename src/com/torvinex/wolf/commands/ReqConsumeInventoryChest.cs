/*
 * Holds one reward to consume under key 1, built on reading by BaseReward.ReadAndCreate.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// consume inventory reward from main inventory
    /// </summary>


	public class ReqConsumeInventoryChest : ProtoItem
	{
		[DefaultValue(null)]
		public com.torvinex.wolf.config.BaseReward reward = null;

		public ReqConsumeInventoryChest () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: reward = com.torvinex.wolf.config.BaseReward.ReadAndCreate(_input); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null reward produces an empty message, and reading it back leaves reward null.
	        if (reward != null)
	        {
	            _output.Write(1u, reward);
	        }
	    }
	}
}
