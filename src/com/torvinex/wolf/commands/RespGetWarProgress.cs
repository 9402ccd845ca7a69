/*
 * Carries war progress as a WarProgressItemTO array, which travels under key 2 rather than key 1;
 * other keys are skipped.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespGetWarProgress : ProtoItem
	{
		public WarProgressItemTO[] warProgress = new WarProgressItemTO [0];

		public RespGetWarProgress ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			// Write also uses key 2, so any change to this key must be made in both methods.
			case 2:
				warProgress = (WarProgressItemTO [])_input.ReadObjects (typeof(WarProgressItemTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (warProgress != null) {
				_output.Write (2u, warProgress);
			}
		}
	}
}
