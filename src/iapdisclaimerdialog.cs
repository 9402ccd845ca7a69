/*
 * Dialog that shows a translated disclaimer and records whether the player confirmed it before
 * closing.
 */
using UnityEngine;

public class IAPDisclaimerDialog : BaseDialog {
    [SerializeField]
    private string iosMessageId;
    [SerializeField]
    private string androidMessageId;

    public IAPDisclaimerDialog() {
    }

    public bool Confirmed {
        get;
        private set;
    }

    protected override void Start() {
        base.Start();
        if (Dialog != null && Dialog.DescLabel != null && !string.IsNullOrEmpty(androidMessageId)) {
            Dialog.DescLabel.text = SALang.Tran(androidMessageId, null);
        }
    }

    public void ConfirmClicked() {
        // Confirmed is set before Close so code reacting to the close can read the result.
        Confirmed = true;
        Close();
    }
}
