/*
 * Records one resource type with a storage amount and a mine amount, sent by key through the
 * raksha ProtoItem base. Write leaves out each field at its default: type when it equals NA, and
 * either amount when it is zero.
 */
namespace com.torvinex.wolf.model {
	public class RaidedResourceTO : raksha.ProtoItem {
		
		[System.ComponentModel.DefaultValueAttribute(com.torvinex.wolf.config.ResourceType.NA)]
		public com.torvinex.wolf.config.ResourceType type;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int storageAmount;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int mineAmount;
		
		public RaidedResourceTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				// The uint from the wire is cast directly to ResourceType, with no range test.
				type = ((com.torvinex.wolf.config.ResourceType)(_input.ReadUint()));
				return;
			case 2:
				storageAmount = _input.ReadInt();
				return;
			case 3:
				mineAmount = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if (((int)(type) != ((int)(com.torvinex.wolf.config.ResourceType.NA)))) {
				_output.Write(1, ((uint)(type)));
			}
			if ((storageAmount != 0)) {
				_output.Write(2, storageAmount);
			}
			if ((mineAmount != 0)) {
				_output.Write(3, mineAmount);
			}
		}
	}
}
