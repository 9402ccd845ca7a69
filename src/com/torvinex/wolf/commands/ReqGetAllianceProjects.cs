/*
 * Asks for an alliance's projects by alliance id, with an optional project template id and a
 * leaderboard flag, as keys 1 to 3.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get alliance projects request
    /// </summary>


	public class ReqGetAllianceProjects : ProtoItem
	{
		public string allianceId = string.Empty;

		[DefaultValue("")]
		public string projectTemplateId = string.Empty;

		[DefaultValue(false)]
		public bool leaderboard = false;

		public ReqGetAllianceProjects () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: allianceId = _input.ReadString(); break;
	            case 2: projectTemplateId = _input.ReadString(); break;
	            case 3: leaderboard = _input.ReadBool(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // allianceId is always written; the template id is written only when non-empty.
	        _output.Write(1u, allianceId);
	        if (!String.IsNullOrEmpty(projectTemplateId))
	        {
	            _output.Write(2u, projectTemplateId);
	        }
	        // The flag is written only when true, so false and an absent key read back the same,
	        // leaving leaderboard false.
	        if (leaderboard)
	        {
	            _output.Write(3u, leaderboard);
	        }
	    }
	}
}
