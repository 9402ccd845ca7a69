/*
 * Opens the alliance role chooser: Show loads the dialog prefab named in the UI config, attaches
 * it to the root UI and fills a pooled table with one RoleItem per enabled role, leaving out the
 * default role. Show returns null when the config entry, the prefab or the RolesDialog component
 * is missing.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class RolesDialog : BaseDialog {
    [UnityEngine.SerializeField]
    RoleItem ItemPrefab;

    [UnityEngine.SerializeField]
    SAPooledUITable Grid;

    [UnityEngine.SerializeField]
    UILabel Header;

    private void Populate() {
        List<AllianceRole> templates = new List<AllianceRole>();
        foreach(var svc in Config.Shared.allianceRoleConfigs) {
            if ( !svc.roleIsDisabled && svc != Config.Shared.globals.allianceDefaultRole) {
                templates.Add(svc);
            }
        }
        // Sorts by maxLimit in ascending order: for limits 1 and 5 the comparer returns -4, so the
        // role with limit 1 comes first.
        templates.Sort((a,b) => { return (int)(a.maxLimit - b.maxLimit); });

        if (Header) {
            Header.text = Lang.Tran("role-select-title", "Choose an alliance role");
        }
        
        Grid.Populate(ItemPrefab, templates, (ui, item) => { ui.Populate(item); });
    }

    new public static RolesDialog Show() {
        if (Config.Shared.uiConfig.rolesDialog != null) {
            UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.rolesDialog);
            if (prefab != null) {
                RolesDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<RolesDialog>();
                if (dialog != null) {
                    dialog.Populate();
                    return dialog;
                }
            }
        }
        return null;
    }
}
