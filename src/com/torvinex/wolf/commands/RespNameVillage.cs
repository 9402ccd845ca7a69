/*
 * Holds the village naming result: key 1 is cast to SetNameResult, and other keys are skipped.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespNameVillage : ProtoItem
	{
		[DefaultValue (SetNameResult.UnknownSetNameResult)]
		public SetNameResult result;

		public RespNameVillage ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				result = (SetNameResult)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			// A zero result is not written, so a reply without key 1 reads back as the zero enum
			// value.
			if (result != 0) {
				_output.Write (1u, (uint)result);
			}
		}
	}
}
