/*
 * Holds the result of a membership request: key 1 is cast to RequestMembershipStatus, and other
 * keys are skipped.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespRequestMembership : ProtoItem
	{
		/// <summary>
		/// Values follow declaration order from 0: Ok is 1, Full 2, TooManyRequests 3, HostileSide
		/// 4, Empty 5 and OutOfDate 6.
		/// </summary>
		public enum RequestMembershipStatus
		{
			Unknown,
			Ok,
			Full,
			TooManyRequests,
			HostileSide,
			Empty,
			OutOfDate
		}

		[DefaultValue (RequestMembershipStatus.Unknown)]
		public RequestMembershipStatus status; 

		public RespRequestMembership ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				status = (RequestMembershipStatus)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			// Unknown (0) is not written, so a reply without key 1 reads back as Unknown.
			if (status != 0) {
				_output.Write (1u, (uint)status);
			}
		}
	}
}
