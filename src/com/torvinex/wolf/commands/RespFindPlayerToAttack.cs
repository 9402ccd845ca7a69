/*
 * Carries one PlayerToAttackTO under key 1; other keys are skipped, and Write sends the object
 * only when it is set.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespFindPlayerToAttack : ProtoItem
	{
		/// <summary>
		/// Stays null when the reply has no key 1, so callers must check before use.
		/// </summary>
		[DefaultValue (null)]
		public PlayerToAttackTO playerToAttack;

		public RespFindPlayerToAttack ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				playerToAttack = (PlayerToAttackTO)_input.ReadObject (typeof(PlayerToAttackTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (playerToAttack != null) {
				_output.Write (1u, playerToAttack);
			}
		}
	}
}
