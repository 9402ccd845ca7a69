/*
 * Pairs a ResourceType with an IntRange and reads and writes both as keyed fields. Write omits a
 * zero type and a null range, so either one can come back at its default.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Range of amounts of one resource.
	/// </summary>
	public class ResourceRange : RakshaItem {
		[DefaultValue(ResourceType.NA)]
		public ResourceType type;
		/// <summary>
		/// Null unless key 2 is present.
		/// </summary>
		[DefaultValue(null)]
		public IntRange range;

		public ResourceRange() : base() {
		}

		public ResourceRange(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: type = (ResourceType)_input.ReadUint(); break;
				case 2: range = (IntRange)_input.ReadObject(typeof(IntRange)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (type != 0) _output.Write(1, (uint)type);
			if (range != null) _output.Write(2, range);
		}
	}
}
