/*
 * Requests leaving an alliance, optionally with a newKing string under key 1.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// leave alliance request
    /// </summary>


	public class ReqLeaveAlliance : ProtoItem
	{
		[DefaultValue("")]
		public string newKing = string.Empty;

		public ReqLeaveAlliance () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: newKing = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // newKing is written only when non-empty; otherwise the message has no fields and a
	        // reader keeps the empty string.
	        if (!String.IsNullOrEmpty(newKing))
	        {
	            _output.Write(1u, newKing);
	        }
	    }
	}
}
