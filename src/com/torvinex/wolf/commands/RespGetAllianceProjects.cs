/*
 * Carries alliance project states as an AllianceProjectStatusTO array under key 1; other keys are
 * skipped.
 */
using UnityEngine;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceProjects : ProtoItem
	{
		/// <summary>
		/// Empty by default, so a reply lacking key 1 gives zero projects instead of null.
		/// </summary>
		public AllianceProjectStatusTO[] projects = new AllianceProjectStatusTO [0];

		public RespGetAllianceProjects ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				projects = (AllianceProjectStatusTO [])_input.ReadObjects (typeof(AllianceProjectStatusTO));
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (projects != null) {
				_output.Write (1u, projects);
			}
		}
	}
}
