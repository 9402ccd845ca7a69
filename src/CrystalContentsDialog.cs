/*
 * Shows the troops a crystal chest can unlock. Show finds the dialog prefab in the shared UI
 * config, falling back to the baked config, adds it through RootUI and passes the chest to Setup.
 * Setup fills the header, title and description from the chest's faction details. It then fills a
 * pooled grid with one display-only troop card per promoted upgrade path.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CrystalContentsDialog:BaseDialog
{

	[SerializeField] private UIScalingSprite[] crystalPortraits;
	[SerializeField] private SAPooledUITable Grid;
	[SerializeField] private TroopSelectorGridItem troopItemPrefab;
	[SerializeField] private UILabel DescLabel;
	[SerializeField] private UILabel HeaderLabel;
	[SerializeField] private UILabel AndMoreLabel;

	public static void Show(ClientChestTemplate clientChest)
	{
		// A null chest opens nothing; a missing asset or prefab also makes Show return silently.
		if (clientChest == null)
		{
			return;
		}

		var dialogAsset = Config.Shared.uiConfig.crystalContentsDialog ?? Config.SharedBaked.uiConfig.crystalContentsDialog;
		if (dialogAsset != null)
		{
			var prefab = ResourceLoader.Instance.Load(dialogAsset);
			if (prefab != null)
			{
				var dialog = RootUI.Instance.AddDialog(prefab).GetComponent<CrystalContentsDialog>();
				dialog.Setup(clientChest);
			}
		}
	}

	private void Setup(ClientChestTemplate chestTemplate)
	{
		var chestFaction = FactionUtils.CreateChestDetailsForFaction(chestTemplate);

		//Crystal Header
		if (crystalPortraits != null && crystalPortraits.Length >= 1)
		{
			// Only the first portrait slot is filled; any further array entries keep their prefab
			// content.
			ResourceLoader.Instance.LoadInto(crystalPortraits[0], chestFaction.uiImage);
		}

		if (Dialog != null)
		{
			Dialog.Title = Lang.Tran(chestFaction.name);
		}

		if (DescLabel != null)
		{
			DescLabel.text = Lang.Tran(chestFaction.descr);
		}


		if (Grid != null && troopItemPrefab != null)
		{
			Grid.KeepInvisible = true;
			Grid.Populate<TroopUpgradePath>((table, upgradePath, cellIndex) =>
	         {
	             Grid.ScrollView.disableDragIfFits = true;
	             var troopItem = table.GetPooledInstance<TroopSelectorGridItem>(troopItemPrefab);
	             // Each card shows level 1 of the path. If a profile is loaded and that troop's
	             // faction differs from the player's, the card shows the player's faction
	             // equivalent instead.
	             TroopTemplate defaultTroop = TroopUtils.GetTroopLevel(upgradePath, 1);
	             if (defaultTroop != null && Session.HasProfile && TroopUtils.GetTroopFaction(defaultTroop) != Session.Instance.Profile.Faction.Faction)
	             {
	                 defaultTroop = EntityConfigUtils.GetEquivalentTroopForFaction(defaultTroop, Session.Instance.Profile.Faction.Faction);
	             }
	             troopItem.Setup(defaultTroop,
	                 null,
	                 new TroopSelectorGridItemParameters() {ForDisplayOnly = true});

	             return troopItem.gameObject;
	         }, chestTemplate.promotedTroopUpgradePaths);
		}


		// Only exactly one path switches to the singular header and hides the "and more" label;
		// zero or several paths keep the prefab defaults.
		if (chestTemplate != null && chestTemplate.promotedTroopUpgradePaths != null && chestTemplate.promotedTroopUpgradePaths.Length == 1)
		{
			if (HeaderLabel != null)
			{
				HeaderLabel.text = Lang.Tran("crystal-single-bot", "Using this crystal will unlock the following");
			}
			if (AndMoreLabel != null)
			{
				AndMoreLabel.gameObject.SetActive(false);
			}
		}
	}
}
