/*
 * Holds one resource type's flags, stat ids, art ids and bar color, read and written as keys 1 to
 * 13. Properties resolve the _id strings through GameConfig on demand and cache the result:
 * GetPlayerStatById for the three stats, GetUnityAssetById for icon and harvestingEffect, and
 * GetScalingSpriteById for portrait. Write always emits id but skips false flags and empty
 * strings, so those come back at their defaults.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Per-resource settings: storage cap, raiding, shard handling, the stats it feeds and its art.
	/// </summary>
	public class ResourceTemplate : RakshaItem {
		/// <summary>
		/// Always written under key 1, even when empty.
		/// </summary>
		public string id = string.Empty;
		[DefaultValue(ResourceType.NA)]
		public ResourceType type;
		/// <summary>
		/// The four flags are written only when true; a false flag is left out, and a reader keeps
		/// false.
		/// </summary>
		[DefaultValue(false)]
		public bool raidable;
		[DefaultValue(false)]
		public bool capped;
		[DefaultValue(false)]
		public bool isShard;
		[DefaultValue(false)]
		public bool canBeTransferedFromPremium;
		/// <summary>
		/// The properties whose names end in StatId return resolved PlayerStat objects, not ids.
		/// </summary>
		[DefaultValue("")]
		public string raidedStatId_id = string.Empty;
		[DefaultValue("")]
		public string harvestedStatId_id = string.Empty;
		[DefaultValue("")]
		public string chestStatId_id = string.Empty;
		[DefaultValue("")]
		public string icon_id = string.Empty;
		[DefaultValue("")]
		public string portrait_id = string.Empty;
		/// <summary>
		/// A plain string with no lookup, unlike the other string fields here, which end in _id.
		/// </summary>
		[DefaultValue("")]
		public string barColor = string.Empty;
		[DefaultValue("")]
		public string harvestingEffect_id = string.Empty;

		public ResourceTemplate() : base() {
		}

		public ResourceTemplate(RakshaRoot root) : base(root) {
		}

		/// <summary>
		/// Resolves again through GetPlayerStatById when _IsPropertyDirty flags the cache as stale
		/// for raidedStatId_id. harvestedStatId and chestStatId follow the same pattern.
		/// </summary>
		[JsonIgnore]
		public PlayerStat raidedStatId {
			get {
				if (_IsPropertyDirty(_raidedStatId, raidedStatId_id)) {
					_raidedStatId = GetDb<GameConfig>().GetPlayerStatById(raidedStatId_id);
				}
				return _raidedStatId;
			}
		}
		private PlayerStat _raidedStatId;

		[JsonIgnore]
		public PlayerStat harvestedStatId {
			get {
				if (_IsPropertyDirty(_harvestedStatId, harvestedStatId_id)) {
					_harvestedStatId = GetDb<GameConfig>().GetPlayerStatById(harvestedStatId_id);
				}
				return _harvestedStatId;
			}
		}
		private PlayerStat _harvestedStatId;

		[JsonIgnore]
		public PlayerStat chestStatId {
			get {
				if (_IsPropertyDirty(_chestStatId, chestStatId_id)) {
					_chestStatId = GetDb<GameConfig>().GetPlayerStatById(chestStatId_id);
				}
				return _chestStatId;
			}
		}
		private PlayerStat _chestStatId;

		[JsonIgnore]
		public UnityAsset icon {
			get {
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}
		private UnityAsset _icon;

		/// <summary>
		/// Resolved as a ScalingSprite, whereas icon and harvestingEffect resolve to UnityAsset.
		/// </summary>
		[JsonIgnore]
		public ScalingSprite portrait {
			get {
				if (_IsPropertyDirty(_portrait, portrait_id)) {
					_portrait = GetDb<GameConfig>().GetScalingSpriteById(portrait_id);
				}
				return _portrait;
			}
		}
		private ScalingSprite _portrait;

		[JsonIgnore]
		public UnityAsset harvestingEffect {
			get {
				if (_IsPropertyDirty(_harvestingEffect, harvestingEffect_id)) {
					_harvestingEffect = GetDb<GameConfig>().GetUnityAssetById(harvestingEffect_id);
				}
				return _harvestingEffect;
			}
		}
		private UnityAsset _harvestingEffect;

		/// <summary>
		/// Flags use ReadBool, and keys with no case are skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: type = (ResourceType)_input.ReadUint(); break;
				case 3: raidable = _input.ReadBool(); break;
				case 4: capped = _input.ReadBool(); break;
				case 5: isShard = _input.ReadBool(); break;
				case 6: canBeTransferedFromPremium = _input.ReadBool(); break;
				case 7: raidedStatId_id = _input.ReadString(); break;
				case 8: harvestedStatId_id = _input.ReadString(); break;
				case 9: chestStatId_id = _input.ReadString(); break;
				case 10: icon_id = _input.ReadString(); break;
				case 11: portrait_id = _input.ReadString(); break;
				case 12: barColor = _input.ReadString(); break;
				case 13: harvestingEffect_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Emits keys in the same numbering as ReadKey.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (type != 0) _output.Write(2, (uint)type);
			if (raidable) _output.Write(3, raidable);
			if (capped) _output.Write(4, capped);
			if (isShard) _output.Write(5, isShard);
			if (canBeTransferedFromPremium) _output.Write(6, canBeTransferedFromPremium);
			if (!string.IsNullOrEmpty(raidedStatId_id)) _output.Write(7, raidedStatId_id);
			if (!string.IsNullOrEmpty(harvestedStatId_id)) _output.Write(8, harvestedStatId_id);
			if (!string.IsNullOrEmpty(chestStatId_id)) _output.Write(9, chestStatId_id);
			if (!string.IsNullOrEmpty(icon_id)) _output.Write(10, icon_id);
			if (!string.IsNullOrEmpty(portrait_id)) _output.Write(11, portrait_id);
			if (!string.IsNullOrEmpty(barColor)) _output.Write(12, barColor);
			if (!string.IsNullOrEmpty(harvestingEffect_id)) _output.Write(13, harvestingEffect_id);
		}
	}
}
