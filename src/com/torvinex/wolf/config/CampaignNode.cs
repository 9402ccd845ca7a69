/*
 * Defines one step of a campaign as a RakshaItem. Rewards, type, difficulty, dialogs and an XP
 * multiplier travel on numbered proto keys. campaignLevel_id is turned into a CampaignLevel
 * through GetDb<config.GameConfig>() when campaignLevel is read, and the result is cached.
 * CampaignGroup holds these nodes in its campaignNodes array and writes them under its own key 3.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	public class CampaignNode : RakshaItem {
		public String id = string.Empty;  
		public BaseReward[] winRewards = new BaseReward[0];
		[DefaultValue(CampaignNodeType.UnknownCampaignNodeType)]
		public CampaignNodeType type;
		[DefaultValue("")]
		public String campaignLevel_id = string.Empty;
		private CampaignLevel _campaignLevel;  
		[DefaultValue("")]
		public String name = string.Empty;  
		[DefaultValue(0)]
		public int difficultyPower;
		[DefaultValue("")]
		public String desc = string.Empty;  
		[DefaultValue(0f)]
		public float troopXpMultiplier;
		[DefaultValue(null)]
		public DialogScript startDialog;
		[DefaultValue(null)]
		public DialogScript endWinDialog;
		[DefaultValue(null)]
		public DialogScript endLoseDialog;

	  public CampaignNode() { }
		public CampaignNode(raksha.RakshaRoot root) : base(root) { }

	  /// <summary>
	  /// Looks up again only when _IsPropertyDirty returns true for the cached level and
	  /// campaignLevel_id.
	  /// </summary>
	  [JsonIgnore]
	  public CampaignLevel campaignLevel { get { if(_IsPropertyDirty(_campaignLevel, campaignLevel_id)) { _campaignLevel = GetDb<config.GameConfig>().GetCampaignLevelById(campaignLevel_id); } return _campaignLevel; } }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				// Each element is built by BaseReward.ReadAndCreate, passed in as the element
				// reader, instead of by a reader fixed to the BaseReward type.
				case 2: winRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
				// Read as an unsigned integer, and Write casts back to uint under the same key. An
				// enum value of 0 is not written at all and reads back as the field's zero
				// default.
				case 3: type = (CampaignNodeType)_input.ReadUint(); break;
				case 4: campaignLevel_id = _input.ReadString(); break;
				case 5: name = _input.ReadString(); break;
				case 8: difficultyPower = _input.ReadIntZ(); break;
				case 9: desc = _input.ReadString(); break;
				case 10: troopXpMultiplier = _input.ReadFloat(); break;
				case 11: startDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
				case 12: endWinDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
				case 13: endLoseDialog = (DialogScript)_input.ReadObject(typeof(DialogScript)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if(winRewards != null) { _output.Write(2, winRewards); }
			if(type != 0) { _output.Write(3, (uint)type); }
			if(!string.IsNullOrEmpty(campaignLevel_id)) { _output.Write(4, campaignLevel_id); }
			if(name != string.Empty) { _output.Write(5, name); }
			if(difficultyPower != 0) { _output.WriteZ(8, difficultyPower); }
			if(desc != string.Empty) { _output.Write(9, desc); }
			// A multiplier of 0 is omitted and reads back as the field's default 0, so zero and an
			// absent key cannot be told apart.
			if(troopXpMultiplier != 0) { _output.Write(10, troopXpMultiplier); }
			if(startDialog != null) { _output.Write(11, startDialog); }
			if(endWinDialog != null) { _output.Write(12, endWinDialog); }
			if(endLoseDialog != null) { _output.Write(13, endLoseDialog); }
		}
  }
}
