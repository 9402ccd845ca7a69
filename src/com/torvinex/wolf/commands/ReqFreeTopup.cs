/*
 * Asks for a free top-up of one ResourceType by an int amount, under keys 1 and 2.
 */
using raksha;

using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// free topup request
    /// </summary>


	public class ReqFreeTopup : ProtoItem
	{
		public ResourceType resource = ResourceType.NA;

		public int amount = 0;

		public ReqFreeTopup () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: resource = (ResourceType) _input.ReadUint(); break;
	            case 2: amount = _input.ReadInt(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The resource enum is cast to uint for writing and read back with ReadUint; both keys
	        // are written even at NA or 0.
	        _output.Write(1u, (uint) resource);
	        _output.Write(2u, amount);
	    }
	}
}
