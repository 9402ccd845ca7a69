/*
 * Request storing the last battle setup (key 1) and a list of squad selections (key 2), both of
 * type BattleSetupTO. Write leaves out whichever is null. On read, a missing battleSetup stays
 * null and missing selections stay an empty array.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdatePreviousBattleSetup : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(null)]
		public com.torvinex.wolf.model.BattleSetupTO battleSetup = null;

		public com.torvinex.wolf.model.BattleSetupTO[] squadSelections = new com.torvinex.wolf.model.BattleSetupTO[0];

		public ReqUpdatePreviousBattleSetup() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					battleSetup = (com.torvinex.wolf.model.BattleSetupTO)_input.ReadObject(typeof(com.torvinex.wolf.model.BattleSetupTO));
					break;
				case 2:
					// No factory is passed here, so elements are created from the BattleSetupTO
					// type alone.
					squadSelections = (com.torvinex.wolf.model.BattleSetupTO[])_input.ReadObjects(typeof(com.torvinex.wolf.model.BattleSetupTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(battleSetup != null) {
				_output.Write(1, battleSetup);
			}
		
			if(squadSelections != null) {
				_output.Write(2, squadSelections);
			}
		}
	}
}
#pragma warning restore 109
