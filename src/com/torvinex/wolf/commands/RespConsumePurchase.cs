using UnityEngine;
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// Reply to a purchase consume request. Key 4 is never read, so it falls to the default branch
	/// and is skipped.
	/// </summary>
	public class RespConsumePurchase : ProtoItem
	{
		/// <summary>
		/// Value to indicate how the Purchase was processed.  You should display ALL messages to the user.
		/// </summary>
		[DefaultValue (PurchaseResult.ACCEPTED)]
		public PurchaseResult result;
		
		/// <summary>
		/// If set to true, the Client should attempt to retry the server request.
		/// </summary>
		[DefaultValue (false)]
		public bool retry;
		
		/// <summary>
		/// If set to true, there is a bug in the data sent, and a bug should be logged by APIC.
		/// </summary>
		[DefaultValue (false)]
		public bool bug;
		
		/// <summary>
		/// If set to true, show the error messages.
		/// </summary>
		[DefaultValue (false)]
		public bool showError;
		
		/// <summary>
		/// Starts as an empty array so readers never see null when key 5 is absent from the stream.
		/// </summary>
		public ConsumePurchaseResult[] consumedPurchases = new ConsumePurchaseResult [0];

		public RespConsumePurchase ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				result = (PurchaseResult)_input.ReadUint ();
				break;
			case 2:
				retry = _input.ReadBool ();
				break;
			case 3:
				bug = _input.ReadBool ();
				break;
			case 5:
				consumedPurchases = (ConsumePurchaseResult [])_input.ReadObjects (typeof(ConsumePurchaseResult));
				break;
			case 6:
				showError = _input.ReadBool ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{
			// Zero is ACCEPTED by the declared default, so an accepted result is left out of the
			// stream and reads back as the default.
			if (result != 0)
				_output.Write (1u, (uint)result);
			if (retry) {
				_output.Write (2u, retry);
			}
			if (bug) {
				_output.Write (3u, bug);
			}
			// An empty array is still written, because only null is left out.
			if (consumedPurchases != null) {
				_output.Write (5u, consumedPurchases);
			}
			if (showError) {
				_output.Write (6u, showError);
			}
		}
	}
}
