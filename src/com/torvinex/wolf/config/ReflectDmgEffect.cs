using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/reflect_dmg
	 * 
	 * This effects reflects damage to the attacker so that defending entities don't necessary need to
	 * take the damage to deal damage to their attackers.
	 * 
	 * @locale  en_US 
	 * Reflect damage effect
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER
	 */
	public class ReflectDmgEffect : RakshaItem
	{
		public ReflectDmgEffect()
		{
		}
		
		public ReflectDmgEffect(RakshaRoot root) : base(root)
		{
		}
		
		/**
		 * Source parts/types/reflect_dmg/percentage
		 * 
		 * This value determines the percentage of the damage that is reflected as damage
		 * to the attacker, 1 would be all, 0 would be none.
		 * 
		 * @locale  en_US 
		 * Reflection percentage
		 * @locale_end
		 * 
		 * @min_max 0 1
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float percentage;

		/**
		 * Source parts/types/reflect_dmg/damageTypes
		 * 
		 * A list of damage type identifiers that should be reflected by this effect.
		 * 
		 * @locale  en_US 
		 * Damage types
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @prog_newline
		 * @example 
		 * [{"damageType":"hammer"}]
		 * 
		 */
		public string[] damageTypes = new string[0];
		
		/**
		 * Source parts/types/reflect_dmg/maxDistance
		 * 
		 * The max distance in which this effect is applied, it is the distance between the attacker
		 * and the defender. If the distance is larger than this value it will no be reflected, if it
		 * is less or equal it will be reflected.
		 * 
		 * @locale  en_US 
		 * Max distance
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float maxDistance;
		//
		// Code
		//
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:  
				percentage = _input.ReadFloat(); 
				break;
			case 2:  
				damageTypes = _input.ReadStrings(); 
				break;
			case 3:  
				maxDistance = _input.ReadFloat(); 
				break;
			default: 
				_input.Skip(); 
				break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// percentage is a fraction, so 0.25 reflects a quarter of the damage; 0 is the default
			// and is not written.
			if (percentage != 0f) {
				_output.Write(1u, percentage);
			}
			// damageTypes is written every time, even when empty.
			_output.Write(2u, damageTypes);
			// A maxDistance of 0 is never stored and reads back as 0.
			if (maxDistance != 0f) {
				_output.Write(3u, maxDistance);
			}
		}
	}
}
