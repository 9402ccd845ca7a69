/*
 * Identifies a waiting contest by contest id, with an optional contest template id and stage id,
 * under keys 3, 1 and 2.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// make a player aware to start a waiting contest
    /// </summary>


	public class ReqNudgeContest : ProtoItem
	{
		[DefaultValue("")]
		public string contestTemplateId = string.Empty;

		[DefaultValue("")]
		public string stageId = string.Empty;

		public string contestId = string.Empty;

		public ReqNudgeContest () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: contestTemplateId = _input.ReadString(); break;
	            case 2: stageId = _input.ReadString(); break;
	            case 3: contestId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The template id and stage id are written only when non-empty, and a reader then
	        // keeps them empty.
	        if (!String.IsNullOrEmpty(contestTemplateId))
	        {
	            _output.Write(1u, contestTemplateId);
	        }
	        if (!String.IsNullOrEmpty(stageId))
	        {
	            _output.Write(2u, stageId);
	        }
	        // contestId has no DefaultValue and is written last, even when empty.
	        _output.Write(3u, contestId);
	    }
	}
}
