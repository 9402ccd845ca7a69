/*
 * Pairs an IntRange of ranks with the reward ids they earn, under keys 1 and 2.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Ranks of a points event leaderboard and the event rewards they earn, by id.
	/// </summary>
	public class PointsEventLeaderboardTier : RakshaItem {
		[DefaultValue(null)]
		public IntRange ranks;
		public string[] rewards = new string[0];

		public PointsEventLeaderboardTier() : base() {
		}

		public PointsEventLeaderboardTier(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// ranks stays null when key 1 is absent, Write then leaves it out, and code
				// reading ranks sees null in that case.
				case 1: ranks = (IntRange)_input.ReadObject(typeof(IntRange)); break;
				case 2: rewards = _input.ReadStrings(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (ranks != null) _output.Write(1, ranks);
			_output.Write(2, rewards);
		}
	}
}
