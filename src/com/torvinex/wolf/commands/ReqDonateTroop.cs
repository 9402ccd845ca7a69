/*
 * Sends a target clide, a troop id and an array of Resource entries spent, as keys 1 to 3.
 */
using raksha;

using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// donate request
    /// </summary>


	public class ReqDonateTroop : ProtoItem
	{
		public string targetClide = string.Empty;

		public string troopId = string.Empty;

		public com.torvinex.wolf.config.Resource[] spent = new com.torvinex.wolf.config.Resource[0];

		public ReqDonateTroop () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: targetClide = _input.ReadString(); break;
	            case 2: troopId = _input.ReadString(); break;
	            // The spent array is read as nested Resource objects and replaces the empty
	            // default.
	            case 3: spent = (com.torvinex.wolf.config.Resource[]) _input.ReadObjects(typeof(com.torvinex.wolf.config.Resource)); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        _output.Write(1u, targetClide);
	        _output.Write(2u, troopId);
	        // The two strings are always written, and the array only when it is not null; an empty
	        // array is still written.
	        if (spent != null)
	        {
	            _output.Write(3u, spent);
	        }
	    }
	}
}
