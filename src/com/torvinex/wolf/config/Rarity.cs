using System;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;


namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/rarity
	 * 
	 * Rarity describes the conditions under which a weapons or sideshow can be peaced.
	 *
	 * @locale  en_US 
	 * Rarity
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER
	 */
	public class Rarity : RakshaItem
	{
		public Rarity()
		{}
		
		public Rarity(RakshaRoot root) : base(root)
		{}
		
		/**
		 * Source parts/types/rarity/id
		 * 
		 * The unique name of the weapon type. Any kind of reference to this weapon will use this identifier.
		 * 
		 * @locale  en_US 
		 * Unique ID
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @example 
		 * flintlock
		 */
		[DefaultValue("")]
		public string id = String.Empty;
		
		/**
		 * Source parts/types/rarity/colour
		 * 
		 * The colour is a hex string (e.g. FFFFFF, include # if required).
		 * 
		 * @locale  en_US 
		 * Color
		 * @locale_end
		 * @uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string colour = String.Empty;
		
		/**
		 * Source parts/types/rarity/name
		 * 
		 * The name of the rarity type, this is game specific and can be anything really.
		 * 
		 * @locale  en_US 
		 * Name
		 * @locale_end
		 * @uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string name = String.Empty;

		/**
		 * Source parts/types/rarity/extensions
		 * 
		 * This can be used to describe additional data that helps client to identify stuff
		 * 
		 * @locale_end
		 * @locale  en_US 
		 * Extension parameter
		 * @locale_end
		 * @uc_ut_tabs CLIENT 
		 */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		//
		// Code
		//
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Key 2 is unused here; any key 2 found in older data is skipped.
			switch (_key) {
			case 1:  
				id = _input.ReadString(); 
				break;
			case 3:  
				colour = _input.ReadString(); 
				break;
			case 4:  
				name = _input.ReadString(); 
				break;
			case 100:  
				extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); 
				break;
			default: 
				_input.Skip(); 
				break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!String.IsNullOrEmpty(id)) {
				_output.Write(1u, id);
			}
			// The colour is stored as a raw string and is not validated or parsed on read or
			// write.
			if (!String.IsNullOrEmpty(colour)) {
				_output.Write(3u, colour);
			}
			// A null name is not caught by this check, because only the empty string is excluded.
			if (name != String.Empty) {
				_output.Write(4u, name);
			}
			if (extensions != null) {
                _output.Write(100u, extensions);
            }
		}
	}
}
