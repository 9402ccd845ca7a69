/*
 * Pairs a reward id with optional RewardClaimDataTO details, under keys 1 and 2.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// claim rewards from press your luck type roulettes (this is set per roulette)
    /// </summary>


	public class ReqClaimReward : ProtoItem
	{
		public string rewardId = string.Empty;

		[DefaultValue(null)]
		public RewardClaimDataTO data = null;

		public ReqClaimReward () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: rewardId = _input.ReadString(); break;
	            case 2: data = (RewardClaimDataTO) _input.ReadObject(typeof(RewardClaimDataTO)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // rewardId is written unconditionally, while data, marked DefaultValue(null), is
	        // written only when present; when key 2 is absent, a reader keeps data null.
	        _output.Write(1u, rewardId);
	        if (data != null)
	        {
	            _output.Write(2u, data);
	        }
	    }
	}
}
