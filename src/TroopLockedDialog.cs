/*
 * Explains why a troop cannot be used. Show loads the dialog prefab from the shared config,
 * falling back to the baked config, and passes the troop and reason to Setup. If neither config
 * has the asset, a basic text dialog is shown instead. Setup fills the portrait and bio, shows the
 * panel that matches the reason, and lists the crystals the troop comes from.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopLockedDialog:BaseDialog
{

	[SerializeField] private PortraitPanelSymbol portrait;
	[SerializeField] private BioInfoBox bioBox;

	[SerializeField] private UIScalingSprite[] crystalPortraits;
	[SerializeField] private UILabel crystalLabel;
	[SerializeField] private UILabel infoLabel;
	[SerializeField] private GameObject missingInActionPanel;
    [SerializeField] private GameObject usedElsewherePanel;

    public enum Reason {
        MissingInAction,
        UsedElsewhere
    }

	/// <summary>
	/// Callers that omit the reason get the missing-in-action panel.
	/// </summary>
	public static void Show(TroopTemplate troop, Reason reason = Reason.MissingInAction)
	{

		var dialogAsset = Config.Shared.uiConfig.troopLockedDialog ?? Config.SharedBaked.uiConfig.troopLockedDialog;
		if (dialogAsset != null)
		{
			var prefab = ResourceLoader.Instance.Load(dialogAsset);
			if (prefab != null)
			{
				var dialog = RootUI.Instance.AddDialog(prefab).GetComponent<TroopLockedDialog>();
				dialog.Setup(troop, reason);
			}
		}
		else
		{
			BasicDialog.Show(Lang.Tran("placeholder-troop-is-locked", "Troop is locked!"));
		}
	}

	private void Setup(TroopTemplate troop, Reason reason)
	{
		if (portrait != null)
		{
			portrait.SetTemplate(troop);
		}

		if (bioBox != null)
		{
			bioBox.SetTroop(troop.troopUpgradePath);
		}

		// Each enum value activates exactly one of the two panels; a panel reference that is not
		// set is skipped.
		GameObjectUtils.SetActiveIfExists(missingInActionPanel, reason == Reason.MissingInAction);
        GameObjectUtils.SetActiveIfExists(usedElsewherePanel, reason == Reason.UsedElsewhere);

		string chestName = string.Empty;
		if (troop.troopUpgradePath != null && troop.troopUpgradePath.sourceChests != null && crystalPortraits != null)
		{
			// Shows as many crystals as both lists allow. For example, 3 source chests with 2
			// portrait slots fill 2 portraits, and the third chest is not shown.
			int shownCrystalCount = Mathf.Min(troop.troopUpgradePath.sourceChests.Length, crystalPortraits.Length);
			for (int i = 0; i < shownCrystalCount; i++){
				var chest = troop.troopUpgradePath.sourceChests[i];
				var chestFaction = FactionUtils.CreateChestDetailsForFaction(chest);
				ResourceLoader.Instance.LoadInto(crystalPortraits[i], chestFaction.uiImage);
			}

			// The label names only the first source chest. With no chests or no portrait slots it
			// stays empty.
			if (shownCrystalCount > 0)
			{
				var chest = troop.troopUpgradePath.sourceChests[0];
				var chestFaction = FactionUtils.CreateChestDetailsForFaction(chest);
				chestName = Lang.Tran(chestFaction.name);
			}

		}

		if (crystalLabel != null)
		{
			crystalLabel.text = chestName;
		}

		if (infoLabel != null)
		{
			infoLabel.text = Lang.Tran("troop-locked-info-bottom", "This Transformer can be found in Quantum Crystals from Battle and available in the Store.");

		}

	}
}
