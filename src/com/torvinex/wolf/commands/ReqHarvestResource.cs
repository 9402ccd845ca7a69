/*
 * Reports a harvest from one building: the building id, the Resource harvested as a nested object,
 * and the harvest time as a long, as keys 1 to 3.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// harvest resources from resource buildings request
    /// </summary>


	public class ReqHarvestResource : ProtoItem
	{
		public int buildingId = 0;

		[DefaultValue(null)]
		public com.torvinex.wolf.config.Resource harvested = null;

		public long harvestTime = 0L;

		public ReqHarvestResource () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: buildingId = _input.ReadInt(); break;
	            case 2: harvested = (com.torvinex.wolf.config.Resource) _input.ReadObject(typeof(com.torvinex.wolf.config.Resource)); break;
	            case 3: harvestTime = _input.ReadLong(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // buildingId and harvestTime are always written, even at 0, while harvested, marked
	        // DefaultValue(null), is written only when set.
	        _output.Write(1u, buildingId);
	        if (harvested != null)
	        {
	            _output.Write(2u, harvested);
	        }
	        _output.Write(3u, harvestTime);
	    }
	}
}
