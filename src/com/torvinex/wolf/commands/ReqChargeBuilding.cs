/*
 * Sends a building id, its new charge value and a start time as keys 1 to 3, with the time read
 * and written as a long.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// charge building request
    /// </summary>


	public class ReqChargeBuilding : ProtoItem
	{
		public int buildingId = 0;

		public int newCharge = 0;

		public long startTime = 0;

		public ReqChargeBuilding () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: buildingId = _input.ReadInt(); break;
	            case 2: newCharge = _input.ReadInt(); break;
	            case 3: startTime = _input.ReadLong(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // All three values are written even when zero, so each message carries all three keys.
	        _output.Write(1u, buildingId);
	        _output.Write(2u, newCharge);
	        _output.Write(3u, startTime);
	    }
	}
}
