/*
 * A request without fields: ReadKey skips every key it receives and Write produces no data, so any
 * extra keys from the sender are ignored.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// get alliance war progress and leaderboard
    /// </summary>


	public class ReqGetWarProgress : ProtoItem
	{
		public ReqGetWarProgress () { }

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
