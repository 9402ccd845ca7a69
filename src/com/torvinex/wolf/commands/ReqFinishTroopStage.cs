/*
 * Reports a finished troop stage with an optional finish timestamp, the troop ids before and
 * after, and reward objects, under keys 1 to 4.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// finish troop stage upgrade
    /// </summary>


	public class ReqFinishTroopStage : ProtoItem
	{
		[DefaultValue(0L)]
		public long finishTimestamp = 0L;

		public string troopIdBefore = string.Empty;

		public string troopIdAfter = string.Empty;

		public com.torvinex.wolf.config.BaseReward[] rewards = new com.torvinex.wolf.config.BaseReward[0];

		public ReqFinishTroopStage () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: finishTimestamp = _input.ReadLong(); break;
	            case 2: troopIdBefore = _input.ReadString(); break;
	            case 3: troopIdAfter = _input.ReadString(); break;
	            // Each reward element is built by BaseReward.ReadAndCreate, which ReadObjects
	            // receives as its creator.
	            case 4: rewards = (com.torvinex.wolf.config.BaseReward[]) _input.ReadObjects(typeof(com.torvinex.wolf.config.BaseReward), com.torvinex.wolf.config.BaseReward.ReadAndCreate); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A timestamp of 0 is omitted, so a reader keeps 0; both troop ids are always written,
	        // and rewards only when the array is not null.
	        if (finishTimestamp != 0L)
	        {
	            _output.Write(1u, finishTimestamp);
	        }
	        _output.Write(2u, troopIdBefore);
	        _output.Write(3u, troopIdAfter);
	        if (rewards != null)
	        {
	            _output.Write(4u, rewards);
	        }
	    }
	}
}
