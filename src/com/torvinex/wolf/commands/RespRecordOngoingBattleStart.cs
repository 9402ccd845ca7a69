/*
 * Response with no fields: every key read is passed to _input.Skip, and Write sends nothing.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespRecordOngoingBattleStart : ProtoItem
	{
		public RespRecordOngoingBattleStart ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{
		}
	}
}
