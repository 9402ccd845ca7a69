/*
 * Confirmation dialog shown before spending diamonds. ShouldShow compares the amount with a
 * configured threshold, Show builds the dialog with the amount in its text, and ConfirmClicked
 * sets Confirmed and closes it.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using UnityEngine;

public class DiamondConfirmDialog : BaseDialog
{
    [SerializeField]
    UILabel textLabel;

    public bool Confirmed { get; private set; }

    public void ConfirmClicked()
    {
        ClearSelection();
        Confirmed = true;
        Close();
    }

    public static bool ShouldShow(int diamondAmount)
    {
        uint amt = Config.Globals.minDiamondConfirmation;
        // A threshold of 0 turns the check off. With a threshold of 500, spending 1200 gives true
        // and spending 300 gives false. A missing prefab also gives false.
        return amt > 0 && diamondAmount >= amt && Config.UIConfig.diamondConfirmDialog != null;
    }

    public static DiamondConfirmDialog Show(int diamondAmount)
    {
        UnityEngine.Object uiPrefab = ResourceLoader.Instance.Load(Config.UIConfig.diamondConfirmDialog);
        
        if (uiPrefab)
        {
            DiamondConfirmDialog dialog = RootUI.AddDialogPrefab<DiamondConfirmDialog>(uiPrefab);
            
            if (dialog && dialog.textLabel)
            {
                // The formatted amount replaces the [amount] token in the localised text.
                dialog.textLabel.text = Lang.Tran("spend-diamond-confirm", "amount", StringUtils.AddCommasToNumber(diamondAmount), "Do you really want to spend [amount] Diamonds?");
            }

            return dialog;
        }

        return null;
    }
}
