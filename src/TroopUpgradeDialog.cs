/*
 * Shows a troop's next upgrade level. Show loads the prefab from the shared or baked config and
 * adds it through RootUI. SetTroops gives the troop list to the PanelSelector for paging, and each
 * page change calls SetTemplate. SetTemplate refreshes the detail panel, upgrade time, cost
 * symbols and stat bars. The upgrade button runs the requirements check for the displayed troop's
 * costs and, on success, closes this and all other dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using System.Linq;

[RequireComponent(typeof(PanelSelector))]
public class TroopUpgradeDialog : BaseDialog
{
    [SerializeField] private TroopDetailPanel detailsPanel;
    [SerializeField] private ButtonSymbol upgradeButton;
    [SerializeField] private UILabel upgradeTime;
    [SerializeField] private List<StatBarSymbol> statBars;

    private IList<TroopTemplate> troops;
    #region Public Interface
    public static TroopUpgradeDialog Show()
    {
        UnityAsset uiTrait = Config.Shared.uiConfig.troopUpgradeDialogPrefab ?? Config.SharedBaked.uiConfig.troopUpgradeDialogPrefab;

        Object dialogPrefab = ResourceLoader.Instance.Load(uiTrait);
        var dialog = RootUI.AddDialogPrefab<TroopUpgradeDialog>(dialogPrefab);

        return dialog;
    }


    #endregion
    public void Awake()
    {
        // Hooked up in Awake, so upgradeButton and detailsPanel must be assigned in the prefab.
        // The troop and its costs are read from detailsPanel only when the button is clicked.
        upgradeButton.OnClick += (obj) =>
        {
            Requirements.Act(null, detailsPanel.Troop.costs, (result) =>
            {
                if (result.Success)
                {
                    Close();
                    RootUI.Instance.CloseAllDialogs();
                }
            });
        };


    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "troop_detail";
    }

    public void SetTroops(ICollection<TroopTemplate> troops)
    {
        // Copies the collection into a list. The selector's getter reports the troop currently
        // shown in the details panel.
        this.troops = troops.ToList();
        var ps = GetComponent<PanelSelector>();
        if (ps != null)
        {
            ps.Setup(this.troops,
                 delegate { return detailsPanel.Troop; },
                 delegate(int newIndex, TroopTemplate newTroop)
                 {
                     SetTemplate(newTroop);
                 });
        }
    }



    /// <summary>
    /// Update the dialog with the info for troop template passed in
    /// </summary>
    /// <param name="nextLevelTroop"></param>
    public void SetTemplate(TroopTemplate nextLevelTroop)
    {
        if (detailsPanel)
        {
            detailsPanel.SetTemplate(nextLevelTroop);
        }

        if(upgradeTime)
        {
            upgradeTime.text = Lang.Tran("timeToUpgrade", new Dictionary<string, string>() {
            
            { "time", DateUtils.CreateFriendlyTimeSpanString(nextLevelTroop.upgradeSecs) }, });
        }

        if (upgradeButton != null)
        {
            var ress = upgradeButton.GetComponentsInChildren<ResourceAmountSymbol>(true);

            // go through all existing resources and place them as appropriate
            int i = 0;
            // Cost i goes to symbol i. For example, 3 symbols and 2 costs fill the first two
            // symbols and hide the third. Costs beyond the number of symbols are not shown.
            for (i = 0; i < ress.Length && i < nextLevelTroop.costs.Length; i++)
            {
                var resourceAmt = ress[i];
                if (resourceAmt)
                {
                    resourceAmt.gameObject.SetActive(true);
                    resourceAmt.SetCost(nextLevelTroop.costs[i]);
                }
            }
            for (; i < ress.Length; i++)
            {
                GameObjectUtils.SetActiveIfExists(ress[i], false);
            }
            
        }

        

        if(this.statBars != null && this.statBars.Count > 0)
        {
            var settings = new EntityStatSettings();
            settings.SubstatDisplay = EntityStatSettings.SubStateDisplayType.Hide;

            // Stats come from the level below. A level 1 troop uses itself, while a level 4 troop
            // uses the level 3 template of the same path.
            TroopTemplate currLevelTroop = nextLevelTroop.level <= 1 ? nextLevelTroop : EntityConfigUtils.FindTroopByPathAndLevel(nextLevelTroop.troopUpgradePath, nextLevelTroop.level - 1);
            StatBarSymbol.PopulateUpgradeStats(this.statBars, currLevelTroop, settings, true);
        }
    }

   
  



}
