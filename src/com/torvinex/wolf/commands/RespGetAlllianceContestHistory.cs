/*
 * Carries contest history as a ContestTO array under key 1, read with ReadObjects and written when
 * non-null.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespGetAlllianceContestHistory : ProtoItem
	{
		/// <summary>
		/// Initialized empty, so code reading it needs no null check after a reply without key 1.
		/// </summary>
		public ContestTO[] history = new ContestTO [0];

		public RespGetAlllianceContestHistory ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				history = (ContestTO [])_input.ReadObjects (typeof(ContestTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (history != null) {
				_output.Write (1u, history);
			}
		}
	}
}
