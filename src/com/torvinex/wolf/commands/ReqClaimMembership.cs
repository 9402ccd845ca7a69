/*
 * Carries one alliance id under key 1 for a membership claim.
 */
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// claim alliance membership request
    /// </summary>


	public class ReqClaimMembership : ProtoItem
	{
		[DefaultValue("")]
		public string allianceId = string.Empty;

		public ReqClaimMembership () { }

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
	        // A null or empty allianceId is left out, and on reading the field then stays at its
	        // empty-string default.
	        if (!String.IsNullOrEmpty(allianceId))
	        {
	            _output.Write(1u, allianceId);
	        }
	    }
	}
}
