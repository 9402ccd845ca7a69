/*
 * Holds a message, its translated form and a time window, and reads and writes them under keys 1
 * to 4.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Message pushed to players between startTime and endTime (Unix milliseconds); it has no id.
	/// </summary>
	public class DebugMessage : RakshaItem {
		[DefaultValue("")]
		public string message = string.Empty;
		[DefaultValue("")]
		public string translatedMessage = string.Empty;
		[DefaultValue(0uL)]
		public ulong startTime;
		[DefaultValue(0uL)]
		public ulong endTime;

		public DebugMessage() : base() {
		}

		public DebugMessage(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: message = _input.ReadString(); break;
				case 2: translatedMessage = _input.ReadString(); break;
				// Both times are unsigned Unix milliseconds; for example, a start of 5,000 and an
				// end of 65,000 spans one minute.
				case 3: startTime = _input.ReadUlong(); break;
				case 4: endTime = _input.ReadUlong(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(message)) _output.Write(1, message);
			if (!string.IsNullOrEmpty(translatedMessage)) _output.Write(2, translatedMessage);
			// A zero time is not written, so zero stands for unset and a reader keeps zero for it.
			if (startTime != 0) _output.Write(3, startTime);
			if (endTime != 0) _output.Write(4, endTime);
		}
	}
}
