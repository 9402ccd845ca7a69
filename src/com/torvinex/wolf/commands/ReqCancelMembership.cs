/*
 * An empty request with no fields: ReadKey skips whatever key it is given and Write emits nothing,
 * so the request carries no payload.
 */
using raksha;

using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// cancel alliance membership request
    /// </summary>


	public class ReqCancelMembership : ProtoItem
	{
		public ReqCancelMembership () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	    }
	}
}
