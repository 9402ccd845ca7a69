/*
 * Declares no fields: ReadKey skips every key and Write emits nothing, so any keys stored for this
 * record are dropped when it is read and written back.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Rewards granted for donating one resource.
	/// </summary>
	public class RewardsPerResource : RakshaItem {

		public RewardsPerResource() : base() {
		}

		public RewardsPerResource(RakshaRoot root) : base(root) {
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
