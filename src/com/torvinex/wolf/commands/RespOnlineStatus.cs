/*
 * Carries online status entries as a PlayerOnlineTO array under key 1, written whenever the array
 * is non-null.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespOnlineStatus : ProtoItem
	{
		/// <summary>
		/// Initialized empty, so callers can iterate it after a reply without key 1.
		/// </summary>
		public PlayerOnlineTO[] onlineStatus = new PlayerOnlineTO [0];

		public RespOnlineStatus ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				onlineStatus = (PlayerOnlineTO [])_input.ReadObjects (typeof(PlayerOnlineTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (onlineStatus != null) {
				_output.Write (1u, onlineStatus);
			}
		}
	}
}
