/*
 * Names an entity variant and holds the ids of its abilities and passive effects, which the
 * JsonIgnore properties turn into AbilityTemplate and EffectTemplate arrays through
 * GetDb<GameConfig>(). ReadKey fills the id arrays and Write emits them. The resolved arrays are
 * caches filled on the first get and never cleared, so they keep the ids as they stood at that
 * first access.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EntityVariantTemplate : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string name = string.Empty;
		
		public string[] abilities_id = new string[] { };
		
		public string[] abilitiesOnDestroy_id = new string[] { };
		
		public string[] passiveEffects_id = new string[] { };
		
		[DefaultValue("")]
		public string viewName = string.Empty;
		
		public string[] abilitiesProjectileWithinProximity_id = new string[] { };
		
		public EntityVariantTemplate() {}
		public EntityVariantTemplate(RakshaRoot root) : base(root) {}
		
		/// <summary>
		/// The lookup runs only while _abilities is null. Once it is filled, reassigning
		/// abilities_id does not change what this property returns, and the same holds for the
		/// other three lists.
		/// </summary>
		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get
			{
				if( _abilities == null ) _abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
				return _abilities;
			}
		}
		private AbilityTemplate[] _abilities;
		
		[JsonIgnore]
		public AbilityTemplate[] abilitiesOnDestroy
		{
			get
			{
				if( _abilitiesOnDestroy == null ) _abilitiesOnDestroy = GetDb<GameConfig>().GetAbilitiesList(abilitiesOnDestroy_id);
				return _abilitiesOnDestroy;
			}
		}
		private AbilityTemplate[] _abilitiesOnDestroy;
		
		[JsonIgnore]
		public EffectTemplate[] passiveEffects
		{
			get
			{
				if( _passiveEffects == null ) _passiveEffects = GetDb<GameConfig>().GetEffectsList(passiveEffects_id);
				return _passiveEffects;
			}
		}
		private EffectTemplate[] _passiveEffects;
		
		/// <summary>
		/// Resolved with GetAbilitiesList, the same call used by abilities and abilitiesOnDestroy.
		/// passiveEffects is the only list here that goes through GetEffectsList.
		/// </summary>
		[JsonIgnore]
		public AbilityTemplate[] abilitiesProjectileWithinProximity
		{
			get
			{
				if( _abilitiesProjectileWithinProximity == null ) _abilitiesProjectileWithinProximity = GetDb<GameConfig>().GetAbilitiesList(abilitiesProjectileWithinProximity_id);
				return _abilitiesProjectileWithinProximity;
			}
		}
		private AbilityTemplate[] _abilitiesProjectileWithinProximity;
		
		/// <summary>
		/// Keys 2, 3, 4 and 6 each read a whole string array. Each case simply replaces its field,
		/// so the order of keys in the stream does not matter.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: name = _input.ReadString(); break;
				case 2: abilities_id = _input.ReadStrings(); break;
				case 3: abilitiesOnDestroy_id = _input.ReadStrings(); break;
				case 4: passiveEffects_id = _input.ReadStrings(); break;
				case 5: viewName = _input.ReadString(); break;
				case 6: abilitiesProjectileWithinProximity_id = _input.ReadStrings(); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// The four id arrays are passed to Write with no null or empty check, while name and
		/// viewName are left out when null or empty.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(name)) _output.Write(1, name);
			_output.Write(2, abilities_id);
			_output.Write(3, abilitiesOnDestroy_id);
			_output.Write(4, passiveEffects_id);
			if (!string.IsNullOrEmpty(viewName)) _output.Write(5, viewName);
			_output.Write(6, abilitiesProjectileWithinProximity_id);
		}
		
	}
	
}
