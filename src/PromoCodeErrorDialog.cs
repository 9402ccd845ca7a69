/*
 * Shows why a promo code redemption failed, as localized text.
 */
using com.torvinex.wolf.commands;
using UnityEngine;

public class PromoCodeErrorDialog : BaseDialog {

    [SerializeField] private UILabel reason;

    public void Setup(RespRedeemPromoCode.RedeemPromoCodeResult value) {
        // Each non-Ok result needs a translation key of the form promocode-error- followed by the
        // lowercased enum name.
        reason.text = Lang.Tran("promocode-error-" + value.ToString().ToLower());
    }

    public void SetupNetworkFail() {
        reason.text = Lang.Tran("promocode-network-error");
    }
}
