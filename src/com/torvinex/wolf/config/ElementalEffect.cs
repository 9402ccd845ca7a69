/*
 * Stores the mana and multiplier settings of an elemental effect, plus three id lists that resolve
 * on first access to effect and ability templates through GetDb<GameConfig>(). Write and ReadKey
 * share keys 1, 2, 5, 6 and 10 to 12. The numeric fields are written only when non-zero, while the
 * three id arrays are always written.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class ElementalEffect: raksha.RakshaItem
    {
		[DefaultValue(0f)]
		public float manaRange;
		[DefaultValue(0L)]
		public uint maxMana;
		[DefaultValue(0f)]
		public float dmgIncreaseMultiplier;
		[DefaultValue(0f)]
		public float speedIncreaseMultiplier;

		public  string[] fullManaEffect_id = new string[0];
	
		/// <summary>
		/// This is filled on the first read of fullManaEffect and rebuilt only while null, so
		/// assigning a new fullManaEffect_id afterwards does not change what the property returns.
		/// </summary>
		EffectTemplate[] _fullManaEffect;

		public ElementalEffect()
		{
		}

		public ElementalEffect(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public  EffectTemplate[] fullManaEffect
		{
			get
			{
				if(_fullManaEffect==null)
					_fullManaEffect = GetDb<GameConfig>().GetEffectsList(fullManaEffect_id);
				return _fullManaEffect;
			}
		}
		
		public string[] fullManaDeathAbility_id = new string[0];
	
		AbilityTemplate[] _fullManaDeathAbility;

		[JsonFx.Json.JsonIgnore]
		public AbilityTemplate[] fullManaDeathAbility
		{
			get
			{
				if(_fullManaDeathAbility==null)
					_fullManaDeathAbility = GetDb<GameConfig>().GetAbilitiesList(fullManaDeathAbility_id);
				return _fullManaDeathAbility;
			}
		}
		public string[] normalManaDeathAbility_id = new string[0];
	
		AbilityTemplate[] _normalManaDeathAbility;

		[JsonFx.Json.JsonIgnore]
		public AbilityTemplate[] normalManaDeathAbility
		{
			get
			{
				if(_normalManaDeathAbility==null)
					_normalManaDeathAbility = GetDb<GameConfig>().GetAbilitiesList(normalManaDeathAbility_id);
				return _normalManaDeathAbility;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			if(manaRange!=0f) _output.Write(1, manaRange);
			if(maxMana!=0) _output.Write(2, maxMana);
			if(dmgIncreaseMultiplier!=0f) _output.Write(5, dmgIncreaseMultiplier);
			if(speedIncreaseMultiplier!=0f) _output.Write(6, speedIncreaseMultiplier);
			// This array is written even when empty, as are keys 11 and 12, because no emptiness
			// check guards them.
			_output.Write(10, fullManaEffect_id);
			_output.Write(11, fullManaDeathAbility_id);
			_output.Write(12, normalManaDeathAbility_id);
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: manaRange = _input.ReadFloat(); break;
				// maxMana is unsigned, so it is read through ReadUint to match the uint value that
				// Write passes for key 2.
				case 2: maxMana = _input.ReadUint(); break;
				case 5: dmgIncreaseMultiplier = _input.ReadFloat(); break;
				case 6: speedIncreaseMultiplier = _input.ReadFloat(); break;
				case 10: fullManaEffect_id = _input.ReadStrings(); break;
				case 11: fullManaDeathAbility_id = _input.ReadStrings(); break;
				case 12: normalManaDeathAbility_id = _input.ReadStrings(); break;
				default: _input.Skip(); break;
			}
		}


    }

}
