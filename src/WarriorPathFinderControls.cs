/*
 * Supplies cost rules to the pathfinder for a warrior, using a fixed goal range. Tiles cost only
 * for crowding by busy units, and each step costs at least 1; diagonal steps cost at least 1.5. A
 * live blocking building on the target tile or either side tile raises the step to the building
 * crossing cost. The search never stops early.
 */
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class WarriorPathFinderControls : PathFinderControls
{
	private TileEntity self;

	private float wallCrossCost;
	/// <summary>
	/// Much higher than the base step cost, so paths go around blocking buildings whenever any
	/// other route exists.
	/// </summary>
	private float buildingCrossCost = 1000;
	private float baseCost = 1;
	private float diagCost = 1.5f;

	public WarriorPathFinderControls( TileEntity entity, float range )
	{
		self = entity;
		GoalRange = range;
	}

	public override float GetTileCost(TileContainer tile)
	{
		if (!self.Tiles.IsTileWalkable(tile.X, tile.Y))
		{
			return float.MaxValue;
		}


		float result = 0.0f;

		// Crowding counts only on tiles with no blocking building and no wall segment; those tiles
		// get 0 here, and their cost comes from GetPassingCost.
		if (tile.GetBuildingIfBlocking() == null && tile.GetWallSegment() == null )
		{
			List<TileEntity> containedEntities = tile.EntitiesByBlock;
			
			for (int i = containedEntities.Count - 1; i >= 0; i--)          // Sigh...don't know why we need to use index based iteration here, but we have to
				{                                                                   // because other instances while executing on other thread affect the list.
				TileEntity entity = containedEntities[i];
				if ((entity.Position.PhysicalRadius > 0) && (entity != self) && entity.Status.Busy)
				{
					result += entity.Position.PhysicalRadius * 0.5f;
				}
			}

			if (result > 1)
			{
				result = 1;
			}
		}

		
		return result;
	}

	public override float GetPassingCost(TileContainer from, TileContainer to)
	{
		float result = baseCost;
		
		// Each cost is combined with a maximum, not a sum, so one live building on a diagonal step
		// makes the whole step cost 1000.
		result = Math.Max(result, GetBuildingCost(to));

		if (from.X != to.X && from.Y != to.Y )
		{
			TileContainer sideTile = self.Tiles.Get(from.X, to.Y);
			result = Math.Max(result, GetBuildingCost(sideTile));
			sideTile = self.Tiles.Get(to.X, from.Y);
			result = Math.Max(result, GetBuildingCost(sideTile));

			result = Math.Max(result, diagCost );
		}


		return result;
	}

	private float GetBuildingCost(TileContainer to)
	{
		// A wall segment is checked first; only without one is a blocking building looked up, and
		// that building is charged the building crossing cost.
		float result = wallCrossCost;
		TileEntity building = to.GetWallSegment();
		if (building == null)
		{
			building = to.GetBuildingIfBlocking();
			result = buildingCrossCost;
		}

		// A tile with no building, or only a removed one, adds nothing.
		if (((building != null) && !building.IsRemoved))
		{
			return result;
		}

		return 0;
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
