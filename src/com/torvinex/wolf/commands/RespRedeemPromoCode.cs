/*
 * Holds a promo code redemption result: key 1 is cast to RedeemPromoCodeResult, and Write always
 * emits it, even Unknown.
 */
using UnityEngine;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespRedeemPromoCode : ProtoItem
	{
		/// <summary>
		/// Wire values follow declaration order from 0, for example Ok is 1 and InvalidCode is 5,
		/// so reordering members changes their meaning on the wire.
		/// </summary>
		public enum RedeemPromoCodeResult
		{
			Unknown,
			Ok,
			Expired,
			CodeAlreadyRedeemed,
			CodeTypeAlreadyRedeemed,
			InvalidCode,
			NotActiveYet,
			Unused1,
			Unused2,
			Unused3,
			Unused4
		}

		public RedeemPromoCodeResult result; 

		public RespRedeemPromoCode ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				result = (RedeemPromoCodeResult)_input.ReadUint ();
				break;
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			_output.Write (1u, (uint)result);
		}
	}
}
