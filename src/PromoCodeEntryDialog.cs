/*
 * Sends a typed promo code to the server, showing a loading spinner in place of the submit button
 * while it waits. On an Ok result the dialog closes; on any other result, or none at all, the
 * spinner is hidden and an error dialog opens with either the specific result or a network-failure
 * message.
 */
using System;
using com.torvinex.wolf.commands;
using UnityEngine;

public class PromoCodeEntryDialog : BaseDialog {

    [SerializeField] private UIInput codeEntry;
    [SerializeField] private GameObject loadingSpinner;
    [SerializeField] private ButtonSymbol submitButton;

    [SerializeField] private PromoCodeErrorDialog errorDialogPrefab;

    protected override void Start() {
        base.Start();

        SetLoading(false);
    }

    public void SubmitCode() {
        // Blank or whitespace-only input sends nothing, but a non-blank code is sent untrimmed.
        if (codeEntry.value != null && codeEntry.value.Trim().Length > 0) {
            SetLoading(true);

            comms.RedeemPromoCode.Send(codeEntry.value, (RespRedeemPromoCode.RedeemPromoCodeResult? result) => {
                // A missing result is treated as a network failure, not as a server error code.
                if (!result.HasValue || result.Value != RespRedeemPromoCode.RedeemPromoCodeResult.Ok) {
                    SetLoading(false);
                    var errorDialog = RootUI.AddDialogPrefab<PromoCodeErrorDialog>(errorDialogPrefab.gameObject);

                    if (result.HasValue) {
                        errorDialog.Setup(result.Value);
                    }
                    else {
                        errorDialog.SetupNetworkFail();
                    }
                }
                else {
                    Close();
                }
            });
        }
    }

    private void SetLoading(bool loading) {
        submitButton.SetActiveIfExists(!loading);
        loadingSpinner.SetActiveIfExists(loading);
    }
}
