/*
 * Attaches the space bridge view component and creates its overlay when the entity's view is
 * built.
 */
using UnityEngine;

using com.torvinex.wolf.config;


public class SpaceBridgeEntity : EntityComponent
{
	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);

		go.AddComponent<SpaceBridgeViewComponent>();
		SpaceBridgeOverlay.Create(Entity);
	}
}
