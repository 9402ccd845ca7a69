/*
 * Carries several leaderboards as a LeaderboardDataTO array under key 1, read with ReadObjects and
 * written when non-null.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespLeaderboardDashboard : ProtoItem
	{
		/// <summary>
		/// Starts empty, so a reply without key 1 yields zero leaderboards rather than null.
		/// </summary>
		public LeaderboardDataTO[] leaderboards = new LeaderboardDataTO [0]; 

		public RespLeaderboardDashboard ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				leaderboards = (LeaderboardDataTO [])_input.ReadObjects (typeof(LeaderboardDataTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (leaderboards != null) {
				_output.Write (1u, leaderboards);
			}
		}
	}
}
