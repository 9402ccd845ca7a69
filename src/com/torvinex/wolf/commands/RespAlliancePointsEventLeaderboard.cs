/*
 * Response with the alliance points event leaderboard: an array of tiers under key 1 and the
 * player's own entry under key 2. Write leaves out a null tiers array or a null entry. A reader
 * with no key 2 keeps playerEntry null, so callers have to check it before use.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespAlliancePointsEventLeaderboard : raksha.ProtoItem {
		public com.torvinex.wolf.model.AllianceLeaderboardTierTO[] tiers = new com.torvinex.wolf.model.AllianceLeaderboardTierTO[0];

		[global::System.ComponentModel.DefaultValue(null)]
		public com.torvinex.wolf.model.MyAllianceLeaderboardEntryTO playerEntry = null;

		public RespAlliancePointsEventLeaderboard() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					tiers = (com.torvinex.wolf.model.AllianceLeaderboardTierTO[])_input.ReadObjects(typeof(com.torvinex.wolf.model.AllianceLeaderboardTierTO));
					break;
				case 2:
					playerEntry = (com.torvinex.wolf.model.MyAllianceLeaderboardEntryTO)_input.ReadObject(typeof(com.torvinex.wolf.model.MyAllianceLeaderboardEntryTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(tiers != null) {
				_output.Write(1, tiers);
			}
		
			if(playerEntry != null) {
				_output.Write(2, playerEntry);
			}
		}
	}
}
#pragma warning restore 109
