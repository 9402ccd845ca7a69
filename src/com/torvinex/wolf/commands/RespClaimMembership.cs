/*
 * Response to claiming a membership, carrying the alliance, its members, contests, a status and
 * the points event participation under keys 2 to 6. Write skips null objects and arrays, and also
 * skips a Success status. A reader keeps the initializer values for anything absent: null objects,
 * empty arrays and Success. Key 1 is not read and is skipped like any unknown key.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespClaimMembership : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(null)]
		public com.torvinex.wolf.model.AllianceTO alliance = null;

		[global::System.ComponentModel.DefaultValue(null)]
		public com.torvinex.wolf.model.PointsEventParticipationTO eventParticipation = null;

		public com.torvinex.wolf.model.AllianceMemberTO[] members = new com.torvinex.wolf.model.AllianceMemberTO[0];

		public com.torvinex.wolf.model.ContestTO[] contests = new com.torvinex.wolf.model.ContestTO[0];

		/// <summary>
		/// Success is 1 and the enum has no 0 member, so a field left at the type default would
		/// hold 0, which matches no listed value. The initializer sets Success instead. For
		/// example, OutOfDate goes out as key 5 with value 2.
		/// </summary>
		[global::System.ComponentModel.DefaultValue(ClaimMembershipStatus.Success)]
		public ClaimMembershipStatus status = ClaimMembershipStatus.Success;

		public RespClaimMembership() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 2:
					alliance = (com.torvinex.wolf.model.AllianceTO)_input.ReadObject(typeof(com.torvinex.wolf.model.AllianceTO));
					break;
				case 3:
					members = (com.torvinex.wolf.model.AllianceMemberTO[])_input.ReadObjects(typeof(com.torvinex.wolf.model.AllianceMemberTO));
					break;
				case 4:
					contests = (com.torvinex.wolf.model.ContestTO[])_input.ReadObjects(typeof(com.torvinex.wolf.model.ContestTO));
					break;
				case 5:
					status = (ClaimMembershipStatus)_input.ReadUint();
					break;
				case 6:
					eventParticipation = (com.torvinex.wolf.model.PointsEventParticipationTO)_input.ReadObject(typeof(com.torvinex.wolf.model.PointsEventParticipationTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(alliance != null) {
				_output.Write(2, alliance);
			}
			if(members != null) {
				_output.Write(3, members);
			}
			if(contests != null) {
				_output.Write(4, contests);
			}
			if(status != ClaimMembershipStatus.Success) {
				_output.Write(5, (uint)status);
			}
			if(eventParticipation != null) {
				_output.Write(6, eventParticipation);
			}
		}

		public enum ClaimMembershipStatus {
			Success = 1,
			OutOfDate = 2
		}
	}
}
#pragma warning restore 109
