using System;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;


namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/pvp_battle
	 * 
	 * This file defines condition under which k of loot (chests) shoud be awarded to player.
	 * 
	 * @locale  en_US 
	 * PvP Battle Resource Config
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
	 */
	public class PVPBattleConfig : RakshaItem
	{
		public PVPBattleConfig()
		{
		}
		
		public PVPBattleConfig(RakshaRoot root) : base(root)
		{
		}
		
		/**
		 *  Unique ID of this config
		 */
		[DefaultValue("")]
		public string id = String.Empty;
		
		/**
		 * Source parts/types/pvp_battle/castleLevel
		 * 
		 * This config applies when attacked player is in this castle level.
		 * Must not overlap with other configs.
		 * @example
		 * 19
		 * @locale  en_US 
		 * Castle Level
		 * @locale_end
		 * @default 0
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0L)] 
		public uint castleLevel;
		
		/**
		 * Source parts/types/pvp_battle/battleStage
		 * 
		 * This config applies when attacked player has this battle stage.
		 * Null means that this config applies for any battle state.
		 * @example
		 * 1
		 * @prog_newline
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @locale  en_US 
		 * Battle Stage
		 * @locale_end
		 * @default null
		 */
		[DefaultValue(0L)]
		public uint battleStage;
		
		/**
		 * Source parts/types/pvp_battle/minGold
		 * 
		 * Min amount of gold
		 * Min is inclusive.
		 * @example
		 * 100
		 * @locale_end
		 * @locale  en_US 
		 * Min amound of gold
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @max null
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int minGold;
		
		/**
		 * Source parts/types/pvp_battle/platinumReward
		 * 
		 *  Amount of platinum player to be awarded if player wins battle obtainig wihing loot under
		 *  these conditions.
		 *  @example
		 *  100
		 *  @locale_end
		 * @locale  en_US 
		 * Platinum Reward
		 * @locale_end
		 *  @default 0
		 *  @min 0
		 *  @max null
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int platinumReward;

		/**
		 * Source parts/types/pvp_battle/chest_id
		 * 
		 * ID of ClientChestTemplate config
		 */
		[DefaultValue("")]
		public string chest_id = String.Empty;
		[JsonIgnore]
		public ClientChestTemplate chest {
			get {
				if (_IsPropertyDirty(_chest, chest_id)) {
					_chest = GetDb<GameConfig>().GetClientChestById(chest_id);
				}
				return _chest;
			}
		}
		private ClientChestTemplate _chest;

		
		/**
		 * Source parts/types/pvp_battle/attackWinHonor
		 * 
		 *  The amount of honor awarded when a battle is won by the attacker.
		 * @example
		 * 100
		 * @locale  en_US 
		 * Attack win honor
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @max null
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int attackWinHonor;
		
		/**
		 * Source parts/types/pvp_battle/attackLossHonor
		 * 
		 * The amount of honor awarded when a battle is lost by the attacker.
		 * @example
		 * 100
		 * @locale_end
		 * @locale  en_US 
		 * Attack loss honor
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int attackLossHonor;
		
		/**
		 * Source parts/types/pvp_battle/defenseWinHonor
		 * 
		 *  The amount of honor awarded when a battle is won by the defender.
		 * @example
		 * 100
		 * @locale  en_US 
		 * Defense win honor
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @max null
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int defenseWinHonor;
		
		/**
		 * Source parts/types/pvp_battle/defenseLossHonor
		 * 
		 * The amount of honor awarded when a battle is lost by the defender.
		 * @example
		 * 100
		 * @locale_end
		 * @locale  en_US 
		 * Defense loss honor
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int defenseLossHonor;
		
		/**
		 * Source parts/types/pvp_battle/maxGold
		 * 
		 *  Max amount of gold.
		 *  Max is inclusive.
		 *  @example
		 *  100
		 *  @locale_end
		 @  @locale  en_US 
		 * Max amount of gold
		 * @locale_end
		 *  @default 0
		 *  @min 0
		 *  @max null
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int maxGold;
		
		/**
		 * Source parts/types/pvp_battle/ghost
		 * 
		 *  Defines if the config is ghost targeted or not.
		 *  @example
		 *  true
		 *  @locale_end
		 @  @locale  en_US 
		 * Ghost
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @default false 
		 */
		[DefaultValue(false)]
		public bool ghost;
		
		/**
		 * Source parts/types/shard_reward/winDifficulty
		 * 
		 *  Ghost PvP win shard difficulty probability.
		 *  @example
		 *  0.2
		 *  @locale_end
		 *  @locale  en_US 
		 * Win difficulty
		 * @locale_end
		 *  @default 0
		 *  @min 0
		 *  @max 1 
		 *  @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue(0f)]
		public float winDifficulty;
		
		/**
		 *  Data
		 *  
		 *  Any data that you might need for this config
		 *  @example
		 *  Upgrade = Minor
		 */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


		//
		// Code			
		//
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:  
					id = _input.ReadString(); 
					break;
				case 2:  
					// Castle level and battle stage are unsigned plain varints, while gold, reward
					// and honor counts are zigzag signed ints; each key has to keep its encoding
					// on both read and write.
					castleLevel = _input.ReadUint(); 
					break;
				case 3:  
					// 0 is both the default and the value that is never written, so a stored
					// battle stage of 0 cannot be told apart from an unset one.
					battleStage = _input.ReadUint(); 
					break;
				case 5:   
					minGold = _input.ReadIntZ(); 
					break;
				case 6:   
					platinumReward = _input.ReadIntZ(); 
					break;
				case 7:  
					chest_id = _input.ReadString(); 
					break;
				case 8:   
					attackWinHonor = _input.ReadIntZ(); 
					break;
				case 9:   
					attackLossHonor = _input.ReadIntZ(); 
					break;
				case 10:   
					defenseWinHonor = _input.ReadIntZ(); 
					break;
				case 11:   
					defenseLossHonor = _input.ReadIntZ(); 
					break;
				case 12:   
					// maxGold is key 12, not adjacent to minGold at key 5; key 4 is unused and
					// would be skipped if found.
					maxGold = _input.ReadIntZ(); 
					break;
				case 13: 
					ghost = _input.ReadBool();
					break;
				case 14: 
					winDifficulty = _input.ReadFloat();
					break;
				case 100:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
					break;
				default:  
					_input.Skip(); 
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!String.IsNullOrEmpty(id)) {
				_output.Write(1u, id);
			}
			if (castleLevel != 0u) {
				_output.Write(2u, castleLevel);
			}
			if (battleStage != 0u) {
				_output.Write(3u, battleStage);
			}
			// A value of 0 is omitted and reads back as 0, so both a missing key and an explicit
			// zero give the same result.
			if (minGold != 0) {
				_output.WriteZ(5u, minGold);
			}
			if (platinumReward != 0) {
				_output.WriteZ(6u, platinumReward);
			}
			if (!String.IsNullOrEmpty(chest_id)) {
				_output.Write(7u, chest_id);
			}
			if (attackWinHonor != 0) {
				_output.WriteZ(8u, attackWinHonor);
			}
			if (attackLossHonor != 0) {
				_output.WriteZ(9u, attackLossHonor);
			}
			if (defenseWinHonor != 0) {
				_output.WriteZ(10u, defenseWinHonor);
			}
			if (defenseLossHonor != 0) {
				_output.WriteZ(11u, defenseLossHonor);
			}
			if (maxGold != 0) {
				_output.WriteZ(12u, maxGold);
			}
			if (ghost != false) {
				_output.Write(13u, ghost);
			}
			// The shard difficulty is a float expected between 0 and 1, for example 0.2; exactly 0
			// is not stored.
			if (winDifficulty != 0f) {
				_output.Write(14u, winDifficulty);
			}
			if (extensions != null) {
                _output.Write(100u, extensions);
            }
		}
	}
}
