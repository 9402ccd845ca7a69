/*
 * Sends a project template id and an int amount to contribute, with an optional contribution time
 * as a long under key 3.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// donate resources to alliance project request
    /// </summary>


	public class ReqContributeToAllianceProject : ProtoItem
	{
		public string projectTemplateId = string.Empty;

		public int amount = 0;

		[DefaultValue(0L)]
		public long contributionTime = 0L;

		public ReqContributeToAllianceProject () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: projectTemplateId = _input.ReadString(); break;
	            case 2: amount = _input.ReadInt(); break;
	            case 3: contributionTime = _input.ReadLong(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        _output.Write(1u, projectTemplateId);
	        _output.Write(2u, amount);
	        // A contributionTime of 0, its DefaultValue, is not written; a reader then keeps 0, so
	        // 0 and an absent time look the same.
	        if (contributionTime != 0L)
	        {
	            _output.Write(3u, contributionTime);
	        }
	    }
	}
}
