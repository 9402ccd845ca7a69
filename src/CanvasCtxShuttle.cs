/*
 * Context panel that shows how many slots a building's shuttles hold and opens troop selection.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class CanvasCtxShuttle  : CanvasContextBase {
	
	public UILabel capacityLabel;
	
	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);
		
		if(capacityLabel != null)
		{
			// Capacity is the sum of numSlots over the template's shuttles, skipping null entries.
			// For example, shuttles of 5 and 10 slots give 15, and a missing template or list
			// gives 0.
			int capacity = 0;
			if(entity != null && entity.TemplateAsBuilding != null)
			{
				ShuttleTemplate[] shuttles = entity.TemplateAsBuilding.providesShuttles;
				if(shuttles != null)
				{
					foreach(ShuttleTemplate shuttle in shuttles)
					{
						if(shuttle != null)
						{
							capacity += shuttle.numSlots; 
						}
					}
				}
			}
			
			capacityLabel.text = Lang.Tran("shuttle-ctx-capacity", new Dictionary<string, string>{{"count", string.Empty + capacity}}, "Holds [count] Transformers");
		}
	}
	
	public void ChangeClicked() {
		BattleSetupTroopSelector.Show(null);
	}
}
