/*
 * Popup shown after a troop template is upgraded. ShowForTroop adds the dialog and stores the
 * troop; Start, which Unity runs afterwards, sets the description with name and level, adds a
 * detail panel without texts or upgrade buttons, and fills the stat bars against the previous
 * level on the same upgrade path.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class UpgradedTroopDialog : BaseDialog {
    [SerializeField]
    private TroopDetailPanel detailsPrefab;
    [SerializeField]
    private GameObject detailsHolder;
    [SerializeField]
    private List<SimpleStatBarSymbol> statBars;

    private TroopDetailPanel detailsPanel;
    private TroopTemplate troop;

    protected override void Start() {
        base.Start();
        // troop is set only through ShowForTroop; without it the dialog stays as in the prefab.
        if (troop != null) {
            if (Dialog) {
                Dialog.Desc = Lang.Tran("upgrade-troopupgraded-lvl",
                    new Dictionary<string, string>() { 
                        { "name", EntityConfigUtils.GetName(troop).ToUpper() },
                        { "level", StringUtils.AddCommasToNumber(troop.level) } }, "[name] UPGRADED TO LEVEL [level]");
            }

            if (detailsPrefab) {
                // The detail panel is added under detailsHolder, or under the dialog itself when
                // no holder is assigned.
                GameObject holder = detailsHolder == null ? gameObject : detailsHolder;
                var topt = holder.AddChild(detailsPrefab.gameObject).GetComponent<TroopDetailPanel>();
                detailsPanel = topt;
                detailsPanel.ShowTexts = false;
                detailsPanel.SetTemplate(troop);
                detailsPanel.ShowUpgradeButtons(false);
            }

            // The template one level below is what the stat bars compare against.
            TroopTemplate previousTemplate = EntityConfigUtils.FindTroopByPathAndLevel(troop.troopUpgradePath, troop.level - 1, false);

            SimpleStatBarSymbol.PopulateUpgradeStats(statBars, previousTemplate, null, true);
        }
    }

    public static UpgradedTroopDialog ShowForTroop(TroopTemplate troop) {
        Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.troopUpgradedDialog);
        if (prefab != null) {
            UpgradedTroopDialog dialog = RootUI.AddDialogPrefab<UpgradedTroopDialog>(prefab);
            dialog.troop = troop;
            return dialog;
        }
        return null;
    }
}
