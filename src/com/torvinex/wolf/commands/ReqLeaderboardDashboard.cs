/*
 * Carries no fields: Write emits nothing and ReadKey skips every key, so any data sent with it is
 * ignored.
 */
using raksha;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// leaderboard dashboard request
    /// </summary>


	public class ReqLeaderboardDashboard : ProtoItem
	{
		public ReqLeaderboardDashboard () { }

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
