/*
 * Request pairing a building id (key 1) with a variant id (key 2). Write emits both
 * unconditionally, and ReadKey skips any key besides these two.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqSwitchBuildingVariant : raksha.ProtoItem {
		public int buildingId;

		public string variantId = string.Empty;

		public ReqSwitchBuildingVariant() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					buildingId = _input.ReadInt();
					break;
				case 2:
					variantId = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, buildingId);
			_output.Write(2, variantId);
		}
	}
}
#pragma warning restore 109
