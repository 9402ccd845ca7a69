/*
 * Dialog that shows a TroopDetailPanel and lets the player page through a list of upgrade paths.
 * Show loads the prefab named in config and adds it to the UI root, and Awake creates the panel as
 * a child. SetTroops hands the list to the PanelSelector, whose paging callback runs SetTemplate;
 * SetTemplate looks up the player's template for the chosen path and passes it to the panel
 * together with the list and index.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Troop detail dialog.
/// </summary>
[RequireComponent(typeof(PanelSelector))]
public class TroopDetailDialog : BaseDialog
{
    private List<TroopUpgradePath> troopUpgradePaths = null;

    [SerializeField]
    private TroopDetailPanel detailsPrefab = null;

    private TroopDetailPanel detailsPanel = null;

    private string upgradePathId;

    public override bool IsBlocking
    {
        get
        {
            return false;
        }
    }

    public static TroopDetailDialog Show()
    {
        UnityAsset dialogPrefabAsset = Config.Shared.uiConfig.troopDetailDialogPrefab;
        UnityEngine.Object dialogPrefab = ResourceLoader.Instance.Load(dialogPrefabAsset);
        TroopDetailDialog assetDialog = RootUI.AddDialogPrefab<TroopDetailDialog>(dialogPrefab);
        return assetDialog;
    }

    public new void Awake()
    {
        if(this.detailsPrefab)
        {
            // The panel exists only if a prefab was assigned; SetTemplate and ShowUpgradeButtons
            // do nothing without it.
            this.detailsPanel = NGUITools.AddChild(this.gameObject, this.detailsPrefab.gameObject).GetComponent<TroopDetailPanel>();
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "troop_detail";
    }

    public void SetTroops(List<TroopUpgradePath> troops)
    {
        this.troopUpgradePaths = troops;

        PanelSelector panelSelector = GetComponent<PanelSelector>();

        if(panelSelector != null)
        {
            // The selector reads the current path from the panel's shown troop and reports the new
            // index with each change, so the panel can show the position without searching.
            panelSelector.Setup<TroopUpgradePath>(troopUpgradePaths,
                                                  () => this.detailsPanel.Troop.troopUpgradePath,
                                                  (int newIndex, TroopUpgradePath newTroop) => this.SetTemplate(newTroop, newIndex));
        }
    }

    /// <summary>
    /// The default index of -1 makes the panel find the position itself with IndexOf.
    /// </summary>
    public void SetTemplate(TroopUpgradePath upgradePath, int index = -1)
    {
        this.upgradePathId = upgradePath.id;

        if(this.detailsPanel)
        {
            TroopTemplate template = Session.Instance.Profile.Troops.GetTemplateByUpgradePath(upgradePath);
            this.detailsPanel.SetTemplate(template, this.troopUpgradePaths, index);
        }
    }

    public void ShowUpgradeButtons(bool show)
    {
        if(this.detailsPanel)
        {
            this.detailsPanel.ShowUpgradeButtons(show);
        }
    }
}
