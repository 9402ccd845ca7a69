/*
 * Holds two speed multipliers, read from keys 1 and 2 and written only when non-zero.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Multiplies walk and cast speed; zero leaves a speed unchanged.
	/// </summary>
	public class SpeedEffect : RakshaItem {
		[DefaultValue(0f)]
		public float walkSpeedMulti;
		[DefaultValue(0f)]
		public float castSpeedMulti;

		public SpeedEffect() : base() {
		}

		public SpeedEffect(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: walkSpeedMulti = _input.ReadFloat(); break;
				case 2: castSpeedMulti = _input.ReadFloat(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// A multiplier of exactly 0 is not written, so it reads back as 0, the same value as a
			// field that was never set.
			if (walkSpeedMulti != 0) _output.Write(1, walkSpeedMulti);
			if (castSpeedMulti != 0) _output.Write(2, castSpeedMulti);
		}
	}
}
