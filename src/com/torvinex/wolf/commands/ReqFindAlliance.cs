/*
 * Sends a search term and an optional faction id, under keys 1 and 2.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// find alliance request
    /// </summary>


	public class ReqFindAlliance : ProtoItem
	{
		public string searchTerm = string.Empty;

		[DefaultValue("")]
		public string factionId = string.Empty;

		public ReqFindAlliance () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: searchTerm = _input.ReadString(); break;
	            case 2: factionId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // searchTerm is written even when empty, while factionId, marked DefaultValue(""), is
	        // written only when it is non-empty.
	        _output.Write(1u, searchTerm);
	        if (!String.IsNullOrEmpty(factionId))
	        {
	            _output.Write(2u, factionId);
	        }
	    }
	}
}
