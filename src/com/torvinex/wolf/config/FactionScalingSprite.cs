/*
 * Links a faction id to a scaling sprite id, with JsonIgnore properties that resolve them to a
 * FactionConfig and a ScalingSprite through GetDb<GameConfig>(). Each lookup is repeated only when
 * _IsPropertyDirty returns true for its cache and id.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class FactionScalingSprite : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string faction_id = string.Empty;
		
		[DefaultValue("")]
		public string scalingSprite_id = string.Empty;
		
		public FactionScalingSprite() {}
		public FactionScalingSprite(RakshaRoot root) : base(root) {}
		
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
		public ScalingSprite scalingSprite
		{
			get
			{
				if( _IsPropertyDirty(_scalingSprite, scalingSprite_id) ) _scalingSprite  = GetDb<GameConfig>().GetScalingSpriteById(scalingSprite_id);
				return _scalingSprite;
			}
		}
		private ScalingSprite _scalingSprite;
		
		/// <summary>
		/// Keys 1 and 2 are the only ones read; any other key is skipped, and the field it would
		/// have set keeps its current value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: faction_id = _input.ReadString(); break;
				case 2: scalingSprite_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Empty ids are not written, so after a round trip they read back as the string.Empty
		/// initializers.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(faction_id)) _output.Write(1, faction_id);
			if (!string.IsNullOrEmpty(scalingSprite_id)) _output.Write(2, scalingSprite_id);
		}
		
	}
	
}
