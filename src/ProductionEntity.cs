/*
 * Adds a ProductionViewComponent to the building's view object when its template needs production
 * visuals and none is attached yet.
 */
using UnityEngine;

using com.torvinex.wolf.config;


public class ProductionEntity : EntityComponent
{
	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);

		if (ProductionViewComponent.NeedsProductionVisuals(Entity.TemplateAsBuilding) && go.GetComponent<ProductionViewComponent>() == null)
			go.AddComponent<ProductionViewComponent>();
	}
}
