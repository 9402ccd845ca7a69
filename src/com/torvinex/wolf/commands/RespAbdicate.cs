/*
 * Response carrying a single AbdicateStatus under key 1. It is always written as a uint, even when
 * it is 0, and is cast back to the enum on read.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespAbdicate : raksha.ProtoItem {
		public AbdicateStatus status;

		public RespAbdicate() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					status = (AbdicateStatus)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, (uint)status);
		}
	}
}
#pragma warning restore 109
