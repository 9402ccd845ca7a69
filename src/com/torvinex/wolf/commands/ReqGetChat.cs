/*
 * Requests chat messages by offset, count, ChatTO.Scope and an optional contest id, as keys 1 to
 * 4.
 */
using raksha;
using System;
using System.ComponentModel;

using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// chat message request
    /// </summary>


	public class ReqGetChat : ProtoItem
	{
		[DefaultValue(0)]
		public int offset = 0;

		[DefaultValue(20)]
		public int count = 20;

		[DefaultValue(ChatTO.Scope.Unknown)]
		public ChatTO.Scope scope = ChatTO.Scope.Unknown;

		[DefaultValue("")]
		public string contestId = string.Empty;

		public ReqGetChat () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: offset = _input.ReadInt(); break;
	            case 2: count = _input.ReadInt(); break;
	            case 3: scope = (ChatTO.Scope) _input.ReadUint(); break;
	            case 4: contestId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        if (offset != 0)
	        {
	            _output.Write(1u, offset);
	        }
	        // count defaults to 20 and is written only when it differs: a count of 20 sends
	        // nothing and the reader keeps 20, while 50 is written under key 2. offset and scope
	        // are likewise left out at 0.
	        if (count != 20)
	        {
	            _output.Write(2u, count);
	        }
	        if (scope != 0)
	        {
	            _output.Write(3u, (uint) scope);
	        }
	        if (!String.IsNullOrEmpty(contestId))
	        {
	            _output.Write(4u, contestId);
	        }
	    }
	}
}
