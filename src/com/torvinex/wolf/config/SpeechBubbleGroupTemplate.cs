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

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: trigger_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(trigger_id)) _output.Write(2, trigger_id);
		}
	}
}
