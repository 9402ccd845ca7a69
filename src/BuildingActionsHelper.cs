/*
 * Drives a building's charge button and triggers charging. UpdateCostActionButton shows the button
 * only when the entity's charges component supplies a label, and Act queues a charge command for
 * that same component.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public static class BuildingActionsHelper
{
	public static void UpdateCostActionButton(ButtonSymbol button, TileEntity entity)
	{

		if(!button)
		{
			return;
		}

		string buttonLabel = null;
		Resource cost = null;

		if(entity != null)
		{
			var building = entity.TemplateAsBuilding;

			if(building.charges.Length > 0)
			{
				if(!entity.Building.WorkInProgress)
				{
					var charges = entity.FindComponent<EntityBuildingCharges>();
					if(charges != null)
					{
						buttonLabel = charges.GetChargeButtonText();
						var nextCharge = charges.GetNextChargable();
						if(nextCharge != null && nextCharge.costs.Length > 0 && ConfigUtils.HasCost(nextCharge.costs[0]))
						{
							cost = nextCharge.costs[0];
						}
					}
				}
			}
		}

		// A label is set only when the building has charges, is not working and has a charges
		// component, so in every other case the button is hidden.
		if(string.IsNullOrEmpty(buttonLabel))
		{
			button.gameObject.SetActive(false);
		}
		else
		{
			button.gameObject.SetActive(true);
			button.SetText(buttonLabel);
		
			var amountSym = button.GetComponent<ResourceAmountSymbol>();
			if(amountSym)
			{
				if(ConfigUtils.HasCost(cost))
				{
					amountSym.SetCost(cost);
				}
				else
				{
					// If the next charge has no usable first cost, the amount symbol is set to
					// zero.
					amountSym.SetAmount(0);
				}
			}
		}
	}

    public static void Act(TileEntity entity)
    {
		if(entity == null)
			return;

        var building = entity.TemplateAsBuilding;

		if(building.charges.Length > 0)
		{
			var charges = entity.FindComponent<EntityBuildingCharges>();
			if(charges != null)
			{
				comms.ChargeBuildingCommand.TryAndEnqueue(charges);
			}
		}
    }
}
