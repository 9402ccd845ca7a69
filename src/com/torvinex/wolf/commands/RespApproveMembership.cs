/*
 * Response with the result of approving a membership. The status defaults to Unknown and is
 * written only when it is something else, so Unknown travels as no key at all. For example, Full
 * goes out as key 1 with value 2.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespApproveMembership : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(ApproveMembershipStatus.Unknown)]
		public ApproveMembershipStatus status = ApproveMembershipStatus.Unknown;

		public RespApproveMembership() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					status = (ApproveMembershipStatus)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(status != ApproveMembershipStatus.Unknown) {
				_output.Write(1, (uint)status);
			}
		}

		public enum ApproveMembershipStatus {
			Unknown = 0,
			Ok = 1,
			Full = 2,
			OutOfDate = 3
		}
	}
}
#pragma warning restore 109
