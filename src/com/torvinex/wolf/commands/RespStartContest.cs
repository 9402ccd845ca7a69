/*
 * Carries the contest start outcome: a StartStatus under key 1 and an optional ContestTO under key
 * 2. Other keys are skipped.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespStartContest : ProtoItem
	{
		public StartStatus status;

		[DefaultValue (null)]
		public com.torvinex.wolf.model.ContestTO contest;

		public RespStartContest ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				status = (StartStatus)_input.ReadUint ();
				break;
			case 2:
				contest = (com.torvinex.wolf.model.ContestTO)_input.ReadObject (typeof(com.torvinex.wolf.model.ContestTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			// The status is always written, even when it is zero, while the contest is written
			// only when it is non-null.
			_output.Write (1u, (uint)status);
			if (contest != null) {
				_output.Write (2u, contest);
			}
		}
	}
}
