/*
 * Carries chat entries as a NotificationTO array under key 1, read with ReadObjects and written
 * when non-null.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespGetChat : ProtoItem
	{
		/// <summary>
		/// Initialized empty, so a reply without key 1 still gives a zero-length array.
		/// </summary>
		public NotificationTO[] chatNotifications = new NotificationTO [0];

		public RespGetChat ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				chatNotifications = (NotificationTO [])_input.ReadObjects (typeof(NotificationTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (chatNotifications != null) {
				_output.Write (1u, chatNotifications);
			}
		}
	}
}
