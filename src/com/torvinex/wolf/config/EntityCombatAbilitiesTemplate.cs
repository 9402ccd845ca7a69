/*
 * Groups an entity's passive effects and several ability lists. Each is stored as an id array and
 * resolved on first access into templates through GetDb<GameConfig>(). Write sends the four id
 * arrays on every call, the id only when non-empty, dodgeChance only when non-zero and extensions
 * whenever non-null. ReadKey reads them back under the same keys, 1 to 6 and 100.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EntityCombatAbilitiesTemplate: raksha.RakshaItem
    {
		[DefaultValue("")]
		public string id = string.Empty;
		public string[] passiveEffects_id = new string[0];
	
		/// <summary>
		/// Each template-array cache in this class is built once, when first read while null, and
		/// is not rebuilt when the matching *_id array is later replaced.
		/// </summary>
		EffectTemplate[] _passiveEffects;

		public EntityCombatAbilitiesTemplate()
		{
		}

		public EntityCombatAbilitiesTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public EffectTemplate[] passiveEffects
		{
			get
			{
				if(_passiveEffects==null)
					_passiveEffects = GetDb<GameConfig>().GetEffectsList(passiveEffects_id);
				return _passiveEffects;
			}
		}
		
		public string[] abilities_id = new string[0];
	
		AbilityTemplate[] _abilities;

		[JsonFx.Json.JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get
			{
				if(_abilities==null)
					_abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
				return _abilities;
			}
		}
		public string[] abilitiesOnDestroy_id = new string[0];
	
		AbilityTemplate[] _abilitiesOnDestroy;

		[JsonFx.Json.JsonIgnore]
		public AbilityTemplate[] abilitiesOnDestroy
		{
			get
			{
				if(_abilitiesOnDestroy==null)
					_abilitiesOnDestroy = GetDb<GameConfig>().GetAbilitiesList(abilitiesOnDestroy_id);
				return _abilitiesOnDestroy;
			}
		}
		/// <summary>
		/// This is written under key 5 only when non-zero; a stored 0 is omitted and reads back as
		/// 0.
		/// </summary>
		[DefaultValue(0f)]
		public float dodgeChance;
		public string[] abilitiesProjectileWithinProximity_id = new string[0];
	
		AbilityTemplate[] _abilitiesProjectileWithinProximity;

		[JsonFx.Json.JsonIgnore]
		public AbilityTemplate[] abilitiesProjectileWithinProximity
		{
			get
			{
				if(_abilitiesProjectileWithinProximity==null)
					_abilitiesProjectileWithinProximity = GetDb<GameConfig>().GetAbilitiesList(abilitiesProjectileWithinProximity_id);
				return _abilitiesProjectileWithinProximity;
			}
		}
		
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public override void Write(raksha.ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id)) _output.Write(1, id);
			// The id arrays are written without an emptiness check, so an entity with no passive
			// effects still reaches _output.Write for key 2.
			_output.Write(2, passiveEffects_id);
			_output.Write(3, abilities_id);
			_output.Write(4, abilitiesOnDestroy_id);
			if(dodgeChance!=0f) _output.Write(5, dodgeChance);
			_output.Write(6, abilitiesProjectileWithinProximity_id);
			if(extensions!=null) _output.Write(100, extensions);
		
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: id = _input.ReadString(); break;
				case 2: passiveEffects_id = _input.ReadStrings(); break;
				case 3: abilities_id = _input.ReadStrings(); break;
				case 4: abilitiesOnDestroy_id = _input.ReadStrings(); break;
				case 5: dodgeChance = _input.ReadFloat(); break;
				case 6: abilitiesProjectileWithinProximity_id = _input.ReadStrings(); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}


    }

}
