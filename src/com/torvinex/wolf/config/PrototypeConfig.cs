using System;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/prototype
	 * 
	 * This is the prototype config file.
	 *
	 * @locale  en_US 
	 * Prototype
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
	 */
	public class PrototypeConfig : RakshaItem
	{
		public PrototypeConfig()
		{}
		
		public PrototypeConfig(RakshaRoot root) : base(root)
		{}
		
		/**
		 *  Prototype ID
		 * 
		 *  The unique prototype name.
		 *  @example
		 *  zone1_campaign_level1
		 */
		[DefaultValue("")]
		public string id = String.Empty;
		
		[DefaultValue("")]
		public string prototypeName = String.Empty;

		/**
		 * Source parts/types/prototype/campaignLevel
		 * 
		 * Defines the campaign level.
		 * 
		 * @locale  en_US 
		 * Campaign level
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @prog_newline
		 */
		[DefaultValue("")]
		public string campaignLevel_id = String.Empty;
		[JsonIgnore]
		public CampaignLevel campaignLevel {
			get {
				if (_IsPropertyDirty(_campaignLevel, campaignLevel_id)) {
					_campaignLevel = GetDb<GameConfig>().GetCampaignLevelById(campaignLevel_id);
				}
				return _campaignLevel;
			}
		}
		private CampaignLevel _campaignLevel;
		
		/**
		 * Source parts/types/prototype/shuttles
		 * 
		 * Shuttles
		 * 
		 * @locale  en_US 
		 * Shuttles
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		public string[] shuttles_id = new string[0];
		[JsonIgnore]
		public ShuttleTemplate[] shuttles {
			get {
				// This list is cached once on first access and never rechecked, so changing
				// shuttles_id later does not refresh shuttles.
				if (_shuttles == null) {
					_shuttles = GetDb<GameConfig>().GetShuttleTemplatesList(shuttles_id);
				}
				return _shuttles;
			}
		}
		private ShuttleTemplate[] _shuttles;
		

		/**
		 * Source parts/types/prototype/techniqueLevel
		 * 
		 * This field is deprecated.
		 * 
		 * @locale  en_US 
		 * Technique level
		 * @locale_end
		 * 
		 * @lookup ClientProfileLevel
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @default 0
		 */
		[DefaultValue(0)]
		public int techniqueLevel;
		
		/**
		 * Source parts/types/prototype/troops
		 * 
		 * Troops
		 * 
		 * @locale  en_US 
		 * Troops
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		public string[] troops_id = new string[0];
		[JsonIgnore]
		public TroopTemplate[] troops {
			get {
				// This has the same once-only caching as shuttles: assigning troops_id after the
				// first read leaves troops unchanged.
				if (_troops == null) {
					_troops = GetDb<GameConfig>().GetTroopsList(troops_id);
				}
				return _troops;
			}
		}
		private TroopTemplate[] _troops;
		
		/**
		 *  Data
		 *  
		 *  Any data that you might need for this prototype config
		 *  @example
		 *  Upgrade = Minor
		 */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		//
		// Code
		//		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:  
				id = _input.ReadString(); 
				break;
			case 2:  
				prototypeName = _input.ReadString(); 
				break;
			case 3:  
				campaignLevel_id = _input.ReadString(); 
				break;
			case 6:  
				shuttles_id = _input.ReadStrings(); 
				break;
			case 7:  
				// Key 7 is zigzag encoded (ReadIntZ/WriteZ), so negative values stay compact; the
				// writer must use WriteZ for this key or the value is misread.
				techniqueLevel = _input.ReadIntZ(); 
				break;
			case 8:  
				troops_id = _input.ReadStrings(); 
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
			if (!String.IsNullOrEmpty(prototypeName)) {
				_output.Write(2u, prototypeName);
			}
			if (!String.IsNullOrEmpty(campaignLevel_id)) {
				_output.Write(3u, campaignLevel_id);
			}
			// The shuttle and troop id arrays are written unconditionally, even when empty.
			_output.Write(6u, shuttles_id);
			if (techniqueLevel != 0) {
				_output.WriteZ(7u, techniqueLevel);
			}
			// If troops_id were null, this unconditional write would pass null to the output.
			_output.Write(8u, troops_id);
			if (extensions != null) {
                _output.Write(100u, extensions);
            }
		}
	}
}
