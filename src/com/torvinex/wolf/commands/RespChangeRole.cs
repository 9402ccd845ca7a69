/*
 * Response holding a ChangeRoleStatus under key 1. It is always written as a uint, including
 * Unknown (0). On read the uint is cast straight back, so a number outside the five listed values
 * is kept as is.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespChangeRole : raksha.ProtoItem {
		public RespChangeRole.ChangeRoleStatus status;

		public RespChangeRole() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					status = (ChangeRoleStatus)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, (uint)status);
		}

		public enum ChangeRoleStatus {
			Unknown = 0,
			Ok = 1,
			NotAllowed = 2,
			MaxRoleLimit = 3,
			OutOfDate = 4
		}
	}
}
#pragma warning restore 109
