/*
 * Carries alliance search results as an AllianceSearchTO array under key 1, read with ReadObjects
 * and written whenever the array is non-null.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespFindAlliance : ProtoItem
	{
		/// <summary>
		/// Starts as an empty array, so callers can iterate it when no key 1 arrives.
		/// </summary>
		public AllianceSearchTO[] allianceSearch = new AllianceSearchTO [0];

		public RespFindAlliance ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				allianceSearch = (AllianceSearchTO [])_input.ReadObjects (typeof(AllianceSearchTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (allianceSearch != null) {
				_output.Write (1u, allianceSearch);
			}
		}
	}
}
