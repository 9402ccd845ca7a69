/*
 * Announces an unlocked troop. Show looks the troop up by id and, only if both the troop and the
 * dialog prefab exist, opens the dialog and fills its title and description. The dialog reports
 * itself as non-blocking.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class UnlockTroopDialog : BaseDialog
{
    public UILabel Title;
    public UILabel Description;

	public override bool IsBlocking
	{
		get
		{
			return false;
		}
	}

    public static UnlockTroopDialog Show(string troopId)
    {
        var uiTrait = Config.Shared.uiConfig.troopUnockDialogPrefab;
        var troop = Config.Shared.GetTroopById(troopId);
        // If the prefab asset or the troop is missing, Show displays nothing and returns null.
        if (uiTrait != null && troop != null)
        {
            var dialogPrefab = ResourceLoader.Instance.Load(uiTrait);
            var dialog = RootUI.AddDialogPrefab<UnlockTroopDialog>(dialogPrefab);
            dialog.SetTroop(troop);

            return dialog;
        }

        return null;
    }

    public void SetTroop(TroopTemplate troop)
    {

        if (troop != null)
        {
            if (Title != null)
            {
                // The translated troop name fills the "troop" placeholder of the title; "Unlocked
                // [troop]!" is passed as the default text.
                Title.text = Lang.Tran("troop-unlocked-title", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"troop", Lang.Tran(troop.GetName())},
            }, "Unlocked [troop]!");
            }

            if (Description != null)
            {
                Description.text = Lang.Tran(troop.GetDescription());
            }

        }
    }


    protected override string GetTrackingAppFunnelPage()
    {
        return "troop_unlocked";
    }
}
