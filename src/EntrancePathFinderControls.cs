/*
 * Prices tiles and steps for routing an entity toward an entrance. Tile cost adds capped crowding
 * and a bias proportional to the tile's distance from the nearest map edge. Step cost takes the
 * highest wall (10000) or building (100) charge on the target tile and, for diagonals, on both
 * corner tiles; on canvas maps it also charges non-walkable obstacles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntrancePathFinderControls : PathFinderControls
{
	private TileEntity self;
	private float edgeBias;

	private float buildingCrossCost = 100f;
	private float wallCrossCost = 10000f;

	private bool isCanvas = false;

	public EntrancePathFinderControls(TileEntity entity, bool onCanvas = false) : base()
	{
		self = entity;
		GoalRange = 0;
		edgeBias = GameFeatures.Instance.Entrance_EdgeBias;
		isCanvas = onCanvas;
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}
		float cost = 0f;
		// Crowding counts only on tiles free of buildings and walls.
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
		
		
		// toSide is the distance to the nearest edge: on a 40 by 40 map, tile (5, 30) gives min(5,
		// 40 - 30) = 5, which adds 5 * edgeBias.
		float toSide = float.MaxValue;
		if (tile.X < self.World.Setup.Width * .5f)
		{
			toSide = Math.Min(toSide, tile.X);
		}
		else
		{
			toSide = Math.Min(toSide, self.World.Setup.Width - tile.X);
		}
		if (tile.Y < self.World.Setup.Height * .5f)
		{
			toSide = Math.Min(toSide, tile.Y);
		}
		else
		{
			toSide = Math.Min(toSide, self.World.Setup.Height - tile.Y);
		}
		if (toSide < 1000)
		{
			cost += toSide * edgeBias;
		}
		return cost;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		float cost = GetBuildingCost(to);
		if (from.X != to.X && from.Y != to.Y)
		{
			TileContainer tile = self.Tiles.Get(from.X, to.Y);
			cost = Math.Max(cost, GetBuildingCost(tile));
			tile = self.Tiles.Get(to.X, from.Y);
			cost = Math.Max(cost, GetBuildingCost(tile));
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

		// Canvas buildings with walkable false have buildingCrossCost
		if (isCanvas)
		{
			TileEntity obstacle = to.GetObstacle();
			if (obstacle != null && obstacle.TemplateAsBuilding != null && !obstacle.TemplateAsBuilding.walkableOnCanvas)
			{
				return buildingCrossCost;
			}
		}
		
		return 0f;
	}

	public override bool AcceptEnRouteTile(TileContainer tile, TileContainer goal)
	{
		// Returning false means the search ends only at the goal tile itself.
		return false;
	}

	public override Vector2 GetPosition(TileContainer tile)
	{
		return new Vector2(tile.GetXWithOffset(), tile.GetYWithOffset());
	}
}
