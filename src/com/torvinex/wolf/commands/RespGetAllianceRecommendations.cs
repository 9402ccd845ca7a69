/*
 * Carries recommended alliances as an AllianceTO array under key 1, read with ReadObjects and
 * written whenever non-null.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceRecommendations : ProtoItem
	{
		/// <summary>
		/// Starts empty, so a reply with no key 1 leaves a usable zero-length array.
		/// </summary>
		public AllianceTO[] alliances = new AllianceTO [0];

		public RespGetAllianceRecommendations ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				alliances = (AllianceTO [])_input.ReadObjects (typeof(AllianceTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (alliances != null) {
				_output.Write (1u, alliances);
			}
		}
	}
}
