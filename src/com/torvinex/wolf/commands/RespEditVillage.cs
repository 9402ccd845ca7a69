/*
 * Empty response: ReadKey hands every key to _input.Skip, and Write writes nothing.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespEditVillage : ProtoItem
	{
		public RespEditVillage ()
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
