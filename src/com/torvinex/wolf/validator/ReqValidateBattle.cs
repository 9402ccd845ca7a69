/*
 * Battle validation request bundling a battle result, village layout, game config, config URL and
 * troop levels at tags 1 to 5. Nested messages are decoded with ReadObject into their model or
 * config types.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.validator {
	public class ReqValidateBattle : ProtoItem {
		[DefaultValue(null)]
		public com.torvinex.wolf.model.BattleResultTO battleResult = null;
		[DefaultValue(null)]
		public com.torvinex.wolf.config.VillageLayout villageLayout = null;
		[DefaultValue(null)]
		public com.torvinex.wolf.config.GameConfig config = null;
		[DefaultValue("")]
		public string configUrl = string.Empty;
		[DefaultValue(null)]
		public com.torvinex.wolf.model.TroopLevelsTO troopLevels = null;

		public ReqValidateBattle() {
		}

		/// <summary>
		/// Unknown tags are skipped. A missing tag leaves its field null, or leaves configUrl
		/// empty.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.battleResult = (com.torvinex.wolf.model.BattleResultTO)_input.ReadObject(typeof(com.torvinex.wolf.model.BattleResultTO));
					break;
            	case 2:
					this.villageLayout = (com.torvinex.wolf.config.VillageLayout)_input.ReadObject(typeof(com.torvinex.wolf.config.VillageLayout));
					break;
            	case 3:
					this.config = (com.torvinex.wolf.config.GameConfig)_input.ReadObject(typeof(com.torvinex.wolf.config.GameConfig));
					break;
            	case 4:
					this.configUrl = _input.ReadString();
					break;
            	case 5:
					this.troopLevels = (com.torvinex.wolf.model.TroopLevelsTO)_input.ReadObject(typeof(com.torvinex.wolf.model.TroopLevelsTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// Every field is optional on the wire: null objects and an empty configUrl are left out,
		/// so a message may carry any subset of the five.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (battleResult != null) {
				_output.Write(1U, battleResult);
			}
			if (villageLayout != null) {
				_output.Write(2U, villageLayout);
			}
			if (config != null) {
				_output.Write(3U, config);
			}
			if (!string.IsNullOrEmpty(configUrl)) {
				_output.Write(4U, configUrl);
			}
			if (troopLevels != null) {
				_output.Write(5U, troopLevels);
			}
		}
	}
}
