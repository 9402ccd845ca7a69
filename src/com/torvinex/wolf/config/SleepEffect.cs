using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Puts the target to sleep for the effect's time.
	/// </summary>
	public class SleepEffect : RakshaItem {

		public SleepEffect() : base() {
		}

		public SleepEffect(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
