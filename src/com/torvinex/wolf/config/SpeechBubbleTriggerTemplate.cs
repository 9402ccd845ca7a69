/*
 * Stores a trigger id, two flags and an array of world events, read from keys 1 to 4 and written
 * back under the same keys.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// World events that show a speech bubble, and whether it applies on the canvas, in battle or both.
	/// </summary>
	public class SpeechBubbleTriggerTemplate : RakshaItem {
		public string id = string.Empty;
		[DefaultValue(false)]
		public bool canvas;
		[DefaultValue(false)]
		public bool battle;
		public WorldEvent[] events = new WorldEvent[0];

		public SpeechBubbleTriggerTemplate() : base() {
		}

		public SpeechBubbleTriggerTemplate(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: canvas = _input.ReadBool(); break;
				case 3: battle = _input.ReadBool(); break;
				// Events are read with WorldEvent.ReadAndCreate passed as the per-entry factory,
				// so that factory, not the bare type, decides which object is built for each
				// entry.
				case 4: events = (WorldEvent[])_input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			// False flags are not written, so a trigger with both flags false writes only its id
			// and its events.
			if (canvas) _output.Write(2, canvas);
			if (battle) _output.Write(3, battle);
			if (events != null) _output.Write(4, events);
		}
	}
}
