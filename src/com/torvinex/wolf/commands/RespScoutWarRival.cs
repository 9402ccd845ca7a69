/*
 * Carries the scouted rival as one PlayerTO under key 1; other keys are skipped, and Write sends
 * it only when set.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespScoutWarRival : ProtoItem
	{
		/// <summary>
		/// Stays null when the reply has no key 1, so callers must check it before reading the
		/// player.
		/// </summary>
		[DefaultValue (null)]
		public com.torvinex.wolf.model.PlayerTO player;

		public RespScoutWarRival ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				player = (com.torvinex.wolf.model.PlayerTO)_input.ReadObject (typeof(com.torvinex.wolf.model.PlayerTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (player != null) {
				_output.Write (1u, player);
			}
		}
	}
}
