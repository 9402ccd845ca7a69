/// <summary>
/// Shows a message with up to three optional actions and a close button, and Setup wires each
/// button to its action after the dialog exists.
/// </summary>
public class BattleConfirmDialog : BaseDialog
{
    public UILabel DescLabel;
    public ButtonSymbol CloseButton;
    public ButtonSymbol SkipButton;
    public ButtonSymbol ClearButton;
    public ButtonSymbol SelectBestButton;

    /// <summary>
    /// Every button reference is null-checked, so a prefab that leaves one unassigned still works.
    /// A null action hides its button instead of wiring it.
    /// </summary>
    public void Setup(string label, System.Action skipAction, System.Action clearAction, System.Action selectBestAction)
    {
        if (DescLabel != null)
        {
            DescLabel.text = label;
        }
        if (CloseButton != null)
        {
            CloseButton.ResetOnClick(CloseThis);
        }
        if (SkipButton != null)
        {
            if (skipAction == null)
            {
                SkipButton.gameObject.SetActive(false);
            }
            else
            {
                // The action runs before Close, so if the action throws, Close is not reached and
                // the dialog stays open.
                SkipButton.ResetOnClick(delegate (ButtonSymbol a)
                {
                    skipAction();
                    Close();
                });
            }
        }
        if (ClearButton != null)
        {
            if (clearAction == null)
            {
                ClearButton.gameObject.SetActive(false);
            }
            else
            {
                ClearButton.ResetOnClick(delegate (ButtonSymbol a)
                {
                    clearAction();
                    Close();
                });
            }
        }
        if (SelectBestButton != null)
        {
            if (selectBestAction == null)
            {
                SelectBestButton.gameObject.SetActive(false);
            }
            else
            {
                SelectBestButton.ResetOnClick(delegate (ButtonSymbol a)
                {
                    selectBestAction();
                    Close();
                });
            }
        }
    }

    /// <summary>
    /// Adapts Close to the click-handler signature, which passes the clicked ButtonSymbol; the
    /// argument is ignored.
    /// </summary>
    private void CloseThis(ButtonSymbol buttonSymbol)
    {
        Close();
    }
}
