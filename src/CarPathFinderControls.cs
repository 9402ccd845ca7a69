/*
 * Prices tiles and steps for a vehicle so that it strongly avoids walls and buildings. Every step
 * costs at least 1, and a step that enters or grazes a wall segment or blocking building takes the
 * highest such charge. Diagonals cost at least 15, so straight routes win unless a diagonal saves
 * real distance.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CarPathFinderControls : PathFinderControls
{
	private TileEntity self;

	public float radiusRequired = 0.4f;

	private float buildingCrossCost = 100f;
	private float wallCrossCost = 10000f;
	private float baseCost = 1f;
	
	public CarPathFinderControls(TileEntity entity, float range) : base()
	{
		self = entity;
		radiusRequired = EntityTemplateCommonUtils.GetPhysicalRadius(entity.Template);
		GoalRange = range;
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float cost = 0f;
		// Crowding is priced only on tiles free of buildings and walls; those are charged per step
		// instead.
		if (tile.GetBuildingIfBlocking() == null && tile.GetWallSegment() == null)
		{
			List<TileEntity> entities = tile.EntitiesByBlock;
			for (int i = entities.Count - 1; i >= 0; i--)
			{
				TileEntity entity = entities[i];
				if (entity.Position.PhysicalRadius > 0 && entity != self && entity.Status.Busy)
				{
					cost += entity.Position.PhysicalRadius * .5f;
				}
			}
			if (cost > 1)
			{
				cost = 1;
			}
		}
		return cost;
	}
	
	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		float cost = baseCost;
		cost = Math.Max(cost, GetBuildingCost(to));
		
		// For a diagonal, both corner tiles are checked as well, so a building on one corner gives
		// max(1, 100, 15) = 100.
		if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer tile = self.Tiles.Get(from.X, to.Y);
			cost = Math.Max(cost, GetBuildingCost(tile));
			tile = self.Tiles.Get(to.X, from.Y);
			cost = Math.Max(cost, GetBuildingCost(tile));
			cost = Math.Max(cost, 15); // avoid corners
		}

		return cost;
	}

	private float GetBuildingCost(TileContainer to)
	{
		float cost = wallCrossCost;
		TileEntity entity = to.GetWallSegment();
		if (entity == null)
		{
			entity = to.GetBuildingIfBlocking();
			cost = buildingCrossCost;
		}
		if (entity != null && !entity.IsRemoved)
		{
			return cost;
		}
		return 0f;
	}

	public override bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		return false;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
	}
}
