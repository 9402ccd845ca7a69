/*
 * Asks for the members of one alliance, with its id sent under key 1 and written even when empty;
 * other keys are skipped when reading.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get alliance members request
    /// </summary>


	public class ReqGetAllianceMembers : ProtoItem
	{
		public string allianceId = string.Empty;

		public ReqGetAllianceMembers () { }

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
	        _output.Write(1u, allianceId);
	    }
	}
}
