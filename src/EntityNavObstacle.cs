/*
 * When this obstacle is removed or disrupted, it notifies the navigation of every entity within
 * BroadcastRange.
 */
using UnityEngine;

public class EntityNavObstacle : EntityComponent
{
	public int BroadcastRange;
	
	public EntityNavObstacle(int broadcastRange)
	{
		BroadcastRange = broadcastRange;
	}
	
	public override void OnRemoved ()
	{
		base.OnRemoved ();
	
		BroadcastRemoval();
	}
	
	private void BroadcastRemoval()
	{
		Tiles.ForEachEntityInRange(CenterPosition, 0, BroadcastRange, delegate(TileEntity entity, float distance){
			// Only entities with a navigation and within BroadcastRange are told; the callback
			// keeps returning true.
			if(distance <= BroadcastRange && entity.Navigation != null) { entity.Navigation.NearbyObstacleDestroyed(entity, distance); }
			return true;
		}, false, 0f);
	}
	
	public void OnDisrupted()
	{
		BroadcastRemoval();
	}
	
}
