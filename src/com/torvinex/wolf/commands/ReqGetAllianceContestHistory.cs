/*
 * Asks for the contest history of the alliance given by the string under key 1; other keys are
 * skipped when reading.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get alliance contest history request
    /// </summary>


	public class ReqGetAllianceContestHistory : ProtoItem
	{
		public string allianceId = string.Empty;

		public ReqGetAllianceContestHistory () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: allianceId = _input.ReadString(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The id is written even when empty.
	        _output.Write(1u, allianceId);
	    }
	}
}
