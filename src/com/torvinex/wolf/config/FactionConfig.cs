/*
 * Defines a faction: display text, a colour, an audio prefix, and references to icons, a rival
 * faction, troops, characters and an SFX config, plus string extensions. ReadKey fills and Write
 * emits each reference as an id or an id array, and a JsonIgnore property resolves it through
 * GetDb<GameConfig>(). Single references use _IsPropertyDirty to decide whether to look up again,
 * while the two array references are looked up once, while their cache is null. rivalFaction
 * returns another FactionConfig from the same database.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class FactionConfig : raksha.RakshaItem {
		
		/// <summary>
		/// id carries no DefaultValue, and Write emits key 1 unconditionally.
		/// </summary>
		public string id = string.Empty;
		
		[DefaultValue("")]
		public string name = string.Empty;
		
		[DefaultValue("")]
		public string description = string.Empty;
		
		[DefaultValue("")]
		public string primaryColour = string.Empty;
		
		[DefaultValue("")]
		public string icon_id = string.Empty;
		
		[DefaultValue("")]
		public string joinButtonText = string.Empty;
		
		[DefaultValue("")]
		public string rivalFaction_id = string.Empty;
		
		[DefaultValue("")]
		public string audioPrefix = string.Empty;
		
		[DefaultValue("")]
		public string nameSingular = string.Empty;
		
		public string[] seededTroops_id = new string[] { };
		
		public string[] preloadBundlesByCharacter_id = new string[] { };
		
		[DefaultValue("")]
		public string defensiveTroopMarker_id = string.Empty;
		
		[DefaultValue("")]
		public string sfxConfig_id = string.Empty;
		
		[DefaultValue("")]
		public string simpleIcon_id = string.Empty;
		
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] { };
		
		public FactionConfig() {}
		public FactionConfig(RakshaRoot root) : base(root) {}
		
		[JsonIgnore]
		public UnityAsset icon
		{
			get
			{
				if( _IsPropertyDirty(_icon, icon_id) ) _icon  = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				return _icon;
			}
		}
		private UnityAsset _icon;
		
		/// <summary>
		/// Resolves another FactionConfig from rivalFaction_id. Only this one lookup runs per get,
		/// and the rival's own references stay unresolved until they are read.
		/// </summary>
		[JsonIgnore]
		public FactionConfig rivalFaction
		{
			get
			{
				if( _IsPropertyDirty(_rivalFaction, rivalFaction_id) ) _rivalFaction  = GetDb<GameConfig>().GetFactionConfigById(rivalFaction_id);
				return _rivalFaction;
			}
		}
		private FactionConfig _rivalFaction;
		
		/// <summary>
		/// Filled once by GetTroopsList. A later change to seededTroops_id is not seen, because the
		/// cache is no longer null.
		/// </summary>
		[JsonIgnore]
		public TroopTemplate[] seededTroops
		{
			get
			{
				if( _seededTroops == null ) _seededTroops = GetDb<GameConfig>().GetTroopsList(seededTroops_id);
				return _seededTroops;
			}
		}
		private TroopTemplate[] _seededTroops;
		
		/// <summary>
		/// Cached once, in the same way as seededTroops, but through GetCharacterTemplatesList.
		/// </summary>
		[JsonIgnore]
		public CharacterTemplate[] preloadBundlesByCharacter
		{
			get
			{
				if( _preloadBundlesByCharacter == null ) _preloadBundlesByCharacter = GetDb<GameConfig>().GetCharacterTemplatesList(preloadBundlesByCharacter_id);
				return _preloadBundlesByCharacter;
			}
		}
		private CharacterTemplate[] _preloadBundlesByCharacter;
		
		[JsonIgnore]
		public UnityAsset defensiveTroopMarker
		{
			get
			{
				if( _IsPropertyDirty(_defensiveTroopMarker, defensiveTroopMarker_id) ) _defensiveTroopMarker  = GetDb<GameConfig>().GetUnityAssetById(defensiveTroopMarker_id);
				return _defensiveTroopMarker;
			}
		}
		private UnityAsset _defensiveTroopMarker;
		
		[JsonIgnore]
		public FactionSFXConfig sfxConfig
		{
			get
			{
				if( _IsPropertyDirty(_sfxConfig, sfxConfig_id) ) _sfxConfig  = GetDb<GameConfig>().GetFactionSFXConfigById(sfxConfig_id);
				return _sfxConfig;
			}
		}
		private FactionSFXConfig _sfxConfig;
		
		[JsonIgnore]
		public UnityAsset simpleIcon
		{
			get
			{
				if( _IsPropertyDirty(_simpleIcon, simpleIcon_id) ) _simpleIcon  = GetDb<GameConfig>().GetUnityAssetById(simpleIcon_id);
				return _simpleIcon;
			}
		}
		private UnityAsset _simpleIcon;
		
		/// <summary>
		/// Keys run from 1 to 15 with 8 unused, plus 999 for extensions. An incoming key 8 falls to
		/// default and is skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: description = _input.ReadString(); break;
				case 4: primaryColour = _input.ReadString(); break;
				case 5: icon_id = _input.ReadString(); break;
				case 6: joinButtonText = _input.ReadString(); break;
				case 7: rivalFaction_id = _input.ReadString(); break;
				case 9: audioPrefix = _input.ReadString(); break;
				case 10: nameSingular = _input.ReadString(); break;
				case 11: seededTroops_id = _input.ReadStrings(); break;
				case 12: preloadBundlesByCharacter_id = _input.ReadStrings(); break;
				case 13: defensiveTroopMarker_id = _input.ReadString(); break;
				case 14: sfxConfig_id = _input.ReadString(); break;
				case 15: simpleIcon_id = _input.ReadString(); break;
				case 999: extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[]; break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// name, description, joinButtonText and nameSingular are tested against string.Empty
		/// alone, while the other optional strings use IsNullOrEmpty.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (name != string.Empty) _output.Write(2, name);
			if (description != string.Empty) _output.Write(3, description);
			if (!string.IsNullOrEmpty(primaryColour)) _output.Write(4, primaryColour);
			if (!string.IsNullOrEmpty(icon_id)) _output.Write(5, icon_id);
			if (joinButtonText != string.Empty) _output.Write(6, joinButtonText);
			if (!string.IsNullOrEmpty(rivalFaction_id)) _output.Write(7, rivalFaction_id);
			if (!string.IsNullOrEmpty(audioPrefix)) _output.Write(9, audioPrefix);
			if (nameSingular != string.Empty) _output.Write(10, nameSingular);
			// The two id arrays are written with no null or empty check.
			_output.Write(11, seededTroops_id);
			_output.Write(12, preloadBundlesByCharacter_id);
			if (!string.IsNullOrEmpty(defensiveTroopMarker_id)) _output.Write(13, defensiveTroopMarker_id);
			if (!string.IsNullOrEmpty(sfxConfig_id)) _output.Write(14, sfxConfig_id);
			if (!string.IsNullOrEmpty(simpleIcon_id)) _output.Write(15, simpleIcon_id);
			// Extensions go under key 999, the highest key in this type, and are skipped only when
			// null.
			if (extensions != null) _output.Write(999, (ProtoItem[]) extensions);
		}
		
	}
	
}
