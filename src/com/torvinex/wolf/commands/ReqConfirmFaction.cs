/*
 * Carries a single swap flag under key 1.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// confirm and join faction request
    /// </summary>


	public class ReqConfirmFaction : ProtoItem
	{
		public bool swap = false;

		public ReqConfirmFaction () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: swap = _input.ReadBool(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The flag is written even when false, so the key is present in every message.
	        _output.Write(1u, swap);
	    }
	}
}
