/*
 * Sends the number of stones harvested, a harvest-to time and an optional harvesting-at time, with
 * both times as longs.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// harvest available stones request
    /// </summary>


	public class ReqHarvestStones : ProtoItem
	{
		public int harvested = 0;

		public long harvestToTime = 0L;

		[DefaultValue(0L)]
		public long harvestingAtTime = 0L;

		public ReqHarvestStones () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: harvested = _input.ReadInt(); break;
	            case 2: harvestToTime = _input.ReadLong(); break;
	            case 3: harvestingAtTime = _input.ReadLong(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The first two keys are written even when 0; harvestingAtTime is written only when
	        // not 0, so a reader cannot tell 0 from absent.
	        _output.Write(1u, harvested);
	        _output.Write(2u, harvestToTime);
	        if (harvestingAtTime != 0L)
	        {
	            _output.Write(3u, harvestingAtTime);
	        }
	    }
	}
}
