/*
 * Holds a sound asset id, an array of sequences and two camera floats, read from keys 1 to 4 and
 * written back only when not at their defaults. sfxAsset turns sfxAsset_id into a UnityAsset
 * through GameConfig and caches it until _IsPropertyDirty reports it stale; the sequences are
 * plain nested objects with no lookup.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Space bridge presentation: its sound asset and the reveal sequences, chosen by star count.
	/// </summary>
	public class SpaceBridgeTemplate : RakshaItem {
		[DefaultValue("")]
		public string sfxAsset_id = string.Empty;
		public SpaceBridgeSequenceTemplate[] sequences = new SpaceBridgeSequenceTemplate[0];
		/// <summary>
		/// Both camera floats use 0 as unset: Write omits an exact 0, and ReadKey then leaves the
		/// field at 0.
		/// </summary>
		[DefaultValue(0f)]
		public float cameraOffsetX;
		[DefaultValue(0f)]
		public float cameraResetSpeed;

		public SpaceBridgeTemplate() : base() {
		}

		public SpaceBridgeTemplate(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public UnityAsset sfxAsset {
			get {
				if (_IsPropertyDirty(_sfxAsset, sfxAsset_id)) {
					_sfxAsset = GetDb<GameConfig>().GetUnityAssetById(sfxAsset_id);
				}
				return _sfxAsset;
			}
		}
		private UnityAsset _sfxAsset;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: sfxAsset_id = _input.ReadString(); break;
				// Sequences keep the order they have in the data; this code does not sort them by
				// star count.
				case 2: sequences = (SpaceBridgeSequenceTemplate[])_input.ReadObjects(typeof(SpaceBridgeSequenceTemplate)); break;
				case 3: cameraOffsetX = _input.ReadFloat(); break;
				case 4: cameraResetSpeed = _input.ReadFloat(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(sfxAsset_id)) _output.Write(1, sfxAsset_id);
			if (sequences != null) _output.Write(2, sequences);
			if (cameraOffsetX != 0) _output.Write(3, cameraOffsetX);
			if (cameraResetSpeed != 0) _output.Write(4, cameraResetSpeed);
		}
	}
}
