/*
 * Links a faction id to a prefab id and resolves each through GetDb<GameConfig>(): the faction to
 * a FactionConfig and the prefab to a UnityAsset. Both ids are optional on the wire and are left
 * out when null or empty, so they read back as string.Empty.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class FactionPrefab : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string faction_id = string.Empty;
		
		[DefaultValue("")]
		public string prefab_id = string.Empty;
		
		public FactionPrefab() {}
		public FactionPrefab(RakshaRoot root) : base(root) {}
		
		/// <summary>
		/// GetFactionConfigById runs when _IsPropertyDirty returns true for _faction and
		/// faction_id. Nothing here stops an empty faction_id from reaching that lookup.
		/// </summary>
		[JsonIgnore]
		public FactionConfig faction
		{
			get
			{
				if( _IsPropertyDirty(_faction, faction_id) ) _faction  = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				return _faction;
			}
		}
		private FactionConfig _faction;
		
		[JsonIgnore]
		public UnityAsset prefab
		{
			get
			{
				if( _IsPropertyDirty(_prefab, prefab_id) ) _prefab  = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				return _prefab;
			}
		}
		private UnityAsset _prefab;
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: faction_id = _input.ReadString(); break;
				case 2: prefab_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(faction_id)) _output.Write(1, faction_id);
			if (!string.IsNullOrEmpty(prefab_id)) _output.Write(2, prefab_id);
		}
		
	}
	
}
