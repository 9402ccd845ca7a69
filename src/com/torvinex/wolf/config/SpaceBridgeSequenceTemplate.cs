/*
 * Pairs a star threshold with an ordered array of keyframes. ReadKey reads key 1 with ReadIntZ and
 * key 2 as nested objects, and Write mirrors them, skipping a threshold of 0 and a null keyframe
 * array.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Reveal sequence used for rewards of up to maxStarsRequired stars.
	/// </summary>
	public class SpaceBridgeSequenceTemplate : RakshaItem {
		[DefaultValue(0)]
		public int maxStarsRequired;
		/// <summary>
		/// Starts as an empty array, so a sequence with no key 2 has zero keyframes rather than
		/// null.
		/// </summary>
		public SpaceBridgeSequenceKeyframeTemplate[] keyframes = new SpaceBridgeSequenceKeyframeTemplate[0];

		public SpaceBridgeSequenceTemplate() : base() {
		}

		public SpaceBridgeSequenceTemplate(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: maxStarsRequired = _input.ReadIntZ(); break;
				case 2: keyframes = (SpaceBridgeSequenceKeyframeTemplate[])_input.ReadObjects(typeof(SpaceBridgeSequenceKeyframeTemplate)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (maxStarsRequired != 0) _output.WriteZ(1, maxStarsRequired);
			if (keyframes != null) _output.Write(2, keyframes);
		}
	}
}
