/*
 * Holds the alliance naming result: key 1 is cast to SetNameResult, and Write always emits it,
 * even when it is zero.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespSetAllianceName : ProtoItem
	{
		public SetNameResult result; 

		public RespSetAllianceName ()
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

			_output.Write (1u, (uint)result);
		}
	}
}
