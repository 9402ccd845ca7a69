/*
 * Requests a LeaderboardType with an offset and a count, as keys 1 to 3.
 */
using raksha;
using System.ComponentModel;

using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// leaderboard request
    /// </summary>


	public class ReqLeaderboard : ProtoItem
	{
		public LeaderboardType type = LeaderboardType.UnknownLeaderboard;

		[DefaultValue(0)]
		public int offset = 0;

		[DefaultValue(20)]
		public int count = 20;

		public ReqLeaderboard () { }

	    protected override void ReadKey(int _key, ProtoInput _input)
	    {
	        switch (_key)
	        {
	            case 1: type = (LeaderboardType) _input.ReadUint(); break;
	            case 2: offset = _input.ReadInt(); break;
	            case 3: count = _input.ReadInt(); break;
	            default: _input.Skip(); break;
	        }
	    }

	    public override void Write(ProtoOutput _output)
	    {
	        // The type is always written as a uint, even at UnknownLeaderboard.
	        _output.Write(1u, (uint) type);
	        if (offset != 0)
	        {
	            _output.Write(2u, offset);
	        }
	        // count is sent only when it is not 20: a request for 20 writes key 1, plus key 2 if
	        // offset is nonzero, and the reader falls back to 20.
	        if (count != 20)
	        {
	            _output.Write(3u, count);
	        }
	    }
	}
}
