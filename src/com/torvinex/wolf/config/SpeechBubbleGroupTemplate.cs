using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// A set of troop speech bubbles and the trigger that shows them.
	/// </summary>
	public class SpeechBubbleGroupTemplate : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string trigger_id = string.Empty;
		/// <summary>
		/// Language keys of the lines a troop may say; one is picked at random.
		/// </summary>
		public string[] messages = new string[0];
		[DefaultValue("")]
		public string prefab_id = string.Empty;
		/// <summary>
		/// Seconds a bubble stays up; 0 means the speech bubble manager's default.
		/// </summary>
		[DefaultValue(0f)]
		public float duration;

		public SpeechBubbleGroupTemplate() : base() {
		}

		public SpeechBubbleGroupTemplate(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public SpeechBubbleTriggerTemplate trigger {
			get {
				if (_IsPropertyDirty(_trigger, trigger_id)) {
					_trigger = GetDb<GameConfig>().GetSpeechBubbleTriggerById(trigger_id);
				}
				return _trigger;
			}
		}
		private SpeechBubbleTriggerTemplate _trigger;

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
				case 1: id = _input.ReadString(); break;
				case 2: trigger_id = _input.ReadString(); break;
				case 3: messages = _input.ReadStrings(); break;
				case 4: prefab_id = _input.ReadString(); break;
				case 5: duration = _input.ReadFloat(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(trigger_id)) _output.Write(2, trigger_id);
			_output.Write(3, messages);
			if (!string.IsNullOrEmpty(prefab_id)) _output.Write(4, prefab_id);
			if (duration != 0f) _output.Write(5, duration);
		}
	}
}
