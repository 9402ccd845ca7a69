/*
 * Entry dialog offering to find or to create an alliance, with the creation cost shown. Join opens
 * FindAllianceDialog. Create checks the cost through Requirements.Act and, on success, closes this
 * dialog and opens CreateAllianceDialog.
 */
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class JoinAllianceDialog : BaseDialog
{
    [SerializeField]
    ResourceAmountSymbol    CreatePrice;

    protected override void Start()
    {
        base.Start();
        if (CreatePrice != null)
        {
            CreatePrice.SetCost(Config.Shared.globals.allianceCreateCost);
        }
    }

    public void JoinClicked()
    {
        FindAllianceDialog.Show();
    }

    public void CreateClicked()
    {
        com.torvinex.wolf.config.Resource createReq = Config.Shared.globals.allianceCreateCost;
        // Only a successful result closes this dialog. CreateAllianceDialog.Show can still return
        // null while an earlier creation is pending.
        Requirements.Act (createReq, (result) =>
            {
                if (result.Success)
                {
                    Close ();
                    CreateAllianceDialog.Show ();
                }
            });
    }

    /// <summary>
    /// Loads the configured prefab through LoadWithFallback and adds it under RootUI.
    /// </summary>
    public static JoinAllianceDialog Show()
    {
        GameObject uiPrefab = ResourceLoader.Instance.LoadWithFallback(
            (GameConfig config) => config.uiConfig.joinAllianceDialog) as GameObject;

        var dialog = RootUI.AddDialogPrefab<JoinAllianceDialog> (uiPrefab);
        return dialog;
    }
}
