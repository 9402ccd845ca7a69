/*
 * Carries one LeaderboardDataTO under key 1; other keys are skipped, and Write sends it only when
 * set.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespLeaderboard : ProtoItem
	{
		/// <summary>
		/// Stays null when the reply has no key 1, so callers must check it before use.
		/// </summary>
		[DefaultValue (null)]
		public LeaderboardDataTO leaderboard;

		public RespLeaderboard ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				leaderboard = (LeaderboardDataTO)_input.ReadObject (typeof(LeaderboardDataTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (leaderboard != null) {
				_output.Write (1u, leaderboard);
			}
		}
	}
}
