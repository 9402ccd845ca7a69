/*
 * Carries the pre-sync reply: a faction string (key 1), troop upgrade path ids (key 2) and a
 * player-found flag (key 3). Write omits an empty faction and a false flag, but writes the id
 * array with no check.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespPreSync : ProtoItem
	{
		[DefaultValue (false)]
		public bool playerFound;

		[DefaultValue ("")]
		public string faction = string.Empty;

		/// <summary>
		/// Initialized empty, so a reply without key 2 still gives a usable array.
		/// </summary>
		public string[] troopUpgradePathIds = new string[0];

		
		public RespPreSync ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				faction = _input.ReadString ();
				break;
			case 2:
				troopUpgradePathIds = _input.ReadStrings ();
				break;
			case 3:
				playerFound = _input.ReadBool ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (!string.IsNullOrEmpty (faction))
				_output.Write (1u, faction);
			_output.Write (2u, troopUpgradePathIds);
			if (playerFound) {
				_output.Write (3u, playerFound);
			}
		}
	}
}
