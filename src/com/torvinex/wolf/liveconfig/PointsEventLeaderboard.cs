/*
 * Holds an array of tiers and an optional top prize image, read and written under keys 1 and 2,
 * with each tier handling its own fields.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Tiers of a points event leaderboard and the image of its top prize.
	/// </summary>
	public class PointsEventLeaderboard : RakshaItem {
		public PointsEventLeaderboardTier[] tiers = new PointsEventLeaderboardTier[0];
		[DefaultValue(null)]
		public LiveImage topPrizeImage;

		public PointsEventLeaderboard() : base() {
		}

		public PointsEventLeaderboard(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// Reading key 1 replaces the tiers array as a whole, and a missing key leaves the
				// empty initializer array in place.
				case 1: tiers = (PointsEventLeaderboardTier[])_input.ReadObjects(typeof(PointsEventLeaderboardTier)); break;
				case 2: topPrizeImage = (LiveImage)_input.ReadObject(typeof(LiveImage)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (tiers != null) _output.Write(1, tiers);
			if (topPrizeImage != null) _output.Write(2, topPrizeImage);
		}
	}
}
