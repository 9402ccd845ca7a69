/*
 * Describes one playable level as a RakshaItem. Layout, triggers, loot and flags are read from and
 * written to numbered proto keys. canvas_id and troopList_id are resolved into CanvasConfig and
 * TroopUpgradePath objects through GetDb<config.GameConfig>() only when their properties are read.
 * The resolved objects live in private caches kept out of JSON by JsonIgnore.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	public class CampaignLevel : RakshaItem {
		public String id = string.Empty;  
		[DefaultValue(null)]
		public VillageLayout layout;
		public WorldTrigger[] triggers = new WorldTrigger[0];
		[DefaultValue("")]
		public String name = string.Empty;  
		public Resource[] loot = new Resource[0];
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		[DefaultValue(false)]
		public bool simulateBattle;
		[DefaultValue(false)]
		public bool userIsDefender;
		/// <summary>
		/// Defaults to true, so Write emits key 14 only when it is false, and a record without key
		/// 14 reads back as true.
		/// </summary>
		[DefaultValue(true)]
		public bool preRegisterViews = true;
		[DefaultValue("")]
		public String canvas_id = string.Empty;
		private CanvasConfig _canvas;  
		public String[] troopList_id = new String[0];
		private TroopUpgradePath[] _troopList;  

	  public CampaignLevel() { }
		public CampaignLevel(raksha.RakshaRoot root) : base(root) { }

	  [JsonIgnore]
	  public CanvasConfig canvas { get { if(_IsPropertyDirty(_canvas, canvas_id)) { _canvas = GetDb<config.GameConfig>().GetCanvaseById(canvas_id); } return _canvas; } }
	  /// <summary>
	  /// Filled only while _troopList is null, so a later change to troopList_id keeps the old list
	  /// until the cache is cleared.
	  /// </summary>
	  [JsonIgnore]
	  public TroopUpgradePath[] troopList { get { if(_troopList == null) { _troopList = GetDb<config.GameConfig>().GetTroopUpgradePathsList(troopList_id); } return _troopList; } }

		/// <summary>
		/// Keys without a case go to Skip, and keys that never appear leave the field initializers
		/// in place.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				case 2: layout = (VillageLayout)_input.ReadObject(typeof(VillageLayout)); break;
				case 5: triggers = (WorldTrigger[])_input.ReadObjects(typeof(WorldTrigger)); break;
				case 6: name = _input.ReadString(); break;
				case 7: loot = (Resource[])_input.ReadObjects(typeof(Resource)); break;
				case 10: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				case 11: simulateBattle = _input.ReadBool(); break;
				case 12: userIsDefender = _input.ReadBool(); break;
				case 14: preRegisterViews = _input.ReadBool(); break;
				case 15: canvas_id = _input.ReadString(); break;
				case 17: troopList_id = _input.ReadStrings(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if(layout != null) { _output.Write(2, layout); }
			if(triggers != null) { _output.Write(5, triggers); }
			if(!string.IsNullOrEmpty(name)) { _output.Write(6, name); }
			if(loot != null) { _output.Write(7, loot); }
			if(extensions != null) { _output.Write(10, extensions); }
			if(simulateBattle) { _output.Write(11, simulateBattle); }
			if(userIsDefender) { _output.Write(12, userIsDefender); }
			if(!preRegisterViews) { _output.Write(14, preRegisterViews); }
			if(!string.IsNullOrEmpty(canvas_id)) { _output.Write(15, canvas_id); }
			// Key 17 is written even for an empty array, while the other optional fields are
			// dropped at their defaults.
			_output.Write(17, troopList_id);
		}
  }
}
