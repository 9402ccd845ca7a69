using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf;

public class StoreDirectionActionRunner
{
	private static BuildingTemplate building;
	private static RequirementTemplate requirement;
	private static int startingBuildingCount;

	/// <summary>
	/// Only one direction is active at a time. Starting a new one first unsubscribes the previous
	/// one, so handlers are never added twice.
	/// </summary>
	public static void Run(StoreDirectionAction action)
	{
		//Clean up any existing direction
		if (building != null)
		{
			Disable();
		}
		//Set the new options from the action
		building = action.building;
		requirement = action.requirement;

		// The baseline count makes the direction end once one more building of this upgrade path
		// exists, whether or not it is the exact template.
		startingBuildingCount = TileWorldUtils.CountBuildingsByUpgradePath(WorldView.Current.World, building.buildingUpgradePath.id);

		//Refresh our UI
		Refresh();

		//Subscribe so we always stay up to date.
		Session.Instance.Context.Evaluated += RefreshContext;
		RootUI.Instance.DialogOpened += RefreshDialog;
		RootUI.Instance.DialogClosed += Refresh;
	}

	static void RefreshContext(List<BaseAction> actions)
	{
		Refresh();
	}

	static void RefreshDialog(SABaseDialog dialog)
	{
		Refresh();
	}

	static void Refresh()
	{
		if (building == null)
		{
			return;
		}
		var currentWorld = WorldView.Current;

		// Check if we've built the building now, if so, don't need to keep advertising
		if (currentWorld == null || TileWorldUtils.CountBuildingsByUpgradePath(currentWorld.World, building.buildingUpgradePath.id) > startingBuildingCount)
		{
			Disable();
		}
		// Check if we've met the requirement now, if so, don't need to keep advertising
		else if (requirement != null && Requirements.Eval(requirement))
		{
			Disable();
		}
		else
		{
			SelectBestElement();
		}
	}

	private static void Disable()
	{
		building = null;
		requirement = null;
		Session.Instance.Context.Evaluated -= RefreshContext;
		RootUI.Instance.DialogOpened -= RefreshDialog;
		RootUI.Instance.DialogClosed -= Refresh;
	}

	/// <summary>
	/// Selects the best element to be highlighted based on the current menu state and the building
	/// that the player is being directed towards.
	/// </summary>
	///
	/// By default this will highlight the store if the user is on the village screen, and highlight
	/// the building's category if the user is looking at a store menu.  If the building has exactly
	/// the right specs (including ownership) then the building itself is highlighted.  If the player
	/// is currently viewing the building's detailed spec ugprade screen, nothing is highlighted.
	///
	/// This may not handle all possible configurations of the store menu perfectly without more work,
	/// but it handles all the cases currently used by the game.
	private static void SelectBestElement()
	{
		if (building == null)
		{
			return;
		}
		var highlights = Session.Instance.Highlights;
		var currentDialog = RootUI.Instance.GetCurrentDialog();
		if (currentDialog == null)
		{
			// With no dialog open, the shop button is highlighted. In a category without the
			// building, the close button is highlighted so the player can back out.
			highlights.SetUiActiveHighlightKey("shop");
		}
		else
		{
			var storeDialog = currentDialog.GetComponent<ShopCategoryDialog>();
			if (storeDialog != null)
			{
				var targetCategory = storeDialog.GetCategory();
				if (targetCategory != null && ConfigUtils.HasItemMeetingCondition(targetCategory,
					item => item.building != null && item.building.id == building.id))
				{
					highlights.SetUiActiveHighlightKey(building.id);
				}
				else
				{
					highlights.SetUiActiveHighlightKey("close");
				}
			}
			else if (currentDialog.GetComponent<ShopDialog>() != null)
			{
				// The first configured shop category containing the building is the one
				// highlighted.
				var targetCategory = System.Array.Find(Config.Shared.shopCategories, x => ConfigUtils.HasItemMeetingCondition(x,
					item => item.building != null && item.building.id == building.id));
				if (targetCategory != null)
				{
					highlights.SetUiActiveHighlightKey(targetCategory.id);
				}
				else
				{
					highlights.Clear();
				}
			}
			else
			{
				highlights.Clear();
			}
		}
	}
}
