using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

/// <summary>
/// Dialog that shows one troop's current stage and, when a stage upgrade is available, the cost
/// button and the troop face; clicking pays and enqueues the upgrade.
/// </summary>
public class WeaponUpgradeDialog : BaseDialog
{
	private TroopTemplate troop;

	// Prefabs
	[SerializeField]
	private UpgradeButton upgradeButton;
	[SerializeField]
	private TroopSelectorGridItem itemPrefab;

	//Containers
	[SerializeField]
	private GameObject faceMarker;

	//Stats
	[SerializeField]
	private List<StatUpgradeSymbol> upgradeStats;

	//Labels
	[SerializeField]
	private UILabel troopName;
	[SerializeField]
	private UILabel powerValue;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private TroopStarComponent troopStars;
	[SerializeField]
	public UISprite troopClassIcon;

	private void Awake()
	{
		if (upgradeButton != null)
		{
			// Subscribed once in Awake, so the click handler is never added twice, even if SetUp
			// runs again.
			upgradeButton.MultiButton.Clicked += new Action<ButtonSymbol>((ButtonSymbol btn) => HandleStartUpgrade());
		}
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	/// <param name="upgradePath">Upgrade path.</param>
	public static WeaponUpgradeDialog Show(TroopUpgradePath upgradePath)
	{
		// The shared config entry wins; the baked config is only the fallback when the shared one
		// has no dialog asset.
		var dialogAsset = Config.Shared.uiConfig.upgradeWeaponDialog ?? Config.SharedBaked.uiConfig.upgradeWeaponDialog;
		if (dialogAsset != null)
		{
			var prefab = ResourceLoader.Instance.Load(dialogAsset);
			if (prefab != null)
			{
				var dialog = RootUI.AddDialogPrefab<WeaponUpgradeDialog>(prefab);
				if (dialog != null)
				{
					dialog.SetUp(upgradePath);

					return dialog;
				}
			}
		}

		// Null when the asset, prefab or dialog component is missing, so callers must check before
		// use.
		return null;
	}

	/// <summary>
	/// Setup the weapon upgrade dialog settings.
	/// </summary>
	/// <param name="upgradePath">Upgrade path.</param>
	public void SetUp(TroopUpgradePath upgradePath)
	{
		if (upgradePath != null)
		{
			SetTroop(upgradePath);
		}
	}

	/// <summary>
	/// Sets the troop.
	/// </summary>
	/// <param name="upgradePath">Upgrade path.</param>
	private void SetTroop(TroopUpgradePath upgradePath)
	{
		if (Session.Exists && upgradePath != null)
		{
			//hide any stats that allow this troops upgrading
			if (upgradeStats != null)
			{
				foreach (var stat in upgradeStats)
				{
					if (stat != null)
					{
						stat.gameObject.SetActive(false);
					}
				}
			}

			//change name of troop shown in dialog
			if (troopName != null && upgradePath.troopIdentity != null)
			{
				troopName.text = Lang.Tran(upgradePath.troopIdentity.name);
			}

			var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);

			if (troopLevel != null)
			{
				var troopTemplate = Config.Shared.GetTroopById(troopLevel.troopId);

				if (troopTemplate != null)
				{
					//show the proper amount of stars
					if (troopStars != null)
					{
						troopStars.SetTroop(troopTemplate);
					}

					//change text input
					if (levelLabel != null)
					{
						levelLabel.text = Lang.Tran("upgrade-trp-lvl", new Dictionary<string, string> { {"lvl", string.Empty + troopTemplate.level},}, "Level [lvl]");
					}
					if (powerValue != null)
					{
						powerValue.text = StringUtils.AddCommasToNumber(TroopUtils.GetTroopPower(troopTemplate));
					}

					// Find the type of troop that this person has equipped and replace the icon to the correct one
					if(troopClassIcon != null)
					{
						var troopClass = TroopUtils.GetTroopClass(troopTemplate);
						if(troopClass != null)
						{
							ResourceLoader.Instance.LoadInto(troopClassIcon, troopClass.icon, true);
						}
					}
				}	
			}

			//get both levels to determine whether or not this troop has the ability to level up
			var troops = Session.Instance.Profile.Troops;
			var troopLevelTO = troops.GetTroopLevelByUpgradePathId(upgradePath.id);
			// troop is only assigned here, so HandleStartUpgrade depends on SetUp having run with
			// a non-null path while a session exists.
			troop = troops.GetOwnedTroopTemplate(upgradePath);
			var state = TroopUtils.GetTroopState(troopLevelTO);

			// The button and face are only filled in when a stage upgrade is available; otherwise
			// they keep their prefab state.
			if (TroopUtils.HasState(state, TroopUtils.TroopState.StageUpgradeAvailable))
			{
				var currentLevel = TroopUtils.GetTemplate (troopLevelTO);
				var nextLevel = TroopUtils.GetNextLevel(currentLevel);

				if (upgradeButton != null)
				{
					upgradeButton.SetUpgradable(nextLevel.costs, nextLevel.level, true);
				}
				if (faceMarker != null)
				{					
					// Each call adds another face item under faceMarker, so calling SetUp twice on
					// one dialog leaves two faces.
					GameObject childObject = NGUITools.AddChild(faceMarker.gameObject, itemPrefab.gameObject);
					TroopSelectorGridItem item = childObject.GetComponent<TroopSelectorGridItem>();
					if (item != null)
					{						
						childObject.gameObject.transform.parent = faceMarker.gameObject.transform;						
						item.Setup(troop,null,new TroopSelectorGridItemParameters());
					}
				}
			}
		}
	}

	/// <summary>
	/// On the button clicked, account for the cost of the upgrade and then upgrade the troop if we can afford it
	/// </summary>
	public void HandleStartUpgrade()
	{
		// The owned troop template is the base; its next level holds the costs checked by the
		// requirement.
		var currentLevel = troop;
		// The upgrade is always sent for slot 0.
		var slotIndex = 0;
		var nextLevel = TroopUtils.GetNextLevel(currentLevel);
		var troopUpgradeReq = Requirements.GetTroopPredicate(nextLevel, Session.Instance.Profile, true, true);

		// Act runs the callback with the outcome; the command is only enqueued and the dialogs
		// only closed when the requirement succeeds.
		troopUpgradeReq.Act(Requirements.CreateDefaultContext(), (RequirementActionResult result) => {
			if (result.Success)
			{
				comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(currentLevel, slotIndex);
				RootUI.Instance.CloseAllButBottomDialog();
				Close();
			}
		});
	}
}
