/*
 * Holds the member-kick result: key 1 is cast to KickStatus, and other keys are skipped.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespKickMember : ProtoItem
	{
		public enum KickStatus
		{
			Unknown,
			Ok,
			NotAllowed
		}

		public KickStatus status; 

		public RespKickMember ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				status = (KickStatus)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			// Always written, even when status is Unknown (0), so every serialized reply carries
			// key 1.
			_output.Write (1u, (uint)status);
		}
	}
}
