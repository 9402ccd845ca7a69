using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// What a troop may say when its trigger fires: one of the messages (language keys), shown in
	/// the prefab's bubble for duration seconds.
	/// </summary>
	public class SpeechBubbleGroupTemplate : RakshaItem {
		[DefaultValue("")]
		public string id = string.Empty;
		[DefaultValue("")]
		public string trigger_id = string.Empty;
		public string[] messages = new string[0];
		[DefaultValue("")]
		public string prefab_id = string.Empty;
		[DefaultValue(0f)]
		public float duration;

		private SpeechBubbleTriggerTemplate _trigger;
		private UnityAsset _prefab;

		public SpeechBubbleGroupTemplate() {}
		public SpeechBubbleGroupTemplate(RakshaRoot root) : base(root) {}

		[JsonIgnore]
		public SpeechBubbleTriggerTemplate trigger {
			get {
				if (_IsPropertyDirty(_trigger, trigger_id)) _trigger = GetDb<GameConfig>().GetSpeechBubbleTriggerById(trigger_id);
				return _trigger;
			}
		}

		[JsonIgnore]
		public UnityAsset prefab {
			get {
				if (_IsPropertyDirty(_prefab, prefab_id)) _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
				return _prefab;
			}
		}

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
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if (!string.IsNullOrEmpty(trigger_id)) _output.Write(2, trigger_id);
			_output.Write(3, messages);
			if (!string.IsNullOrEmpty(prefab_id)) _output.Write(4, prefab_id);
			if (duration != 0f) _output.Write(5, duration);
		}
	}
}
