/*
 * Describes one effect: its node type, the UnityAsset it plays, whether it is continuous,
 * per-faction prefabs, specific nodes and an optional pool. vfxEffect_id and vfxPool_id travel as
 * plain strings. The vfxEffect and vfxPool properties turn them into objects from GameConfig on
 * first use and cache them in _vfxEffect and _vfxPool.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;


namespace com.torvinex.wolf.config {
	public class VFXTemplate : RakshaItem {
		[DefaultValue(VFXNodeType.NoType)]
		public VFXNodeType vfxType;
		[DefaultValue("")]
		public string vfxEffect_id = string.Empty;
		[DefaultValue(false)]
		public bool continuous;
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		public string[] specificNodes = new string[0];
		[DefaultValue("")]
		public string vfxPool_id = string.Empty;

		private UnityAsset _vfxEffect;
		private AssetPoolConfig _vfxPool;
		
		public VFXTemplate() {
		}

		public VFXTemplate(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// Resolves vfxEffect_id with GetUnityAssetById and reuses _vfxEffect until
		/// _IsPropertyDirty reports it stale for the current id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset vfxEffect {
			get {
				if (_IsPropertyDirty(_vfxEffect, vfxEffect_id)) {
					_vfxEffect = GetDb<GameConfig> ().GetUnityAssetById (vfxEffect_id);
				}
				return _vfxEffect;
			}
		}
		
		/// <summary>
		/// Same pattern as vfxEffect: vfxPool_id is resolved through GetPoolById into _vfxPool.
		/// </summary>
		[JsonIgnore]
		public AssetPoolConfig vfxPool {
			get {
				if (_IsPropertyDirty(_vfxPool, vfxPool_id)) {
					_vfxPool = GetDb<GameConfig> ().GetPoolById (vfxPool_id);
				}
				return _vfxPool;
			}
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					// The enum arrives as an unsigned number cast through int, matching the uint
					// cast in Write.
					vfxType = (VFXNodeType)((int)_input.ReadUint ());
					break;
				case 2:
					vfxEffect_id = _input.ReadString ();
					break;
				case 3:
					continuous = _input.ReadBool ();
					break;
				case 4:
					factionPrefab = (FactionPrefab[])_input.ReadObjects (typeof(FactionPrefab));
					break;
				case 5:
					specificNodes = _input.ReadStrings ();
					break;
				case 6:
					vfxPool_id = _input.ReadString ();
					break;
				default:
					_input.Skip ();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// NoType is the default, so it is left out, and a missing key 1 reads back as NoType.
			if (vfxType!=VFXNodeType.NoType) {
				_output.Write (1, (uint)vfxType);
			}
			if (!string.IsNullOrEmpty(vfxEffect_id)) {
				_output.Write (2, vfxEffect_id);
			}
			if (continuous) {
				_output.Write (3, continuous);
			}
			if (factionPrefab != null) {
				_output.Write (4, factionPrefab);
			}
			// specificNodes is written unconditionally, while the other fields are skipped
			// whenever they hold their defaults.
			_output.Write (5, specificNodes);
			if (!string.IsNullOrEmpty(vfxPool_id)) {
				_output.Write (6, vfxPool_id);
			}
		}

	}
}
