/*
 * Collects dialogs so one Close call closes all of them in the order they were added; the list is
 * never cleared.
 */
using System.Collections.Generic;

public class DialogContainer {
    private List<BaseDialog> childDialogs = new List<BaseDialog>();

    public DialogContainer() {
    }

    public void AddDialog(BaseDialog dialog) {
        childDialogs.Add(dialog);
    }

    public void Close() {
        foreach (BaseDialog current in childDialogs) {
            current.Close();
        }
    }
}
