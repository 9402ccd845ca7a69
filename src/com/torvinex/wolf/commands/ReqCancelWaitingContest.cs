/*
 * Serializes a request carrying one contest id string under key 1.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// cancel waiting contest request
    /// </summary>


	public class ReqCancelWaitingContest : ProtoItem
	{
		[DefaultValue("")]
		public string contestId = string.Empty;

		public ReqCancelWaitingContest () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: contestId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // A null or empty contestId is not written, so a reader leaves the field at its
	        // empty-string default, matching the DefaultValue attribute.
	        if (!String.IsNullOrEmpty(contestId))
	        {
	            _output.Write(1u, contestId);
	        }
	    }
	}
}
