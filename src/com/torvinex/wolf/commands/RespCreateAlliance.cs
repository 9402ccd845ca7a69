/*
 * Carries the reply to alliance creation: an id string, an AllianceTO and a status. ReadKey maps
 * keys 1, 2 and 3 to those fields and skips any other key. Write emits each field only when it
 * differs from its default, so key numbers in both methods must stay in step.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands
{
	public class RespCreateAlliance : ProtoItem
	{
		public enum CreateAllianceStatus
		{
			Success,
			OutOfDate
		}

		[DefaultValue (null)]
		public AllianceTO alliance;

		[DefaultValue (CreateAllianceStatus.Success)]
		public CreateAllianceStatus status;
		
		/// <summary>
		/// 用于第一次创建联盟之后请求一次联盟id
		/// </summary>
		[DefaultValue ("")]
		public string allianceId = string.Empty;


		public RespCreateAlliance ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				allianceId = _input.ReadString ();
				break;
			case 2:
				alliance = (AllianceTO)_input.ReadObject (typeof(AllianceTO));
				break;
			case 3:
				status = (CreateAllianceStatus)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (!string.IsNullOrEmpty (allianceId))
				_output.Write (1u, allianceId);
			if (alliance != null)
				_output.Write (2u, alliance);
			// Success is 0, so a successful status is never written, and a reader that sees no key
			// 3 keeps Success.
			if (status != 0) {
				_output.Write (3u, (uint)status);
			}
		}
	}
}
