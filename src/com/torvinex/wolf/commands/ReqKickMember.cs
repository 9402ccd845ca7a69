/*
 * Names the member to kick by clide under key 1, with an optional comment under key 2.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// kick alliance member request
    /// </summary>


	public class ReqKickMember : ProtoItem
	{
		public string clide = string.Empty;

		[DefaultValue("")]
		public string comment = string.Empty;

		public ReqKickMember () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: clide = _input.ReadString(); break;
	            case 2: comment = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // clide is always written; the comment is left out when null or empty, and a reader
	        // then keeps it as an empty string.
	        _output.Write(1u, clide);
	        if (!String.IsNullOrEmpty(comment))
	        {
	            _output.Write(2u, comment);
	        }
	    }
	}
}
