/*
 * Configures a screen canvas as a RakshaItem. prefab_id names a UnityAsset that the prefab
 * property fetches from GetDb<config.GameConfig>() and caches. The effect, faction prefab and
 * scene bundle arrays travel as nested objects on keys 3 to 6, with extensions on key 100.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	// Main canvas config - canvas for managing and viewing screen
	public class CanvasConfig : RakshaItem {
		public String id = string.Empty;  
		[DefaultValue("")]
		public String prefab_id = string.Empty;
		private UnityAsset _prefab;  
		public EnvironmentalEffectTemplate[] environmentalEffects = new EnvironmentalEffectTemplate[0];
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		/// <summary>
		/// This has the same element type as factionPrefab but its own key, 5 versus 4. Keeping the
		/// two key numbers apart in ReadKey and Write is what stops one list loading into the
		/// other.
		/// </summary>
		public FactionPrefab[] preloadBundlesByAsset = new FactionPrefab[0];
		public FactionSceneBundle[] sceneBundle = new FactionSceneBundle[0];
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

	  public CanvasConfig() { }
		public CanvasConfig(raksha.RakshaRoot root) : base(root) { }

	  /// <summary>
	  /// Looks up again only when _IsPropertyDirty returns true for the cache and prefab_id.
	  /// </summary>
	  [JsonIgnore]
	  public UnityAsset prefab { get { if(_IsPropertyDirty(_prefab, prefab_id)) { _prefab = GetDb<config.GameConfig>().GetUnityAssetById(prefab_id); } return _prefab; } }

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				case 2: prefab_id = _input.ReadString(); break;
				case 3: environmentalEffects = (EnvironmentalEffectTemplate[])_input.ReadObjects(typeof(EnvironmentalEffectTemplate)); break;
				case 4: factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
				case 5: preloadBundlesByAsset = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
				case 6: sceneBundle = (FactionSceneBundle[])_input.ReadObjects(typeof(FactionSceneBundle)); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Only id is written unconditionally. Arrays are skipped only when null, so an empty array
		/// is still emitted.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if(!string.IsNullOrEmpty(prefab_id)) { _output.Write(2, prefab_id); }
			if(environmentalEffects != null) { _output.Write(3, environmentalEffects); }
			if(factionPrefab != null) { _output.Write(4, factionPrefab); }
			if(preloadBundlesByAsset != null) { _output.Write(5, preloadBundlesByAsset); }
			if(sceneBundle != null) { _output.Write(6, sceneBundle); }
			if(extensions != null) { _output.Write(100, extensions); }
		}
  }
}
