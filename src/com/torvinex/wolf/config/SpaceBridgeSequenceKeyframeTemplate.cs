/*
 * Holds one keyframe's times, prefab id, sound event name, two reward flags and an optional camera
 * action, read from keys 1 to 7 and written under the same keys. prefab resolves prefab_id into a
 * UnityAsset through GameConfig and caches it until _IsPropertyDirty reports it stale. soundEvent
 * stays a plain string with no lookup here.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Step of a space bridge sequence, active from startTime to endTime in seconds.
	/// </summary>
	public class SpaceBridgeSequenceKeyframeTemplate : RakshaItem {
		/// <summary>
		/// Times are floats. Write skips a value of exactly 0, so a keyframe that starts at 0 has
		/// no key 1 and reads back as 0.
		/// </summary>
		[DefaultValue(0f)]
		public float startTime;
		[DefaultValue(0f)]
		public float endTime;
		[DefaultValue("")]
		public string prefab_id = string.Empty;
		[DefaultValue("")]
		public string soundEvent = string.Empty;
		[DefaultValue(false)]
		public bool showReward;
		[DefaultValue(false)]
		public bool highlightReward;
		[DefaultValue(null)]
		public MoveCameraSpaceBridgeAction moveCamera;

		public SpaceBridgeSequenceKeyframeTemplate() : base() {
		}

		public SpaceBridgeSequenceKeyframeTemplate(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public UnityAsset prefab {
			get {
				if (_IsPropertyDirty(_prefab, prefab_id)) {
					_prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				}
				return _prefab;
			}
		}
		private UnityAsset _prefab;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: startTime = _input.ReadFloat(); break;
				case 2: endTime = _input.ReadFloat(); break;
				case 3: prefab_id = _input.ReadString(); break;
				case 4: soundEvent = _input.ReadString(); break;
				case 5: showReward = _input.ReadBool(); break;
				case 6: highlightReward = _input.ReadBool(); break;
				case 7: moveCamera = (MoveCameraSpaceBridgeAction)_input.ReadObject(typeof(MoveCameraSpaceBridgeAction)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (startTime != 0) _output.Write(1, startTime);
			if (endTime != 0) _output.Write(2, endTime);
			if (!string.IsNullOrEmpty(prefab_id)) _output.Write(3, prefab_id);
			if (!string.IsNullOrEmpty(soundEvent)) _output.Write(4, soundEvent);
			if (showReward) _output.Write(5, showReward);
			if (highlightReward) _output.Write(6, highlightReward);
			// moveCamera is written as a nested object only when set; a missing key 7 leaves it
			// null.
			if (moveCamera != null) _output.Write(7, moveCamera);
		}
	}
}
