/*
 * Carries an alliance member list as an AllianceMemberTO array under key 1, written whenever the
 * array is non-null.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceMembers : ProtoItem
	{
		/// <summary>
		/// Initialized empty, so a reply without key 1 still yields a zero-length array rather than
		/// null.
		/// </summary>
		public AllianceMemberTO[] members = new AllianceMemberTO [0];

		public RespGetAllianceMembers ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				members = (AllianceMemberTO [])_input.ReadObjects (typeof(AllianceMemberTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (members != null) {
				_output.Write (1u, members);
			}
		}
	}
}
