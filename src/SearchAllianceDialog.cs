/*
 * Loads the alliance search dialog prefab named in the UI config and adds it to the root UI, or
 * returns null if loading fails.
 */
using UnityEngine;
using comms;

[RequireComponent(typeof(SearchAllianceUI))]
public class SearchAllianceDialog : BaseDialog
{
    public static SearchAllianceDialog Show()
    {
        var prefab = ResourceLoader.Instance.Load(Config.UIConfig.searchAllianceDialog);
        if(prefab)
        {
            return RootUI.AddDialogPrefab<SearchAllianceDialog>(prefab);
        }
        return null;
    }
}
