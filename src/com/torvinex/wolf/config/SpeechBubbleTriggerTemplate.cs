using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// When troops speak: on any of the world events, in the home base (canvas) and/or in battle.
	/// </summary>
	public class SpeechBubbleTriggerTemplate : RakshaItem {
		[DefaultValue("")]
		public string id = string.Empty;
		public WorldEvent[] events = new WorldEvent[0];
		[DefaultValue(false)]
		public bool canvas;
		[DefaultValue(false)]
		public bool battle;

		public SpeechBubbleTriggerTemplate() {}
		public SpeechBubbleTriggerTemplate(RakshaRoot root) : base(root) {}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: events = (WorldEvent[])_input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate); break;
				case 3: canvas = _input.ReadBool(); break;
				case 4: battle = _input.ReadBool(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if (events != null) _output.Write(2, events);
			if (canvas) _output.Write(3, canvas);
			if (battle) _output.Write(4, battle);
		}
	}
}
