/*
 * Carries the name of the alliance to create under key 1.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// create alliance request
    /// </summary>


	public class ReqCreateAlliance : ProtoItem
	{
		[DefaultValue("")]
		public string name = string.Empty;

		public ReqCreateAlliance () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: name = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null or empty name is not written, leaving a message with no fields; a reader then
	        // keeps name as an empty string.
	        if (!String.IsNullOrEmpty(name))
	        {
	            _output.Write(1u, name);
	        }
	    }
	}
}
