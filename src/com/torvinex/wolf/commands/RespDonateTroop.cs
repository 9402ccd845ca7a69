/*
 * Holds the troop donation outcome: key 1 is read as a uint and cast to DonateStatus, and other
 * keys are skipped.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespDonateTroop : ProtoItem
	{
		public enum DonateStatus
		{
			Unknown,
			Ok,
			Full
		}

		[DefaultValue (DonateStatus.Unknown)]
		public DonateStatus status;

		public RespDonateTroop ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				status = (DonateStatus)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			// Unknown is 0, so it is never sent, and a reply without key 1 reads back as Unknown.
			if (status != 0) {
				_output.Write (1u, (uint)status);
			}
		}
	}
}
