/*
 * Describes a visual effect: a prefab id resolved to a UnityAsset, an int spawnChance, and child
 * effects of the same type, which form a tree. ReadKey reads the children with ReadObjects under
 * key 3, and Write passes them back as ProtoItem[] under the same key.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EnvironmentalEffectTemplate : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string vfxPrefab_id = string.Empty;
		
		[DefaultValue(0)]
		public int spawnChance = 0;
		
		public EnvironmentalEffectTemplate[] subEnvironmentalEffects = new EnvironmentalEffectTemplate[] { };
		
		public EnvironmentalEffectTemplate() {}
		public EnvironmentalEffectTemplate(RakshaRoot root) : base(root) {}
		
		/// <summary>
		/// GetUnityAssetById is called only when _IsPropertyDirty returns true for the cached
		/// _vfxPrefab and vfxPrefab_id; otherwise the cached asset is returned.
		/// </summary>
		[JsonIgnore]
		public UnityAsset vfxPrefab
		{
			get
			{
				if( _IsPropertyDirty(_vfxPrefab, vfxPrefab_id) ) _vfxPrefab  = GetDb<GameConfig>().GetUnityAssetById(vfxPrefab_id);
				return _vfxPrefab;
			}
		}
		private UnityAsset _vfxPrefab;
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: vfxPrefab_id = _input.ReadString(); break;
				case 2: spawnChance = _input.ReadIntZ(); break;
				// Each child is an EnvironmentalEffectTemplate, so children can hold children of
				// their own. This method places no limit on depth.
				case 3: subEnvironmentalEffects = _input.ReadObjects(typeof(EnvironmentalEffectTemplate)) as EnvironmentalEffectTemplate[]; break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(vfxPrefab_id)) _output.Write(1, vfxPrefab_id);
			// A spawnChance of 0 is omitted. The code sets no range on the value.
			if (spawnChance != 0) _output.WriteZ(2, spawnChance);
			if (subEnvironmentalEffects != null) _output.Write(3, (ProtoItem[]) subEnvironmentalEffects);
		}
		
	}
	
}
