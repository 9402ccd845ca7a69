/*
 * After the base view components are added, adds a DronePadViewComponent to the game object unless
 * one is already there.
 */
using UnityEngine;

public class DronePadEntity : EntityComponent
{
	public DronePadEntity()
	{
	}

	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);
		if (go.GetComponent<DronePadViewComponent>() == null)
		{
			go.AddComponent<DronePadViewComponent>();
		}
	}
}
